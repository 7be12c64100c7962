/*
 * Supplies a vertical linear gradient whose four stops all use one colour, so any shape it is
 * sized to is filled evenly in that shade.
 */
using Smartphone.App.Android.Business.Controls.LayoutControls;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Smartphone.App.Android.Business.Controls
{
  public class ShadeEffectFactory : ShapeDrawable.ShaderFactory
  {
    private Color _shadeColor;

    public ShadeEffectFactory(Color shadeColor)
    {
      _shadeColor = shadeColor;
    }

    public override Shader Resize(int width, int height)
    {
      return new LinearGradient(0, 0, 0, height, new int[] { _shadeColor, _shadeColor, _shadeColor, _shadeColor }, new[] { 0, 0.5f, 0.5f, 1f }, Shader.TileMode.Repeat);
    }
  }
}
