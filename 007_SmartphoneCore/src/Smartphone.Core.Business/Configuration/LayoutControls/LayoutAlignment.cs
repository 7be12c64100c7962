/*
 * Horizontal alignment; Centre and Trailing are aliases with the same values as Center and Right.
 */
namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    public enum LayoutAlignment
    {
        Left,
        Center,
        Right,
        Centre = Center,
        Trailing = Right
    }
}
