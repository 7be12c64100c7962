using System;
using System.Collections.Generic;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.SAL;

namespace Smartphone.Core.Framework.Logging
{
    /// <summary>
    /// Reports the exceptions the application catches to the registered <see cref="IExceptionHandler"/>, with where
    /// they happened (process, page, the handlers run before) and, for handlers that do not enrich their own reports,
    /// the device, application and user. Without an exception handler the exception goes to the logging handler.
    /// </summary>
    public static class ExceptionHandler
    {
        public static void ProcessException(Exception e, IDynamicFormViewModelShared vm = null, string diagnosticInfo = null)
        {
            if (e == null)
            {
                return;
            }
            try
            {
                var aggregate = e as AggregateException;
                if (aggregate != null && aggregate.InnerExceptions.Count == 1)
                {
                    e = aggregate.InnerException;
                }

                var data = new Dictionary<string, string>();
                if (!string.IsNullOrEmpty(diagnosticInfo))
                {
                    data["DiagnosticInfo"] = diagnosticInfo;
                }
                var process = vm?.CurrentProcess;
                if (process != null)
                {
                    data["ProcessId"] = process.ProcessId;
                    data["PageId"] = process.CurrentPage?.PageId;
                }

                var handler = ServiceRegistry.RequestService<IExceptionHandler>();
                if (handler == null)
                {
                    ServiceRegistry.RequestService<ILoggingHandler>()?.LogException(e);
                    return;
                }
                if (!handler.AutoEnrich)
                {
                    Enrich(data);
                }
                handler.Report(e, data);
            }
            catch (Exception)
            {
                // reporting an exception must never raise another
            }
        }

        private static void Enrich(IDictionary<string, string> data)
        {
            var device = ServiceRegistry.RequestService<IDeviceInfoService>();
            if (device != null)
            {
                data["SerialNumber"] = device.SerialNumber;
                data["AppVersion"] = device.AppVersion;
                data["Platform"] = device.Platform;
            }
            var application = ServiceRegistry.RequestService<IConfigurationManager>()?.CurrentApplication;
            if (application != null)
            {
                data["Application"] = application.Name;
            }
            var user = ServiceRegistry.RequestService<IServerApi>()?.UserName;
            if (!string.IsNullOrEmpty(user))
            {
                data["User"] = user;
            }
        }
    }
}
