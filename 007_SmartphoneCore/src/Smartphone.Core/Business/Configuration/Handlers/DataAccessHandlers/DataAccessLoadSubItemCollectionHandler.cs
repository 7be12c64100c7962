using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess {
    /// <summary>
    /// Merges the items of CollectionName into ResultCollection. Each item is stamped with the
    /// parent process's key, and an existing item with the same KeyPropertyName value is replaced.
    /// </summary>
    public class DataAccessLoadSubItemCollectionHandler
        : SharedActionHandler {
        #region Castle properties

        public String CollectionName { get; set; }
        public ICondition Condition { get; set; }

        /// <summary>
        /// If this property is true the evaluation context will start looking for the collection to insert in the parent process
        /// </summary>
        public bool FindCollectionInParentProcess { get; set; }

        /// <summary>
        /// Name of the field which holds the key to associted the loaded collectiion with
        /// It's value will be inserted in each item of the collection in the field of the same name
        /// </summary>
        public String ParentKeyPropertyName { get; set; }

        /// <summary>
        /// Name of the field which holds the unique key of the collection to insert. It is used to handle insertion in an existing collection
        /// by replacing existing objects
        /// </summary>
        public String KeyPropertyName { get; set; }

        public String ResultCollection { get; set; }

        #endregion

        protected override Task<bool> SharedHandlerImpl(
            EvaluationContext context) {
            var csource = context.GetSourceForProcess(ContextSource,
                FindCollectionInParentProcess);
            var inputCollection =
                context.GetProperty(CollectionName, csource) as JArray;
            // A missing or non-array source is the only case that reports failure.
            if (inputCollection == null) {
                return Task.FromResult(false);
            }

            // The parent key is always read from the parent process, whatever
            // FindCollectionInParentProcess says.
            var psource = context.GetSourceForProcess(null, true);
            var parentKey = context.GetProperty(ParentKeyPropertyName, psource);
            var resultCollection =
                context.GetProperty(ResultCollection, ContextSource, false) as
                    JArray;
            if (resultCollection == null) {
                resultCollection = new JArray();
                context.UpdateBag(UpdateSource, ResultCollection,
                    resultCollection);
            }

            foreach (JToken c in inputCollection) {
                if (Condition != null)
                    if (!context.Evaluate(Condition, c))
                        continue;

                // Keys compare as strings. An item without KeyPropertyName has a null key, so it
                // replaces the first existing item that also lacks one.
                var itemKey = c.Value<string>(KeyPropertyName);
                var existingTag =
                    resultCollection.FirstOrDefault(t =>
                        t.Value<string>(KeyPropertyName) == itemKey);
                // Items must be JSON objects. The key is written into the source item itself, not
                // only into the copy in the result.
                if (((JObject) c).Property(ParentKeyPropertyName) == null)
                    ((JObject) c).Add(ParentKeyPropertyName,
                        JToken.FromObject(parentKey));
                else
                    ((JObject) c)[ParentKeyPropertyName] = JToken.FromObject(parentKey);
                if (existingTag == null) {
                    resultCollection.Add(c);
                } else {
                    var indexOf = resultCollection.IndexOf(existingTag);
                    if (indexOf >= 0) {
                        // Replacing in place keeps the existing item's position in the result.
                        resultCollection[indexOf].Replace(c);
                    }
                }
            }

            return Task.FromResult(true);
        }
    }
}
