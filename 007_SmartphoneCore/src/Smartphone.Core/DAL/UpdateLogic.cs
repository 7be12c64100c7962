/*
 * Holds configured rules for merging incoming JSON items into stored ones: conditions for
 * updating, adding and deleting, fields to protect or check, and operations that set properties.
 * RunExtendedMatching and ApplyUpdateOperations evaluate ICondition rules through an
 * EvaluationContext, which holds the comparison item or current item for the duration of each
 * scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.DAL
{
    public class UpdateLogic
    {
        /// <summary>
        /// Every list starts empty rather than null, so ValidateUpdate and the loops can enumerate
        /// them directly.
        /// </summary>
        public UpdateLogic()
        {
            ImmutableFields = new List<string>();
            ChangeFieldChecks = new List<Tuple<string, string>>();
            ChangeObjectChecks = new List<Tuple<string, string, List<string>>>();
            ExtendedMatchConditions = new List<Tuple<ICondition, List<string>>>();
            UpdateOperations = new List<Tuple<ICondition, string, IPropertyGenerator>>();
        }

        public List<Tuple<ICondition, string, IPropertyGenerator>> UpdateOperations { get; set; }

        public ICondition UpdateCondition { get; set; }

        public ICondition AddCondition { get; set; }

        public string DeleteProperty { get; set; }

        public bool InvertDeleteProperty { get; set; }

        public ICondition DeleteCondition { get; set; }

        public List<string> ImmutableFields { get; set; }

        public List<Tuple<string, string>> ChangeFieldChecks { get; set; }

        public List<Tuple<string, string, List<string>>> ChangeObjectChecks { get; set; }

        public string ChangedFieldProperty { get; set; }

        /// <summary>
        /// True when any of these update rules is set; ChangeObjectChecks and UpdateOperations do
        /// not count toward it.
        /// </summary>
        public bool ValidateUpdate => UpdateCondition != null || ImmutableFields.Any() || ChangeFieldChecks.Any() || ExtendedMatchConditions.Any();

        public bool ValidateDelete => DeleteCondition != null;

        /// <summary>
        /// Reads DeleteProperty as a bool and flips it when InvertDeleteProperty is set. For
        /// example, with "Active" inverted, Active false means the item is deleted. Without a
        /// DeleteProperty, no item counts as deleted.
        /// </summary>
        public bool IsDelete(JObject item)
        {
            if (!string.IsNullOrEmpty(DeleteProperty))
            {
                var deleted = item.Value<bool>(DeleteProperty);
                if (InvertDeleteProperty) deleted = !deleted;
                return deleted;
            }

            return false;
        }

        public ICondition RunExtendedMatch { get; set; }

        public List<Tuple<ICondition, List<string>>> ExtendedMatchConditions { get; set; }

        /// <summary>
        /// Evaluates every condition against original, with newItem as the comparison item, and
        /// does not stop at the first match. Each matching condition copies its listed fields from
        /// newItem into original, changing original in place. Returns whether any condition
        /// matched.
        /// </summary>
        public bool RunExtendedMatching(JToken original, JToken newItem, EvaluationContext context)
        {
            bool found = false;

            using (context.WithComparisonItem(newItem))
            {
                foreach (var c in ExtendedMatchConditions)
                {
                    if (context.Evaluate(c.Item1, original))
                    {
                        found = true;
                        // replace certain fields
                        if (c.Item2 != null)
                        {
                            foreach (var field in c.Item2)
                            {
                                original[field] = newItem[field];
                            }
                        }
                    }
                }
            }

            if (!found) return false;
            return true;
        }

        /// <summary>
        /// Makes each array item the current item in turn, then applies every operation whose
        /// condition is null or evaluates true against it, writing the generated value into the
        /// named property. A null value leaves the property untouched, and a later operation on the
        /// same property overwrites an earlier one.
        /// </summary>
        public void ApplyUpdateOperations(JArray array, EvaluationContext context)
        {
            foreach (var item in array)
            {
                using (context.WithCurrentItem(item))
                {
                    foreach (var iter in UpdateOperations)
                    {
                        if (iter.Item1 == null || context.Evaluate(iter.Item1, null, EvaluationContextSource.CurrentToken))
                        {
                            // Needs to be a nullable value type..else we exclude double 0, false, etc
                            var val = context.GetValue(iter.Item3, null);
                            if (val != null)
                            {
                                item[iter.Item2] = JToken.FromObject(val);
                            }
                        }
                    }
                }
            }
        }
    }
}
