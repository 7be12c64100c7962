/*
 * Font settings in which a null icon style or font size leaves that setting unset; the weight is
 * not nullable.
 */
using Smartphone.Core.Business.Configuration.Controls;

namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    public interface IFontControl
    {
        VectorFontStyle? VectorFontStyle { get; set; }
        int? FontSize { get; set; }
        LayoutFontWeight Weight { get; set; }
    }
}
