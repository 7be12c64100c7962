/*
 * Holds the app-wide typefaces as static state and maps font settings and sizes onto them. Font
 * must be set before Initialize, which loads that family's text typefaces plus five icon typefaces
 * from the assets. The asset manager is remembered, so a later Initialize call without an argument
 * reloads after Font changes. Until Initialize has run with a manager, every typeface property is
 * null. The lookup methods choose a typeface by weight, by vector style or from an IFontControl.
 * The size methods scale a requested size by font family or icon style.
 */
using Android.Graphics;
using Android.Content.Res;
using Android.Runtime;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.LayoutControls;

namespace Smartphone.App.Android.Framework.Util {
	public static class FontProvider {
		
		private static AssetManager _assets;

		public static MobileFont Font { get; set; }
		public static Typeface LabelTypeface { get; private set; }
		public static Typeface StandardTypeface { get; private set; }
		public static Typeface MediumTypeface { get; private set; }
		public static Typeface SemiBoldTypeface { get; private set; }
		public static Typeface BoldTypeface { get; private set; }
		public static Typeface TitleTypeface { get; private set; }
		public static Typeface GlyhiconTypeface { get; private set; }
		public static Typeface MaterialTypeface { get; private set; }
		public static Typeface MaterialV2Typeface { get; private set; }
		public static Typeface CustomTypeface { get; private set; }
		public static Typeface BrireRoTypeface { get; private set; }

		/// <summary>
		/// The int overloads substitute this value for a size of 0.
		/// </summary>
		public static int DefaultFontSize = 24;

		public static void Initialize( AssetManager manager = null) {

			// A null argument keeps the manager from an earlier call; with none stored yet, the
			// method returns and loads nothing.
			if (manager != null) _assets = manager;
			if( _assets == null) return;

			// A Font value outside these four cases leaves the text typefaces as they were (null
			// on the first call), though the icon typefaces still load below.
			switch( Font ) {
				case MobileFont.Ubuntu :
					StandardTypeface = Typeface.CreateFromAsset( _assets, "fonts/SourceSansPro-Light.ttf" );
					MediumTypeface = Typeface.CreateFromAsset( _assets, "fonts/SourceSansPro-Regular.ttf" );
					SemiBoldTypeface = Typeface.CreateFromAsset( _assets, "fonts/SourceSansPro-Bold.ttf" );
					BoldTypeface = Typeface.CreateFromAsset( _assets, "fonts/SourceSansPro-Bold.ttf" );
					TitleTypeface = Typeface.CreateFromAsset( _assets, "fonts/SourceSansPro-Regular.ttf" );
					LabelTypeface = Typeface.CreateFromAsset( _assets, "fonts/SourceSansPro-Bold.ttf" );
					break;
				case MobileFont.SourceSans:
					StandardTypeface = Typeface.CreateFromAsset( _assets, "fonts/SourceSansPro-Light.ttf" );
					MediumTypeface = Typeface.CreateFromAsset( _assets, "fonts/SourceSansPro-Regular.ttf" );
					SemiBoldTypeface = Typeface.CreateFromAsset( _assets, "fonts/SourceSansPro-Bold.ttf" );
					BoldTypeface = Typeface.CreateFromAsset( _assets, "fonts/SourceSansPro-Bold.ttf" );
					TitleTypeface = Typeface.CreateFromAsset( _assets, "fonts/SourceSansPro-Bold.ttf" );
					LabelTypeface = Typeface.CreateFromAsset( _assets, "fonts/SourceSansPro-Bold.ttf" );
					break;
				case MobileFont.FiraSans :
					StandardTypeface = Typeface.CreateFromAsset( _assets, "fonts/firasanscompressed-extralight.otf" );
					MediumTypeface = Typeface.CreateFromAsset( _assets, "fonts/firasanscompressed-regular.otf" );
					SemiBoldTypeface = Typeface.CreateFromAsset( _assets, "fonts/FiraSansCompressed-Medium.otf" );
					BoldTypeface = Typeface.CreateFromAsset( _assets, "fonts/FiraSansCompressed-Medium.otf" );
					TitleTypeface = Typeface.CreateFromAsset( _assets, "fonts/FiraSansCompressed-Medium.otf" );
					LabelTypeface = Typeface.CreateFromAsset( _assets, "fonts/FiraSansCompressed-Medium.otf" );
					break;
				case MobileFont.OpenSans:
					StandardTypeface = Typeface.CreateFromAsset( _assets, "fonts/OpenSans-Light.ttf" );
					MediumTypeface = Typeface.CreateFromAsset( _assets, "fonts/OpenSans-Regular.ttf" );
					SemiBoldTypeface = Typeface.CreateFromAsset( _assets, "fonts/OpenSans-SemiBold.ttf" );
					BoldTypeface = Typeface.CreateFromAsset( _assets, "fonts/OpenSans-Bold.ttf" );
					TitleTypeface = Typeface.CreateFromAsset( _assets, "fonts/OpenSans-SemiBold.ttf" );
					LabelTypeface = Typeface.CreateFromAsset( _assets, "fonts/OpenSans-Bold.ttf" );
					break;
			}

			GlyhiconTypeface = Typeface.CreateFromAsset( _assets, "fonts/FontAwesome.otf" );
			MaterialTypeface = Typeface.CreateFromAsset( _assets, "fonts/MaterialIcons-Regular.ttf" );
			MaterialV2Typeface = Typeface.CreateFromAsset( _assets, "fonts/Materialv2.ttf" );
			CustomTypeface = Typeface.CreateFromAsset( _assets, "fonts/CustomIcons.ttf" );
			BrireRoTypeface = Typeface.CreateFromAsset( _assets, "fonts/BrireRoIcons-Regular.ttf" );
		}
		
		/// <summary>
		/// Unlike the int overload, this one scales 0 as given, without substituting
		/// DefaultFontSize.
		/// </summary>
		public static float GetAdjustedFontSize( float originalSize, bool isVector = false ) {
			return GetFontSize( originalSize, isVector );
		}

		public static float GetAdjustedFontSize(int originalSize) {
			// 0 means unset; for example 0 with OpenSans becomes 24 * 0.78 = 18.72.
			if (0 == originalSize) originalSize = DefaultFontSize;
			return GetFontSize(originalSize, false);
		}

		public static float GetAdjustedVectorFontSize( int originalSize, VectorFontStyle vectorFontStyle ) {
			if (0 == originalSize) originalSize = DefaultFontSize;
			return GetVectorFontSize(originalSize, vectorFontStyle);
		}

		/// <summary>
		/// Scale factors are OpenSans 0.78 for text and 1.2 for icons, SourceSans and Ubuntu 0.9
		/// and 1.2, and unchanged for any other family; for example 20 with SourceSans text gives
		/// 18.
		/// </summary>
		private static float GetFontSize(float originalSize, bool isVector) {

			switch( Font ) {
				case MobileFont.OpenSans:
					if (isVector) return originalSize * 1.2f;
					else return originalSize * 0.78f;
				case MobileFont.SourceSans:
				case MobileFont.Ubuntu:
					if (isVector) return originalSize * 1.2f;
					else return originalSize * 0.9f;
				default:
					return originalSize;
			}
			
		}

		/// <summary>
		/// Only RawMaterial is scaled, and the result does not depend on Font; for example 24
		/// becomes 27.36.
		/// </summary>
		private static float GetVectorFontSize( float originalSize, VectorFontStyle vectorFontStyle ) {
			switch (vectorFontStyle) {
				case VectorFontStyle.RawMaterial:
					return originalSize*1.14f;
				default:
					return originalSize;
			}
		}

		/// <summary>
		/// A null style, or one not listed below, falls back to GlyhiconTypeface.
		/// </summary>
		public static Typeface GetVectorFont( VectorFontStyle? style ) {
			if( style != null ) {
				switch( style.Value ) {
					case VectorFontStyle.Material:
						return MaterialTypeface;
					case VectorFontStyle.MaterialV2:
						return MaterialV2Typeface;
					case VectorFontStyle.BrireRo:
						return BrireRoTypeface;
					// RawMaterial is drawn with the typeface loaded from CustomIcons.ttf.
					case VectorFontStyle.RawMaterial:
						return CustomTypeface;
					default:
						return GlyhiconTypeface;
				}
			} else {
				return GlyhiconTypeface;
			}
		}


		/// <summary>
		/// Only Light and Bold are mapped explicitly; every other weight gets MediumTypeface, so
		/// SemiBold, Title and Label typefaces are never returned here.
		/// </summary>
		public static Typeface GetFontWeight( FontWeight fontweight ) {
			switch( fontweight ) {
				case FontWeight.Light:
					return StandardTypeface;
				case FontWeight.Bold:
					return BoldTypeface;
				default:
					return MediumTypeface;
			}
		}

		public static Typeface GetFontWeightForLayout( LayoutFontWeight fontweight ) {
			switch( fontweight ) {
				case LayoutFontWeight.Light:
					return StandardTypeface;
				case LayoutFontWeight.Bold:
					return BoldTypeface;
				default:
					return MediumTypeface;
			}
		}

		/// <summary>
		/// When a vector style is set, it takes precedence and the weight is ignored.
		/// </summary>
		public static Typeface GetTypeface( IFontControl fontControl ) {
			if (fontControl.VectorFontStyle == null) {
				return GetFontWeightForLayout(fontControl.Weight);
			}
			return GetVectorFont(fontControl.VectorFontStyle);
		}


	}
}
