/*
 * Alignments for stacked controls; Left and Right are aliases that equal Leading and Trailing.
 */
namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    public enum StackAlignment
    {
        Leading,
        Trailing,
        Top,
        Fill,
        Center,
        Left = Leading,
        Right = Trailing
    }
}
