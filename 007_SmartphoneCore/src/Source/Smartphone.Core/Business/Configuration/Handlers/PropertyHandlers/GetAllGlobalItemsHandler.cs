/*
 * Copies entries from the global bucket into the evaluation context with UpdateBag and the
 * configured UpdateSource. With no mapping, every entry is copied under its own key. With a
 * mapping, only the mapped keys are copied, and each is renamed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class GetAllGlobalItemsHandler : SharedActionHandler
    {
        /// <summary>
        /// Maps a global key to a target property name. For example, {"user":"currentUser"} copies
        /// only user, storing it as currentUser. A null or empty map copies everything without
        /// renaming.
        /// </summary>
        public Dictionary<string, string> PropertyNames;
        
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var globalBucket = ServiceRegistry.RequestService<GlobalBucket>();
            if(globalBucket != null)
            {
                foreach(var globalProperty in globalBucket.GetContents())
                {
                    // Checked for each entry; a non-empty map drops any key it does not contain.
                    if(PropertyNames != null && PropertyNames.Any())
                    {
                        if(PropertyNames.TryGetValue(globalProperty.Key, out string updateProperty))
                        {
                            context.UpdateBag(UpdateSource, updateProperty, globalProperty.Value);
                        }
                    }
                    else
                    {
                        context.UpdateBag(UpdateSource, globalProperty.Key, globalProperty.Value);
                    }
                }
            }
            return Task.FromResult(true);
        }
    }
}
