/*
 * Names where a panel sits vertically: top, bottom or middle.
 */
namespace Smartphone.Core.Business.Configuration.Controls
{
    public enum PanelLocation
    {
        Top,
        Bottom,
        Middle
    }
}
