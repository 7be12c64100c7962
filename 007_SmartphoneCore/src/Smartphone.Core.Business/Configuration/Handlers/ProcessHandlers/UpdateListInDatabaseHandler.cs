/*
 * Saves a JSON array held in a property bag to the database, following PersistenceInfo.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using System;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.ProcessHandlers
{
    public class UpdateListInDatabaseHandler : SharedActionHandler
    {
        public string CollectionPropertyName { get; set; }

        public PersistenceInfo PersistenceInfo { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // If the property is missing or is not an array, nothing is saved and the result is
            // still true.
            if (context.GetProperty(CollectionPropertyName, ContextSource) is JArray update)
            {
                // Resolved on each call, only after an array has been found.
                var database = ServiceRegistry.RequireService<IDatabase>();
                await database.SaveJson(PersistenceInfo, update);
            }

            return true;
        }
    }
}
