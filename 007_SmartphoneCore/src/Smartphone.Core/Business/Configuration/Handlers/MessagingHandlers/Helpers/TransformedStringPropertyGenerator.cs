/*
 * Reads a property as a string and passes it through each transform in list order, with each
 * transform receiving the previous one's output. A missing property gives null before any
 * transform runs.
 */
using System.Collections.Generic;
using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json;
using System.Linq;
using System.Xml.Serialization;
using Smartphone.Core.Business.Configuration.Templating;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    public class TransformedStringPropertyGenerator : PropertyGenerator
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

        public List<IValueTransform> Transforms
        {
            get;
            set;
        }
        
        public override object GetValue(EvaluationContext context)
        {
            var contextSource = context.GetSourceForItem(null, UseCurrentItem);
            var baseValue = context.GetProperty(this.PropertyName, contextSource);
            
            if(baseValue == null)
            {
                return null;
            }

            var result = baseValue.ToString();

            // A null or empty Transforms list returns the plain string form of the property.
            if(Transforms != null && Transforms.Any())
            {
                foreach(var transform in Transforms)
                {
                    result = transform.Transform(result);
                }
            }

            return result;
        }
    }
}
