/*
 * Edits each element of a JSON array in place, then announces that the array has changed. The
 * array comes from the current token or from a process property bag. Each element becomes the
 * current item, is tested against Condition, and is then updated by property operations, value
 * generators and property generators, in that order. The change is then published to the parent
 * bag or to UpdateSource, either as a forced async property update or as a change notification.
 * Async mode applies when either this handler's flag or the configuration manager's
 * UseAsyncHandlers is set.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Json;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.ProcessHandlers
{
    public class UpdateItemsInListHandler : SharedActionHandler
    {
        public UpdateItemsInListHandler()
        {
            PropertyOperations = new List<Tuple<string, IJsonPropertyOperation>>();
            ValueGenerators = new List<Tuple<string, IValueGenerator>>();
            PropertyGenerators = new List<Tuple<string, IPropertyGenerator>>();
        }

        public string CollectionMetadataProperty { get; set; }

        public ICondition Condition { get; set; }

        public List<Tuple<string, IJsonPropertyOperation>> PropertyOperations { get; set; }

        public List<Tuple<string, IValueGenerator>> ValueGenerators { get; set; }

        public List<Tuple<string, IPropertyGenerator>> PropertyGenerators { get; set; }

        /// <summary>
        /// If the process is a child process, then the source collection will only be fetched from that source if
        /// this flag is set.
        /// </summary>
        public bool SourceCollectionFromChildProcess { get; set; }
        public bool SourceCollectionFromCurrentItem { get; set; }

        public bool Async { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            if (context.CurrentProcess == null)
            {
                return false;
            }

            var configurationManager = ServiceRegistry.RequestService<IConfigurationManager>();
            // Either flag switches both the read and the publish step to their async forms.
            bool async = this.Async || configurationManager.UseAsyncHandlers;

            // SourceCollectionFromCurrentItem takes priority over everything else. Otherwise the
            // negated child flag goes in the same argument position where
            // ProcessAggregationHandler passes UseParentProcessForPropertyBag.
            var collection = SourceCollectionFromCurrentItem
                ? context.GetProperty(CollectionMetadataProperty, EvaluationContextSource.CurrentToken) as JArray
                : async
                    ? await context.GetPropertyAsync(CollectionMetadataProperty, context.GetSourceForProcess(ContextSource, !this.SourceCollectionFromChildProcess)) as JArray
                    : context.GetProperty(CollectionMetadataProperty, context.GetSourceForProcess(ContextSource, !this.SourceCollectionFromChildProcess)) as JArray;
            if (collection != null)
            {
                // The snapshot list holds the array's own element tokens, so edits made through it
                // change the original array.
                var collectionValues = collection.ToList();
                foreach (var collectionValue in collectionValues)
                {
                    // For this iteration only, the element is the CurrentToken source for the
                    // condition and the generators.
                    using (context.WithCurrentItem(collectionValue))
                    {
                        if (Condition == null || context.Evaluate(Condition, source: EvaluationContextSource.CurrentToken))
                        {
                            foreach (var propertyOperation in PropertyOperations)
                            {
                                var value = propertyOperation.Item2.GetProperty(collectionValue, context);
                                // Null or empty-string results are skipped, so an operation never
                                // blanks a property.
                                if (value != null && !string.IsNullOrEmpty(value.ToString()))
                                {
                                    propertyOperation.Item2.UpdateProperty(collectionValue, propertyOperation.Item1, value);
                                }
                            }

                            foreach (var valueGenerator in ValueGenerators)
                            {
                                var value = context.GetValue(valueGenerator.Item2);
                                // A null result is stored as a JSON null rather than skipped,
                                // unlike the property operations above.
                                collectionValue[valueGenerator.Item1] = value == null ? null : JToken.FromObject(value);
                            }

                            foreach (var propertyGenerator in PropertyGenerators)
                            {
                                // These generators run against the property bag, not the current
                                // item. They run last, so they overwrite any key set earlier by
                                // the same name.
                                var value = context.GetValue(propertyGenerator.Item2, source: EvaluationContextSource.PropertyBag);
                                collectionValue[propertyGenerator.Item1] = value == null ? null : JToken.FromObject(value);
                            }
                        }
                    }
                }
            }

            // The parent bag is the target only when a parent exists and the array was not taken
            // from the child process.
            if (context.ParentProcess != null && !this.SourceCollectionFromChildProcess)
            {
                if (async)
                {
                    context.ParentProcess.PropertyBag.UpdatePropertyAsync(CollectionMetadataProperty, collection, nameof(UpdateItemsInListHandler), PropertyBag.PropertyBagUpdateType.Force);
                }
                else
                {
                    // The array was edited in place, so the synchronous path only signals the
                    // change.
                    context.ParentProcess.PropertyBag.NotifyPropertyChange(CollectionMetadataProperty);
                }
            }
            else
            {
                if (async)
                {
                    context.UpdatePropertyAsync(UpdateSource, CollectionMetadataProperty, collection, PropertyBag.PropertyBagUpdateType.Force);
                }
                else
                {
                    context.NotifyPropertyChange(UpdateSource, CollectionMetadataProperty);
                }
            }

            // Returns true even when no array was found; only a missing CurrentProcess returns
            // false.
            return true;
        }
    }
}
