/*
 * Both base interfaces declare GetValue(EvaluationContext), one returning JToken and the other
 * object, so an implementer must implement at least one of them explicitly.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    public interface IListPropertyGenerator : IObjectBuilder, IPropertyGenerator
    {
        string SourceProperty { get; set; }
    }
}
