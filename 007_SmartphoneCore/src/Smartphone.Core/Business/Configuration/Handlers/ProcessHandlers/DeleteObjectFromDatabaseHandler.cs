/*
 * Deletes a data object from the database through the registered IDatabase service. It deletes
 * either the current process's object as a whole or the object matching an id read from the
 * configured context source. Nothing happens when persistence info is missing, and true is
 * returned in every case.
 */
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.ProcessHandlers
{
    /// <summary>
    /// Handler that deletes a data object from a database.
    /// </summary>
    public class DeleteObjectFromDatabaseHandler : SharedActionHandler
    {
        public PersistenceInfo PersistenceInfo { get; set; }
        public string IdProperty { get; set; }

        protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            if (PersistenceInfo != null)
            {
                var db = ServiceRegistry.RequireService<IDatabase>();
                // With no id property configured, the whole object is passed; a process without an
                // object deletes nothing.
                if (string.IsNullOrEmpty(IdProperty))
                {
                    if (context.CurrentProcess is IProcess p && p.Object != null)
                        await db.DeleteJson(PersistenceInfo, p.Object);
                }
                else
                {
                    var id = context.GetProperty(IdProperty, ContextSource, false);
                    // A missing id value skips the delete.
                    if (id  != null)
                        await db.DeleteJsonById(PersistenceInfo, id);

                }
            }
            return true;
        }
    }
}
