using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Json;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Newtonsoft.Json.Linq;
namespace Smartphone.Core.Business.Configuration.Handlers.ProcessHandlers
{
    /// <summary>
    /// Handler that merges two collections together.
    /// </summary>
    public class MergeCollectionsHandler : SharedActionHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MergeCollectionsHandler"/> class.
        /// </summary>
        public MergeCollectionsHandler() : base()
        {
            CopyProperties = new List<string>();
            PropertyOperations = new List<Tuple<string, IJsonPropertyOperation>>();
            PropertyGenerators = new List<Tuple<string, IPropertyGenerator>>();
            PostPropertyGenerators = new List<Tuple<string, IPropertyGenerator>>();
        }
        public string OriginalCollection { get; set; }
        public string TempCollection { get; set; }

        /// <summary>
        /// Gets or sets the key name.
        /// </summary>
        public string KeyName { get; set; }
        /// <summary>
        /// Gets or sets the parent key path.
        /// </summary>
        public string ParentKeyPath { get; set; }
        /// <summary>
        /// Gets or sets the child key path.
        /// </summary>
        public string ChildKeyPath { get; set; }

        public List<string> CopyProperties { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether we should source the original collection from the parent process.
        /// </summary>
        public bool SourceOriginalCollectionFromParentProcess { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether we should source the temp collection from the parent process.
        /// </summary>
        public bool SourceTempCollectionFromParentProcess { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to convert the temp collection from an object instead of an array.
        /// </summary>
        public bool ConvertTempCollectionFromObject { get; set; }

        public bool CreateOriginalCollectionIfNotExists { get; set; }
        /// <summary>
        /// Gets or sets the property operations.
        /// </summary>
        public List<Tuple<string, IJsonPropertyOperation>> PropertyOperations { get; set; }

        /// <summary>
        /// Gets or sets the property generation to support plugins.
        /// </summary>
        public List<Tuple<string, IPropertyGenerator>> PropertyGenerators { get; set; }

        /// <summary>
        /// Gets or sets the post updates property generators.
        /// </summary>
        public List<Tuple<string, IPropertyGenerator>> PostPropertyGenerators { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether items not found in the original collection are left out.
        /// </summary>
        public bool DoNotAddNotFoundItems { get; set; }

        /// <summary>
        /// Gets or sets the filter condition.
        /// </summary>
        /// <value>
        /// The filter condition.
        /// </value>
        public ICondition FilterCondition { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the parent sub collection path.
        /// </summary>
        public string ParentSubCollectionPath { get; set; }

        /// <summary>
        /// Gets or sets the parent sub collection key.
        /// </summary>
        public string ParentSubCollectionKey { get; set; }

        /// <summary>
        /// Gets or sets the temporary sub collection key.
        /// </summary>
        public string TempSubCollectionKey { get; set; }

        public bool Async { get; set; }

        /// <summary>
        /// Uses the same matching rules as MergeCollectionsSmartHandler, with three differences.
        /// The temp array is read once, so items added to it during the merge are not visited.
        /// Exceptions propagate to the caller. Unmatched items are modified in the temp array
        /// itself, not in a clone.
        /// </summary>
        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var configurationManager = ServiceRegistry.RequestService<IConfigurationManager>();

            // Async reads are used when either this handler or the configuration manager asks for
            // them.
            var isAsync = this.Async || configurationManager.UseAsyncHandlers;

            JArray temp = null;
            var tempSource = context.GetSourceForProcess(ContextSource, SourceTempCollectionFromParentProcess);
            var originalSource = context.GetSourceForProcess(ContextSource, SourceOriginalCollectionFromParentProcess);

            if (ConvertTempCollectionFromObject)
            {
                // An object-valued temp collection is always read synchronously, even in async
                // mode.
                var t = context.GetProperty(this.TempCollection, tempSource);
                var obj = t as JObject;
                if (obj != null)
                {
                    temp = new JArray { obj };
                }
            }
            else
            {
                
                temp = isAsync ? 
                     await context.GetPropertyAsync(this.TempCollection, tempSource)  as JArray :
                    
                    context.GetProperty(this.TempCollection, tempSource) as JArray;
            }

            var original = isAsync ? 
                await context.GetPropertyAsync(this.OriginalCollection, originalSource) as JArray :
                context.GetProperty(this.OriginalCollection, originalSource) as JArray;

            // A missing or non-array original collection is replaced by an empty array that is
            // stored in the bag.
            if (original == null && CreateOriginalCollectionIfNotExists)
            {
                original = new JArray();
                context.UpdateBag(originalSource, this.OriginalCollection, original);
            }
            if (original != null && temp != null)
            {
                // The filter is evaluated lazily, one item at a time during the loop. Each item is
                // passed to Evaluate directly, with no current-item scope.
                var items = temp.Where(c => FilterCondition == null || context.Evaluate(FilterCondition, c));
                foreach (var item in items)
                {
                    var tempKey = string.IsNullOrEmpty(this.ChildKeyPath) ? item.Value<string>(this.KeyName) : item.SelectToken(this.ChildKeyPath)?.Value<string>();
                    // Only the first match is used, and entries appended earlier in this loop can
                    // match later items. Two null keys compare equal.
                    var info = original.FirstOrDefault(d => (string.IsNullOrEmpty(this.ParentKeyPath) ? d.Value<string>(this.KeyName) : d.SelectToken(this.ParentKeyPath)?.Value<string>()) == tempKey);
                    // Sub-collection matching requires all three settings. A miss falls through to
                    // the not-found branch, which appends to the top-level original array.
                    if (!string.IsNullOrEmpty(this.ParentSubCollectionPath) && !string.IsNullOrEmpty(this.ParentSubCollectionKey) && !string.IsNullOrEmpty(this.TempSubCollectionKey))
                    {
                        var collection = info?.SelectTokens(this.ParentSubCollectionPath).ToList();
                        if (collection != null && collection.Any())
                        {
                            var tsk = item.Value<string>(this.TempSubCollectionKey);
                            if (tsk != null)
                                info = collection.FirstOrDefault(s =>
                                {
                                    var ss = s.Value<string>(this.ParentSubCollectionKey);
                                    return ss != null && ss.Equals(tsk);
                                });
                            else
                                info = null;
                        }
                        else
                            info = null;
                    }
                        if (info != null)
                    {
                        foreach (var copyProp in CopyProperties)
                        {
                            var val = item.Value<object>(copyProp);
                            // A property absent from the temp item is written as null on the
                            // matched entry.
                            info[copyProp] = val == null ? null : JToken.FromObject(val);
                        }
                        foreach (var tuple in this.PropertyOperations)
                        {
                            var obj = tuple.Item2.GetProperty(item, context);
                            // Operation values that render as an empty string are skipped.
                            if (!string.IsNullOrEmpty(obj.ToString()))
                            {
                                JsonPropertyOperationHelpers.UpdateProperty(tuple.Item2, info, tuple.Item1, obj);
                            }
                        }
                        foreach (var generator in this.PropertyGenerators)
                        {
                            var val = context.GetValue(generator.Item2);
                            if (val != null)
                                info[generator.Item1] = JToken.FromObject(val);
                        }
                    }
                    else
                    {
                        // Operations and generators here modify the temp item itself. The appended
                        // entry is a deep clone taken afterwards, and only that clone receives the
                        // post generators.
                        if (!this.DoNotAddNotFoundItems)
                        {
                            foreach (var tuple in this.PropertyOperations)
                            {
                                var obj = tuple.Item2.GetProperty(item, context);
                                if (!string.IsNullOrEmpty(obj.ToString()))
                                {
                                    JsonPropertyOperationHelpers.UpdateProperty(tuple.Item2, item, tuple.Item1, obj);
                                }
                            }
                            foreach (var generator in this.PropertyGenerators)
                            {
                                var val = context.GetValue(generator.Item2);
                                if (val != null)
                                    item[generator.Item1] = JToken.FromObject(val);
                            }

                            var newItem = (JToken)item.DeepClone();
                            foreach (var generator in this.PostPropertyGenerators)
                            {
                                var val = context.GetValue(generator.Item2);
                                if (val != null)
                                    newItem[generator.Item1] = JToken.FromObject(val);
                            }
                            
                            original.Add(newItem);
                        }
                    }
                }
            }
            // In sync mode nothing is written back here. Changes stay in the arrays read above,
            // and a newly created original was already stored when it was made.
            if (isAsync)
            {
                context.UpdatePropertyAsync(originalSource, OriginalCollection, original, PropertyBag.PropertyBagUpdateType.Default);

                // A temp collection that was wrapped from an object is not written back, since the
                // one-element wrapper array would replace the stored object.
                if (!ConvertTempCollectionFromObject)
                {
                    context.UpdatePropertyAsync(tempSource, TempCollection, temp, PropertyBag.PropertyBagUpdateType.Default);
                }
            }
            return true;
        }

    }
}
