/*
 * Checks that a numeric value lies inside the range MinValue to MaxValue, or outside it when
 * Outside is set, by delegating to a FloatRangeCondition built on first use. ErrorMessages
 * supplies a default wildcard message whose wording depends on which bound is left at a special
 * value.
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
    public class FloatMinMaxValidator : IValidator, IMessageValidator
    {
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
        public bool Outside { get; set; }

        /// <summary>
        /// Built lazily by Evaluate from the bounds and Outside as they are at that moment;
        /// changing them afterwards does not change the test.
        /// </summary>
        private FloatRangeCondition _condition;

        public FloatMinMaxValidator()
        {
        }

        public FloatMinMaxValidator(double min, double max)
        {
            MinValue = min;
            MaxValue = max;
        }

        public string FriendlyName { get; set; }

        public List<DynamicControlLabel> FriendlyNames { get; set; }

        private string LoadErrorMessage()
        {
            // Branches are tried in order, so a zero MinValue gives the "below" message even when
            // MaxValue is double.MaxValue. Outside affects the wording only when neither bound is
            // special; for example, MinValue 5 with MaxValue double.MaxValue gives "must be at
            // least 5".
            if (MinValue.CompareTo(0.0) == 0)
            {
                // This branch labels the field with FriendlyName alone.
                return $"The value for {FriendlyName} must be below {MaxValue}";
            }
            else if (MaxValue.CompareTo(double.MaxValue) == 0)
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
                    // The message is generated once, on the first read that finds no "*" entry.
                    _defaultErrors.Add(new DynamicControlMessage { LCID = "*", Caption = "Error", Message = LoadErrorMessage() });
                }
                return _defaultErrors;
            }
            set => _defaultErrors = value;
        }

        public bool Evaluate(object value)
        {
            if (_condition == null)
            {
                _condition = new FloatRangeCondition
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
