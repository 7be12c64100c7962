using System;
using System.Linq;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Json;
using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.Handlers.ListHandlers
{
    public class ListFindItemHandler : SharedActionHandler
    {
        /// <summary>
        /// The collection which will be used to locate the item
        /// </summary>
        public string CollectionProperty
        {
            get;
            set;
        }

        /// <summary>
        /// The result to use when the item is located
        /// </summary>
        public string ResultProperty
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [search should include inner collection of objects].  If not null or empty it will be used to find an
        /// inner collection within each item on the main collection (if it exists)
        /// </summary>
        /// <value><c>true</c> if [search in inner collection]; otherwise, <c>false</c>.</value>
        public string PathOfInnerCollection
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the find item condition.
        /// </summary>
        /// <value>The find item condition.</value>
        public ICondition FindItemCondition
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the update operations.
        /// </summary>
        /// <value>The update operations.</value>
        public List<Tuple<string, IJsonPropertyOperation>> UpdateOperations
        {
            get;
            set;
        }

        /// <summary>
        /// Finds the first JObject that satisfies FindItemCondition, applies UpdateOperations to it
        /// in place and stores it. If there is no collection or no match, the result property is
        /// removed.
        /// </summary>
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            if(context.GetProperty(this.CollectionProperty, this.ContextSource) is JArray collection)
            {
                // get all the underlying collections
                var searchCollection = string.IsNullOrEmpty(this.PathOfInnerCollection) ?
                                        collection.OfType<JObject>() :
                                        collection.SelectMany(c => c.SelectTokens(this.PathOfInnerCollection)).OfType<JObject>();

                // The query is lazy, so conditions are evaluated only up to the first match.
                var objectToFind = searchCollection.FirstOrDefault(item => context.Evaluate(FindItemCondition, item));

                if(objectToFind != null)
                {
                    if(this.UpdateOperations != null)
                    {
                        foreach (var updateOp in UpdateOperations)
                        {
                            var newValue = updateOp.Item2.GetProperty(objectToFind, context);

                            // A new value whose string form is empty leaves that property as it
                            // was.
                            if(! String.IsNullOrEmpty(newValue.ToString()))
                            {
                                // The update modifies the object inside the source collection
                                // itself.
                                JsonPropertyOperationHelpers.UpdateProperty(updateOp.Item2, objectToFind, updateOp.Item1, newValue);
                            }
                        }                        
                    }

                    context.UpdateBag(UpdateSource, this.ResultProperty, objectToFind, false);

                    return Task.FromResult(true);
                }
            }

            // nothing found, remove result property 
            context.RemoveProperty(UpdateSource, this.ResultProperty);
            return Task.FromResult(true);
        }
    }
}
