/*
 * Defines the contract for named, negatable conditions evaluated against a context that report the
 * properties they depend on. It also defines a value selector that reads properties by name or by
 * path parts and can return an entity. Only the name indexer can be written to.
 */
using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.Conditions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration
{
    public interface ICondition
    {
        string ConditionName { get; set; }
        bool State { get; }
        bool Evaluate(EvaluationContext evaluationContext);
        IEnumerable<string> GetDependencyProperties();
        bool IsDependantOn(string propertyName);
        bool NotCondition { get; set; }
        bool IsDependantOnFormStateChange { get; }
    }

    public interface IConditionValueSelector
    {
        object this[string propertyName] { get; set; }
        object this[object[] pathParts] { get; }

        object GetProperty(string propertyName, bool copy = false);

        Newtonsoft.Json.Linq.JObject GetEntity(Newtonsoft.Json.Linq.JObject existing);
    }
}
