/*
 * Builds a counting pipeline for a list. When a condition is given, a select step first keeps only
 * matching items. A count step then runs, and the first-or-default aggregator turns the count into
 * the single result.
 */
using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.Handlers.JsonHandlers.Helpers;
using Smartphone.Core.Business.Configuration.Json;
using Smartphone.Core.Business.Configuration.Json.ListOperations;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.JsonHandlers
{
    public class CountListJsonManipulator : JsonManipulator
    {
        public CountListJsonManipulator(ICondition selectCondition)
        {
            Operations = new List<IJsonListOperation>();
            if (selectCondition != null) { Operations.Add(new SelectSomeJsonListOperation() { Condition = selectCondition }); }
            Operations.Add(new CountJsonListOperation());
            Aggregator = new FirstOrDefaultJsonPropertyAggregator();
        }
    }
}
