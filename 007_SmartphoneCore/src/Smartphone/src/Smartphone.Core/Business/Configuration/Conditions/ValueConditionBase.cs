using System;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    public abstract class ValueConditionBase : ConditionBase, IValueCondition
    {
        /// <summary>
        /// Static value used for comparison
        /// </summary>
        public string? ComparisonValue { get; set; }
        
        /// <summary>
        /// Token used to lookup value used for comparison
        /// </summary>
        public string? PropertyBagComparisonValue { get; set; }
        
        /// <summary>
        /// If looking up a value, this can be set to determine
        /// where that value is resolved from. This overrides the
        /// looseVariables if set. Use when the current item or setting
        /// from loose vars doesn't meet the needs of the calling condition.
        /// Only needed when the <see cref="PropertyBagComparisonValue"/>
        /// has a collision.
        ///
        /// Added fo the purposes of self-compare form flows.
        /// It needs to use the current item as the value to compare instead
        /// of the sometimes parent form in the LooseVars
        /// </summary>
        public PropertyConditionSource? ComparisonConditionSource { get; set; }
        public EvaluationContextSource? ComparisonEvaluationSource { get; set; }

        /// <summary>
        /// Precedence: an explicit ComparisonEvaluationSource comes first. Next is
        /// ComparisonConditionSource, where CurrentToken maps to CurrentToken and any other value
        /// to PropertyBag. Last is the condition's own ConditionSource, which picks the current
        /// token only when the context has a current item.
        /// </summary>
        private EvaluationContextSource GetComparisonEvaluationContextSource(EvaluationContext context)
        {
            if (ComparisonEvaluationSource != null)
                return ComparisonEvaluationSource.Value;

            if (ComparisonConditionSource != null)
                return ComparisonConditionSource switch
                {
                    PropertyConditionSource.CurrentToken => EvaluationContextSource.CurrentToken,
                    _ => EvaluationContextSource.PropertyBag
                };

            return ConditionSource == PropertyConditionSource.CurrentToken && context.CurrentItem != null
                ? EvaluationContextSource.CurrentToken
                : EvaluationContextSource.PropertyBag;
        }

        public string GetComparisonValue(EvaluationContext context)
        {
            if (!String.IsNullOrEmpty(PropertyBagComparisonValue))
            {
                // A ComparisonItem in the context bypasses both the property lookup and the source
                // choice.
                object? result = context.ComparisonItem != null
                    ? new JObjectConditionValueSelector(context.ComparisonItem)[PropertyBagComparisonValue]
                    : context.GetProperty(PropertyBagComparisonValue, GetComparisonEvaluationContextSource(context));
                // A missing lookup gives an empty string, never null. ComparisonValue is not used
                // as a fallback here.
                if (result == null)
                    return string.Empty;

                return result.ToString();
            }
            
            // Reached only when no lookup token is set. An unset ComparisonValue also gives an
            // empty string.
            return ComparisonValue ?? string.Empty;
        }
    }
}
