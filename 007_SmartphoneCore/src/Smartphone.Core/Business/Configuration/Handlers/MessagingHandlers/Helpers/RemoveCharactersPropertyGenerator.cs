/*
 * Produces a property's text with a fixed number of characters removed from its start or its end.
 * The property is read from the current item when UseCurrentItem is set.
 */
using System.Xml.Serialization;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    public class RemoveCharactersPropertyGenerator : PropertyGenerator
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

        public int NumCharacters
        {
            get;
            set;
        }

        public bool RemoveFromStart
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
                var propVal = prop.ToString();
                // When NumCharacters is longer than the text, the original value is returned
                // unchanged. For example, "ABCDE" with 2 gives "CDE" when trimming from the start
                // and "ABC" when trimming from the end, while "AB" with 5 stays "AB".
                if (NumCharacters <= propVal.Length)
                {
                    if (RemoveFromStart)
                    {
                        return propVal.Substring(NumCharacters, propVal.Length - NumCharacters);
                    }
                    return propVal.Substring(0, propVal.Length - NumCharacters);
                }
            }
            return prop;
        }
    }
}
