/*
 * Detects whether a list of JSON items differs from a comparison list, pairing items by the string
 * value of IdProperty, and can make the value list follow the comparison list. The comparison list
 * comes from the context's comparison item or a property bag entry, and the value list from the
 * evaluated value. Either may be a JArray or an object whose PropertyName array is read. Without
 * ApplyChanges, the first removal, addition or changed item returns true. With it, the value list
 * is edited in place and stored back, and the result says whether anything differed.
 */
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;


namespace Smartphone.Core.Business.Configuration.Conditions
{
    public class ListChangedCondition : ValueConditionBase
    {
        /// <summary>
        /// Name of the property whose string value pairs a comparison item with a value item.
        /// </summary>
        public string IdProperty { get; set; }
        /// <summary>
        /// Conditions run on each matched pair; any one evaluating true marks that pair as changed.
        /// </summary>
        public List<ICondition> Comparers { get; set; }
        public bool ApplyChanges { get; set; }
        /// <summary>
        /// Properties copied from the comparison item onto its matched value item when a comparer
        /// reports a change; when null, nothing is copied but the change still counts.
        /// </summary>
        public List<string> CopyFields { get; set; }

        public override bool Evaluate(EvaluationContext context, object value)
        {
            JArray compValue = null;

            // An empty PropertyBagComparisonValue makes the context's current comparison item the
            // comparison list.
            var bagValue = string.IsNullOrEmpty(PropertyBagComparisonValue) ? context.ComparisonItem : context.GetProperty(PropertyBagComparisonValue, ContextSource);

            // Any other type, including null, leaves compValue null, which skips all comparison
            // below.
            if (bagValue is JArray)
                compValue = bagValue as JArray;
            else if (bagValue is JObject)
                compValue = new JArray((bagValue as JObject).SelectTokens($"$.{PropertyName}[*]"));

            JArray valueArray = null;
            var valArr = value as JArray;

            if (valArr != null)
                valueArray = valArr;
            else if (value is JObject)
                valueArray = new JArray((value as JObject).SelectTokens($"$.{PropertyName}[*]"));
            
            bool itemsAdded = false;
            bool itemsRemoved = false;
            bool itemsChanged = false;

            if (valueArray != null && compValue != null)
            {
                // Left outer join from the comparison side: each comparison item is paired with
                // every value item sharing its id, or with null, which marks it as added. Example:
                // comparison ids A,B and value ids B,C give (A,null) and (B,B).
                var evaledItems = compValue.GroupJoin(valueArray, c => c.Value<string>(IdProperty), e => e.Value<string>(IdProperty),
                                                         (c, e) => new { Current = c, Existing = e }).SelectMany(ce => ce.Existing.DefaultIfEmpty(),
                                                                                                                 (ce, e) => new { ce.Current, Existing = e }).ToList();

                // The same join from the value side; in the example above, C has no comparison
                // partner, so C is removed, and B pairs with B.
                var reverseEvaledItems = valueArray.GroupJoin(compValue, e => e.Value<string>(IdProperty), c => c.Value<string>(IdProperty),
                                             (e, c) => new { Current = c, Existing = e }).SelectMany(ce => ce.Current.DefaultIfEmpty(),
                                                                                                     (ce, c) => new { Existing = ce.Existing, Current = c }).ToList();

                var removedItems = reverseEvaledItems.Where(r => r.Current == null);
                var addedItems = evaledItems.Where(r => r.Existing == null);
                var existingItems = evaledItems.Where(j => j.Existing != null);

                if (removedItems.Any())
                {
                    if (!ApplyChanges)
                        return true;

                    itemsRemoved = true;

                    // Both joins were materialised with ToList, so removing tokens from valueArray
                    // does not disturb the sequences being enumerated.
                    foreach (var delItem in reverseEvaledItems.Where(r => r.Current == null))
                        valueArray.Remove(delItem.Existing);
                }

                if (addedItems.Any())
                {
                    if (!ApplyChanges)
                        return true;

                    itemsAdded = true;

                    // Removals run before additions, and added items go to the end of the list.
                    foreach (var addItem in evaledItems.Where(r => r.Existing == null))
                        valueArray.Add(addItem.Current);
                }

                // existingItems draws on the list built before the edits, so newly added items are
                // not compared.
                foreach (var existingItem in existingItems)
                {
                    foreach (var comparer in Comparers ?? Enumerable.Empty<ICondition>())
                    {
                        // Inside this block the comparison item's version is the context's
                        // comparison item, while the value item's version is passed as the value.
                        using (context.WithComparisonItem(existingItem.Current))
                        {
                            if (context.Evaluate(comparer, existingItem.Existing))
                            {
                                if (!ApplyChanges)
                                    return true;

                                itemsChanged = true;

                                if (CopyFields != null)
                                {
                                    foreach (var prop in CopyFields)
                                        existingItem.Existing[prop] = existingItem.Current[prop];

                                    continue;
                                }

                            }
                        }
                    }
                }
            }

            // For an object value, valueArray is a new JArray built from its PropertyName entries,
            // so it is stored back under PropertyName to keep the edits.
            if (value is JObject)
                (value as JObject)[PropertyName] = valueArray;

            // With ApplyChanges off, this is reached only when no difference was found, or when
            // either list could not be read.
            return itemsChanged || itemsRemoved || itemsAdded;
        }
    }
}
