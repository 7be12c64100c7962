using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Json;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.ProcessHandlers
{
    /// <summary>
    /// Handler that merges two collections together.
    /// </summary>
    public class MergeCollectionsSmartHandler : SharedActionHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MergeCollectionsSmartHandler"/> class.
        /// </summary>
        public MergeCollectionsSmartHandler() : base()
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

        /// <summary>
        /// Copied onto matched entries only. A property absent from the temp item is written as
        /// null, which clears the value on the matched entry.
        /// </summary>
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

        /// <summary>
        /// When the original collection is missing, or its value is not an array, a new empty array
        /// is stored under OriginalCollection. This replaces any non-array value, and unmatched
        /// items then have an array to be appended to.
        /// </summary>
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

        /// <summary>
        /// Merges each temp item into the original array by key. Matched entries are updated in
        /// place and unmatched items are appended to the original array. The temp collection is
        /// re-read after every pass, so items appended to it while merging are merged as well.
        /// </summary>
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var temp = GetTempCollection(context);

            var originalSource = context.GetSourceForProcess(ContextSource, SourceOriginalCollectionFromParentProcess);

            var original = context.GetProperty(this.OriginalCollection, originalSource) as JArray;
            // When this flag is off and the original collection is missing, no merge runs and the
            // handler still returns true.
            if (original == null && CreateOriginalCollectionIfNotExists)
            {
                original = new JArray();
                context.UpdateBag(originalSource, this.OriginalCollection, original);
            }

            var loopCounter = 0;
            // Any exception makes the handler return false instead of propagating it. Entries
            // merged before the failure stay changed, because the original array is edited in
            // place.
            try
            {
                if (original != null && temp != null)
                {
                    // The merge runs on a clone. Changes made to unmatched items therefore never
                    // reach the temp array in the bag, and a fresh read shows whether that array
                    // has grown.
                    var tempClone = (temp.DeepClone() as JArray);
                    while (tempClone != null && loopCounter < tempClone.Count)
                    {
                        DoMergeWork(tempClone, original, context, loopCounter);
                        // Check to see if the temp json array has been modified
                        // if yes then we are to clone and start over, we have to
                        // force to skip processed records because the clone process
                        // is expensive.
                        var tempOriginal = GetTempCollection(context);
                        // Only appended items are picked up. For example, if three items are
                        // merged and the bag's array has grown to five, the next pass merges
                        // indexes 3 and 4. When no items are added, the counter equals the count
                        // and the loop stops. Items inserted or removed before the end shift which
                        // items get skipped.
                        loopCounter = tempClone.Count; // keep track of what was processed
                        tempClone = tempOriginal.DeepClone() as JArray;
                    }
                }
            }
            catch (Exception)
            {
                return Task.FromResult(false);
            }
            return Task.FromResult(true);
        }

        /// <summary>
        /// Gets the temporary collection.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        private JArray GetTempCollection(EvaluationContext context)
        {
            var tempSource = context.GetSourceForProcess(ContextSource, SourceTempCollectionFromParentProcess);
            // A fresh one-element wrapper array is built on every call, so in this mode the
            // caller's loop always makes exactly one pass. A value that is not an object gives
            // null, and then nothing is merged.
            if (ConvertTempCollectionFromObject)
            {
                var t = context.GetProperty(this.TempCollection, tempSource) as JObject;
                if (t != null)
                {
                    return new JArray { t };
                }
            }
            else
            {
                return context.GetProperty(this.TempCollection, tempSource) as JArray;
            }
            return null;
        }

        /// <summary>
        /// Does the merge work.
        /// </summary>
        /// <param name="temp">The temporary.</param>
        /// <param name="original">The original.</param>
        /// <param name="context">The context.</param>
        /// <param name="startIndex">The start index.</param>
        private void DoMergeWork(JArray temp, JArray original, EvaluationContext context, int startIndex)
        {
            // Indexes below startIndex were merged in an earlier pass.
            for (var x = startIndex; x < temp.Count; x++)
            {
                var item = temp[x];
                // Within this scope the current item is the temp item. Both FilterCondition and
                // generators that read CurrentToken see it.
                using (context.WithCurrentItem(item))
                {
                    if (FilterCondition == null || context.Evaluate(FilterCondition, null, EvaluationContextSource.CurrentToken))
                    {
                        var tempKey = string.IsNullOrEmpty(this.ChildKeyPath) ? item.Value<string>(this.KeyName) : item.SelectToken(this.ChildKeyPath)?.Value<string>();
                        // Only the first matching entry is updated. Entries appended earlier in
                        // this run take part in the match, so a repeated key in temp is merged
                        // into the entry its first occurrence added. Two null keys compare equal,
                        // so an item without a key matches the first original entry that also has
                        // no key.
                        var info = original.FirstOrDefault(d => (string.IsNullOrEmpty(this.ParentKeyPath) ? d.Value<string>(this.KeyName) : d.SelectToken(this.ParentKeyPath)?.Value<string>()) == tempKey);
                        // This narrowing applies only when all three sub-collection settings are
                        // set. A missing parent, an empty sub-collection or a temp item without
                        // the sub key is treated as not found. In that case the item is appended
                        // to the top-level original array, not to the sub-collection.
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
                                info[copyProp] = val == null ? null : JToken.FromObject(val);
                            }
                            foreach (var tuple in this.PropertyOperations)
                            {
                                var obj = tuple.Item2.GetProperty(item, context);
                                // Values that render as an empty string are skipped, so they never
                                // overwrite an existing value.
                                if (!string.IsNullOrEmpty(obj.ToString()))
                                {
                                    JsonPropertyOperationHelpers.UpdateProperty(tuple.Item2, info, tuple.Item1, obj);
                                }
                            }
                            foreach (var generator in this.PropertyGenerators)
                            {
                                // When ContextSource is null, generators read from the current
                                // temp item set by WithCurrentItem.
                                var val = context.GetValue(generator.Item2, source: ContextSource ?? EvaluationContextSource.CurrentToken);
                                if (val != null)
                                    info[generator.Item1] = JToken.FromObject(val);
                            }
                        }
                        else
                        {
                            // Operations and generators write to the cloned temp item. The added
                            // entry is built from that item.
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
                                    var val = context.GetValue(generator.Item2, source: ContextSource ?? EvaluationContextSource.CurrentToken);
                                    if (val != null)
                                        item[generator.Item1] = JToken.FromObject(val);
                                }

                                // The added entry is cloned after the generators have run, so it
                                // includes their values. Post generators write only to this copy,
                                // and it shares no tokens with the temp array.
                                var newItem = (JToken)item.DeepClone();
                                foreach (var generator in this.PostPropertyGenerators)
                                {
                                    var val = context.GetValue(generator.Item2, source: ContextSource ?? EvaluationContextSource.CurrentToken);
                                    if (val != null)
                                        newItem[generator.Item1] = JToken.FromObject(val);
                                }
                                original.Add(newItem);
                            }
                        }
                    }
                }
            }
        }
    }
}
