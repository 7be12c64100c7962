using Newtonsoft.Json.Linq;
using Smartphone.Core.Framework;
using System.Threading.Tasks;
using Smartphone.Core.Device;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.SAL;
using System.Collections.Generic;
using System.Linq;
using Smartphone.Core.Framework.RestClient;
using System;
using PoisonIvy.Client;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers
{
    /// <summary>
    /// Posts a device session record, then runs the success or failure handler list. When the
    /// matching list is empty or null, it raises the matching authentication event instead.
    /// </summary>
    public class CreateDeviceSessionHandler : SharedActionHandler
    {
        public string LocationProperty { get; set; }
        public string CustomDataProperty { get; set; }
        public string ErrorResultProperty { get; set; }

        public List<IDynamicFormActionHandler> SuccessHandlers { get; set; }
        public List<IDynamicFormActionHandler> FailedHandlers { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var deviceDetails = ServiceRegistry.RequestService<IDeviceInfoService>();
            var config = ServiceRegistry.RequestService<IConfigurationManager>();

            // Location
            object location = null;
            if (!string.IsNullOrEmpty(LocationProperty))
            {
                location = context.GetProperty(LocationProperty, ContextSource);
            }

            // Custom Data
            object customData = null;
            if(!string.IsNullOrEmpty(CustomDataProperty))
            {
                customData = context.GetProperty(CustomDataProperty, ContextSource);
            }

            // Location and custom data are sent as strings and stay null when their property is
            // unset. The device info service is used without a null check, so it must be
            // registered.
            var deviceDetailsObj = JObject.FromObject(new DeviceSession
            {
                Location = location?.ToString(),
                SerialNumber = deviceDetails.SerialNumber,
                HardwareId = deviceDetails.HardwareId,
                IMEI = deviceDetails.IMEI,
                ConfigurationName = config?.CurrentApplication.Name,
                ConfigurationVersion = config?.ConfigurationVersion,
                ModelName = deviceDetails.ModelName,
                OSVersion = deviceDetails.OSVersion,
                DCAppVersion = VersionInfo.Instance.FrameworkVersion,
                Platform = deviceDetails.Platform,
                LogonTime = DateTimeOffset.Now,
                CustomData = customData != null ? customData.ToString() : null
            });

            // Post to the server
            var sapi = ServiceRegistry.RequestService<IServerApi>();
            var restResponse = await sapi.PostData(deviceDetailsObj, "api/auth/session", PoisonMessageHandlingOptions.Delete);
            if (restResponse.IsSuccess())
            {
                // Location
                if (location != null)
                {
                    // The location is stored only after the server accepts the session.
                    sapi.SetLocation(location.ToString());
                }

                // Flag Session as created
                sapi.FlagSessionCreated();

                // Successful result
                if (SuccessHandlers != null && SuccessHandlers.Any())
                {
                    // Handlers run in order and stop at the first result other than Continue. That
                    // result becomes SpecificResult, and false ends the outer processing.
                    var result = await ProcessHandlers(SuccessHandlers, ActionInfo, context);
                    if (result != HandlerResults.Continue)
                    {
                        // Bail completely and exit the overall DynamicFormActionProcessor
                        SpecificResult = result;
                        return false;
                    }
                } else
                    sapi.FireAuthenticationSuccess();
            }
            else
            {
                // Failed with error message
                var info = "Logon failed";
                // Error text precedence is the exception message, then the error_description field
                // of a JSON body, then "Logon failed". Unparseable content gives "Unknown error".
                // A body of {"error_description":"Bad password"} yields "Bad password".
                if(restResponse.ErrorException != null)
                {
                    info = restResponse.ErrorException.Message;
                } else if(!string.IsNullOrEmpty(restResponse.Content))
                {
                    try
                    {
                        var responseObj = restResponse.Content.ParseJsonIgnoreLineInfo();
                        if (responseObj != null)
                        {
                            var errorMessage = responseObj.Value<string>("error_description");
                            if (!string.IsNullOrEmpty(errorMessage))
                                info = errorMessage;
                        }
                    }
                    catch (System.Exception)
                    {
                        info = "Unknown error";
                    }
                }
                
                if (FailedHandlers != null && FailedHandlers.Any())
                {
                    // Set the error in the cached user property
                    if (!string.IsNullOrEmpty(ErrorResultProperty))
                    {
                        context.UpdateBag(UpdateSource, ErrorResultProperty, info);
                    }

                    var failedResult = await ProcessHandlers(FailedHandlers, ActionInfo, context);
                    if (failedResult != HandlerResults.Continue)
                    {
                        // Bail completely and exit the overall DynamicFormActionProcessor
                        SpecificResult = failedResult;
                        return false;
                    }
                } 
                else
                {
                    sapi.FireAuthenticationFailed(info);
                }
            }

            return true;
        }

        /// <summary>
        /// Returns defaultResult only for a null list; an empty list returns Continue. Each handler
        /// receives this handler's profiler run before it is called.
        /// </summary>
        private async Task<HandlerResults> ProcessHandlers(IEnumerable<IDynamicFormActionHandler> handlers, DynamicFormAction action, EvaluationContext context, HandlerResults defaultResult = HandlerResults.Continue)
        {
            if (handlers == null) return defaultResult;

            foreach (var h in handlers)
            {
                h.SetProfilerRun(ProfilerRun);

                // Process the handler
                var result = await h.CallHandler(action, context);
                if (result.Result != HandlerResults.Continue)
                    return result.Result;
            }

            return HandlerResults.Continue;
        }
    }
}
