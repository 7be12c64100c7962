/*
 * Looks up one item of a collection by key, then updates it, removes it or passes it to follow-up
 * handlers, depending on configuration. Handle takes an asynchronous path when Async or the
 * configuration manager's UseAsyncHandlers is set, and a synchronous path otherwise. Both paths
 * follow the same order: confirmed UpdateOperations, then PropertyOperations, then confirmed
 * removal with RemoveHandlers, then FoundHandlers; NotFoundHandlers run when no item matches. The
 * asynchronous path writes the collection back with UpdatePropertyAsync on most exits. The
 * synchronous path calls NotifyPropertyChange only after a BreakOnUpdate stop or after a removal.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Json;
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.ListHandlers
{
    /// <summary>
    /// Takes a value from a processContext property that is bound to an item in a list
    /// and, if not null, will search for that item in the referenced list's items.
    /// </summary>
    /// <seealso cref="Smartphone.Core.Business.Configuration.Actions.AggregationHandler" />
    public class ListValidateItemAggregationHandler : AggregationHandler
    {
        #region Properties

        #region Getting List Information
        /// <summary>
        /// An item matches when its KeyValueProperty value, read as a string, equals the string
        /// form of the context value named by KeyLookupProperty. CollectionName names the context
        /// property that holds the JArray being searched.
        /// </summary>
        public string CollectionName { get; set; }
        public string KeyValueProperty { get; set; }
        public string KeyLookupProperty { get; set; }
        #endregion Getting List Information

        #region Update Info
        /// <summary>
        /// These run on every match that is not stopped by BreakOnUpdate, after UpdateOperations.
        /// Each one writes through its own UpdateProperty, and values whose string form is null or
        /// empty are skipped.
        /// </summary>
        public List<Tuple<string, IJsonPropertyOperation>> PropertyOperations { get; set; }
        #endregion Update Info

        #region Removing an item
        /// <summary>
        /// RemoveExisting removes any matched item. Otherwise RemoveCondition, evaluated against
        /// the matched item, decides. A removal ends the handler, so FoundHandlers never run for a
        /// removed item.
        /// </summary>
        public bool RemoveExisting { get; set; }
        public ICondition RemoveCondition { get; set; }
        /// <summary>
        /// When these messages produce a message, the removal must be confirmed with an OK/Cancel
        /// dialog that uses RemoveVectorTitle.
        /// </summary>
        public List<DynamicControlMessage> RemovePromptMessages { get; set; }
        #endregion Removing an item

        #region Conditional Updates
        /// <summary>
        /// UpdateOperations run only when UpdateCondition is null or evaluates true for the matched
        /// item. They write with JToken.FromObject, adding the property when it is missing and
        /// replacing it otherwise.
        /// </summary>
        public ICondition UpdateCondition { get; set; }
        public List<Tuple<string, IJsonPropertyOperation>> UpdateOperations { get; set; }
        /// <summary>
        /// When these messages produce a message, the updates wait for an OK/Cancel dialog. Cancel
        /// halts the action chain.
        /// </summary>
        public List<DynamicControlMessage> UpdatePromptMessages { get; set; }
        #endregion Conditional Updates

        #region Execute Additional Handlers
        /// <summary>
        /// Each list runs in order with this handler's profiler run. The first result other than
        /// Continue is returned at once, and the remaining handlers are not called.
        /// </summary>
        public List<IDynamicFormActionHandler> FoundHandlers { get; set; }
        public List<IDynamicFormActionHandler> NotFoundHandlers { get; set; }
        public List<IDynamicFormActionHandler> RemoveHandlers { get; set; }
        #endregion Execute Additional Handlers

        #region Handler Results
        /// <summary>
        /// When set, this property receives the matched item before any update runs, or null when
        /// nothing matched.
        /// </summary>
        public string ResultProperty { get; set; }
        /// <summary>
        /// When UpdateOperations ran, the handler stops there and skips PropertyOperations, removal
        /// and FoundHandlers. If UpdateCondition was false, this flag has no effect.
        /// </summary>
        public bool BreakOnUpdate { get; set; }
        #endregion Handler Results

        // Display
        public VectorTitle UpdateVectorTitle { get; set; }
        public VectorTitle RemoveVectorTitle { get; set; }

        public bool Async { get; set; }

        #endregion Properties

        /// <summary>
        /// This is passed to both the update and the removal confirmation dialogs.
        /// </summary>
        public bool DisableBackButton { get; set; }

        public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var configMgr = ServiceRegistry.RequestService<IConfigurationManager>();
            // Either flag selects the asynchronous path. Both paths apply the same update and
            // removal rules.
            var useAsync = Async || configMgr.UseAsyncHandlers;

            if (useAsync)
            {
                // A collection that is missing or not an array falls through to the not-found
                // handlers below.
                var asyncCollection = await context.GetPropertyAsync(CollectionName, ContextSource);
                if (asyncCollection is JArray asyncCollectionResult)
                {
                    // The pattern matches only a non-null value. A missing lookup value therefore
                    // halts here, after the collection is written back, and no not-found handler
                    // runs.
                    if (!(context.GetProperty(KeyLookupProperty, ContextSource) is object lookupItemAsync))
                    {
                        context.UpdatePropertyAsync(UpdateSource, CollectionName, asyncCollectionResult);
                        return new HandlerResult(HandlerResults.Halt);
                    }

                    var keyAsync = lookupItemAsync.ToString();
                    // Example: a lookup value of integer 12 becomes "12" and matches an item whose
                    // key holds 12 or "12". The first matching item wins.
                    var foundItemAsync = asyncCollectionResult.FirstOrDefault(c => c.Value<string>(KeyValueProperty) == keyAsync);


                    // The result property is written before any update, so it holds the item as
                    // found. It gets null when nothing matched.
                    if (!string.IsNullOrEmpty(ResultProperty))
                    {
                        context.UpdateBag(UpdateSource, ResultProperty, foundItemAsync);
                    }

                    if (foundItemAsync != null)
                    {
                        // The matched item becomes the current token, so conditions evaluated with
                        // CurrentToken refer to it. The scope ends when the block exits, including
                        // on every early return.
                        using (context.WithCurrentItem(foundItemAsync))
                        {
                            // ************* Valid Match Found *************
                            if (UpdateOperations != null)
                            {
                                if (UpdateCondition == null || context.Evaluate(UpdateCondition, source: EvaluationContextSource.CurrentToken))
                                {
                                    if (UpdatePromptMessages != null)
                                    {
                                        // GetMessage can give null, in which case the update goes
                                        // ahead without asking.
                                        var msg = UpdatePromptMessages.GetMessage();
                                        if (msg != null)
                                        {
                                            var ns = ServiceRegistry.RequireService<INotificationService>();
                                            // The profiler state is switched off while the dialog
                                            // waits for the user and switched back on once it
                                            // returns.
                                            SetProfilerState(false);
                                            var result = await ns.ShowMessage(msg, NotificationType.OkCancel, UpdateVectorTitle, DisableBackButton);
                                            SetProfilerState(true);

                                            // don't do updates if user cancelled
                                            if (result == NotificationResult.Cancel) { return new HandlerResult(HandlerResults.Halt); }
                                        }
                                    }

                                    // Each value is computed against the matched item. A value
                                    // whose string form is null or empty is skipped, so it cannot
                                    // clear an existing property.
                                    foreach (var opAsync in UpdateOperations)
                                    {
                                        var v = opAsync.Item2.GetProperty(foundItemAsync, context);
                                        if (!string.IsNullOrEmpty(v?.ToString()))
                                        {
                                            // The cast assumes the matched item is a JObject. A
                                            // missing property is added and an existing one is
                                            // replaced by the converted token.
                                            if (foundItemAsync[opAsync.Item1] == null)
                                            {
                                                ((JObject)foundItemAsync).Add(opAsync.Item1, JToken.FromObject(v));
                                            }
                                            else
                                            {
                                                foundItemAsync[opAsync.Item1] = JToken.FromObject(v);
                                            }
                                        }
                                    }

                                    if(BreakOnUpdate)
                                    {
                                        // The collection is written back before returning, so the
                                        // changes made by UpdateOperations are published.
                                        context.UpdatePropertyAsync(UpdateSource, CollectionName, asyncCollectionResult);

                                        return new HandlerResult(HandlerResults.Continue);
                                    }
                                }
                            }

                            // Update remaining properties (not handled by update operations) on [foundItem]
                            if (PropertyOperations != null)
                            {
                                foreach (var op in PropertyOperations)
                                {
                                    var v = op.Item2.GetProperty(foundItemAsync, context);
                                    // The same null-or-empty skip applies here, but the operation
                                    // decides how the value is stored.
                                    if (!string.IsNullOrEmpty(v?.ToString()))
                                    {
                                        op.Item2.UpdateProperty(foundItemAsync, op.Item1, v);
                                    }
                                }
                            }

                            // Check if this item should be removed
                            if (RemoveExisting || (RemoveCondition != null && context.Evaluate(RemoveCondition, source: EvaluationContextSource.CurrentToken)))
                            {
                                if (RemovePromptMessages != null)
                                {
                                    // On cancel, the handler writes the collection back and
                                    // continues without removing the item or running
                                    // FoundHandlers. A cancelled update prompt, by contrast,
                                    // halts.
                                    var msg = RemovePromptMessages.GetMessage();
                                    if (msg != null)
                                    {
                                        var ns = ServiceRegistry.RequireService<INotificationService>();
                                        SetProfilerState(false);
                                        var result = await ns.ShowMessage(msg, NotificationType.OkCancel, RemoveVectorTitle, DisableBackButton);
                                        SetProfilerState(true);
                                        if (result == NotificationResult.Cancel)
                                        {
                                            context.UpdatePropertyAsync(UpdateSource, CollectionName, asyncCollectionResult);

                                            return new HandlerResult(HandlerResults.Continue);
                                        }
                                    }
                                }

                                if (RemoveHandlers != null)
                                {
                                    foreach (var h in RemoveHandlers)
                                    {
                                        h.SetProfilerRun(ProfilerRun);
                                        // A remove handler that returns anything but Continue ends
                                        // Handle with its result before the item is removed, so
                                        // the item stays in the collection.
                                        var removeResult = await h.CallHandler(action, context);
                                        if (removeResult.Result != HandlerResults.Continue)
                                        {
                                            context.UpdatePropertyAsync(UpdateSource, CollectionName, asyncCollectionResult);

                                            return removeResult;
                                        }
                                    }
                                }

                                // The item is removed only after the prompt and every remove
                                // handler have let it through.
                                asyncCollectionResult.Remove(foundItemAsync);

                                context.UpdatePropertyAsync(UpdateSource, CollectionName, asyncCollectionResult);


                                return new HandlerResult(HandlerResults.Continue);
                            }

                            // This is reached when the item was neither removed nor stopped by
                            // BreakOnUpdate. The collection is published before FoundHandlers run.
                            context.UpdatePropertyAsync(UpdateSource, CollectionName, asyncCollectionResult);


                            if (FoundHandlers != null)
                            {
                                // action.Data carries the matched item to each found handler.
                                action.Data = foundItemAsync;
                                foreach (var h in FoundHandlers)
                                {
                                    h.SetProfilerRun(ProfilerRun);
                                    var foundResult = await h.CallHandler(action, context);
                                    if (foundResult.Result != HandlerResults.Continue)
                                    {
                                        return foundResult;
                                    }
                                }
                            }

                            return new HandlerResult(HandlerResults.Continue);
                        }
                    }

                }
                // This is reached when the collection is not an array or no item matched. The
                // value is cast to JArray and written back before the not-found handlers run.
                context.UpdatePropertyAsync(UpdateSource, CollectionName, asyncCollection as JArray);

                // ************* No Match Found in Collection *************
                if (NotFoundHandlers != null)
                {
                    foreach (var h in NotFoundHandlers)
                    {
                        h.SetProfilerRun(ProfilerRun);
                        var notFoundResult = await h.CallHandler(action, context);
                        if (notFoundResult.Result != HandlerResults.Continue)
                        {
                            return notFoundResult;
                        }
                    }
                }

                return new HandlerResult(HandlerResults.Continue);
            }
            else
            {
                // On the synchronous path, the same sequence changes the collection in place and
                // announces changes through NotifyPropertyChange instead of UpdatePropertyAsync.
                if (context.GetProperty(CollectionName, ContextSource) is JArray collection)
                {
                    if (!(context.GetProperty(KeyLookupProperty, ContextSource) is object lookupItem))
                    {
                        // A null lookup value halts here without writing anything or running
                        // NotFoundHandlers.
                        return new HandlerResult(HandlerResults.Halt);
                    }

                    var key = lookupItem.ToString();
                    var foundItem = collection.FirstOrDefault(c => c.Value<string>(KeyValueProperty) == key);


                    if (!string.IsNullOrEmpty(ResultProperty))
                    {
                        context.UpdateBag(UpdateSource, ResultProperty, foundItem);
                    }

                    if (foundItem != null)
                    {
                        using (context.WithCurrentItem(foundItem))
                        {
                            // ************* Valid Match Found *************
                            if (UpdateOperations != null)
                            {
                                // The update condition is evaluated with the matched item as the
                                // current token, as on the asynchronous path.
                                if (UpdateCondition == null || context.Evaluate(UpdateCondition, source: EvaluationContextSource.CurrentToken))
                                {
                                    if (UpdatePromptMessages != null)
                                    {
                                        var msg = UpdatePromptMessages.GetMessage();
                                        if (msg != null)
                                        {
                                            var ns = ServiceRegistry.RequireService<INotificationService>();
                                            SetProfilerState(false);
                                            var result = await ns.ShowMessage(msg, NotificationType.OkCancel, UpdateVectorTitle, DisableBackButton);
                                            SetProfilerState(true);

                                            // don't do updates if user cancelled
                                            if (result == NotificationResult.Cancel) { return new HandlerResult(HandlerResults.Halt); }
                                        }
                                    }

                                    foreach (var op in UpdateOperations)
                                    {
                                        var v = op.Item2.GetProperty(foundItem, context);
                                        if (!string.IsNullOrEmpty(v?.ToString()))
                                        {
                                            // A missing property is added and an existing one is
                                            // replaced, so the cast to JObject assumes an object
                                            // item.
                                            if (foundItem[op.Item1] == null)
                                            {
                                                ((JObject)foundItem).Add(op.Item1, JToken.FromObject(v));
                                            }
                                            else
                                            {
                                                foundItem[op.Item1] = JToken.FromObject(v);
                                            }
                                        }
                                    }

                                    if (BreakOnUpdate)
                                    {
                                        // Collection listeners are notified before stopping.
                                        // PropertyOperations, removal and FoundHandlers are
                                        // skipped.
                                        context.NotifyPropertyChange(UpdateSource, CollectionName);
                                        return new HandlerResult(HandlerResults.Continue);
                                    }
                                }
                            }

                            // Update remaining properties (not handled by update operations) on [foundItem]
                            if (PropertyOperations != null)
                            {
                                foreach (var op in PropertyOperations)
                                {
                                    var v = op.Item2.GetProperty(foundItem, context);
                                    if (!string.IsNullOrEmpty(v?.ToString()))
                                    {
                                        op.Item2.UpdateProperty(foundItem, op.Item1, v);
                                    }
                                }
                            }

                            // Check if this item should be removed
                            if (RemoveExisting || (RemoveCondition != null && context.Evaluate(RemoveCondition, source: EvaluationContextSource.CurrentToken)))
                            {
                                if(RemovePromptMessages != null)
                                {
                                    var msg = RemovePromptMessages.GetMessage();
                                    if (msg != null)
                                    {
                                        var ns = ServiceRegistry.RequireService<INotificationService>();
                                        SetProfilerState(false);
                                        var result = await ns.ShowMessage(msg, NotificationType.OkCancel, RemoveVectorTitle, DisableBackButton);
                                        SetProfilerState(true);
                                        // Cancelling leaves the item in place and returns
                                        // Continue, so FoundHandlers do not run.
                                        if (result == NotificationResult.Cancel) { return new HandlerResult(HandlerResults.Continue); }
                                    }
                                }

                                if (RemoveHandlers != null)
                                {
                                    foreach (var h in RemoveHandlers)
                                    {
                                        h.SetProfilerRun(ProfilerRun);
                                        var removeResult = await h.CallHandler(action, context);
                                        if (removeResult.Result != HandlerResults.Continue)
                                        {
                                            // The first non-Continue result from a remove handler
                                            // is returned and the item is kept.
                                            return removeResult;
                                        }
                                    }
                                }

                                // The item is removed from the array in place, then the change to
                                // the collection is announced.
                                collection.Remove(foundItem);
                                context.NotifyPropertyChange(UpdateSource, CollectionName);
                                return new HandlerResult(HandlerResults.Continue);
                            }

                            if (FoundHandlers != null)
                            {
                                // action.Data carries the matched item to each found handler.
                                action.Data = foundItem;
                                foreach (var h in FoundHandlers)
                                {
                                    h.SetProfilerRun(ProfilerRun);
                                    var foundResult = await h.CallHandler(action, context);
                                    if (foundResult.Result != HandlerResults.Continue)
                                    {
                                        return foundResult;
                                    }
                                }
                            }

                            return new HandlerResult(HandlerResults.Continue);
                        }
                    }
                }

            }

            // ************* No Match Found in Collection *************
            if (NotFoundHandlers != null)
            {
                // This is reached on the synchronous path when the collection is missing or not an
                // array, or when no item matched.
                foreach (var h in NotFoundHandlers)
                {
                    h.SetProfilerRun(ProfilerRun);
                    var notFoundResult = await h.CallHandler(action, context);
                    if (notFoundResult.Result != HandlerResults.Continue)
                    {
                        return notFoundResult;
                    }
                }
            }

            return new HandlerResult(HandlerResults.Continue);
        }

        /// <summary>
        /// Returns null. The nested handler lists are run directly from Handle.
        /// </summary>
        public override IEnumerable<IDynamicFormActionHandler> GetHandlers(EvaluationContext context, EvaluationContextSource? source)
        {
            return null;
        }
    }
}
