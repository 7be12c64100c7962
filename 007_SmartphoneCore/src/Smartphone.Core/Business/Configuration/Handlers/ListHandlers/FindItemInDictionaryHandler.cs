using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.ListHandlers
{
    /// <summary>
    /// A handler which uses a lookup value to find an item in a dictionary
    /// </summary>
    public class FindItemInDictionaryHandler : SharedActionHandler
    {
        /// <summary>
        /// Gets or sets the dictionary property.
        /// </summary>
        /// <value>The dictionary property.</value>
        public string DictionaryProperty
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the lookup property.
        /// </summary>
        /// <value>The lookup property.</value>
        public string LookupProperty
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the result property.
        /// </summary>
        /// <value>The result property.</value>
        public string ResultProperty
        {
            get;
            set;
        }

        /// <summary>
        /// Every failure path (no dictionary, no lookup value, no match) removes the result
        /// property, so a stale match from an earlier run never survives.
        /// </summary>
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // Any other type, including a plain JObject, counts as missing.
            var dictionary = context.GetProperty(DictionaryProperty, ContextSource) as Dictionary<string, JToken>;

            if(dictionary == null)
            {
                context.RemoveProperty(UpdateSource, ResultProperty);
                return Task.FromResult(true);
            }

            //read the lookup value from the context
            var lookupValue = context.GetProperty(LookupProperty, ContextSource);

            if(lookupValue == null)
            {
                context.RemoveProperty(UpdateSource, ResultProperty);
                return Task.FromResult(true);
            }

            JToken result;

            // The lookup value is compared by its ToString form, the same form
            // ConvertListToDictionaryHandler used to build the keys. The default string comparer
            // is case-sensitive.
            if (dictionary.TryGetValue(lookupValue.ToString(), out result))
            {
                context.UpdateBag(UpdateSource, ResultProperty, result, false);
            }
            else
            {
                context.RemoveProperty(UpdateSource, ResultProperty);
            }

            return Task.FromResult(true);
        }
    }
}
