using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    /// <summary>
    /// Contains a series of conditions that are evaluated against a collection including value match, comparison, null and length.
    /// </summary>
    public class AnyInCollectionCondition : ValueConditionBase
    {
        private HashSet<string> _dependencyProperties;

        /// <summary>
        /// The list of conditions to evaluate against each value in the collection.
        /// </summary>
        public List<ICondition> Conditions { get; set; }
        
        /// <summary>
        /// Exposes the name of any property that contains the actual collection that the 
        /// condition should evaluate
        /// </summary>
        public string PathOfInnerCollection { get; set; }

        /// <summary>
        /// Cached once per instance from CloneListValue or the configuration manager setting. Later
        /// changes to CloneListValue are ignored.
        /// </summary>
        private bool? _cloneList = null;
        /// <summary>
        /// Indicates if the list value should be cloned so that it is not persisted to 
        /// the source value.
        /// </summary>
        public bool CloneListValue { get; set; } = false;

        /// <summary>
        /// Callback invoked when the condition evaluates - can be used to test if list cloning has 
        /// an impact on the evaluation.
        /// </summary>
        public Action Callback { get; set; }

        /// <inheritdoc />
        public override bool Evaluate(EvaluationContext context, object value)
        {
            if (value == null)
            {
                return false;
            }

            // The first evaluation fixes the cloning choice. Only JToken values are cloned, so
            // conditions that change the value work on a copy.
            if (_cloneList ?? (_cloneList = CloneListValue ||
                                           ServiceRegistry.RequestService<IConfigurationManager>()
                                               .CloneListConditions).Value)
            {
                if (value is JToken token)
                {
                    value = token.DeepClone();
                }
            }

            // Invoked once per evaluation, before the retry loop, so a retry does not fire it
            // again.
            Callback?.Invoke();

            // Allows exactly one retry after an InvalidOperationException. A second failure is
            // rethrown.
            var hasRetried = false;
            while (true)
            {
                try
                {
                    if (value is JArray arr && arr.Count == 0)
                    {
                        return false;
                    }

                    IEnumerable<JObject> container = null;
                    if (value is JArray)
                    {
                        // Left unmaterialised on the first pass. A condition that changes the live
                        // array during enumeration raises InvalidOperationException, which is
                        // handled below.
                        container = ((JArray) value).OfType<JObject>();
                    }

                    // A path may be applied to either an array or a single object. Without a path,
                    // only arrays are accepted.
                    if (!string.IsNullOrEmpty(PathOfInnerCollection))
                    {
                        var innerCollection =
                            (value as JArray)?.SelectMany(c => c.SelectTokens(PathOfInnerCollection)) ??
                            (value as JObject)?.SelectTokens(PathOfInnerCollection);
                        if (innerCollection != null)
                        {
                            container = innerCollection.OfType<JObject>();
                        }
                    }
                    else if (value is JArray valueAsArray)
                    {
                        container = valueAsArray.OfType<JObject>();
                    }
                    else
                    {
                        return false;
                    }

                    // A value that is neither an array nor an object leaves the container null
                    // even when a path is set.
                    if (container == null)
                    {
                        return false;
                    }

                    // On the retry the elements are copied into a list first, so side effects of
                    // conditions no longer disturb enumeration. An empty copy is false.
                    if (hasRetried)
                    {
                        var newContainer = container.ToList();
                        if (newContainer.Count == 0)
                        {
                            return false;
                        }
                        container = newContainer;
                    }

                    // With no conditions, the result is true when at least one object element
                    // exists.
                    if (Conditions == null || Conditions.Count == 0)
                    {
                        return container.Any();
                    }
                    else if (Conditions.Count == 1)
                    {
                        // only one condition so evaluate it directly
                        var condition = Conditions[0];
                        // A single condition is passed straight to Any, without the inner loop.
                        return container.Any(t => context.Evaluate(condition, t));
                    }
                    else
                    {
                        // An element counts only if it passes every condition. Evaluation stops at
                        // the first element that does.
                        return container.Any(t =>
                        {
                            foreach (var condition in Conditions)
                            {
                                if (!context.Evaluate(condition, t))
                                {
                                    return false;
                                }
                            }

                            return true;
                        });
                    }
                }
                catch (InvalidOperationException)
                {
                    // Only the first failure triggers a retry. After that the exception propagates
                    // to the caller.
                    if (hasRetried)
                    {
                        throw;
                    }

                    // Some conditions may modify the underlying value, which is generally okay, 
                    // but can result in invalid operations when the evaluation embeds some sort 
                    // of iterative pattern - so if there is an invalid operation, the collection 
                    // is materialised into a list and the condition re-evaluated.
                    hasRetried = true;
                }
            }
        }

        /// <inheritdoc />
        public override IEnumerable<string> GetDependencyProperties()
        {
            // Built on first use and then kept, so later changes to Conditions are not reflected.
            return _dependencyProperties ?? (_dependencyProperties = BuildDependencyProperties());
        }

        /// <inheritdoc />
        public override bool IsDependantOn(string propertyName)
        {
            if (propertyName != null)
            {
                return (_dependencyProperties ?? (_dependencyProperties = BuildDependencyProperties())).Contains(
                    propertyName);
            }

            return false;
        }

        private HashSet<string> BuildDependencyProperties()
        {
            // Names are compared ignoring case under the current culture.
            var props = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
            props.UnionWith(base.GetDependencyProperties());

            Conditions?.ForEach(c =>
            {
                props.UnionWith(c.GetDependencyProperties());
            });

            return props;
        }
    }
}
