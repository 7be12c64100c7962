/*
 * List operation that keeps the items passing OuterCondition, or all items when it is null. For
 * each kept item it takes the first token under ListPropertyPath that passes InnerCondition, or
 * simply the first token when InnerCondition is null. The output has one entry per kept item.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Linq;
using Smartphone.Core.Business.Configuration.Json;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.JsonHandlers.Helpers
{
    public class TakeSubListItemsJsonOperation : JsonListOperation
    {
        public string ListPropertyPath { get; set; }

        public ICondition OuterCondition { get; set; }

        public ICondition InnerCondition { get; set; }

        public override IEnumerable<JToken> Operate(IEnumerable<JToken> data, JContainer initial, EvaluationContext context)
        {
            if (data == null)
            {
                return null;
            }

            if (OuterCondition != null)
            {
                data = data.Where(t => context.Evaluate(OuterCondition, t));
            }

            var results = new List<JToken>();
            foreach (var item in data)
            {
                var result = item.SelectTokens(ListPropertyPath).FirstOrDefault(t => InnerCondition == null || context.Evaluate(InnerCondition, t));
                // An item with no matching inner token adds null, so each output position still
                // matches a kept item. Example: lines [{"q":0},{"q":2}] with an InnerCondition of
                // q > 0 adds {"q":2}.
                results.Add(result);
            }

            return results;
        }
    }
}
