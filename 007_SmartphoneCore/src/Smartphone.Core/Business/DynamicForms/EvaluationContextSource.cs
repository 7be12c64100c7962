/*
 * Context sources for dynamic form evaluation: property bags, the current token, item, state or
 * process, parameters and a remote store; Default is zero and no two members share a value.
 */
namespace Smartphone.Core.Business.DynamicForms
{
    public enum EvaluationContextSource
    {
        Default,
        PropertyBag,
        CurrentToken,
        ActionData,
        ParentPropertyBag,
        ActivePropertyBag,
        Local,
        Override,
        Item,
        SubItem,
        CurrentState,
        Bag,
        ProcessBagFromParent,
        CurrentPropertyBag,
        Current,
        Root,
        CurrentProcess,
        FormPropertyValues,
        ProcessPropertyValues,
        GroupFirstToken,
        Parameter,
        RemoteStore
    }
}
