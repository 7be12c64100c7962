using Smartphone.Core.Business.Configuration.Controls;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Validators
{
    public class StringLengthValidator : IMessageValidator
    {
        public int MinLength { get; set; }
        public int MaxLength { get; set; }

        public StringLengthValidator(int minLength, int maxLength)
        {
            MinLength = minLength;
            MaxLength = maxLength;
        }

        public string FriendlyName { get; set; }

        private List<DynamicControlMessage> _defaultErrors = new List<DynamicControlMessage>();
        public List<DynamicControlMessage> ErrorMessages
        {
            get
            {
                if (!_defaultErrors.Any(e => e.LCID == "*"))
                {
                    _defaultErrors.Add(new DynamicControlMessage { LCID = "*", Caption = "Error", Message = $"The value for {FriendlyName} must be between {MinLength} and {MaxLength} characters long" });
                }
                return _defaultErrors;
            }
            set => _defaultErrors = value;
        }

        public bool Evaluate(object value)
        {
            var length = value?.ToString().Length ?? 0;
            return length >= MinLength && length <= MaxLength;
        }
    }
}
