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
    public class AllInCollectionCondition : ValueConditionBase
    {
        private HashSet<string> _dependencyProperties;

        /// <summary>
        /// The list of conditions to evaluate against each value in the collection
        /// </summary>
        public List<ICondition> Conditions { get; set; }
        
        /// <summary>
        /// Exposes the name of any property that contains the actual collection that the 
        /// condition should evaluate
        /// </summary>
        public string PathOfInnerCollection { get; set; }

        /// <summary>
        /// Cached once per instance from CloneListValue or the configuration manager setting.
        /// Changing CloneListValue after the first evaluation has no effect.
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
            if (value != null)
            {
                // The first evaluation fixes the cloning choice. When CloneListValue is true, the
                // configuration manager is never asked. Cloning lets conditions change a copy and
                // leaves the caller's token untouched. Only JToken values are cloned.
                if (_cloneList ?? (_cloneList = CloneListValue ||
                                               ServiceRegistry.RequestService<IConfigurationManager>()
                                                   .CloneListConditions).Value)
                {
                    if (value is JToken token)
                    {
                        value = token.DeepClone();
                    }
                }

                // Runs after any cloning and before the empty check, so it fires even when the
                // result is false.
                Callback?.Invoke();

                // An empty array is false here, not the vacuous true that All would give.
                if (value is JArray arr && arr.Count == 0)
                {
                    return false;
                }

                IEnumerable<JObject> container = null;
                if (value is JArray)
                {
                    // Elements that are not objects, such as numbers or strings, are dropped
                    // instead of failing the evaluation.
                    container = ((JArray) value).OfType<JObject>().ToList();
                }

                // When a path is set, the tokens it matches replace the array elements. An object
                // value is also accepted. A path that matches nothing leaves an empty container,
                // and All then returns true.
                if (!string.IsNullOrEmpty(PathOfInnerCollection))
                {
                    var innerCollection =
                        (value as JArray)?.SelectMany(c => c.SelectTokens(PathOfInnerCollection)) ??
                        (value as JObject)?.SelectTokens(PathOfInnerCollection);
                    if (innerCollection != null)
                    {
                        container = innerCollection.OfType<JObject>().ToList();
                    }
                }

                // A value that is neither an array nor, with a path, an object is false.
                if (container == null)
                {
                    return false;
                }

                // Each object must pass every condition. Checking stops at the first failure.
                return container.All(t =>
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

            return false;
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
            // Names are compared ignoring case under the current culture, so "Name" and "name"
            // count as one dependency.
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
