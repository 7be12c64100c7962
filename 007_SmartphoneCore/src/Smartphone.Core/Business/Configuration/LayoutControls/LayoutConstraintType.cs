/*
 * Kinds of layout constraint: a percentage or a fixed width.
 */
namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    public enum LayoutConstraintType
    {
        Percentage,
        FixedWidth
    }
}
