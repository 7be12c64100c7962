/*
 * Counts the tokens a JSON path selects under the given token. When a condition is set, only the
 * tokens for which the context evaluates it as true are counted.
 */
namespace Smartphone.Core.Business.Configuration.Json.Operations
{
    using System;
    using System.Linq;

    using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
    using Smartphone.Core.Business.DynamicForms;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public class JsonCountPropertyOperation : IJsonPropertyOperation
    {
        public string Path
        {
            get;
            set;
        }

        public string SubToken
        {
            get;
            set;
        }

        public ICondition Condition
        {
            get;
            set;
        }

        public object GetProperty(JToken obj, EvaluationContext context)
        {
            var sourceTokens = obj.SelectTokens(this.Path);

            if (this.Condition == null)
            {
                // Without a condition every selected token counts, and a path that matches nothing
                // gives zero.
                return sourceTokens.Count();
            }

            return sourceTokens.Count(c => context.Evaluate(this.Condition, c));
        }
    }
}
