/*
 * Talks to a remote JSON API over HTTP for a single session. Authenticate must run first, because
 * it creates the shared HttpClient and stores the server Path, DatabaseName and SessionId.
 * AddData, GetAddresses and GetData then use those values to build their endpoint and credentials
 * block. Each of those three posts a method/params JSON object and returns the whole parsed
 * response. Authenticate, SetDeviceId and SetDriverName tell the dynamic form value manager about
 * named property changes, and SaveToPropertyBag copies identifying fields into a bag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Settings;

namespace Smartphone.Core.Device.Gps
{
	public class GeotabManager
	{
	    /// <summary>
	    /// Created by Authenticate and reused by every later request; the request methods use it
	    /// without a check, so Authenticate must have run first.
	    /// </summary>
	    private HttpClient _client;
	    private bool _isAuthenticated = false;

        public string DatabaseName { get; private set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string DeviceId { get; private set; }
        public string VehicleId { get; set; }
        public string SessionId { get; private set; }
        public string DriverName { get; private set; }

        /// <summary>
        /// Server host name returned by authentication; each request method joins it with the
        /// scheme of AppSettings.GeotabUrl and appends /apiv1 to form its endpoint.
        /// </summary>
        public string Path { get; private set; }
        public bool IsAuthenticated { get { return _isAuthenticated; } }

        /// <summary>
        /// Only these four identity fields are written; Password, SessionId, Path and DriverName
        /// are left out of the bag.
        /// </summary>
        public void SaveToPropertyBag(PropertyBag pb)
        {
            pb.UpdateBag("Geotab_DatabaseName", DatabaseName);
            pb.UpdateBag("Geotab_UserName", UserName);
            pb.UpdateBag("Geotab_DeviceId", DeviceId);
            pb.UpdateBag("Geotab_VehicleId", VehicleId);
        }

	    public async Task<bool> Authenticate()
        {
            // The credentials travel in the query string, each escaped, and a null user name or
            // password becomes an empty value.
            string authenticationUrl = $"{AppSettings.GeotabUrl}apiv1/Authenticate?userName={Uri.EscapeDataString(UserName ?? string.Empty)}&password={Uri.EscapeDataString(Password ?? string.Empty)}";

            IClientProvider provider = ServiceRegistry.RequestService<IClientProvider>();
            // Prefers a client from a registered IClientProvider and otherwise creates one; the
            // result is kept for all later requests.
            _client = provider != null ? provider.GetClient() : new HttpClient();
            try
            {
                Uri requestUri = new Uri(authenticationUrl);

                HttpResponseMessage message = await _client.GetAsync(requestUri);
                string response = message.Content.ReadAsStringAsync().Result;


                // The body must hold result.path and result.credentials with database and
                // sessionId; a network error or an unparseable body ends in the catch, which
                // returns false.
                JToken results = response.ParseJsonIgnoreLineInfo()["result"];
                Path = results["path"].Value<string>();
                JToken credentials = results["credentials"];

                DatabaseName = credentials["database"].Value<string>();
                SessionId = credentials["sessionId"].Value<string>();

                // The return value only reports that the call and parsing completed;
                // IsAuthenticated is what records whether both a session id and a database name
                // came back.
                _isAuthenticated = !string.IsNullOrEmpty(SessionId) && !string.IsNullOrEmpty(DatabaseName);

                IDynamicFormViewModelShared shared = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
                if (shared != null && shared.ValueManager != null)
                {
                    // Tells the form value manager, if one is registered, that the authenticated
                    // state changed, so values bound to that property are re-read.
                    shared.ValueManager.HandleBagPropertyChange(new PropertyBagChangedEventArgs(null, "Default_Geotab_Authenticated_Property"));
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Stores the id, then signals the value manager under its own property name; SetDriverName
        /// follows the same pattern with the driver property.
        /// </summary>
        public void SetDeviceId(string deviceId)
        {
            this.DeviceId = deviceId;

            IDynamicFormViewModelShared shared = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
            if (shared != null && shared.ValueManager != null)
            {
                shared.ValueManager.HandleBagPropertyChange(new PropertyBagChangedEventArgs(null, "Default_Geotab_Device_Property"));
            }
        }

	    public void SetDriverName(string name)
	    {
	        this.DriverName = name;

	        IDynamicFormViewModelShared shared = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
	        if (shared != null && shared.ValueManager != null)
	        {
	            shared.ValueManager.HandleBagPropertyChange(new PropertyBagChangedEventArgs(null, "Default_Geotab_Driver_Property"));
	        }
	    }

	    /// <summary>
	    /// Posts an Add call, or a Set call when isUpdate is true, for the entity type named by
	    /// type, and returns the full parsed response envelope.
	    /// </summary>
	    public async Task<JToken> AddData(string type, JObject newRecord, bool isUpdate = false)
        {
            string logonPath = $"{new Uri(AppSettings.GeotabUrl).Scheme}://{Path}/apiv1";


            // Every request repeats the full credentials: database, user name, password and
            // session id.
            JObject credentials = new JObject
            {
                {"database", DatabaseName},
                {"userName", UserName},
                {"password", Password},
                {"sessionId", SessionId}
            };

            JObject getObj = new JObject()
            {
              {"id", -1},
              {"method", isUpdate ?  "Set" : "Add"},
              {"params", new JObject()
                  {
                      {"typeName", type},
                      {"credentials", credentials},
                      {"entity", newRecord}
                  }}
            };

            // Posted as StringContent with its default text/plain media type.
            var postData = new StringContent(getObj.ToString());

            HttpResponseMessage message = await _client.PostAsync(logonPath, postData);
            string response = message.Content.ReadAsStringAsync().Result;
            JToken results = response.ParseJsonIgnoreLineInfo();

            return results;
        }

        /// <summary>
        /// Asks the server to resolve the caller's coordinates array and returns the parsed
        /// response unchanged.
        /// </summary>
        public async Task<JObject> GetAddresses(JArray coordinates)
        {
            string logonPath = $"{new Uri(AppSettings.GeotabUrl).Scheme}://{Path}/apiv1";


            JObject credentials = new JObject
            {
                {"database", DatabaseName},
                {"userName", UserName},
                {"password", Password},
                {"sessionId", SessionId}
            };

            JObject getObj = new JObject()
            {
              {"id", -1},
              {"method", "GetAddresses"},
              {"params", new JObject()
                  {
                      {"credentials", credentials},
                      {"coordinates", coordinates}
                  }}
            };

            var postData = new StringContent(getObj.ToString());

            HttpResponseMessage message = await _client.PostAsync(logonPath, postData);
            string response = message.Content.ReadAsStringAsync().Result;
            JObject results = response.ParseJsonIgnoreLineInfo();

            return results;
        }

        /// <summary>
        /// Each parameter tuple is (group, name, value). An empty group puts name and value
        /// directly into the search object, and entries that share a group become a nested object
        /// under that group name.
        /// </summary>
        public async Task<JToken> GetData(string type, List<Tuple<string, string, object>> parameters)
        {
            string logonPath = $"{new Uri(AppSettings.GeotabUrl).Scheme}://{Path}/apiv1";


            JObject credentials = new JObject
            {
                {"database", DatabaseName},
                {"userName", UserName},
                {"password", Password},
                {"sessionId", SessionId}
            };

            JObject getObj = new JObject()
            {
              {"id", -1},
              {"method", "Get"},
              {"params", new JObject()
                  {
                      {"typeName", type},
                      {"credentials", credentials}
                  }}
            };

            if (parameters != null && parameters.Any())
            {
                var queryObj = new JObject();
                // E.g. [("", "id", "b1"), ("deviceSearch", "id", "d7")] gives the search object
                // {"id":"b1","deviceSearch":{"id":"d7"}}.
                foreach (var param in parameters.Where(pr => string.IsNullOrEmpty(pr.Item1)))
                {
                    // JObject.Add throws on a repeated name, so each ungrouped name, and each name
                    // within one group, must be unique.
                    queryObj.Add(param.Item2, JToken.FromObject(param.Item3));
                }
                foreach (var group in parameters.Where(pr => !string.IsNullOrEmpty(pr.Item1)).GroupBy(pr => pr.Item1))
                {
                    var subObj = new JObject();
                    foreach (var val in group)
                    {
                        subObj.Add(val.Item2, JToken.FromObject(val.Item3));
                    }
                    // Indexer assignment replaces any ungrouped entry whose name equals the group
                    // key.
                    queryObj[group.Key] = subObj;
                }

                // The search object is only attached when parameters has entries; otherwise the
                // Get is sent with no filter.
                getObj["params"]["search"] = queryObj;
            }

            var postData = new StringContent(getObj.ToString());

            HttpResponseMessage message = await _client.PostAsync(logonPath, postData);
            string response = message.Content.ReadAsStringAsync().Result;
            JToken results = response.ParseJsonIgnoreLineInfo();

            return results;
        }



    }
}
