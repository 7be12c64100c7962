using Newtonsoft.Json.Linq;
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
    /// Removes entries from a nested collection inside records of the original collection. Records
    /// are matched on ParentIdPropertyName and entries on LookupFieldName, with an optional
    /// Condition tested against each removal item.
    /// </summary>
    public class RemoveItemsFromListHandler : ProcessActionHandler
    {
        public string OriginalCollectionName { get; set; }

        public string RemovingCollectionName { get; set; }

        public string ParentIdPropertyName { get; set; }

        public ICondition Condition { get; set; }

        public string CollectionPath { get; set; }

        public string LookupFieldName { get; set; }

        public bool RemoveRecordOnEmptyCollection { get; set; }

        public List<string> Parents { get; set; }

        public bool SourceOriginalCollectionFromChildProcess { get; set; }

        public override Task<bool> Handle(ProcessAction action, EvaluationContext context)
        {
            // This resolved source is reused for the write-back at the end, so the collection is
            // stored where it was read.
            EvaluationContextSource originalCollectionSource = context.GetSourceForProcess(ContextSource, !SourceOriginalCollectionFromChildProcess);
            var originalCollection = context.GetProperty(OriginalCollectionName, originalCollectionSource) as JArray;
            var removingCollection = context.GetProperty(RemovingCollectionName, ContextSource) as JArray;
            // If either property is missing or is not a JArray, nothing is removed and the bag is
            // not updated.
            if (originalCollection != null && removingCollection != null)
            {
                // Remove all items from this removal collection - which will match on a grandparent property,
                // and will be removed from the child list.
                var removingItemsByParentKey = removingCollection.GroupBy(l => l.Value<string>(ParentIdPropertyName));
                foreach (var removingItems in removingItemsByParentKey)
                {
                    string parentKey = removingItems.First().Value<string>(ParentIdPropertyName);
                    // The record id is compared as text, so a numeric id 42 in the record matches
                    // a removal key of "42".
                    var parentObject = originalCollection.FirstOrDefault(t => t.Value<object>(ParentIdPropertyName).ToString() == parentKey);
                    if (parentObject != null)
                    {
                        // It's impossible to update an enumeration as we iterate over it, so copy it first.
                        var listToRemove = parentObject.SelectTokens(CollectionPath).ToList();
                        foreach (var removingItem in removingItems)
                        {
                            if (Condition != null)
                            {
                                // The condition is evaluated against the removal item, not the
                                // matched tree item.
                                if (!context.Evaluate(Condition, removingItem))
                                {
                                    continue;
                                }
                            }

                            var itemKey = removingItem.Value<string>(LookupFieldName);
                            // Only the first matching tree item is removed for each removal item,
                            // so duplicates in the tree need duplicate removal items.
                            var treeItem = listToRemove.FirstOrDefault(t => t.Value<string>(LookupFieldName) == itemKey);
                            if (treeItem != null)
                            {
                                // When the matched item is the only element of its array, the
                                // object that holds that array is removed instead. This happens
                                // even if Parents is empty.
                                if (Parents != null && treeItem.Parent is JArray && treeItem.Parent.Count == 1)
                                {
                                    // We're removing the only correlated object - the furthest we delve down is the parent array.
                                    // But we may need to delve down fruther, if all of its wrapper arrays are specified parents.
                                    var current = treeItem.Parent.Parent.Parent;
                                    var currentContainer = current as JContainer;
                                    // Walks up while each enclosing array belongs to a property
                                    // named in Parents and holds a single element. Example: for
                                    // {"groups":[{"items":[x]}]} with Parents = ["groups"],
                                    // removing x removes the whole record. If "groups" held two
                                    // objects, only the group holding x would go.
                                    while (currentContainer != null)
                                    {
                                        currentContainer = currentContainer.Parent;
                                        if (currentContainer is JArray array && (currentContainer.Parent as JProperty) is JProperty parentProperty && Parents.Contains(parentProperty.Name))
                                        {
                                            // We're in another array, but that array is not the furthest we can go.
                                            // Go up a level so the parent array will have this item removed.
                                            if (array.Count > 1)
                                            {
                                                break;
                                            }

                                            current = currentContainer.Parent.Parent;
                                            currentContainer = current;
                                        }
                                    }

                                    if (current.Parent != null)
                                    {
                                        current.Remove();
                                    }
                                    else
                                    {
                                        // Removing a top level parent
                                        originalCollection.Remove(parentObject);
                                    }
                                }
                                else
                                {
                                    // Simply remove the object
                                    treeItem.Remove();
                                }
                            }
                        }

                        // Checked once per record, after all of its removals. A record whose
                        // CollectionPath now selects no tokens is dropped.
                        if (RemoveRecordOnEmptyCollection)
                        {
                            if (!parentObject.SelectTokens(CollectionPath).Any())
                            {
                                // Empty child collection, remove the parent entirely
                                originalCollection.Remove(parentObject);
                            }
                        }
                    }
                }

                // Written back whenever both collections exist, even if nothing was removed.
                context.UpdateBag(originalCollectionSource, OriginalCollectionName, originalCollection);
            }

            return Task.FromResult(true);
        }
    }
}
