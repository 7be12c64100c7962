/*
 * Builds a fixed pipeline: a SelectSomeJsonListOperation carrying selectCondition when one is
 * given, then a SelectValueJsonListOperation carrying token. The aggregator returns one item: the
 * first one as a string when skip is zero or less, otherwise the item at index skip.
 */
using System;
using Smartphone.Core.Business.Configuration.Handlers.JsonHandlers.Helpers;
using Smartphone.Core.Business.Configuration.Json.ListOperations;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.Handlers.JsonHandlers
{
    public class SelectPropertyJsonManipulator : JsonManipulator
    {
        public SelectPropertyJsonManipulator(ICondition selectCondition, String token, int skip = 0)
        {
            this.Operations = new List<Json.IJsonListOperation>();

            if (selectCondition != null)
            {
                this.Operations.Add(new SelectSomeJsonListOperation() { Condition = selectCondition });
            }

            this.Operations.Add(new SelectValueJsonListOperation() { Token = token });

            if (skip > 0)
            {
                // Example: skip 2 returns the third item as a token rather than a string.
                this.Aggregator = new SkipItemsJsonObjectAggregator() { SkipCount = skip };
            }
            else
            {
                // With neither Condition nor TokenPath set, this aggregator returns the first
                // token converted to a string.
                this.Aggregator = new FirstOrDefaultJsonPropertyAggregator();
            }
        }
    }
}
