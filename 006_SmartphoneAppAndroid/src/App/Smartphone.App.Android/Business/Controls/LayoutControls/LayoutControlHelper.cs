/*
 * Turns layout-control configuration into Android layout parameters, gravity and text-alignment
 * values, and builds themed text views and a shadowed background drawable from them. The helpers
 * share no state. The two text-view builders call GetAlignment for their layout gravity and
 * FontProvider for size and typeface, while AnyGrow walks a nested StackContainer tree to see
 * whether any element asks to grow.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.Core.Business.Configuration.LayoutControls;
using TextAlignment = Android.Views.TextAlignment;

namespace Smartphone.App.Android.Business.Controls.LayoutControls
{
    public static class LayoutControlHelper
    {
        /// <summary>
        /// Returns plain width/height params when constraints is null. Any list, even an empty one,
        /// gives a zero-width weighted param instead, so LinearLayout shares its width by weight
        /// and the width and height arguments are ignored.
        /// </summary>
        public static global::Android.Widget.LinearLayout.LayoutParams GetLayoutParams(List<ILayoutControlConstraint> constraints, int width = LinearLayout.LayoutParams.MatchParent, int height = LinearLayout.LayoutParams.WrapContent)
        {
            global::Android.Widget.LinearLayout.LayoutParams layoutParams;

            if (constraints != null)
            {
                // The default weight is 0.5 and is used when the list has no
                // PercentageLayoutConstraint.
                layoutParams = new global::Android.Widget.LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.WrapContent, 0.5f);

                // Each PercentageLayoutConstraint replaces the params, so the last one wins; for
                // example, Percentage 25 gives weight 0.25.
                foreach (ILayoutControlConstraint constraint in constraints)
                {
                    var pc = constraint as PercentageLayoutConstraint;
                    if (pc != null)
                    {
                        layoutParams = new global::Android.Widget.LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.WrapContent, pc.Percentage / 100f);
                    }
                }
            }
            else
            {
                layoutParams = new global::Android.Widget.LinearLayout.LayoutParams(width, height);
            }

            return layoutParams;
        }

        /// <summary>
        /// Builds a wrap-content TextView whose text is centred inside the view, while the view
        /// itself is placed by alignment (no parent gravity is passed, so alignment alone decides).
        /// A null FontSize passes the type's default value to GetAdjustedFontSize.
        /// </summary>
        public static TextView CreateVectorTextView(this IFontControl c, global::Android.Content.Context context, string text, int id, LayoutAlignment alignment = LayoutAlignment.Center)
        {
            var lp = new LinearLayout.LayoutParams(
                LinearLayout.LayoutParams.WrapContent,
                LinearLayout.LayoutParams.WrapContent);

            lp.Gravity = LayoutControlHelper.GetAlignment(alignment, null);

            var tv = new TextView(context)
            {
                LayoutParameters = lp,
                TextSize = FontProvider.GetAdjustedFontSize(c.FontSize.GetValueOrDefault()),
                Gravity = global::Android.Views.GravityFlags.Center,
                TextAlignment = TextAlignment.Center,
                Text = text,
                Id = id
            };

            tv.Theme(FontProvider.GetTypeface(c));

            return tv;
        }

        /// <summary>
        /// Like CreateVectorTextView but with 10-unit margins on each side, no centring of the text
        /// and an optional background colour. When grow is true, weight 1 lets the view take the
        /// spare space in its LinearLayout.
        /// </summary>
        public static TextView GetTextView(this IFontControl c, global::Android.Content.Context context, string text, int id, LayoutAlignment alignment,  bool grow = false, Color? backgroundColor = null)
        {
            var lp = new LinearLayout.LayoutParams(
                LinearLayout.LayoutParams.WrapContent,
                LinearLayout.LayoutParams.WrapContent);

            if (grow)
            {
                lp.Weight = 1;
            }

            lp.Gravity = GetAlignment(alignment, null);
            lp.SetMargins(10, 10, 10, 10);

            var tv = new TextView(context)
            {
                LayoutParameters = lp,
                TextSize = FontProvider.GetAdjustedFontSize(c.FontSize.GetValueOrDefault()),
                Text = text,
                Id = id
            };
            
            tv.Theme(FontProvider.GetTypeface(c));

            if (backgroundColor.HasValue)
            {
                tv.SetBackgroundColor(backgroundColor.Value);
            }

            return tv;
        }

        /// <summary>
        /// A parent gravity other than null or Fill is returned as is and overrides alignment;
        /// otherwise alignment is mapped, and any unmatched value falls back to Start |
        /// CenterVertical.
        /// </summary>
        public static global::Android.Views.GravityFlags GetAlignment(LayoutAlignment alignment, global::Android.Views.GravityFlags? parentGravity, bool isVector = false)
        {
            if (parentGravity == null || ((parentGravity != null && parentGravity == global::Android.Views.GravityFlags.Fill)))
            {
                switch (alignment)
                {
                    case LayoutAlignment.Center:
                        return global::Android.Views.GravityFlags.Center;
                    case LayoutAlignment.Right:
                        return global::Android.Views.GravityFlags.End;
                    case LayoutAlignment.Left:
                        return global::Android.Views.GravityFlags.Start;
                }
                
                return global::Android.Views.GravityFlags.Start | global::Android.Views.GravityFlags.CenterVertical;
            }

            return parentGravity.Value;
        }

        /// <summary>
        /// Maps a stack alignment to gravity; Top and Fill map directly, and any value not listed
        /// falls back to Start.
        /// </summary>
        public static global::Android.Views.GravityFlags GetAlignment(StackAlignment alignment)
        {
            switch (alignment)
            {
                case Core.Business.Configuration.LayoutControls.StackAlignment.Center:
                    return global::Android.Views.GravityFlags.Center;
                case Core.Business.Configuration.LayoutControls.StackAlignment.Right:
                    return global::Android.Views.GravityFlags.End;
                case Core.Business.Configuration.LayoutControls.StackAlignment.Left:
                    return global::Android.Views.GravityFlags.Start;
                case Core.Business.Configuration.LayoutControls.StackAlignment.Top:
                    return global::Android.Views.GravityFlags.Top;
                case Core.Business.Configuration.LayoutControls.StackAlignment.Fill:
                    return global::Android.Views.GravityFlags.Fill;
            }

            return global::Android.Views.GravityFlags.Start;
        }

        /// <summary>
        /// True for Center, Right and any other value besides Fill, Left and Top, so only those
        /// three keep a non-wrapped width.
        /// </summary>
        public static bool ShouldWrapContentWidth(StackAlignment alignment)
        {
            return alignment != StackAlignment.Fill
                && alignment != StackAlignment.Left
                && alignment != StackAlignment.Top;
        }

        /// <summary>
        /// ViewStart and ViewEnd follow the view's layout direction, so in right-to-left layouts
        /// Right maps to the left edge; unmatched values fall back to ViewStart.
        /// </summary>
        public static TextAlignment CalculateTextAlignment(LayoutAlignment cellAlignment)
        {
            switch (cellAlignment)
            {
                case LayoutAlignment.Center:
                    return TextAlignment.Center;
                case LayoutAlignment.Right:
                    return TextAlignment.ViewEnd;
                case LayoutAlignment.Left:
                    return TextAlignment.ViewStart;
            }

            return TextAlignment.ViewStart;
        }

        /// <summary>
        /// Checks the direct children's Grow flags first, then recurses depth-first into each
        /// nested StackContainer, returning true at the first growing element at any depth.
        /// </summary>
        public static bool AnyGrow(StackContainer sc)
        {
            if (sc.Contents.Any(c => c is StackedControl && ((StackedControl) c).Grow) || sc.Contents.Any(c => c is StackContainer && ((StackContainer) c).Grow))
            {
                return true;
            }

            // Check inner stacks' containers
            foreach (var ic in sc.Contents.Where(c => c is StackContainer))
            {
                if (AnyGrow(ic as StackContainer))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Stacks a rounded, colour-shaded layer under the background, shifted by shadowOffset so
        /// the shadow shows at the right and bottom edges.
        /// </summary>
        public static Drawable CreateShadow(Context c, Drawable background, string colour, double opacity = 0, int cornerRadius = 8, int shadowOffset = 2)
        {
            // Eight radii give an x and y radius for each of the four corners, each set to twice
            // cornerRadius (8 becomes 16).
            float conversion = (float)(cornerRadius * 2);
            ShapeDrawable roundRect = new ShapeDrawable(new global::Android.Graphics.Drawables.Shapes.RoundRectShape(new float[]{ conversion, conversion, conversion, conversion, conversion, conversion, conversion, conversion }, null, null));
            // opacity is expected in 0..1; for example, 0.5 gives 127 because the cast truncates
            // 127.5, and the default 0 makes the shadow fully transparent.
            int alpha = (int)(255 * opacity);
            roundRect.SetAlpha(alpha);
            // Color.ParseColor throws on a colour string it cannot parse.
            ShadeEffectFactory shadowEffect = new ShadeEffectFactory(Color.ParseColor(colour));
            roundRect.SetShaderFactory(shadowEffect);

            LayerDrawable drawable = new LayerDrawable(new Drawable[]{ roundRect, background });
            // Layer 0, the shadow, is inset from the left and top, and layer 1, the background, is
            // inset from the right and bottom by the same offset. This leaves the shadow visible
            // below and to the right.
            drawable.SetLayerInset(0, c.ConvertToPixels(shadowOffset), c.ConvertToPixels(shadowOffset), 0, 0);
            drawable.SetLayerInset(1, 0, 0, c.ConvertToPixels(shadowOffset), c.ConvertToPixels(shadowOffset));

            return drawable;
        }
    }
}
