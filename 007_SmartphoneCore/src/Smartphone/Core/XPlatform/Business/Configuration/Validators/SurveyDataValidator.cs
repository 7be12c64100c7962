/*
 * Requires a survey answer to contain data by delegating to a FieldHasDataCondition evaluated in
 * an empty context. It offers a default "You must answer question" message labelled from
 * FriendlyNames or FriendlyName.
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
    public class SurveyDataValidator : IMessageValidator
    {
        public string FriendlyName { get; set; }

        public List<DynamicControlLabel> FriendlyNames { get; set; }

        /// <summary>
        /// Created on the first Evaluate call and reused afterwards; it is built with no settings.
        /// </summary>
        private FieldHasDataCondition _condition;

        public bool Evaluate(object value)
        {
            if (_condition == null)
            {
                _condition = new FieldHasDataCondition();
            }
            return _condition.Evaluate(EvaluationContext.Empty(), value);
        }

        private List<DynamicControlMessage> _defaultErrors = new List<DynamicControlMessage>();
        public List<DynamicControlMessage> ErrorMessages
        {
            get
            {
                // The default message is added once, on first read, using the label as it stands
                // then.
                if (!_defaultErrors.Any(e => e.LCID == "*"))
                {
                    _defaultErrors.Add(new DynamicControlMessage { LCID = "*", Caption = "Error", Message = $"You must answer question {(FriendlyNames != null && FriendlyNames != null && FriendlyNames.Any() ? DynamicControlHelpers.CurrentLabel(FriendlyNames) : FriendlyName)}" });
                }
                return _defaultErrors;
            }
            set => _defaultErrors = value;
        }
    }
}
