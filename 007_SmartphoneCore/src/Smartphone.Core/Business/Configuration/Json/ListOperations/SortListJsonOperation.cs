/*
 * Sorts the items by SortFields through DbHelpers.Sort, which takes a JArray, so any other
 * sequence is first copied into a new array.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.Json.ListOperations
{
    public class SortListJsonOperation : JsonListOperation
    {
        public List<DynamicListSort> SortFields { get; set; }

        public override IEnumerable<JToken> Operate(IEnumerable<JToken> data, JContainer initial, EvaluationContext context)
        {
            if (data is JArray items)
            {
                // An incoming JArray is passed on as it is, without a copy.
                return DbHelpers.Sort(items, SortFields, context);
            }

            return DbHelpers.Sort(new JArray(data), SortFields, context);

        }
    }
}
