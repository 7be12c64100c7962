/*
 * Appends the items of a second array, looked up by name through the evaluation context, after the
 * incoming items and returns the combined array.
 */
using System.Collections.Generic;

using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Json.ListOperations
{
    public class CombineListJsonListOperation : JsonListOperation
    {
        public string SecondListPropertyName
        {
            get;
            set;
        }

        public override IEnumerable<JToken> Operate(IEnumerable<JToken> data, JContainer initial, EvaluationContext context)
        {
            var listProp = context.GetProperty(this.SecondListPropertyName) as JArray;
            if (listProp != null)
            {
                var newData = new JArray(data);
                foreach (var item in listProp)
                {
                    newData.Add(item);
                }

                return newData;
            }

            // When the named property is missing or is not a JArray, the incoming sequence comes
            // back unchanged.
            return data;
        }
    }
}
