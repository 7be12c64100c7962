/*
 * Provides a span that draws text with the title typeface at a given alpha and optional color,
 * string extensions that wrap a whole string in that span, and Context extensions for dp-to-pixel
 * conversion and display size. The display density is cached in a static field on first use and
 * shared by all contexts until ResetCachedDisplayMetrics clears it.
 */
using System;
using Android.Text;
using Android.Views;
using Android.Text.Style;
using Android.Graphics;
using Android.Content;
using Android.Runtime;

using Smartphone.App.Android.Framework.Theming;

using Color = Android.Graphics.Color;

namespace Smartphone.App.Android.Framework.Util {

	public class TitleTypefaceSpan : MetricAffectingSpan {

		private readonly Color? _color;
		/// <summary>
		/// 255 is fully opaque and is used by the parameterless constructor.
		/// </summary>
		private int _alpha = 255;

		public TitleTypefaceSpan() {
		}

		public TitleTypefaceSpan( int alpha, Color? color = null ) {
			if( alpha < 0 || alpha > 255) throw new Exception( "Invalid parameter alpha is outside the range 0-255" );
			_alpha = alpha;
			_color = color;
		}

		public override void UpdateDrawState( TextPaint tp ) {
			tp.SetTypeface( FontProvider.TitleTypeface );
			tp.Flags |= PaintFlags.SubpixelText;
			// When a color is also given, it is assigned after the alpha, and assigning a color
			// sets all four channels, so the color's own alpha replaces this value.
			tp.Alpha = _alpha;
			if( _color != null ) {
				tp.Color = _color.Value;
			}
		}

		public override void UpdateMeasureState( TextPaint p ) {
			p.SetTypeface( FontProvider.TitleTypeface );
			p.Flags |= PaintFlags.SubpixelText;
			p.Alpha = _alpha;
			if( _color != null ) {
				p.Color = _color.Value;
			}
		}

	}


	public static class ContextExtensions {

		private static float? _scale;

		public static void ResetCachedDisplayMetrics( this Context context ) {
			_scale = null;
		}

		public static int ConvertToPixels( this Context context, float sizeInDp ) {
			
			// The value is rounded to the nearest pixel for positive sizes; for example a density
			// of 2.0 and 10.3 dp gives 20.6 + 0.5 = 21.1, which becomes 21.
			var scale = _scale ?? (_scale = context.Resources.DisplayMetrics.Density).Value; 
			
			return (int)((sizeInDp * scale) + 0.5f);
			
		}

		public static global::Android.Graphics.Point GetDispaySize(this Context context) {

			var point = new global::Android.Graphics.Point();
			// The point stays at (0,0) if the window manager or its display is null; the manager
			// wrapper is disposed after use.
			using (var windowManager = context.GetSystemService("window").JavaCast<IWindowManager>())
			{
				windowManager?.DefaultDisplay?.GetSize(point);
			}
			return point;
		}

		public static int GetDispayWidth(this Context context, float scale = 1.0f) {
			var size = context.GetDispaySize();
			// For example, a width of 1080 with scale 0.5 gives 540.
			return (int)(size.X * scale);
		}

		public static float GetScale( this Context context ) {
			return _scale ?? ( _scale = context.Resources.DisplayMetrics.Density ).Value;
		}
	}

	public static class StringUiExtensions {

		public static Java.Lang.ICharSequence ToTitleCharSequence( this string stringToFormat, int alpha = 255 ) {
			// The text is uppercased before the span is built, so the span covers the uppercased
			// text, and an alpha outside 0–255 throws from the span constructor.
			stringToFormat = stringToFormat.ToUpper();

			var spannable = new SpannableString( stringToFormat );
			var font = new TitleTypefaceSpan( alpha, ThemeProvider.FormHeaderColor );

			spannable.SetSpan( font, 0, stringToFormat.Length, SpanTypes.ExclusiveExclusive );
			return spannable;
		}

		public static Java.Lang.ICharSequence ToCharSequence( this string stringToFormat, int alpha = 255 ) {

			var spannable = new SpannableString( stringToFormat );
			// No color is passed, so the paint keeps its existing color and only the typeface and
			// alpha change.
			var font = new TitleTypefaceSpan( alpha );

			spannable.SetSpan( font, 0, stringToFormat.Length, SpanTypes.ExclusiveExclusive );
			return spannable;
		}
	}

}
