/*
 * Base for the Geotab lookup handlers. A subclass names the entity and builds the query
 * parameters, and this class fetches through the registered GeotabManager, shapes the response,
 * and stores it in the context. With ExpectSingleResult the first result element is kept;
 * otherwise all elements are copied into a new JArray. An empty response runs NoDataHandlers in
 * order, and the ProcessResult hook can stop storage. The stored value can then be written to
 * isolated storage through SaveIsolatedStorageHandler. Nothing runs unless a GeotabManager is
 * already registered, for example by GeotabAuthenticationHandler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.IsolatedStorage;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;
using Smartphone.Core.Business.Configuration.Handlers.DataAccess;

namespace Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers
{
    public abstract class GeotabGetInfoHandler : SharedActionHandler
    {
        /// <summary>
        ///     Name of the property the refresh action is targeting.
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        ///     Name of the file to use as cache.
        /// </summary>
        public string StorageFileName { get; set; }

        /// <summary>
        /// Entity name passed to GetData, such as Device or DutyStatusLog in the subclasses.
        /// </summary>
        public abstract String GeotabEntityType { get; }

        /// <summary>
        ///     List of handlers to execute when no data is found from Geotab API.
        /// </summary>
        public List<IDynamicFormActionHandler> NoDataHandlers { get; set; }

        public GeotabGetInfoHandler()
        {
            NoDataHandlers = new();
        }

        /// <summary>
        /// Returns the query parameters as three-item tuples. Subclasses return null when their
        /// input is missing, and that null still reaches GetData.
        /// </summary>
        public abstract List<Tuple<String,String,object>> LoadGeotabParams(EvaluationContext context);

        /// <summary>
        /// True keeps only result[0]. The list handlers override this to false.
        /// </summary>
        public virtual bool ExpectSingleResult => true;

        /// <summary>
        /// Called after the response has been shaped. Returning false skips storing and saving, but
        /// the handler still returns true.
        /// </summary>
        public virtual bool ProcessResult(GeotabManager mgr, JToken data, EvaluationContext context)
        {
            return true;
        }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var geotab = ServiceRegistry.RequestService<GeotabManager>();

            // With no registered manager the handler does nothing and returns true.
            if (geotab != null)
            {
                var getParams = LoadGeotabParams(context);
                var deviceInfo = await geotab.GetData(GeotabEntityType, getParams).ConfigureAwait(false);

                if (deviceInfo == null)
                {
                    // Each no-data handler is called with a NavigateNext action. The first one not
                    // returning Continue stops the loop and makes this handler return false. If
                    // all of them continue, true is returned without touching PropertyName.
                    foreach (var handler in NoDataHandlers)
                    {
                        handler.SetProfilerRun(InstanceId);
                        var result = await handler.CallHandler(new DynamicFormAction(ActionType.NavigateNext), context).ConfigureAwait(false);
                        if (result.Result != HandlerResults.Continue) return false;
                    }
                    return true;
                }

                if (ExpectSingleResult)
                {
                    // An empty result or a non-object first element becomes null here.
                    // ProcessResult then receives null, and the property is removed further down.
                    deviceInfo = deviceInfo.SelectToken("result[0]") as Newtonsoft.Json.Linq.JObject;
                }
                else
                {
                    // A response with three result items gives a three-element array. Zero items
                    // are sent to the no-data handlers, the same as a null response.
                    var data = new Newtonsoft.Json.Linq.JArray(deviceInfo.SelectTokens("result[*]"));

                    if (!data.Any())
                    {
                        foreach (var handler in NoDataHandlers)
                        {
                            handler.SetProfilerRun(InstanceId);
                            var result = await handler.CallHandler(new DynamicFormAction(ActionType.NavigateNext), context).ConfigureAwait(false);
                            if (result.Result != HandlerResults.Continue) return false;
                        }
                        return true;
                    }
                    else
                    {
                        deviceInfo = data;
                    }
                }

                // A false from ProcessResult leaves the context unchanged while still returning
                // true.
                if (!ProcessResult(geotab, deviceInfo, context)) return true;

                if (!String.IsNullOrEmpty(PropertyName))
                {
                    if (deviceInfo != null)
                    {
                        context.UpdateBag(UpdateSource, PropertyName, deviceInfo);
                    }
                    else
                    {
                        // Reached only in single-result mode, when result[0] was absent or not an
                        // object.
                        context.RemoveProperty(UpdateSource, PropertyName);
                    }
                    // Saving also requires PropertyName, since it sits inside that check. The save
                    // handler uses the same PropertyName, and its result is ignored.
                    if (!String.IsNullOrEmpty(StorageFileName))
                    {
                        var saveDataAction = new SaveIsolatedStorageHandler()
                        {
                            StorageFileName = this.StorageFileName,
                            PropertyName = this.PropertyName
                        };
                        saveDataAction.SetProfilerRun(InstanceId);
                        await saveDataAction.CallHandler(new DynamicFormAction(ActionType.NavigateNext), context).ConfigureAwait(false);
                    }
                }
            }

            return true;
        }
    }
}
