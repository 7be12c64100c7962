/*
 * Searches upward from the token's parent for the first ancestor in which the path PropertyName
 * resolves, and returns that token. It returns null when no ancestor up to the root has it.
 */
namespace Smartphone.Core.Business.Configuration.Json.Operations
{
    using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
    using Smartphone.Core.Business.DynamicForms;

    using Newtonsoft.Json.Linq;

    public class JsonSelectParentPropertyOperation : IJsonPropertyOperation
    {
        public object GetProperty(JToken obj, EvaluationContext context)
        {
            JContainer parent = obj.Parent;
            object result = null;
            // The token itself is never searched: the loop starts at its parent and stops at the
            // first hit.
            while (parent != null && result == null)
            {
                result = parent.SelectToken(this.PropertyName);
                if (result == null)
                {
                    parent = parent.Parent;
                }
            }

            return result;
        }

        public string PropertyName
        {
            get;
            set;
        }

        public string SubToken
        {
            get;
            set;
        }
    }
}
