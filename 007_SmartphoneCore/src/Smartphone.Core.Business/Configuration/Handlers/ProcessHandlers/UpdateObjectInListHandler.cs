/*
 * Finds one element of a JSON array and updates it through property operations. When
 * AddIfNotExists is set and no element matches, it builds a new element from a context property
 * and appends it. The element is found either by key value or as the first element that passes
 * Condition. Afterwards the collection is published by a forced async update in async mode; in
 * synchronous mode it is published through UpdateBag, but only when an element was added.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Json;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.ProcessHandlers
{
    /// <summary>
    /// Update an object present in a list in place using either an update operation or generated value.
    /// </summary>
    public class UpdateObjectInListHandler : ProcessActionHandler
    {
        public string CollectionProperty { get; set; }

        public string KeyProperty { get; set; }

        public ICondition Condition { get; set; }

        public List<Tuple<string, IJsonPropertyOperation>> UpdateOperations { get; set; }

        /// <summary>
        /// Adds an object if it does not exist.
        /// </summary>
        public bool AddIfNotExists { get; set; }

        public string AddPropertyName { get; set; }

        public bool Async { get; set; }

        public override async Task<bool> Handle(ProcessAction action, EvaluationContext context)
        {
            var configurationManager = ServiceRegistry.RequestService<IConfigurationManager>();
            // Async mode applies when either this handler's flag or the global UseAsyncHandlers
            // setting is on.
            bool async = this.Async || configurationManager.UseAsyncHandlers;

            // When ContextSource is unset, the collection is read from the property bag.
            var collection = async
                ? await context.GetPropertyAsync(CollectionProperty, ContextSource.GetValueOrDefault(EvaluationContextSource.PropertyBag)) as JArray
                : context.GetProperty(CollectionProperty, ContextSource.GetValueOrDefault(EvaluationContextSource.PropertyBag)) as JArray;

            // This handler can be used to initialise a collection. If it doesn't exist we still want to add to it if required.
            if (collection == null && AddIfNotExists)
            {
                // A missing collection is started empty, so the first added object creates the
                // list.
                collection = new JArray();
            }
                
            if (collection != null)
            {
                var testObject = (JToken)null;
                // When KeyProperty is set, Condition is ignored, even if the context has no value
                // for that key.
                if (!string.IsNullOrEmpty(KeyProperty))
                {
                    var keyProperty = context.GetProperty(KeyProperty, ContextSource);
                    if (keyProperty != null)
                    {
                        // Compares string forms. For example, with KeyProperty "Id" and a context
                        // Id of 42, this matches the first element whose "Id" reads as "42".
                        testObject = collection.FirstOrDefault(c => c.Value<string>(KeyProperty) == keyProperty.ToString());
                    }
                }
                else if (Condition != null)
                {
                    // Update the first item which will pass the specified condition.
                    testObject = collection.FirstOrDefault(c => context.Evaluate(Condition, c));
                }

                // The first match is the only element updated; any later duplicates are left as
                // they are.
                if (testObject != null)
                {
                    foreach (var operation in UpdateOperations)
                    {
                        var val = operation.Item2.GetProperty(testObject, context);
                        // An operation whose value reads as an empty string is skipped.
                        if (!string.IsNullOrEmpty(val.ToString()))
                        {
                            operation.Item2.UpdateProperty(testObject, operation.Item1, val);
                        }
                    }
                }
                else if (AddIfNotExists)
                {
                    // The template is read from ContextSource without the PropertyBag default, and
                    // anything that is not a JObject adds nothing.
                    var addObject = context.GetProperty(AddPropertyName, ContextSource) as JObject;
                    if (addObject != null)
                    {
                        // The new object is the current item while its operations run, so their
                        // values can refer to it.
                        using (context.WithCurrentItem(addObject))
                        {
                            foreach (var operation in UpdateOperations)
                            {
                                var val = operation.Item2.GetProperty(addObject, context);
                                if (!string.IsNullOrEmpty(val.ToString()))
                                {
                                    operation.Item2.UpdateProperty(addObject, operation.Item1, val);
                                }
                            }
                        }

                        // Appended only after all operations have filled it in.
                        collection.Add(addObject);

                        // We need to notify that the collection has been committed, in order for the update
                        // to be made available in the next database persistence operation.
                        if (!async)
                        {
                            // In synchronous mode, only the add case commits through UpdateBag;
                            // in-place updates of existing elements are not re-published here.
                            context.UpdateBag(this.UpdateSource.GetValueOrDefault(EvaluationContextSource.PropertyBag), CollectionProperty, collection, false, true);
                        }
                    }
                }
            }

            if (async)
            {
                // The async path publishes in every case, even when no element changed or the
                // collection is still null.
                context.UpdatePropertyAsync(this.UpdateSource.GetValueOrDefault(EvaluationContextSource.PropertyBag), CollectionProperty, collection, PropertyBag.PropertyBagUpdateType.Force); 
            }
            return true;
        }
    }
}
