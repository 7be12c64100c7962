using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.Configuration.Json;
using Smartphone.Core.Framework;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.DynamicForms
{
    /// <summary>
    /// Contains contextual information to be used for dynamic form ICondition evaluation (.e.g. the current item).
    /// </summary>
    public sealed class EvaluationContext
    {
        /// <summary>
        /// Gets the parent process.
        /// </summary>
        /// <value>
        /// The parent process.
        /// </value>
        public IProcess ParentProcess { get; private set; }

        private IProcessBase _currentProcess = null;

        private Stack<JToken> _currentItemStack = null;

        /// <summary>
        /// Created on first write only; CurrentItem reads the field directly, so reading from a
        /// context that never had an item allocates nothing and returns null.
        /// </summary>
        private Stack<JToken> CurrentItemStack
        {
            get
            {
                _currentItemStack = _currentItemStack ?? new Stack<JToken>();
                return _currentItemStack;
            }
        }

        /// <summary>
        /// Gets the current JSON item
        /// </summary>
        /// <value>
        /// The current item.
        /// </value>
        public JToken CurrentItem => _currentItemStack?.Count > 0 ? _currentItemStack.Peek() : null;

        private Stack<JToken> _overrideItemStack = null;

        /// <summary>
        /// Created on first write only, like CurrentItemStack; OverrideItem reads the field
        /// directly and returns null while nothing was pushed.
        /// </summary>
        private Stack<JToken> OverrideItemStack
        {
            get
            {
                _overrideItemStack = _overrideItemStack ?? new Stack<JToken>();
                return _overrideItemStack;
            }
        }

        /// <summary>
        /// Gets the override JSON item
        /// </summary>
        /// <value>
        /// The current item.
        /// </value>
        public JToken OverrideItem => _overrideItemStack?.Count > 0 ? _overrideItemStack.Peek() : null;

        /// <summary>
        /// Gets the action data token.
        /// </summary>
        /// <value>
        /// The action data.
        /// </value>
        public JToken ActionData { get; private set; }

        PropertyBag _propertyBag = null;
        PropertyBag _scopedBag = null;

        /// <summary>
        /// Gets the scoped bag: the bag of the process this context belongs to, or a bag of its own when it has none.
        /// </summary>
        /// <value>
        /// The scoped bag.
        /// </value>
        public PropertyBag ScopedBag
        {
            get
            {
                // Chosen on first read and kept from then on. If the process has no bag at that
                // moment, this context keeps its own new bag even if PropertyBag later resolves to
                // a process bag.
                _scopedBag = _scopedBag ?? PropertyBag ?? new PropertyBag();
                return _scopedBag;
            }
        }

        /// <summary>
        /// Gets the comparison item
        /// </summary>
        /// <value>
        /// The compare to item.
        /// </value>
        public JToken ComparisonItem { get; private set; }

        /// <summary>
        /// Gets the current process
        /// </summary>
        /// <value>
        /// The current process.
        /// </value>
        public IProcessBase CurrentProcess
        {
            get
            {
                // Cached only once it is non-null. While the service is missing or has no current
                // process, every read asks the registry again.
                if (_currentProcess != null) return _currentProcess;
                var dynamicFormViewModelShared = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
                if (dynamicFormViewModelShared != null)
                {
                    _currentProcess = dynamicFormViewModelShared.CurrentProcess;
                }
                return _currentProcess;
            }
        }

        /// <summary>
        /// Gets the property bag.
        /// </summary>
        /// <value>
        /// The property bag.
        /// </value>
        public PropertyBag PropertyBag
        {
            // Like CurrentProcess, a null result is not cached, so a bag that appears later is
            // picked up on the next read.
            get { return _propertyBag ?? (_propertyBag = CurrentProcess?.PropertyBag); }
        }

        private EvaluationContext()
        {
        }

        private EvaluationContext(PropertyBag bag)
        {
            _propertyBag = bag;
        }

        /// <summary>
        /// The bag is not taken here; PropertyBag reads it from the process on first use.
        /// </summary>
        private EvaluationContext(IProcessBase process, IProcess parentProcess, JToken actionData = null)
        {
            _currentProcess = process;
            ParentProcess = parentProcess;
            ActionData = actionData;
        }

        /// <summary>
        /// The item is pushed outside WrapCall, so _depth stays 0 and the Default source still
        /// reads the bag. The token is read only when a token source is named.
        /// </summary>
        private EvaluationContext(JToken token)
        {
            CurrentItemStack.Push(token);
        }

        CurrentItemDisposable _currentItemDisposable = null;

        OverrideItemDisposable _overrideItemDisposable = null;

        ComparisonItemDisposable _comparisonItemDisposable = null;

        /// <summary>
        /// Pushes the item to the stack and returns a scoping disposable
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        public IDisposable WithCurrentItem(JToken item)
        {
            // One disposable per context is shared by every call. Each Dispose pops whatever is on
            // top of the stack, so scopes must be disposed exactly once each, innermost first.
            if (_currentItemDisposable == null)
            {
                _currentItemDisposable = new CurrentItemDisposable(this);
            }
            CurrentItemStack.Push(item);
            return _currentItemDisposable;
        }

        /// <summary>
        /// Pushes the CurrentItem as the OverrideItem and returns a scoping disposable
        /// </summary>
        /// <returns></returns>
        public IDisposable WithCurrentItemAsOverride()
        {
            if (_overrideItemDisposable == null)
            {
                _overrideItemDisposable = new OverrideItemDisposable(this);
            }
            // Takes the current item as it is now, possibly null; OverrideItem is then null too
            // until this scope is disposed.
            OverrideItemStack.Push(CurrentItem);
            return _overrideItemDisposable;
        }

        /// <summary>
        /// Sets the comparison item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        public IDisposable WithComparisonItem(JToken item)
        {
            if (_comparisonItemDisposable == null)
            {
                _comparisonItemDisposable = new ComparisonItemDisposable(this);
            }
            // Not stacked: a nested call replaces the item, and disposing either scope sets it to
            // null rather than bringing back an earlier item.
            ComparisonItem = item;
            return _comparisonItemDisposable;
        }

        /// <summary>
        /// Pushes the current item to the stack
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        public void PushCurrentItem(JToken item)
        {
            CurrentItemStack.Push(item);
        }

        /// <summary>
        /// Pops the current item from the stack
        /// </summary>
        public void PopCurrentItem()
        {
            // Stack<T>.Pop throws InvalidOperationException on an empty stack, so every pop must
            // match an earlier push.
            CurrentItemStack.Pop();
        }

        /// <summary>
        /// Clears the action data
        /// </summary>
        public void ClearActionData()
        {
            ActionData = null;
        }

        /// <summary>
        /// Sets the action data.
        /// </summary>
        /// <param name="token">The token.</param>
        public void SetActionData(JToken token)
        {
            ActionData = token;
        }

        /// <summary>
        /// Gets the item for the specified evaluation context source
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns></returns>
        public object GetItem(EvaluationContextSource? source)
        {
            // Unlike GetProperty, there is no switch to the current token inside an evaluation.
            // Bag sources (PropertyBag, Local and the like) have no single item and give null.
            switch (ResolveSource(source) ?? _defaultSource)
            {
                case EvaluationContextSource.ActionData:
                    return ActionData;
                case EvaluationContextSource.GroupFirstToken:
                    return GroupFirstToken;
                case EvaluationContextSource.Parameter:
                    return ProcessParameter;
                case EvaluationContextSource.Default:
                case EvaluationContextSource.CurrentToken:
                    return CurrentItem;
                case EvaluationContextSource.Override:
                    return OverrideItem;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Updates the bag.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="value">The value.</param>
        /// <param name="updateNotify">true when the caller notifies the update itself: the value is stored without a change notification.</param>
        /// <param name="refreshRootProperties">true to notify the change even when the value is unchanged, so that everything bound to the property refreshes (wins over <paramref name="updateNotify"/>).</param>
        public void UpdateBag(EvaluationContextSource? source, string propertyName, object value, bool updateNotify = false, bool refreshRootProperties = false)
        {
            // A null source goes to Default, never to _defaultSource, so writes reach the bag even
            // inside an evaluation that reads from the current token.
            source = ResolveSource(source);
            if (source == null)
            {
                source = EvaluationContextSource.Default;
            }

            // refreshRootProperties wins: (true, any) gives Force, (false, true) gives Suppress,
            // and (false, false) gives Default.
            var bagUpdateType = refreshRootProperties ? PropertyBag.PropertyBagUpdateType.Force : updateNotify ? PropertyBag.PropertyBagUpdateType.Suppress : PropertyBag.PropertyBagUpdateType.Default;

            switch (source)
            {
                case EvaluationContextSource.Local:
                    // The local bag always gets a plain update; the notify flags apply only to
                    // process bags.
                    ScopedBag.UpdateBag(propertyName, value, PropertyBag.PropertyBagUpdateType.Default);
                    break;
                case EvaluationContextSource.ActivePropertyBag:
                    // Writes to the process currently shown by the form, which need not be this
                    // context's process. Nothing happens when the service or process is missing.
                    ServiceRegistry.RequestService<IDynamicFormViewModelShared>()?.CurrentProcess?.PropertyBag.UpdateBag(propertyName, value, bagUpdateType);
                    break;
                case EvaluationContextSource.PropertyBag:
                case EvaluationContextSource.Default:
                    // Without a process bag the value lands in ScopedBag, and the notify flags are
                    // dropped there.
                    if (PropertyBag == null)
                    {
                        ScopedBag.UpdateBag(propertyName, value, PropertyBag.PropertyBagUpdateType.Default);
                    }
                    else
                    {
                        PropertyBag.UpdateBag(propertyName, value, bagUpdateType);
                    }
                    break;
                case EvaluationContextSource.ParentPropertyBag:
                    ParentProcess?.PropertyBag.UpdateBag(propertyName, value, bagUpdateType);
                    break;
                case EvaluationContextSource.ActionData:
                    // Token sources are written only when the token is a JObject. Arrays, plain
                    // values and null are left as they are without error.
                    if (ActionData is JObject actionDataToken)
                    {
                        JPropertySetter.Default.SetProperty(actionDataToken, propertyName, value);
                    }
                    break;
                case EvaluationContextSource.CurrentToken:
                    if (CurrentItem is JObject currentItemToken)
                    {
                        JPropertySetter.Default.SetProperty(currentItemToken, propertyName, value);
                    }
                    break;
                case EvaluationContextSource.Override:
                    if (OverrideItem is JObject overrideItemToken)
                    {
                        JPropertySetter.Default.SetProperty(overrideItemToken, propertyName, value);
                    }
                    break;
                case EvaluationContextSource.GroupFirstToken:
                    if (GroupFirstToken is JObject groupFirstToken)
                    {
                        JPropertySetter.Default.SetProperty(groupFirstToken, propertyName, value);
                    }
                    break;
                case EvaluationContextSource.Parameter:
                    if (ProcessParameter is JObject parameterToken)
                    {
                        JPropertySetter.Default.SetProperty(parameterToken, propertyName, value);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Notifies the property change.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="propertyName">Name of the property.</param>
        public void NotifyPropertyChange(EvaluationContextSource? source, string propertyName)
        {
            // As in UpdateBag, null means Default; tokens carry no notification, so only bag
            // sources notify.
            source = ResolveSource(source);
            if (source == null)
            {
                source = EvaluationContextSource.Default;
            }

            switch (source)
            {
                case EvaluationContextSource.Local:
                    ScopedBag.NotifyPropertyChange(propertyName);
                    break;
                case EvaluationContextSource.ActivePropertyBag:
                    ServiceRegistry.RequestService<IDynamicFormViewModelShared>()?.CurrentProcess?.PropertyBag.NotifyPropertyChange(propertyName);
                    break;
                case EvaluationContextSource.PropertyBag:
                case EvaluationContextSource.Default:
                    PropertyBag?.NotifyPropertyChange(propertyName);
                    break;
                case EvaluationContextSource.ParentPropertyBag:
                    ParentProcess?.PropertyBag.NotifyPropertyChange(propertyName);
                    break;
                case EvaluationContextSource.CurrentToken:
                case EvaluationContextSource.ActionData:
                default:
                    break;
            }
        }

        /// <summary>
        /// Default evaluation context source of this context
        /// </summary>
        EvaluationContextSource _defaultSource = EvaluationContextSource.Default;

        private int _depth = 0;

        private EvaluationContextSource GetDefaultSource(EvaluationContextSource? source)
        {
            var defaultSource = ResolveSource(source) ?? _defaultSource;
            // Inside a WrapCall (_depth > 0) with an item in hand, the Default source reads that
            // item instead of the bag. For example, Evaluate(cond, item) makes GetProperty("x")
            // read item.x, while the same call outside any evaluation reads the bag's x.
            if (defaultSource == EvaluationContextSource.Default && _depth > 0 && CurrentItem != null)
            {
                defaultSource = EvaluationContextSource.CurrentToken;
            }
            return defaultSource;
        }

        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="source">The source.</param>
        /// <param name="copy">The copy.</param>
        /// <param name="ignoreListPosition">true to read the default source as it is, even while a list item is being evaluated.</param>
        /// <returns></returns>
        public object GetProperty(string propertyName, EvaluationContextSource? source = null, bool copy = false, bool ignoreListPosition = false)
        {
            // With ignoreListPosition the list item is bypassed, so Default reads the bag even
            // while an item is being evaluated.
            source = ignoreListPosition ? ResolveSource(source) ?? _defaultSource : GetDefaultSource(source);

            switch (source)
            {
                case EvaluationContextSource.PropertyBag:
                case EvaluationContextSource.Default:
                    {
                        if (PropertyBag == null)
                        {
                            // With no process bag, reads go to ScopedBag, which is the same bag
                            // UpdateBag writes to in that case.
                            return ScopedBag.GetProperty(propertyName, copy);
                        }
                        else
                        {
                            return PropertyBag.GetProperty(propertyName, copy);
                        }
                    }
                case EvaluationContextSource.ParentPropertyBag:
                    {
                        // Null when there is no parent process or it has no bag.
                        return ParentProcess?.PropertyBag?.GetProperty(propertyName, copy);
                    }
                case EvaluationContextSource.ActivePropertyBag:
                    {
                        // Reads the bag exposed by the form service itself, not this context's
                        // process bag.
                        return ServiceRegistry.RequestService<IDynamicFormViewModelShared>()?.PropertyBag.GetProperty(propertyName, copy);
                    }
                case EvaluationContextSource.Local:
                    {
                        return ScopedBag.GetProperty(propertyName, copy);
                    }
                case EvaluationContextSource.ActionData:
                    if (ActionData != null)
                    {
                        // An empty name returns the whole action data token; the current item
                        // fallback below has no such case.
                        if (string.IsNullOrEmpty(propertyName))
                        {
                            return ActionData;
                        }
                        var jValueSelector = new JObjectConditionValueSelector(ActionData);
                        return jValueSelector.GetProperty(propertyName, copy);
                    }
                    else
                    {
                        // With no action data, ActionData reads fall back to the current item.
                        var currentItem = CurrentItem;
                        return currentItem == null ? null : new JObjectConditionValueSelector(currentItem).GetProperty(propertyName, copy);
                    }
                case EvaluationContextSource.CurrentToken:
                    {
                        var currentItem = CurrentItem;
                        return currentItem == null ? null : new JObjectConditionValueSelector(currentItem).GetProperty(propertyName, copy);
                    }
                case EvaluationContextSource.Override:
                    {
                        var overrideItem = OverrideItem;
                        return overrideItem == null ? null : new JObjectConditionValueSelector(overrideItem).GetProperty(propertyName, copy);
                    }
                case EvaluationContextSource.GroupFirstToken:
                    {
                        var groupFirstToken = GroupFirstToken;
                        return groupFirstToken == null ? null : new JObjectConditionValueSelector(groupFirstToken).GetProperty(propertyName, copy);
                    }
                case EvaluationContextSource.Parameter:
                    {
                        var parameter = ProcessParameter;
                        return parameter == null ? null : new JObjectConditionValueSelector(parameter).GetProperty(propertyName, copy);
                    }
                default:
                    {
                        return null;
                    }
            }
        }

        /// <summary>
        /// Gets the property asynchronous.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="source">The source.</param>
        /// <returns></returns>
        public Task<object> GetPropertyAsync(string propertyName, EvaluationContextSource? source)
        {
            // Unlike GetProperty, the switch to the current item during an evaluation always
            // applies here.
            source = GetDefaultSource(source);

            switch (source)
            {
                case EvaluationContextSource.PropertyBag:
                case EvaluationContextSource.Default:
                    {
                        if (PropertyBag == null)
                        {
                            return ScopedBag.GetPropertyAsync(propertyName);
                        }
                        else
                        {
                            return PropertyBag.GetPropertyAsync(propertyName);
                        }
                    }
                case EvaluationContextSource.ParentPropertyBag:
                    {
                        // These lookups give a null task, not a task holding null, when the
                        // parent, bag or service is missing; check for null before awaiting.
                        return ParentProcess?.PropertyBag?.GetPropertyAsync(propertyName);
                    }
                case EvaluationContextSource.ActivePropertyBag:
                    {
                        return ServiceRegistry.RequestService<IDynamicFormViewModelShared>()?.PropertyBag.GetPropertyAsync(propertyName);
                    }
                case EvaluationContextSource.Local:
                    {
                        return ScopedBag.GetPropertyAsync(propertyName);
                    }
                case EvaluationContextSource.ActionData:
                    // Action data first, then the current item, as in GetProperty.
                    var actionItem = ActionData ?? CurrentItem;
                    return Task.FromResult(actionItem != null ? new JObjectConditionValueSelector(actionItem).GetProperty(propertyName) : null);
                case EvaluationContextSource.CurrentToken:
                    {
                        var currentItem = CurrentItem;
                        return Task.FromResult(currentItem != null ? new JObjectConditionValueSelector(currentItem).GetProperty(propertyName) : null);
                    }
                case EvaluationContextSource.Override:
                    {
                        var overrideItem = OverrideItem;
                        return Task.FromResult(overrideItem != null ? new JObjectConditionValueSelector(overrideItem).GetProperty(propertyName) : null);
                    }
                case EvaluationContextSource.GroupFirstToken:
                    {
                        var groupFirstToken = GroupFirstToken;
                        return Task.FromResult(groupFirstToken != null ? new JObjectConditionValueSelector(groupFirstToken).GetProperty(propertyName) : null);
                    }
                case EvaluationContextSource.Parameter:
                    {
                        var parameter = ProcessParameter;
                        return Task.FromResult(parameter != null ? new JObjectConditionValueSelector(parameter).GetProperty(propertyName) : null);
                    }
                default:
                    {
                        break;
                    }
            }
            // Unknown sources also return a null task, not a completed one.
            return null;
        }

        /// <summary>
        /// Updates the property asynchronous.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="value">The value.</param>
        public void UpdatePropertyAsync(EvaluationContextSource? source, string propertyName, object value, PropertyBag.PropertyBagUpdateType updateType = PropertyBag.PropertyBagUpdateType.Default)
        {
            // The switch to the current item applies here too, and token sources ignore the write.
            // Inside an evaluation with an item in hand, a Default write is therefore dropped.
            source = GetDefaultSource(source);

            switch (source)
            {
                case EvaluationContextSource.Default:
                case EvaluationContextSource.PropertyBag:
                    // Unlike UpdateBag, there is no fallback to ScopedBag: with no process bag the
                    // update is dropped.
                    PropertyBag?.UpdatePropertyAsync(propertyName, value, updateType: updateType);
                    break;
                case EvaluationContextSource.ParentPropertyBag:
                    ParentProcess?.PropertyBag?.UpdatePropertyAsync(propertyName, value, updateType: updateType);
                    break;
                case EvaluationContextSource.ActivePropertyBag:
                    ServiceRegistry.RequestService<IDynamicFormViewModelShared>()?.PropertyBag.UpdatePropertyAsync(propertyName, value, updateType: updateType);
                    break;
                case EvaluationContextSource.Local:
                    ScopedBag.UpdatePropertyAsync(propertyName, value, updateType: updateType);
                    break;
                case EvaluationContextSource.CurrentToken:
                case EvaluationContextSource.ActionData:
                default:
                    break;
            }
        }

        /// <summary>
        /// Removes the property.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="propertyName">Name of the property.</param>
        public void RemoveProperty(EvaluationContextSource? source, string propertyName)
        {
            // As in UpdatePropertyAsync, a Default removal inside an evaluation with an item in
            // hand resolves to the current token and does nothing.
            source = GetDefaultSource(source);

            switch (source)
            {
                case EvaluationContextSource.Default:
                case EvaluationContextSource.PropertyBag:
                    PropertyBag?.RemoveProperty(propertyName);
                    break;
                case EvaluationContextSource.ParentPropertyBag:
                    ParentProcess?.PropertyBag?.RemoveProperty(propertyName);
                    break;
                case EvaluationContextSource.ActivePropertyBag:
                    ServiceRegistry.RequestService<IDynamicFormViewModelShared>()?.PropertyBag.RemoveProperty(propertyName);
                    break;
                case EvaluationContextSource.Local:
                    ScopedBag.RemoveProperty(propertyName);
                    break;
                case EvaluationContextSource.CurrentToken:
                case EvaluationContextSource.ActionData:
                default:
                    break;
            }
        }

        /// <summary>
        /// Evaluates the specified condition.
        /// </summary>
        /// <param name="condition">The condition.</param>
        /// <param name="dataSource">The current item.</param>
        /// <param name="source">The source.</param>
        /// <returns></returns>
        public bool Evaluate(ICondition condition, JToken dataSource = null, EvaluationContextSource? source = null)
        {
            // A missing condition counts as not met.
            if (condition == null) return false;
            return WrapCall(condition.Evaluate, dataSource, source);
        }

        /// <summary>
        /// Evaluates the specified condition against the specified source.
        /// </summary>
        /// <param name="condition">The condition.</param>
        /// <param name="contextSource">The source.</param>
        /// <returns></returns>
        public bool Evaluate(ICondition condition, EvaluationContextSource contextSource)
        {
            return Evaluate(condition, null, contextSource);
        }

        /// <summary>
        /// Gets the value from the specified property generator.
        /// </summary>
        /// <param name="propertyGenerator">The property generator.</param>
        /// <param name="currentItem">The current item.</param>
        /// <param name="source">The source.</param>
        /// <returns></returns>
        public object GetValue(IPropertyGenerator propertyGenerator, JToken currentItem = null, EvaluationContextSource? source = null)
        {
            if (propertyGenerator == null) return null;
            return WrapCall(propertyGenerator.GetValue, currentItem, source);
        }

        /// <summary>
        /// Gets the value from the specified property generator, reading from the specified source.
        /// </summary>
        /// <param name="generator">The property generator.</param>
        /// <param name="contextSource">The source.</param>
        /// <returns></returns>
        public object GetValue(IPropertyGenerator generator, EvaluationContextSource contextSource)
        {
            return GetValue(generator, null, contextSource);
        }
        
        /// <summary>
        /// Gets the value from the specified JTokenGenerator.
        /// </summary>
        /// <param name="objectBuilder">The property generator.</param>
        /// <param name="currentItem">The current item.</param>
        /// <param name="source">The source.</param>
        /// <returns></returns>
        public JToken GetValue(IObjectBuilder objectBuilder, JToken currentItem = null, EvaluationContextSource? source = null)
        {
            if (objectBuilder == null) return null;
            return WrapCall(objectBuilder.GetValue, currentItem, source);
        }

        /// <summary>
        /// Gets the value from the the specified IValueGenerator.
        /// </summary>
        /// <param name="generator">The value generator.</param>
        /// <param name="currentItem">The current item.</param>
        /// <param name="source">The source.</param>
        /// <returns></returns>
        public object GetValue(IValueGenerator generator, JToken currentItem = null, EvaluationContextSource? source = null)
        {
            if (generator == null) return null;
            return WrapCall(generator.GetValue, currentItem, source);
        }

        /// <summary>
        /// Order: push the item, raise _depth, set the default source; finally undoes these in
        /// reverse. Nested calls thus see their own item and source, and the outer state returns
        /// even if func throws. The item is popped only if this call pushed it, so a null item
        /// leaves the stack alone.
        /// </summary>
        private T WrapCall<T>(Func<EvaluationContext, T> func, JToken currentItem, EvaluationContextSource? source)
        {
            var originalSource = _defaultSource;
            if (currentItem != null)
            {
                PushCurrentItem(currentItem);
            }
            ++_depth;
            try
            {
                // An explicit source wins over the item. Without either, the outer call's default
                // stays in place. ResolveSource runs before the new default is set, so
                // CurrentState refers to the caller's source.
                _defaultSource = ResolveSource(source) ?? (currentItem != null ? EvaluationContextSource.CurrentToken : _defaultSource);
                return func(this);
            }
            finally
            {
                --_depth;
                _defaultSource = originalSource;
                if (currentItem != null)
                {
                    PopCurrentItem();
                }
            }
        }

        /// <summary>
        /// Pops one item from the current item stack; shared by all WithCurrentItem scopes of one
        /// context.
        /// </summary>
        private class CurrentItemDisposable : IDisposable
        {
            private readonly EvaluationContext _context;

            public CurrentItemDisposable(EvaluationContext context)
            {
                _context = context;
            }
            public void Dispose()
            {
                _context.CurrentItemStack.Pop();
            }
        }

        /// <summary>
        /// Pops one override item; shared by all WithCurrentItemAsOverride scopes of one context.
        /// </summary>
        private class OverrideItemDisposable : IDisposable
        {
            private readonly EvaluationContext _context;

            public OverrideItemDisposable(EvaluationContext context)
            {
                _context = context;
            }
            public void Dispose()
            {
                _context.OverrideItemStack.Pop();
            }
        }

        /// <summary>
        /// Clears the comparison item rather than restoring an earlier one.
        /// </summary>
        private class ComparisonItemDisposable : IDisposable
        {
            private readonly EvaluationContext _context;

            public ComparisonItemDisposable(EvaluationContext context)
            {
                _context = context;
            }
            public void Dispose()
            {
                _context.ComparisonItem = null;
            }
        }

        /// <summary>
        /// Returns an empty context
        /// </summary>
        /// <returns></returns>
        public static EvaluationContext Empty()
        {
            // Gives null, not a context; callers must allow for a missing context.
            return null;
        }

        /// <summary>
        /// Returns the default context
        /// </summary>
        /// <returns></returns>
        public static EvaluationContext Default()
        {
            // No process is attached; PropertyBag is found lazily through the form service's
            // current process.
            return new EvaluationContext();
        }

        /// <summary>
        /// Creates the specified process.
        /// </summary>
        /// <param name="process">The process.</param>
        /// <param name="parentProcess">The parent process.</param>
        /// <param name="data">The action data.</param>
        /// <returns></returns>
        public static EvaluationContext Create(IProcessBase process, IProcess parentProcess = null, JToken data = null)
        {
            return new EvaluationContext(process, parentProcess, data);
        }

        /// <summary>
        /// Returns a context generated from the specified item
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns></returns>
        public static EvaluationContext FromItem(JToken token)
        {
            return new EvaluationContext(token);
        }

        /// <summary>
        /// Returns a context backed by the specified bag
        /// </summary>
        /// <param name="bag">The bag.</param>
        /// <returns></returns>
        public static EvaluationContext FromBag(PropertyBag bag)
        {
            return new EvaluationContext(bag);
        }

        /// <summary>
        /// Returns a context generated from the specified property selector
        /// </summary>
        /// <param name="cvs">The CVS.</param>
        /// <returns></returns>
        public static EvaluationContext FromSelector(IConditionValueSelector cvs)
        {
            switch (cvs)
            {
                // Token selectors put the token in hand as current item; bags back the context
                // directly. Any other selector gets a context with nothing attached.
                case JObjectConditionValueSelector jOcvs:
                    {
                        return new EvaluationContext(jOcvs.Token);
                    }
                case PropertyBag bag:
                    {
                        return new EvaluationContext(bag);
                    }
                default:
                    {
                        return new EvaluationContext();
                    }
            }
        }

        /// <summary>
        /// Returns the most reasonable evaluation context source for a given process
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="useParent">if set to <c>true</c> [use parent].</param>
        /// <returns></returns>
        public EvaluationContextSource GetSourceForProcess(EvaluationContextSource? source, bool useParent)
        {
            if (source != null)
            {
                return source.Value;
            }
            // Falls back to the own bag when the parent is not wanted or there is none.
            if (!useParent || ParentProcess == null)
            {
                return EvaluationContextSource.PropertyBag;
            }
            else
            {
                return EvaluationContextSource.ParentPropertyBag;
            }
        }

        /// <summary>
        /// Gets the item evaluation context source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="currentItem">if set to <c>true</c> [current item].</param>
        /// <returns></returns>
        public EvaluationContextSource GetSourceForItem(EvaluationContextSource? source, bool currentItem)
        {
            if (source != null)
            {
                return source.Value;
            }
            // When currentItem is set, an item in hand wins. Otherwise the item sources are kept
            // only if this context already reads from one. For example, inside Evaluate(cond,
            // item) the default is CurrentToken, so Item resolves to CurrentToken; outside an
            // evaluation it resolves to PropertyBag.
            if (currentItem && CurrentItem != null)
            {
                return EvaluationContextSource.CurrentToken;
            }
            switch (_defaultSource)
            {
                case EvaluationContextSource.CurrentToken:
                case EvaluationContextSource.ActionData:
                    return _defaultSource;
                default:
                    return EvaluationContextSource.PropertyBag;
            }
        }

        /// <summary>
        /// Gets the first token of the current group: the first item when the current item is a group (an array of items), otherwise the current item.
        /// </summary>
        private JToken GroupFirstToken => CurrentItem is JArray group ? group.First : CurrentItem;

        /// <summary>
        /// Gets the object the current process was started with.
        /// </summary>
        private JObject ProcessParameter => (CurrentProcess as IProcess)?.Object;

        /// <summary>
        /// Resolves a source that names another scope, or that picks one from the state of this context, to the scope that holds the data.
        /// <see cref="EvaluationContextSource.GroupFirstToken"/> and <see cref="EvaluationContextSource.Parameter"/> hold their own data and stay as they are.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns></returns>
        private EvaluationContextSource? ResolveSource(EvaluationContextSource? source)
        {
            // Every result is a concrete source that needs no second pass: the helpers return only
            // PropertyBag, ParentPropertyBag, CurrentToken or ActionData. _defaultSource is only
            // ever set from an earlier result, or is Default.
            switch (source)
            {
                // the bag of the process this context belongs to
                case EvaluationContextSource.Bag:
                case EvaluationContextSource.CurrentPropertyBag:
                case EvaluationContextSource.CurrentProcess:
                case EvaluationContextSource.FormPropertyValues:
                case EvaluationContextSource.ProcessPropertyValues:
                case EvaluationContextSource.Root:
                    return EvaluationContextSource.PropertyBag;
                // the item in hand (a record of a list, or one loaded from the server)
                case EvaluationContextSource.Current:
                case EvaluationContextSource.RemoteStore:
                    return EvaluationContextSource.CurrentToken;
                // the parent's bag when there is a parent process, else the own bag
                case EvaluationContextSource.ProcessBagFromParent:
                    return GetSourceForProcess(null, true);
                // the item this context is evaluating (current token or action data), else the bag
                case EvaluationContextSource.Item:
                    return GetSourceForItem(null, false);
                // the current item when there is one, else as Item
                case EvaluationContextSource.SubItem:
                    return GetSourceForItem(null, true);
                // whatever this context reads from at the moment
                case EvaluationContextSource.CurrentState:
                    return _defaultSource;
                default:
                    return source;
            }
        }
    }
}
