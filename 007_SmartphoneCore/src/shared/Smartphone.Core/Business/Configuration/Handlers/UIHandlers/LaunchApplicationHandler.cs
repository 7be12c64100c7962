/*
 * Launches an external app by URL, taken either from a context property or from AppUrlPattern,
 * with tokens filled in by MessageHelpers.ReplaceUrlTokens when any are configured. If the form
 * navigator says the URL can be launched, the app is opened, optionally as a new task. Otherwise
 * the fallback handlers run in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class LaunchApplicationHandler : DynamicFormActionHandler
    {
        public string AppUrlPattern { get; set; }

        public List<Tuple<string, bool, IPropertyGenerator>> AppUrlTokens { get; set; }

        public string AppUrlProperty { get; set; }

        public bool StartAsNewTask { get; set; }

        public List<IDynamicFormActionHandler> FallbackHandlers { get; set; }

        public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            string url = string.Empty;

            // A configured AppUrlProperty takes priority over AppUrlPattern even when it resolves
            // to null; in that case token replacement runs on an empty string.
            if (!string.IsNullOrEmpty(AppUrlProperty))
            {
                var tempUrl = context.GetProperty(AppUrlProperty, ContextSource, false);
                if (tempUrl != null)
                {
                    url = tempUrl.ToString();
                }

                if (AppUrlTokens != null && AppUrlTokens.Any())
                {
                    url = MessageHelpers.ReplaceUrlTokens(url, AppUrlTokens, context, false, true);
                }
            }
            else
            {
                url = AppUrlTokens != null && AppUrlTokens.Any() ? MessageHelpers.ReplaceUrlTokens(AppUrlPattern, AppUrlTokens, context, false, true) : AppUrlPattern;
            }

            var launcher = ServiceRegistry.RequestService<IFormNavigator>();
            if (await launcher.CanLaunchApp(url))
            {
                launcher.LaunchApp(url, StartAsNewTask);
            }
            else if (FallbackHandlers != null)
            {
                // Call fallback handlers
                foreach (var handler in FallbackHandlers)
                {
                    handler.SetProfilerRun(ProfilerRun);
                    // Fallbacks receive the original action; the first result other than Continue
                    // is returned at once and skips the rest.
                    var res = await handler.CallHandler(action, context);
                    if (res.Result != HandlerResults.Continue)
                        return res;
                }
            }

            return new HandlerResult();
        }
    }
}
