/*
 * Builds a new JObject holding only the listed properties, copied from the source token; a null
 * list gives an empty object.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.DAL
{
    public static class LightViewHelper
    {
        public static JToken GetLightView(this JToken original, List<string> lightViewProperties)
        {
           
            JObject result = new JObject();
          
            if (lightViewProperties != null)
            {
                foreach (string lightViewProperty in lightViewProperties)
                {
                    // A name that appears twice in the list writes the same key twice.
                    result[lightViewProperty] = original[lightViewProperty];
                }
            }
            return result;
        }
    }
}
