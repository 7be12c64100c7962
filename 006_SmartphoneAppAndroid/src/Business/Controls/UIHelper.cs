using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Graphics;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.Framework.Builders;
using Smartphone.Core.Business.DynamicForms;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace Smartphone.App.Android.Business.Controls
{
  /// <summary>
  /// Class Control Helper.
  /// </summary>
  public static class UIHelper
  {
    /// <summary>
    /// Built once, when UIHelper is first used. It shows the hint color normally and the foreground
    /// color while focused. Later theme changes are not picked up.
    /// </summary>
    public static ColorStateList EditTextColors = new ColorBuilder(ThemeProvider.HintTextColor).WhenFocused(ThemeProvider.Foreground).Build();
    /// <summary>
    /// Creates the Validation Indicator View.
    /// Used for indicating if a form field 
    /// </summary>
    /// <param name="c">The context.</param>
    public static ImageView CreateValidationIndicatorView(Context c, bool isForSpinner)
    {
      var imageDrawable = new ImageView(c);
      imageDrawable.SetImageDrawable(CreateValidationIndicator(c, ThemeProvider.ValidationIndicatorColor, null));

      // Spinners get a smaller top offset, 20 instead of 35.
      imageDrawable.LayoutParameters = new LinearLayout.LayoutParams(c.ConvertToPixels(7), c.ConvertToPixels(7))
      {
        TopMargin = c.ConvertToPixels(isForSpinner ? 20 : 35),
        RightMargin = c.ConvertToPixels(5),
      };

      imageDrawable.SetScaleType(ImageView.ScaleType.FitXy);
      imageDrawable.SetAdjustViewBounds(true);

      return imageDrawable;
    }

    /// <summary>
    /// Creates the Status indicator View.
    /// Used for indicating if a form field 
    /// </summary>
    /// <param name="c">The context.</param>
    public static ImageView CreateStatusView(Context c, Color color, int? radius, bool fillDot = true)
    {
      var imageDrawable = new ImageView(c);
      imageDrawable.SetImageDrawable(CreateValidationIndicator(c, color, radius, fillDot));

      // These margins apply only inside a RelativeLayout parent.
      imageDrawable.LayoutParameters = new RelativeLayout.LayoutParams(c.ConvertToPixels(7), c.ConvertToPixels(7))
      {
        TopMargin = c.ConvertToPixels(35),
        RightMargin = c.ConvertToPixels(5),
      };

      imageDrawable.SetScaleType(ImageView.ScaleType.FitXy);
      imageDrawable.SetAdjustViewBounds(true);

      return imageDrawable;
    }

    /// <summary>
    /// Swallows only ObjectDisposedException and returns default(T), such as null or false. Any
    /// other exception still reaches the caller.
    /// </summary>
    public static T RunEventHandlerSafely<T>(Func<T> action)
    {
      try
      {
        return action();
      }
      catch (ObjectDisposedException)
      {
        return default;
      }
    }

    /// <summary>
    /// Creates the Validation Indicator draw effect.
    /// </summary>
    /// <param name="c">The context.</param>
    public static GradientDrawable CreateValidationIndicator(Context c, Color color, int? radius, bool fillDot = true)
    {
      // Without a radius, 8 is used.
      var indicatorSize = radius != null ? c.ConvertToPixels(radius.Value) : c.ConvertToPixels(8);

      GradientDrawable gradientDrawable = new GradientDrawable();
      gradientDrawable.SetShape(ShapeType.Rectangle);
      // The eight values are x/y radius pairs for the four corners, all equal.
      gradientDrawable.SetCornerRadii(new float[] { indicatorSize, indicatorSize, indicatorSize,
                                                    indicatorSize, indicatorSize, indicatorSize,
                                                    indicatorSize, indicatorSize});

      // Without fill only the 3-pixel outline stroke is drawn, giving a ring.
      if (fillDot)
      {
        gradientDrawable.SetColor(color);
      }

      gradientDrawable.SetStroke(3, color);

      return gradientDrawable;
    }

    /// <summary>
    /// Determines whether the specified <see cref="Color"/> is dark.
    /// </summary>
    /// <param name="color">The color.</param>
    /// <returns>
    ///   <c>true</c> if the specified <see cref="Color"/> is dark; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsDark(Color color)
    {
      // Relative luminance runs from 0 to 1. Mid-gray #808080 gives about 0.22, so it counts as
      // dark.
      return ColorUtils.CalculateLuminance(color) < 0.5;
    }
  }
}
