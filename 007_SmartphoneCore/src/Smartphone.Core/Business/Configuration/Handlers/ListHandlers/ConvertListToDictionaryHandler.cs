using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.ListHandlers
{
    /// <summary>
    /// Converts a JArray into a dictionary using a supplied key
    /// </summary>
    public class ConvertListToDictionaryHandler : SharedActionHandler
    {
        /// <summary>
        /// The name of the property key which will be used to lookup the object in a JTokenCollection
        /// </summary>
        public string DictionaryKeyProperty
        {
            get;
            set;
        }

        /// <summary>
        /// The name of the source property which holds the list / collection to convert
        /// </summary>
        public string SourceProperty
        {
            get;
            set;
        }

        /// <summary>
        /// The result property to store the list as a dictionary.
        /// </summary>
        public string ResultProperty
        {
            get;
            set;
        }

        /// <summary>
        /// Items that lack the key property are skipped. Two items whose keys have the same string
        /// form make ToDictionary throw an ArgumentException.
        /// </summary>
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var sourceData = context.GetProperty(SourceProperty, ContextSource) as JArray;

            if(sourceData == null)
            {
                // A missing or non-array source leaves the result property untouched and still
                // reports success.
                return Task.FromResult(true);
            }

            var processedData = sourceData.ToList()
                .Where(t => t[DictionaryKeyProperty] != null)
                .ToDictionary(t => t[DictionaryKeyProperty].ToString(), t => t);

            // The stored value is a Dictionary<string, JToken>, which is the only type
            // FindItemInDictionaryHandler accepts.
            context.UpdateBag(UpdateSource, ResultProperty, processedData, false);

            return Task.FromResult(true);
        }
    }
}
