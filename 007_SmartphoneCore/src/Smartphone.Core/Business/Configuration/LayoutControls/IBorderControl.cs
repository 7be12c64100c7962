/*
 * Border settings: width, corner radius, and the border and background colors held as strings.
 */
namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    public interface IBorderControl
    {
        int BorderWidth { get; set; }
        string BorderColor { get; set; }
        string BackgroundColor { get; set; }
        int BorderCornerRadius { get; set; }
    }
}
