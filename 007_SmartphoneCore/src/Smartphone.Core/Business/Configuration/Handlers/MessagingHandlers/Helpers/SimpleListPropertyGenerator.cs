/*
 * Projects each element of a JSON array in the context to the token at PropertyPath, optionally
 * keeping only elements that satisfy Condition, and returns a new array of those tokens. The two
 * classes share this logic. One serves as a message property generator returning an object, the
 * other as an object builder returning a JToken.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    public class SimpleListMessagePropertyGenerator : IMessagePropertyGenerator, IPropertyGenerator
    {
        public ICondition               Condition                         { get; set; }
        public string                   MessagePropertyName               { get; set; }
        public string                   ListPropertyName                  { get; set; }
        public string                   PropertyPath                      { get; set; }
		public bool                     RetrievePropertiesFromCurrentItem { get; set; }
		public EvaluationContextSource? Source                            { get; set; }

		public object GetValue(EvaluationContext context)
        {
	        // GetSourceForItem resolves Source and the current-item flag together. A missing
	        // value, or one that is not an array, gives null rather than an empty array.
	        if (context.GetProperty(ListPropertyName, context.GetSourceForItem(Source, RetrievePropertiesFromCurrentItem), false) is JArray list)
	        {
		        if (Condition == null)
		        {
			        // For three objects with PropertyPath "id", the result holds their three id
			        // tokens in list order.
			        return new JArray(list.Select(it => it.SelectToken(PropertyPath)));
		        }
		        else
		        {
			        return new JArray(list.Where(o => context.Evaluate(Condition, o)).Select(it => it.SelectToken(PropertyPath)));
		        }
	        }

	        return null;
        }
    }

    public class SimpleListBuilder : IObjectBuilder
    {
        public ICondition               Condition                         { get; set; }
        public string                   MessagePropertyName               { get; set; }
        public string                   ListPropertyName                  { get; set; }
        public string                   PropertyPath                      { get; set; }
		public bool                     RetrievePropertiesFromCurrentItem { get; set; }
		public EvaluationContextSource? Source                            { get; set; }

		public JToken GetValue(EvaluationContext context)
        {
	        // Same selection as SimpleListMessagePropertyGenerator, returned directly as a JToken.
	        if (context.GetProperty(ListPropertyName, context.GetSourceForItem(Source, RetrievePropertiesFromCurrentItem), false) is JArray list)
	        {
		        if (Condition == null)
		        {
			        return new JArray(list.Select(it => it.SelectToken(PropertyPath)));
		        }
		        else
		        {
			        return new JArray(list.Where(o => context.Evaluate(Condition, o)).Select(it => it.SelectToken(PropertyPath)));
		        }
	        }

	        return null;
        }
    }
}
