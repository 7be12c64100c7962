/*
 * Contract for updating a property inside a JObject using an evaluation context and an optional
 * context source, which may be null.
 */
using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public interface IListPropertyUpdater
    {
        void UpdateProperty(JObject jo, EvaluationContext context, EvaluationContextSource? source);
    }
}
