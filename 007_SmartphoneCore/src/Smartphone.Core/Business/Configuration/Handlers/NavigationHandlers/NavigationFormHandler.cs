/*
 * Picks the next process for the current worker: either a fixed DestinationForm or the first
 * FormConditions entry whose condition evaluates true. It then reports whether the current process
 * should complete or continue. Without a current IProcess it halts and sets nothing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

using Smartphone.Core.Business.Configuration.Actions;

namespace Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers
{
    public class NavigationFormHandler : DynamicFormActionHandler
    {
        public bool CompleteCurrentProcess { get; set; }

        public string DestinationForm { get; set; }

        public List<Tuple<ICondition, string>> FormConditions { get; set; }


        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var iWorker = context.CurrentProcess as IProcess;
            if (iWorker == null)
            {
                return Task.FromResult<HandlerResult>(new HandlerResult(HandlerResults.Halt));
            }

            // A non-empty DestinationForm takes precedence, and FormConditions is then not read.
            if (!string.IsNullOrEmpty(this.DestinationForm))
            {
                iWorker.Config.Navigation.SetNextProcess(this.DestinationForm);
                return Task.FromResult<HandlerResult>(new HandlerResult(this.CompleteCurrentProcess ? HandlerResults.ProcessComplete : HandlerResults.Continue));
            }
            else
            {
                // Conditions are tried in list order and only the first match is applied. When
                // none match, no next process is set, but the result is still ProcessComplete or
                // Continue as configured.
                foreach (var c in this.FormConditions)
                {
                    if (context.Evaluate(c.Item1))
                    {
                        iWorker.Config.Navigation.SetNextProcess(c.Item2);
                        break;
                    }
                }
            }

            return Task.FromResult<HandlerResult>(new HandlerResult(this.CompleteCurrentProcess ? HandlerResults.ProcessComplete : HandlerResults.Continue));
        }
    }
}
