/*
 * Environment in which authentication is no session but values attached to each request: Logon and
 * Logoff succeed at once and RequiresLogon is false, while CreateRequest and PrepareRequest
 * evaluate configured property generators through EvaluationContext.Default at call time and put
 * the results on the request. It also builds reference-data URLs from entity names and the stored
 * DCE_Location credential, and builds notification registration create and delete requests from
 * configured URLs and parameters. Responses are passed back unchanged.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.PushNotifications;
using Smartphone.Core.Framework.RestClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Smartphone.Core.SAL
{
    public class AuthRequestEnvironment : Environment
    {
        /// <summary>
        /// Name, field kind and value generator for each auth value; names must be unique because
        /// CreateRequest builds a dictionary keyed on them.
        /// </summary>
        public List<Tuple<string, AuthFieldType, IPropertyGenerator>> RequestAuthParams { get; set; }
        public string AuthMethod { get; set; }
        /// <summary>
        /// Evaluated on every PrepareRequest call and converted with ToString, so it must not
        /// evaluate to null.
        /// </summary>
        public IPropertyGenerator AuthProperty { get; set; }
        public string RequestContentType { get; set; }

        public string CreateRegistrationUrl { get; set; }
        public string DeleteRegistrationUrl { get; set; }
        public List<Tuple<string, IPropertyGenerator>> RegistrationParams { get; set; }

        public string RegistrationContentType { get; set; }
        public bool UseCustomRegistration { get; set; }
        public bool NoCompression { get; set; }

        public string CustomHeaderName { get; set; }

        public override bool CustomNotificationRegistration => UseCustomRegistration;

        public override string GetLogonId()
        {
            return "LogonId";
        }

        public override bool HasToken => true;

        public override Task<IRestResponse> Logon()
        {
            return Task.FromResult((IRestResponse)RestResponse.Success);
        }

        public override Task<IRestResponse> Logoff(string customData = null)
        {
            return Task.FromResult((IRestResponse)RestResponse.Success);
        }

        public override bool RequiresLogon => false;

        public override RestRequest CreateRequest(string url, System.Net.Http.HttpMethod method, byte version, string userName = null, string location = null, string sessionId = null)
        {
            // A content type holding a placeholder is formatted with the message version, so
            // application/x.v{0}+json with version 3 gives application/x.v3+json; without a brace
            // it is used as is.
            var contentType = RequestContentType != null && RequestContentType.Contains("{") ? string.Format(RequestContentType, version) : RequestContentType;
            var request = new RestRequest(url, method, contentType) { NoCompression = NoCompression };
            var context = EvaluationContext.Default();
            // Each generator is evaluated now, so values reflect the current context; a null
            // RequestAuthParams or a repeated name makes ToDictionary throw.
            var properties = RequestAuthParams.ToDictionary(ap => ap.Item1, ap => new Tuple<AuthFieldType, object>(ap.Item2, context.GetValue(ap.Item3)));

            RequestHelpers.BuildRequest(request, properties);

            return request;
        }

        public override string GetLocationReferenceDataUrl(string entityName)
        {
            return string.Format("api/locationreferencedata/{0}/{1}", UserCredentials["DCE_Location"], entityName);
        }

        public override string GetReferenceDataUrl(string entityName)
        {
            return string.Format("api/referencedata/{0}", entityName);
        }

        public override string GetPagedLocationReferenceDataUrl(string entityName, int lastModified, int pageSize = 100)
        {
            // If the entity name already has a query string, the paging parameters are joined with
            // & instead of ?: entity items?kind=a, id 5 and page size 100 give
            // .../items?kind=a&lastUpdateId=5&take=100.
            return string.Format("api/locationreferencedata/{0}/{1}{4}lastUpdateId={2}&take={3}", UserCredentials["DCE_Location"], entityName, lastModified, pageSize, entityName.Contains("?") ? "&" : "?");
        }

        public override string GetPagedReferenceDataUrl(string entityName, int lastModified, int pageSize = 100)
        {
            return string.Format("api/referencedata/{0}{3}lastUpdateId={1}&take={2}", entityName, lastModified, pageSize, entityName.Contains("?") ? "&" : "?");
        }

        public override string GetDateBoundPagedLocationReferenceDataUrl(string entityName, DateTime lastModified, int pageSize = 100)
        {
            // lastModified uses the same fourteen-digit, seven-fraction, trailing-Z format as the
            // provisioning templates, and it is formatted as given, with no conversion to UTC.
            return string.Format("api/referencedata/{0}/{1}{4}lastModified={2}&take={3}", UserCredentials["DCE_Location"], entityName, lastModified.ToString("yyyyMMddHHmmss.fffffff'Z'"), pageSize, entityName.Contains("?") ? "&" : "?");
        }

        public override string GetDateBoundPagedReferenceDataUrl(string entityName, DateTime lastModified, int pageSize = 100)
        {
            return string.Format("api/referencedata/{0}{3}lastModified={1}&take={2}", entityName, lastModified.ToString("yyyyMMddHHmmss.fffffff'Z'"), pageSize, entityName.Contains("?") ? "&" : "?");
        }

        public override void PrepareRequest(IRestRequest request)
        {
            request.NoCompression = NoCompression;
            var context = EvaluationContext.Default();
            // A configured custom header name replaces the Authorization header; otherwise
            // AuthMethod is the scheme and the evaluated property is the credential.
            if (string.IsNullOrEmpty(CustomHeaderName) == false)
            {
                request.AddHeader(CustomHeaderName, context.GetValue(AuthProperty).ToString());
            }
            else
            {
                request.Authentication = new AuthenticationHeader(AuthMethod, context.GetValue(AuthProperty).ToString());
            }
        }

        /// <summary>
        /// Pass-through with no refresh or retry, since there is no session to renew.
        /// </summary>
        public override Task<IRestResponse<T>> HandleResponse<T>(IRestResponse<T> response, IRestRequest request)
        {
            return Task.FromResult(response);
        }

        public override Task<IRestResponse> HandleResponse(IRestResponse response, IRestRequest request)
        {
            return Task.FromResult(response);
        }

        public override IRestRequest CreateNotificationRegistration(IPushNotificationService pns)
        {
            // Parameters whose generator evaluates to null are left out, and with no
            // RegistrationParams the body is an empty object, {}.
            var request = new JObject();
            if (RegistrationParams != null)
            {
                var context = EvaluationContext.Default();
                foreach (var param in RegistrationParams)
                {
                    var v = context.GetValue(param.Item2);
                    if (v != null)
                    {
                        request.Add(param.Item1, JToken.FromObject(v));
                    }
                }
            }

            var registrationRequest = new RestRequest(CreateRegistrationUrl, System.Net.Http.HttpMethod.Post, RegistrationContentType ?? "application/json")
            { Content = request.ToString() };
            registrationRequest.DetectPoisonMessage(false);
            registrationRequest.NoCompression = NoCompression;
            return registrationRequest;


        }

        public override IRestRequest DeleteNotificationRegistration(string notificationRegistrationId)
        {
            // DeleteRegistrationUrl must contain {0}, which is filled with the id:
            // registrations/{0} with r1 gives registrations/r1.
            var registrationRequest = new RestRequest(string.Format(DeleteRegistrationUrl, notificationRegistrationId), System.Net.Http.HttpMethod.Delete, RegistrationContentType ?? "application/json");
            registrationRequest.DetectPoisonMessage(false);
            registrationRequest.NoCompression = NoCompression;

            return registrationRequest;

        }
    }
}
