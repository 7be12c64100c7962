/*
 * Copies a loop process's items into a new JArray and stores it under the configured name in the
 * parent process's property bag. For any other kind of process it does nothing, and it always
 * returns true.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.ProcessHandlers
{
    public class LoopProcessSaveHandler: ProcessActionHandler
    {
        public string ParentPropertyName { get; set; }
        public override Task<bool> Handle(ProcessAction action, EvaluationContext context)
        {
            if (context.CurrentProcess is LoopProcess l)
            {
                JArray arr = new JArray(l.Items);
                context.ParentProcess.PropertyBag.UpdateBag(ParentPropertyName, arr);
            }
            return Task.FromResult(true);
        }
    }
}
