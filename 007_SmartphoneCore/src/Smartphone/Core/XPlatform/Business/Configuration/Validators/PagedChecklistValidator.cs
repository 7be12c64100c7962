/*
 * Validates a paged checklist held as a JArray of answer objects, each read through its "Answer"
 * field. AllFieldsRequired fails if any answer is empty, and NoFailRequired fails if any answer is
 * empty or "N". A value that is not a JArray fails, while an empty array or another validation
 * type passes.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Controls;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Validators
{
    public class PagedChecklistValidator : IMessageValidator
    {
        public PagedChecklistValidator()
        {
            FriendlyName = "checklist";
        }

        public string FriendlyName { get; set; }

        public List<DynamicControlLabel> FriendlyNames { get; set; }

        public PageChecklistValidationType ValidationType { get; set; }

        private List<DynamicControlMessage> _defaultErrors = new List<DynamicControlMessage>();
        public List<DynamicControlMessage> ErrorMessages
        {
            get
            {
                // Only the two known validation types get a default message. For any other type no
                // "*" entry is added, so this check repeats on every read and the list can stay
                // empty.
                if (!_defaultErrors.Any(e => e.LCID == "*"))
                {
                    switch (ValidationType)
                    {
                        case PageChecklistValidationType.AllFieldsRequired:
                            {
                                _defaultErrors.Add(new DynamicControlMessage { LCID = "*", Caption = "Error", Message = $"You must answer all fields for the {(FriendlyNames != null && FriendlyNames.Any() ? DynamicControlHelpers.CurrentLabel(FriendlyNames) : FriendlyName)}." });
                                break;
                            }

                        case PageChecklistValidationType.NoFailRequired:
                            {
                                _defaultErrors.Add(new DynamicControlMessage { LCID = "*", Caption = "Error", Message = $"You cannot enter any failed values for the {(FriendlyNames != null && FriendlyNames.Any() ? DynamicControlHelpers.CurrentLabel(FriendlyNames) : FriendlyName)}." });
                                break;
                            }
                    }
                }
                return _defaultErrors;
            }
            set => _defaultErrors = value;
        }

        public bool Evaluate(object value)
        {
            if (value == null)
            {
                return false;
            }

            var checklist = value as JArray;
            if (checklist == null)
            {
                return false;
            }

            switch (ValidationType)
            {
                case PageChecklistValidationType.AllFieldsRequired:
                    {
                        // Any stops at the first unanswered item; with no items, Any is false and
                        // the checklist passes.
                        return !checklist.Any(c => string.IsNullOrEmpty(c.Value<string>("Answer")));
                    }

                case PageChecklistValidationType.NoFailRequired:
                    {
                        return !checklist.Any(c =>
                        {
                            var ans = c.Value<string>("Answer");
                            // A blank answer also fails here, so NoFailRequired implies every
                            // field is answered. For example, answers "Y", "", "Y" fail both
                            // types, while "Y", "N" fails only this one.
                            return string.IsNullOrEmpty(ans) || (ans == "N");
                        });
                    }
            }

            return true;
        }
    }
}
