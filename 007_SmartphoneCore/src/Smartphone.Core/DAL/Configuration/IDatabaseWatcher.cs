/*
 * Registered per entity name through IDatabase.AddWatcher; ProcessChange gets the change kind,
 * entity JSON and context.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.DAL
{
    public interface IDatabaseWatcher
    {
        void ProcessChange(WatchChangeType type, JToken entity, EvaluationContext context);
    }
}
