/*
 * Adjusts text sizes and header backgrounds inside system picker layouts by looking up the
 * platform's input_header and time_header view ids at runtime. ThemeNumberPickers walks the view
 * tree recursively, and SetNorroViaBackgroundColor colors one header and enlarges its text.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Smartphone.App.Android.Framework.Theming {
	public static class NumberPickerThemingExtensions {

		/// <summary>
		/// GetIdentifier returns 0 for an unknown name, and the ?? 0 covers a null
		/// Resources.System, so 0 means the id was not found.
		/// </summary>
		public static int InputHeaderId = Resources.System?.GetIdentifier("input_header", "id", "android") ?? 0;
		public static int TimeHeaderId = Resources.System?.GetIdentifier("time_header", "id", "android") ?? 0;

		public static void ThemeNumberPickers(this ViewGroup parent, float? textSize = null) {
			for (var i = 0; i < parent.ChildCount; i++) {
				var view = parent.GetChildAt(i);
				var text = view as TextView;
				// A size is applied only on API 23 or later and only when one was passed; children
				// of the input header get 24 dip, children of the time header 50, and other groups
				// pass null.
				if ((int)Build.VERSION.SdkInt >= 23 && textSize != null && text != null) {
					text.SetTextSize(ComplexUnitType.Dip, textSize.Value);
				}

				if (view is ViewGroup group) {
					if (group.Id == InputHeaderId) {
						ThemeNumberPickers(group, 24);
					} else if (group.Id == TimeHeaderId) {
						ThemeNumberPickers(group, 50);
					} else {
						ThemeNumberPickers(group, null);
					}
				}
			}
		}

		public static void SetNorroViaBackgroundColor(this ViewGroup pickerLayout, bool isTimeHeader) {
			var id = isTimeHeader ? TimeHeaderId : InputHeaderId;
			if(id != 0) {
				var header = pickerLayout.FindViewById(id);
				if(header != null) {
					header.Background = new ColorDrawable( ThemeProvider.NorroViaColor );

					//increase header size
					(header as TextView)?.SetTextSize(ComplexUnitType.Dip, 50);
				}
			}
		}
	}
}
