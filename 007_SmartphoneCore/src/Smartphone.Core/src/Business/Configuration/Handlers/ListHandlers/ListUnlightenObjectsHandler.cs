using Newtonsoft.Json.Linq;
using System.Linq;
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.ListHandlers
{
    /// <summary>
    /// Takes objects having property "FullProperty" to another object
    /// </summary>
    /// <seealso cref="Smartphone.Core.Business.Configuration.Actions.SharedActionHandler" />
    public class ListUnlightenObjectsHandler : SharedActionHandler
    {
        public string SourceProperty { get; set; }
        public string ResultProperty { get; set; }
        public string FullProperty { get; set; }

        // If true the steps are: gets the full object of each list object - puts only the full objects into a new array stored in the result property
        // If false the steps are: checks if the list object has a property [fullPropName] -(then) removes it - parses its full object - puts all the properties of the full object at the root level of the list object
        public bool CreateNewObjects { get; set; }

        /// <summary>
        /// Always reports true. A missing or non-array source is a no-op, not a failure.
        /// </summary>
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // Return if the array is not found in processContext
            if (!(context.GetProperty(SourceProperty, ContextSource) is JArray sourceArray)) return Task.FromResult(true);

            if (CreateNewObjects)
            {
                var newArray = new JArray();
                // goes over objects in an array looking for "Full" property, which describes a valid full-record object, and collects the parsed full objects
                foreach (var item in sourceArray)
                {
                    // If "Full" property is missing skip
                    if (item[FullProperty] is JToken full)
                    {
                        // The full value is converted to a string and parsed again, so it can hold
                        // either JSON text or an embedded object.
                        JObject fullObject = full.ToString().ParseJsonIgnoreLineInfo();

                        // only adding full object, no point to return an object to a property bag that already exists there.
                        newArray.Add(fullObject);
                    }
                }

                // The result holds only rows that carried the full property; rows without it are
                // dropped.
                context.UpdateBag(UpdateSource, ResultProperty, newArray, true);
            }
            else
            {
                // Cast throws if any element is not a JObject.
                foreach (var item in sourceArray.Cast<JObject>())
                {
                    // If "Full" property is missing skip
                    if (item[FullProperty] is JToken full)
                    {
                        // Delete "Full" property so it doesn't get duplicated in a full object
                        item.Remove(FullProperty);

                        // Create a json object with JP data
                        JObject jData = full.ToString().ParseJsonIgnoreLineInfo();

                        // Loop through all properties (JProperty)
                        foreach (JProperty prop in jData.Children())
                        {
                            // Properties of the full object overwrite same-named properties of the
                            // light row.
                            item[prop.Name] = jData[prop.Name];
                        }
                    }
                }
                // Rows were changed in place, so the source array itself is stored under
                // ResultProperty. When the names differ, both refer to one array.
                context.UpdateBag(UpdateSource, ResultProperty, sourceArray, true);
            }

            return Task.FromResult(true);
        }
    }
}
