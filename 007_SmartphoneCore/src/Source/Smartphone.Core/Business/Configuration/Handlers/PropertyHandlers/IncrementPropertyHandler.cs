/*
 * Reads an integer property from the resolved context source, increases it and writes it back
 * under the same name. Individual adds one. ListCount adds the element count of a JSON array held
 * in another property, read from the same source. Missing or non-integer values count as 0.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class IncrementPropertyHandler : SharedActionHandler
    {
        public enum IncrementType
        {
            Individual,
            ListCount
        }
        
        public IncrementPropertyHandler()
        {
            Type = IncrementType.Individual;
        }

        public string PropertyName { get; set; }
        public IncrementType Type { get; set; }
        public string ListPropertyName { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // Passes true to GetSourceForProcess; the source it resolves is used for both reads
            // and for the write-back.
            var source = context.GetSourceForProcess(ContextSource, true);
            var propValue = context.GetProperty(PropertyName, source);
            var value = 0;
            if(propValue != null)
            {
                // Parses the string form. For example, "7" gives 7, while "7.5" or "abc" fail and
                // start again from 0.
                if(!int.TryParse(propValue.ToString(), out value))
                {
                    value = 0;
                }
            }
            switch(Type)
            {
                case IncrementType.Individual:
                {
                    value++;
                    break;
                }
                case IncrementType.ListCount:
                {
                    if(!string.IsNullOrEmpty(ListPropertyName))
                    {
                        var list = context.GetProperty(ListPropertyName, source) as JArray;
                        if(list != null)
                        {
                            // For example, a value of 3 and a list of 4 items give 7. An empty
                            // ListPropertyName or a non-array property leaves the value unchanged.
                            value += list.Count;
                        }
                    }
                    break;
                }
            }
            // Always writes an int, even when the property held a string before.
            context.UpdateBag(source, PropertyName, value);
            return Task.FromResult(true);
        }
    }
}
