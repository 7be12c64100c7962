/*
 * Reports the current process as canceled by returning ProcessCanceled with EndProcess as the
 * result data. The action and context are not read.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers
{
    public class ProcessCancelActionHandler : DynamicFormActionHandler
    {
        public string EndProcess { get; set; }


        public override Task<HandlerResult> Handle(Actions.DynamicFormAction action, EvaluationContext context)
        {
            return Task.FromResult<HandlerResult>(new HandlerResult(HandlerResults.ProcessCanceled) { Data = this.EndProcess });
        }
    }
}
