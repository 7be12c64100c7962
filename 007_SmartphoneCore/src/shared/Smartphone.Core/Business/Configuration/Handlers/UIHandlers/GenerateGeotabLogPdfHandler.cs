/*
 * Builds a log graph PDF from a JSON log object held in the evaluation context. After the storage
 * permission check, it reads the target file name and the log object from one context source. It
 * then merges optional device, driver, signature, logo and mileage data into the log under fixed
 * keys and derives sorted phases from the log's status entries. The enriched object goes to the
 * PDF provider's graph call. A refused permission halts the chain; every other path continues.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Device;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class GenerateGeotabLogPdfHandler : DynamicFormActionHandler
    {
        public string FileNameProperty { get; set; }

        public string ObjectProperty { get; set; }

        public bool UseCurrentItem { get; set; }

        public string DeviceInfoProperty { get; set; }
        public string DriverInfoProperty { get; set; }
        public string SignatureProperty { get; set; }
        public string LogoFileName { get; set; }
        public bool SourceLogoFromIsolatedStorage { get; set; }

        public string MileageProperty { get; set; }

        public override async Task<HandlerResult> Handle(DynamicFormAction action, DynamicForms.EvaluationContext context)
        {
            // Get the pdf generation service
            IPdfProvider pdfProvider = ServiceRegistry.RequestService<IPdfProvider>();
            if (pdfProvider != null)
            {
                // Verify we have permission to write...
                IPermissionProvider permProvider = ServiceRegistry.RequestService<IPermissionProvider>();
                if (permProvider != null)
                {
                    // The permission check runs only when a permission provider is registered;
                    // without one the handler goes straight on to generation.
                    var permResult = await permProvider.AssertPermission(PermissionCode.Storage, true);
                    if (!permResult)
                        return new HandlerResult(HandlerResults.Halt);
                }

                // The source is resolved once from ContextSource and UseCurrentItem, and every
                // property read below uses it, so all values come from the same place.
                var contextSource = context.GetSourceForItem(ContextSource, UseCurrentItem);
                var fileName = context.GetProperty(FileNameProperty, contextSource, false);

                var logData = context.GetProperty(ObjectProperty, contextSource, false) as JObject;

                // A missing file name, or a value that is not a JObject, skips generation silently
                // while the chain still continues.
                if (fileName != null && logData != null)
                {
                    // Each optional value is added only when its property name is configured and
                    // it resolves to non-null; JToken.FromObject serializes it into the log.
                    if (!string.IsNullOrEmpty(DeviceInfoProperty))
                    {
                        var deviceInfo = context.GetProperty(DeviceInfoProperty, contextSource, false);
                        if (deviceInfo != null)
                        {
                            logData["DeviceInfo"] = JToken.FromObject(deviceInfo);
                        }
                    }
                    if (!string.IsNullOrEmpty(DriverInfoProperty))
                    {
                        var driverInfo = context.GetProperty(DriverInfoProperty, contextSource, false);
                        if (driverInfo != null)
                        {
                            logData["DriverInfo"] = JToken.FromObject(driverInfo);
                        }
                    }
                    if (!string.IsNullOrEmpty(SignatureProperty))
                    {
                        var signature = context.GetProperty(SignatureProperty, contextSource, false);
                        if (signature != null)
                        {
                            logData["Signature"] = JToken.FromObject(signature);
                        }
                    }
                    if (!string.IsNullOrEmpty(LogoFileName))
                    {
                        logData["LogoFileName"] = LogoFileName;
                    }
                    // Unlike the other keys, this flag is written on every run, and it is false
                    // when not set.
                    logData["SourceLogoFromIsolatedStorage"] = SourceLogoFromIsolatedStorage;
                    if (!string.IsNullOrEmpty(MileageProperty))
                    {
                        var mileage = context.GetProperty(MileageProperty, contextSource, false);
                        if (mileage != null)
                        {
                            logData["Mileage"] = JToken.FromObject(mileage);
                        }
                    }

                    // Collects each element of the top-level Statuses array; with no statuses no
                    // Phases key is written.
                    var statusArray = new JArray(logData.SelectTokens("$.Statuses[*]").ToList());

                    if (statusArray.Any())
                    {
                        // Each status needs id, status and dateTime fields. Times are moved to
                        // local time and sorted ascending, e.g. entries at 10:00 and 08:00 UTC
                        // become 08:00 then 10:00 local, before GetPhases turns them into phases.
                        var firstChange = statusArray.Select(s => new StateChange() {Id = s["id"].ToString(), State = s["status"].ToString(), ChangeTime = s.Value<DateTime>("dateTime").ToLocalTime()}).ToList().OrderBy(s => s.ChangeTime).ToList();
                        var phases = firstChange.GetPhases();
                        // Each phase is serialized to a JObject so it travels inside the same JSON
                        // log.
                        logData["Phases"] = new JArray( phases.Select( lp => JObject.FromObject(lp)));
                    }
                    
                    await pdfProvider.GenerateGeotabGraphPdf( fileName.ToString(), logData);
                }
            }

            return new HandlerResult(HandlerResults.Continue);
        }
    }
}
