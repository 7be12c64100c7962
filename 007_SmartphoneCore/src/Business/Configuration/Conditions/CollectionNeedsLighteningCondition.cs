/*
 * Passes when at least one JSON object in an array has its BBRES_NeedsLightView property present
 * and true. Null, an empty array or a non-array value fails.
 */
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Conditions
{
    /// <summary>
    /// Evaluates whether any item in a collection is flagged as needing a light view.
    /// </summary>
    public class CollectionNeedsLighteningCondition : ValueConditionBase
    {
        /// <inheritdoc />
        public override bool Evaluate(EvaluationContext context, object value)
        {
            if (value != null)
            {
                if (value is JArray arr && arr.Count == 0)
                {
                    return false;
                }

                IEnumerable<JObject> container = null;
                if (value is JArray)
                {
                    // A value that is not a JArray leaves container null, which is rejected below.
                    container = ((JArray)value).OfType<JObject>().ToList();
                }

                if (container == null)
                {
                    return false;
                }

                // A missing flag is skipped instead of read, so objects without the property never
                // satisfy the check.
                return container.Any(o => o["BBRES_NeedsLightView"] != null && o["BBRES_NeedsLightView"].Value<bool>());

            }

            return false;
        }
    }
}
