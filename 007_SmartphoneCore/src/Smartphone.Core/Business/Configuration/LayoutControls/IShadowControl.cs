/*
 * Shadow settings: a color string, plus opacity, radius and offset as doubles.
 */
namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    public interface IShadowControl
    {
        string ShadowColor { get; set; }
        double ShadowOpacity { get; set; }
        double ShadowRadius { get; set; }
        double ShadowOffset { get; set; }
    }
}
