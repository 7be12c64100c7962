/*
 * Runs a configured list of action handlers in order as a scheduled task. It wraps ActionType and
 * TaskData in a DynamicFormAction and passes a default EvaluationContext to each handler,
 * profiling the run when profiling is on. The returned bool is false on a missing handler list, a
 * missing dynamic-form service or any exception. Otherwise the result depends on
 * RunNotificationsOnResult and on whether a handler halted or cancelled.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Profiler;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Tasks
{
    public class HandlerScheduledTask : ScheduledTask
    {
        public List<IDynamicFormActionHandler> Handlers { get; set; }
        public ActionType ActionType { get; set; }
        public override bool RequiresAuthentication { get; set; }
        public override bool RequiresInApplication { get; set; }
        public override bool RequiresInAppAndAuth { get; set; }
        public HandlerResults? RunNotificationsOnResult { get; set; }

        public override async Task<bool> PerformSync()
        {
            if (Handlers == null)
            {
                return false;
            }

            var dynamicForms = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
            var profiler = ServiceRegistry.RequestService<ProfilerManager>();

            // Stays null unless profiling is active; each handler receives it, so all handlers log
            // against the same run.
            Guid? run = null;

            if (dynamicForms != null)
            {
                try
                {
                    var action = new DynamicFormAction(ActionType)
                    {
                        Data = TaskData,
                    };

                    if (profiler.IsEnabled && profiler.IsProfiling)
                    {
                        run = profiler.StartRun(dynamicForms, action);
                    }

                    var context = EvaluationContext.Default();
                    // Stays null unless RunNotificationsOnResult is set. Each handler overwrites
                    // it, so only the last handler that ran decides it.
                    bool? notify = null;
                    foreach (var handler in Handlers)
                    {
                        handler.SetProfilerRun(run);
                        var result = await handler.CallHandler(action, context);
                        if (RunNotificationsOnResult.HasValue)
                        {
                            notify = RunNotificationsOnResult.Value == result.Result;
                        }

                        // Stops at the first halt or cancel. With RunNotificationsOnResult = Halt,
                        // a halting handler returns true; with it unset, a halt returns false.
                        if (result.Result == HandlerResults.Halt || result.Result == HandlerResults.ProcessCanceled)
                        {
                            return notify ?? false;
                        }
                    }

                    // Reached only when every handler ran without halting. With
                    // RunNotificationsOnResult unset this gives true; otherwise it gives whether
                    // the last result matched.
                    return notify ?? true;
                }
                catch (Exception)
                {
                    return false;
                }
                finally
                {
                    // Sits in finally so a started run is closed even when a handler throws.
                    if (profiler.IsEnabled && profiler.IsProfiling)
                    {
                        profiler.StopRun(run);
                    }
                }
            }

            return false;
        }
    }
}
