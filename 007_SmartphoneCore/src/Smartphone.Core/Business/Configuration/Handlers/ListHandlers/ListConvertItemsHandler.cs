using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using System.Collections.Generic;
using System;

namespace Smartphone.Core.Business.Configuration.Handlers.ListHandlers
{
    /// <summary>
    /// A handler which converts objects in a JArray to generated properties
    /// </summary>
    public class ListConvertItemsHandler : SharedActionHandler
    {
        public ListConvertItemsHandler()
        {
            // Both lists start empty, so the handler works when the configuration supplies only
            // one of them.
            GeneratedProperties = new List<Tuple<string, IPropertyGenerator>>();
            SelectedProperties = new List<Tuple<string, string>>();
        }

        /// <summary>
        /// Gets or sets the source property.
        /// </summary>
        /// <value>The source property.</value>
        public string SourceProperty
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the condition to test the source list items again, if true will be processed
        /// </summary>
        /// <value>The source list condition.</value>
        public ICondition SourceListCondition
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
        /// Gets or sets the generated properties which are stored in the converted objects
        /// </summary>
        /// <value>The generated properties.</value>
        public List<Tuple<string, IPropertyGenerator>> GeneratedProperties
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the selected properties (uses a json path expression)
        /// </summary>
        /// <value>The selected properties.</value>
        public List<Tuple<string, string>> SelectedProperties
        {
            get;
            set;
        }

        /// <summary>
        /// Produces one new JObject for each item that passes SourceListCondition. A missing or
        /// non-array source leaves the result untouched. An empty source stores an empty array.
        /// </summary>
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            if(context.GetProperty(SourceProperty, ContextSource) is JArray source)
            {
                var resultJArray = new JArray();

                foreach (var item in source)
                {
                    // Conditions and generators that read the current token see this item only
                    // inside the using block; the continue below still disposes the scope.
                    using(context.WithCurrentItem(item))
                    {
                        if(SourceListCondition != null)
                        {
                            if(!context.Evaluate(SourceListCondition, source: EvaluationContextSource.CurrentToken))
                            {
                                continue;
                            }
                        }

                        var converted = new JObject();

                        foreach(var generatedProp in GeneratedProperties)
                        {
                            // A generator that returns null adds no property at all, rather than a
                            // JSON null.
                            var genValue = context.GetValue(generatedProp.Item2);

                            if (genValue != null)
                            {
                                // Names must be unique across GeneratedProperties and
                                // SelectedProperties, because JObject.Add throws on a name that is
                                // already present.
                                converted.Add(generatedProp.Item1, JToken.FromObject(genValue));
                            }
                        }

                        foreach(var selectProp in SelectedProperties)
                        {
                            // Selected values are read straight from the item with JSON path, not
                            // through the context. A path that matches more than one token makes
                            // SelectToken throw.
                            converted.Add(selectProp.Item1, item.SelectToken(selectProp.Item2));
                        }
                        resultJArray.Add(converted);
                    }                    
                }

                context.UpdateBag(UpdateSource, ResultProperty, resultJArray, false);
            }

            return Task.FromResult(true);
        }
    }
}
