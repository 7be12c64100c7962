/*
 * Ways a stack spreads its children; Natural and Equally share the values of Default and
 * FillEqually.
 */
namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    public enum StackDistribution
    {
        Default,
        Fill,
        FillEqually,
        EqualSpacing,
        EquallyAndFillRow,
        Natural = Default,
        Equally = FillEqually
    }
}
