using Smartphone.Core.Business.Configuration.Controls;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Validators
{
    /// <summary>
    /// Validates a signature answer: the signature control stores its strokes as "x,y;x,y;-1,-1;..." where -1,-1 ends a stroke.
    /// </summary>
    public class SurveySignatureValidator : IMessageValidator
    {
        public int MinPoints { get; set; }

        public bool IsCompulsory { get; set; }

        public string FriendlyName { get; set; }

        public List<DynamicControlLabel> FriendlyNames { get; set; }

        private List<DynamicControlMessage> _defaultErrors = new List<DynamicControlMessage>();
        public List<DynamicControlMessage> ErrorMessages
        {
            get
            {
                if (!_defaultErrors.Any(e => e.LCID == "*"))
                {
                    _defaultErrors.Add(new DynamicControlMessage { LCID = "*", Caption = "Error", Message = $"The {(FriendlyNames != null && FriendlyNames.Any() ? DynamicControlHelpers.CurrentLabel(FriendlyNames) : FriendlyName)} needs more content" });
                }
                return _defaultErrors;
            }
            set => _defaultErrors = value;
        }

        public bool Evaluate(object value)
        {
            var points = CountPoints(value?.ToString());

            // An optional signature may be left blank, but what is drawn must be a full signature
            if (points == 0 && !IsCompulsory)
            {
                return true;
            }

            return points > 0 && points >= MinPoints;
        }

        private static int CountPoints(string signature)
        {
            if (string.IsNullOrEmpty(signature))
            {
                return 0;
            }

            return signature.Split(';')
                .Select(p => p.Split(','))
                .Count(p => p.Length == 2 && int.TryParse(p[0], out var x) && int.TryParse(p[1], out var y) && x != -1 && y != -1);
        }
    }
}
