/*
 * Removes the current process's data object from a collection array and, when persistence info is
 * set, also deletes it from the database, then stores the array back in the bag. Both the read and
 * the write default to the parent process bag when no source is configured. It returns true
 * whether or not anything was removed.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Microsoft.AppCenter.Crashes;

namespace Smartphone.Core.Business.Configuration.Handlers.ProcessHandlers
{
    /// <summary>
    /// Handler that deletes the current active data object from a internal data collection 
    /// as well as from the database. 
    /// </summary>
    public class DeleteExistingObjectFromCollectionHandler : ProcessActionHandler
    {
        public string CollectionMetadataProperty { get; set; }
        public PersistenceInfo PersistenceInfo { get; set; }
        public override async Task<bool> Handle(ProcessAction action, EvaluationContext context)
        {
            var list = context.GetProperty(CollectionMetadataProperty, ContextSource ?? EvaluationContextSource.ProcessBagFromParent, false) as JArray;
            if ((context.CurrentProcess is IProcess p) && p.Object != null && list != null)
            {
                // Removal happens before the awaited database delete, so if that delete throws,
                // the array is already changed but is never written back to the bag.
                list.Remove(p.Object);
                if (PersistenceInfo != null)
                {
                    var db = ServiceRegistry.RequireService<IDatabase>();
                    await db.DeleteJson(PersistenceInfo, p.Object);
                }
                context.UpdateBag(UpdateSource ?? EvaluationContextSource.ProcessBagFromParent, CollectionMetadataProperty, list, false, false);
            }
            return true;
        }
    }
}
