/*
 * Builds a StateListDrawable of GradientDrawable shapes, one for each color entry recorded by
 * Solid and the When methods. Corner radius and width are converted from dp to pixels when they
 * are set, but the border width is stored in dp and converted during Build. Every shape shares the
 * same radius, size and border width, and only the fill and stroke colors differ per entry.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

using Smartphone.App.Android.Framework.Util;

namespace Smartphone.App.Android.Framework.Builders {

	public class ShapeDrawableBuilder {

		private readonly Context _c;

		private int? _dpBorderWidth;
		private int? _radius;

		private int? _width;
		private int? _height;

		/// <summary>
		/// Each entry holds an optional single state attribute (null for the default), a fill color
		/// and an optional stroke color.
		/// </summary>
		private readonly List<Tuple< int?, Color, Color?>> _colorMapping = new List<Tuple< int?, Color, Color?>>();

		public ShapeDrawableBuilder( Context c ) {
			_c = c;
		}

		public ShapeDrawableBuilder Solid( Color solidColor, Color? strokeColor = null) {
			_colorMapping.Add( new Tuple< int?, Color, Color?>( null, solidColor, strokeColor ) );
			return this;
		}

		public ShapeDrawableBuilder SetWidth( float dpWidth) {
			_width = _c.ConvertToPixels( dpWidth );
			return this;
		}


		public ShapeDrawableBuilder WhenPressed( Color solidColor, Color? strokeColor = null ) {
			_colorMapping.Add( new Tuple< int?, Color, Color?>( global::Android.Resource.Attribute.StatePressed, solidColor, strokeColor ) );
			return this;
		}

		public ShapeDrawableBuilder WhenDisabled( Color solidColor, Color? strokeColor = null ) {
			_colorMapping.Add( new Tuple< int?, Color, Color?>( -global::Android.Resource.Attribute.StateEnabled, solidColor, strokeColor ) );
			return this;
		}


		public ShapeDrawableBuilder WhenSelected( Color solidColor, Color? strokeColor = null ) {
			_colorMapping.Add( new Tuple< int?, Color, Color?>( global::Android.Resource.Attribute.StateSelected, solidColor, strokeColor ) );
			return this;
		}


		public ShapeDrawableBuilder Corners( int dpRadius) {
			_radius = _c.ConvertToPixels( dpRadius );
			return this;
		}


		public ShapeDrawableBuilder Border( int dpWidth = 1) {
			_dpBorderWidth = dpWidth;
			return this;
		}

		public Drawable Build() {

			var list = new StateListDrawable();

			// State entries get key 1 and defaults get key 0, so state-specific shapes are added
			// before the stateless fallback, which matches any state; the stable sort keeps
			// insertion order within each group.
			var orderedMapping = _colorMapping.OrderByDescending( m => m.Item1 == null ? 0 : 1 );
			foreach( var mapping in orderedMapping ) {

				var states = mapping.Item1 == null ? new int[] { } : new int[] { mapping.Item1.Value };

				var drawable = Create();
				drawable.SetColor( mapping.Item2 );

				// A stroke is drawn only if Border was called and this entry has a stroke color;
				// otherwise the shape has a fill only.
				if( _dpBorderWidth != null ) {
					if( mapping.Item3 != null) {
						var width = _c.ConvertToPixels( _dpBorderWidth.Value );
						drawable.SetStroke( width, mapping.Item3.Value );
					}
				}

				list.AddState( states, drawable );
			}

			return list;
		}

		private GradientDrawable Create() {

			var shape = new GradientDrawable();
			if( _radius != null ) {
				shape.SetCornerRadius( _radius.Value );
			}

			if( _width != null || _height != null) {
				// An unset dimension is passed as -1 while the other keeps its pixel value.
				shape.SetSize( _width ?? -1, _height ?? -1 );
			}

			return shape;
		}
	}

}
