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
        Override
    }
}
