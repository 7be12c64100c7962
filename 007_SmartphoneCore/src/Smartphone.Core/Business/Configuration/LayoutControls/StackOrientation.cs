/*
 * Stack direction; Horizontal is zero, so an unset value reads as horizontal.
 */
namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    public enum StackOrientation
    {
        Horizontal, 
        Vertical
    }
}
