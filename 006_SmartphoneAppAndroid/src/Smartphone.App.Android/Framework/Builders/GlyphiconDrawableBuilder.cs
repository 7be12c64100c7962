/*
 * Builds state-dependent icon drawables from either a glyph character or a glyph name, creating
 * one TextDrawable per state and registering it with the base builder. Button adds the default
 * state and, when allStates is true, also the disabled and pressed states. Colors given to
 * WithColors before Button replace the theme colors for normal and pressed, while disabled always
 * uses the theme's disabled color. The drawable from the last Default call is kept and exposed
 * through Inner.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

using Smartphone.App.Android.Framework.Graphics;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.Core.Business.Configuration.Controls;

namespace Smartphone.App.Android.Framework.Builders {

	public class GlyphiconDrawableBuilder : GenericDrawableBuilder {

		private readonly bool _allStates;
		private readonly VectorFontStyle? _vectorStyle;

		/// <summary>
		/// Both overrides stay null until WithColors runs, so Button then falls back to
		/// ThemeProvider.ButtonColor and ButtonPressedColor.
		/// </summary>
		private Color? _normalOverride;
		private Color? _pressedOverride;

		/// <summary>
		/// Set by each Default call, so a second Default replaces it; it stays null if Default or
		/// Button was never called.
		/// </summary>
		private TextDrawable _defaultDrawable;

		public GlyphiconDrawableBuilder( Context c, VectorFontStyle? vectorStyle = null, bool allStates = true ) : base( c ) {
			_allStates = allStates;
			_vectorStyle = vectorStyle;
		}

		/// <summary>
		/// Only the state mappings are cleared; the color overrides and the drawable returned by
		/// Inner keep their values.
		/// </summary>
		public void Reset() {
			ClearMapping();
		}

		public void WithColors(Color normal, Color pressed ) {
			_normalOverride = normal;
			_pressedOverride = pressed;
		}

		/// <summary>
		/// Insertion order does not matter for matching, because Build sorts the entries by state
		/// count.
		/// </summary>
		public GlyphiconDrawableBuilder Button( char @char ) {
			Default( @char, _normalOverride);
			if (_allStates) {
				WhenDisabled( @char );
				WhenPressed( @char, _pressedOverride );
			}

			return this;
		}

		public GlyphiconDrawableBuilder Button( string buttonname ) {
			Default( buttonname, _normalOverride );
			if( _allStates ) {
				WhenDisabled( buttonname);
				WhenPressed( buttonname, _pressedOverride );
			}

			return this;
		}

		public GlyphiconDrawableBuilder Default( char @char, Color? color = null ) {
			_defaultDrawable = AddState( @char, color ?? ThemeProvider.ButtonColor );
			return this;
		}
		public GlyphiconDrawableBuilder Default( string buttonname, Color? color = null ) {
			_defaultDrawable = AddState( buttonname, color ?? ThemeProvider.ButtonColor );
			return this;
		}

		public GlyphiconDrawableBuilder WhenPressed( char @char, Color? color = null ) {
			AddState( @char, color ?? ThemeProvider.ButtonPressedColor, global::Android.Resource.Attribute.StatePressed );
			return this;
		}

		public GlyphiconDrawableBuilder WhenPressed( string buttonname, Color? color = null ) {
			AddState( buttonname, color ?? ThemeProvider.ButtonPressedColor, global::Android.Resource.Attribute.StatePressed );
			return this;
		}

		public GlyphiconDrawableBuilder WhenDisabled( char @char ) {
			// A negated attribute id means the state must be absent, so this entry applies when
			// the view is not enabled.
			AddState( @char, ThemeProvider.Disabled, -global::Android.Resource.Attribute.StateEnabled );
			return this;
		}

		public GlyphiconDrawableBuilder WhenDisabled( string buttonname ) {
			AddState( buttonname, ThemeProvider.Disabled, -global::Android.Resource.Attribute.StateEnabled );
			return this;
		}

		private TextDrawable AddState( char @char, Color? color = null, params int[] states ) {
			// ManualColor is the inverse of allStates, so single-state builders produce drawables
			// flagged for manual coloring.
			var drawable = new TextDrawable( @char, null, _vectorStyle ) { ManualColor = !_allStates };
			AddState( drawable, color, states );

			return drawable;
		}


		private TextDrawable AddState( string buttonname, Color? color = null, params int[] states ) {
			var drawable = new TextDrawable( buttonname, null, _vectorStyle ) { ManualColor = !_allStates };
			AddState( drawable, color, states );

			return drawable;
		}

		/// <summary>
		/// Returns null until Default or Button has run.
		/// </summary>
		public TextDrawable Inner { get { return _defaultDrawable; } }

	}

}
