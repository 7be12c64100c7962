/*
 * Applies each configured JSON operation, in order, to the token stored under PropertyName, then
 * writes that same token back to the bag under the same name.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Json;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.JsonHandlers
{
    public class JsonOperationsHandler : SharedActionHandler
    {
        public string PropertyName { get; set; }

        public List<IJsonOperation> Operations { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // get source
            var source = context.GetProperty(PropertyName) as JToken;
            // A missing value, or a value that is not a JToken, skips every operation; the handler
            // still returns true.
            if (source != null)
            {
                foreach (var operation in Operations)
                {
                    operation.Operate(source, context);
                }

                context.UpdateBag(UpdateSource, PropertyName, source, false, false);
            }

            return Task.FromResult(true);
        }
    }
}
