/*
 * Copies a JSON object or array out of the evaluation context into a message. Both builders read
 * their property from Source, or from the current state when Source is unset. CopyObjectBuilder
 * either accepts or rejects the whole object on Condition, while CopyListBuilder filters the array
 * element by element. Each returns null when the property is missing or is not the expected JSON
 * kind.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    public class CopyObjectBuilder : IObjectBuilder
    {
        public ICondition               Condition                         { get; set; }
        public string                   MessagePropertyName               { get; set; }
        public string                   ObjectPropertyName                { get; set; }
        public bool                     RetrievePropertiesFromCurrentItem { get; set; }
        public EvaluationContextSource? Source                            { get; set; }

        public JToken GetValue(EvaluationContext context)
        {
            // The pattern match turns a missing value, or any token that is not an object (such as
            // a string or an array), into the null at the end.
            if (context.GetProperty(ObjectPropertyName, Source ?? EvaluationContextSource.CurrentState, false) is JObject entity)
            {
                if (Condition == null || context.Evaluate(Condition, entity))
                {
                    return entity;
                }
            }

            return null;
        }
    }
    
    public class CopyListBuilder : IObjectBuilder
    {
        public ICondition               Condition                         { get; set; }
        public string                   MessagePropertyName               { get; set; }
        public string                   ListPropertyName                  { get; set; }
        public bool                     RetrievePropertiesFromCurrentItem { get; set; }
        public EvaluationContextSource? Source                            { get; set; }

        public JToken GetValue(EvaluationContext context)
        {
            if (context.GetProperty(ListPropertyName, Source ?? EvaluationContextSource.CurrentState, false) is JArray array)
            {
                if (Condition == null)
                {
                    return array;
                }
                else
                {
                    // With a condition, the result is a new JArray holding only the passing
                    // elements; without one, the original array is returned. For example, three
                    // elements of which two pass give a two-element array, and if none pass the
                    // result is an empty array, not null.
                    return new JArray(array.Where(o => context.Evaluate(Condition, o)));
                }
            }

            return null;
        }
    }    
}
