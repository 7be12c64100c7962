/*
 * Checks that a value lies inside integer bounds MinValue to MaxValue, or outside them when
 * Outside is set, through a RangeCondition created on first use, and can optionally treat blank
 * input as zero. ErrorMessages adds a default wildcard message whose wording depends on which
 * bound is at a special value.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Conditions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Validators
{
    public class MinMaxValidator : IMessageValidator, IValidator
    {
        public int MinValue { get; set; }
        public int MaxValue { get; set; }
        public bool Outside { get; set; }

        // if the value is blank... keep going with 0
        public bool BlankEqualsZero { get; set; }

        /// <summary>
        /// Captures MinValue, MaxValue and Outside when first built in Evaluate; later changes to
        /// those properties are not seen.
        /// </summary>
        private RangeCondition _condition;

        public MinMaxValidator()
        {
        }

        public MinMaxValidator(int min, int max)
        {
            MinValue = min;
            MaxValue = max;
        }

        public string FriendlyName { get; set; }

        public List<DynamicControlLabel> FriendlyNames { get; set; }

        private string LoadErrorMessage()
        {
            // Checks run in order, so a zero MinValue takes precedence over an int.MaxValue
            // MaxValue: bounds 0 and int.MaxValue read "must be below 2147483647", while bounds 3
            // and int.MaxValue read "must be at least 3". The Outside wording appears only when
            // neither bound is special.
            if (MinValue == 0)
            {
                return $"The value for {FriendlyName} must be below {MaxValue}";
            }
            else if (MaxValue == int.MaxValue)
            {
                return $"The value for {(FriendlyNames != null && FriendlyNames.Any() ? DynamicControlHelpers.CurrentLabel(FriendlyNames) : FriendlyName)} must be at least {MinValue}";
            }
            else if (Outside)
            {
                return $"The value for {(FriendlyNames != null && FriendlyNames.Any() ? DynamicControlHelpers.CurrentLabel(FriendlyNames) : FriendlyName)} must be outside the range {MinValue} - {MaxValue}";
            }

            return $"The value for {(FriendlyNames != null && FriendlyNames.Any() ? DynamicControlHelpers.CurrentLabel(FriendlyNames) : FriendlyName)} must be between {MinValue} and {MaxValue}";
        }

        private List<DynamicControlMessage> _defaultErrors = new List<DynamicControlMessage>();
        public List<DynamicControlMessage> ErrorMessages
        {
            get
            {
                if (!_defaultErrors.Any(e => e.LCID == "*"))
                {
                    _defaultErrors.Add(new DynamicControlMessage { LCID = "*", Caption = "Error", Message = LoadErrorMessage() });
                }
                return _defaultErrors;
            }
            set => _defaultErrors = value;
        }

        public bool Evaluate(object value)
        {
            if (BlankEqualsZero)
            {
                // Only null or an empty string counts as blank; whitespace and non-string values
                // reach the range check unchanged. With bounds 1 to 10, a blank becomes 0 and is
                // judged like any other 0.
                if (value == null || (value is string sv && string.IsNullOrEmpty(sv)))
                {
                    value = 0;
                }
            }

            if (_condition == null)
            {
                _condition = new RangeCondition
                {
                    LowValue = MinValue,
                    HighValue = MaxValue,
                    Outside = Outside
                };
            }
            return _condition.Evaluate(EvaluationContext.Empty(), value);
        }
    }
}
