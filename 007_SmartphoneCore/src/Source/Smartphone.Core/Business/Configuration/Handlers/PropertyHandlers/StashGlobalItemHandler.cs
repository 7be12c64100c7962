/*
 * Copies one context property into the global bucket under GlobalPropertyName, skipping null
 * values.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class StashGlobalItemHandler : SharedActionHandler
    {
        public string GlobalPropertyName { get; set; }
        public string PropertyName { get; set; }
        public bool SourceItemFromParentProcess { get; set; }
        
        public bool SourceItemFromCurrentItem { get; set; }
        
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // An explicit ContextSource wins. Otherwise SourceItemFromCurrentItem selects the
            // current token; if it is false, null leaves the choice to GetSourceForProcess, which
            // also receives the parent-process flag.
            var contextSource = context.GetSourceForProcess(ContextSource ?? (SourceItemFromCurrentItem ? EvaluationContextSource.CurrentToken : default(EvaluationContextSource?)), SourceItemFromParentProcess);
            var prop = context.GetProperty(PropertyName, contextSource);
            // Null values are not stashed, so an earlier value under the same global name
            // survives.
            if (prop != null)
            {
                var globalBucket = ServiceRegistry.RequestService<GlobalBucket>();
                if (globalBucket != null)
                {
                    globalBucket.AddItem(GlobalPropertyName, prop);
                }
            }
            return Task.FromResult(true);
        }
    }
}
