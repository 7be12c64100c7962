/*
 * Produces the character count of a property's string form, read from the current item when
 * UseCurrentItem is set. A missing property gives 0, so the result is never null.
 */
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    public class StringLengthPropertyGenerator : PropertyGenerator
    {
        public string PropertyName
        {
            get;
            set;
        }

        public bool UseCurrentItem
        {
            get;
            set;
        }

        public override object GetValue(EvaluationContext context)
        {
            var contextSource = context.GetSourceForItem(null, UseCurrentItem);
            var prop = context.GetProperty(this.PropertyName, contextSource);
            if (prop != null)
            {
                return prop.ToString().Length;
            }
            return 0;
        }
    }
}
