/*
 * Groups the debugging and diagnostics actions: switching the profiler on, starting and stopping
 * it, reading its summary reports into the property bag or the logs, listing visible processes,
 * exposing debug settings, pausing a flow and writing formatted log messages. Handlers that need a
 * service look it up with RequestService and skip their work when it is missing, so an absent
 * service never stops the flow. The DynamicFormActionHandler ones always return Continue, and the
 * SharedActionHandler ones report true from SharedHandlerImpl.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Framework.Profiler;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using Smartphone.Core.Business.DataObjects;

namespace Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers {
    /// <summary>
    /// Writes the average-time-per-handler profiler report line by line to a log, optionally
    /// narrowed to one process or page.
    /// </summary>
    public class DumpProfilingHandler : DynamicFormActionHandler {
        public bool SendRemoteDump { get; set; }
        public string ProcessId { get; set; }
        public string PageId { get; set; }
        public int? MaxRecords { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context) {
            ProfilerManager ppm = ServiceRegistry.RequestService<ProfilerManager>();

            if (ppm != null) {
                JArray report = ppm.GetSummaryReport(ProfilerReportType.AverageTimeHandlers);

                // ProcessId wins when both are set; PageId is used only when ProcessId is empty,
                // and entries lacking the field are dropped.
                if (!string.IsNullOrEmpty(ProcessId)) {
                    report = new JArray(report.Where(r => r["ProcessId"] != null && r["ProcessId"].ToString() == ProcessId));
                } else if (!string.IsNullOrEmpty(PageId)) {
                    report = new JArray(report.Where(r => r["PageId"] != null && r["PageId"].ToString() == PageId));
                }

                ILoggingHandler logger = ServiceRegistry.RequestService<ILoggingHandler>();
                ILocalLogger localLogger = ServiceRegistry.RequestService<ILocalLogger>();

                // Takes the first entries in report order, 20 when MaxRecords is null, so
                // MaxRecords 5 on a 12-entry report writes 5 lines.
                foreach (JToken reportItem in report.Take(MaxRecords ?? 20)) {
                    string reportItemString = $"Handler {reportItem["Name"]} took an average of {reportItem["AverageTime"]} ms ({reportItem["RawAverage"]} ticks): {reportItem["ProcessId"]}, {reportItem["PageId"]}, {reportItem["ActionType"]}, {reportItem["Identifier"]}";

                    // Goes to the remote logging handler when SendRemoteDump is set or no local
                    // logger exists. If that handler is also missing, the line is silently
                    // skipped.
                    if (SendRemoteDump || localLogger == null) {
                        logger?.LogMessage(LoggingLevel.Information, reportItemString, null, false);
                    } else {
                        localLogger?.WriteDebug(reportItemString);
                    }
                }
            }

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }

    /// <summary>
    /// Only sets IsEnabled; it does not call StartProfiling.
    /// </summary>
    public class EnableProfilingHandler : DynamicFormActionHandler {
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context) {
            ProfilerManager ppm = ServiceRegistry.RequestService<ProfilerManager>();

            if (ppm != null) {
                ppm.IsEnabled = true;
            }

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }

    public class GetProcessListHandler : DynamicFormActionHandler {
        public string ResultProperty { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context) {
            // Built-in system process names that are kept out of the list, along with any process
            // whose name is empty.
            List<string> hiddenProcesses = new List<string> { "Default_Debug_Process", "Default_System_Message_Process", "Default_Provisioning_Process", "Default_App_Selector_Process", "Default_Debug_Profiler_View_Process", "Default_Provisioning_Password_Process" };
            IConfigurationManager cm = ServiceRegistry.RequestService<IConfigurationManager>();

            if (cm != null) {
                List<DataProcessInfo> results = cm.GetProcessInfo().Where(pi => !string.IsNullOrEmpty(pi.Name) && !hiddenProcesses.Contains(pi.Name)).ToList();

                // Without ResultProperty, the filtered list is built but nothing is written to the
                // bag.
                if (!string.IsNullOrEmpty(ResultProperty)) {
                    JArray resultsArray = new JArray(results.Select(JObject.FromObject));
                    context.UpdateBag(UpdateSource, ResultProperty, resultsArray);
                }
            }

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }

    public class GetProfilerReportHandler : DynamicFormActionHandler {
        public ProfilerReportType ReportType { get; set; }
        public string ResultProperty { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context) {
            ProfilerManager ppm = ServiceRegistry.RequestService<ProfilerManager>();
            JArray reportResult = ppm?.GetSummaryReport(ReportType);

            // When the profiler is absent or returns no report, the bag is left untouched, so an
            // earlier value under ResultProperty stays.
            if (reportResult != null) {
                context.UpdateBag(UpdateSource, ResultProperty, reportResult);
            }
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }

    public class LoadDebugSettingsHandler : SharedActionHandler {
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context) {
            IConfigurationManager cm = ServiceRegistry.RequestService<IConfigurationManager>();

            // Copies six settings into the bag under fixed DebugSettings_ keys. With no
            // configuration manager or settings, those keys keep whatever they held.
            if (cm?.DebugSettings != null) {
                context.UpdateBag(UpdateSource, "DebugSettings_HideDebugTools", cm.DebugSettings.HideDebugTools);
                context.UpdateBag(UpdateSource, "DebugSettings_HidePing", cm.DebugSettings.HidePing);
                context.UpdateBag(UpdateSource, "DebugSettings_DebugPagePassword", cm.DebugSettings.DebugPagePassword);
                context.UpdateBag(UpdateSource, "DebugSettings_HideAppReset", cm.DebugSettings.HideAppReset);
                context.UpdateBag(UpdateSource, "DebugSettings_ProvisioningPassword", cm.DebugSettings.ProvisioningPassword);
                context.UpdateBag(UpdateSource, "DebugSettings_AllowProfiling", cm.DebugSettings.AllowProfiling);
            }

            return Task.FromResult(true);
        }
    }

    public class SleepHandler : DynamicFormActionHandler {
        public int SleepSeconds { get; set; }

        public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context) {
            // Converts seconds to milliseconds, so SleepSeconds 3 waits 3000 ms and 0 returns
            // almost at once. A negative value makes Task.Delay throw ArgumentOutOfRangeException.
            await Task.Delay(SleepSeconds * 1000);

            return new HandlerResult(HandlerResults.Continue);
        }
    }

    public class StartProfilingHandler : DynamicFormActionHandler {
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context) {
            ProfilerManager ppm = ServiceRegistry.RequestService<ProfilerManager>();

            if (ppm != null) {
                ppm.StartProfiling();
            }

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }

    public class StopProfilingHandler : DynamicFormActionHandler {
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context) {
            ProfilerManager ppm = ServiceRegistry.RequestService<ProfilerManager>();

            if (ppm != null) {
                ppm.StopProfiling();
            }

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }

    /// <summary>
    /// Builds a log message from a template and context values and sends it to the logging handler
    /// at the configured Level.
    /// </summary>
    public class WriteLogMessageHandler : SharedActionHandler {
        public LoggingLevel Level { get; set; }
        public string Message { get; set; }
        public List<string> Parameters { get; set; }
        public List<Tuple<string, bool, MessagingHandlers.Helpers.IPropertyGenerator>> ReplaceTokens { get; set; }
        public List<Tuple<bool, MessagingHandlers.Helpers.IPropertyGenerator>> StructuredTokens { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context) {
            ILoggingHandler logger = ServiceRegistry.RequestService<ILoggingHandler>();

            if (logger == null) return Task.FromResult(true);

            var result = Message;

            // Parameters are applied from the property bag first, then ReplaceTokens run on that
            // already formatted text, and only then are surrounding spaces trimmed.
            if (Parameters != null && Parameters.Any()) {
                result = UIHandlers.MessageHelpers.FormatParameterMessage(result, Parameters, context, EvaluationContextSource.PropertyBag);
            }

            if (ReplaceTokens != null && ReplaceTokens.Any()) {
                result = UIHandlers.MessageHelpers.ReplaceUrlTokens(result, ReplaceTokens, context, true, true);
            }

            result = result.Trim(' ');

            object[] structuredTokens = null;
            // Structured tokens are evaluated in list order and passed alongside the message;
            // without any, null is passed.
            if (StructuredTokens != null && StructuredTokens.Any()) {
                structuredTokens = StructuredTokens.Select(st => context.GetValue(st.Item2)).Select(FormatToken).ToArray();
            }

            logger.LogMessage(Level, result, structuredTokens, false);

            return Task.FromResult(true);
        }

        /// <summary>
        /// JSON values are unwrapped to their string form so the logger gets plain text rather than
        /// JToken objects; any other value passes through unchanged.
        /// </summary>
        private object FormatToken(object item) {
            if (item is JToken) {
                return ((JToken)item).Value<string>();
            }

            return item;
        }
    }
}
