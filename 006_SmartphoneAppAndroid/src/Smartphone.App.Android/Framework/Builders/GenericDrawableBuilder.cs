/*
 * Collects state-to-drawable entries from subclasses and turns them into one
 * ColorStateListDrawable. Subclasses register entries through AddState, callers then call Build,
 * and ClearMapping empties the list so the builder can be reused. Build adds entries with the most
 * state flags first, so a stateless default entry always comes last.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Content;

using Smartphone.App.Android.Framework.Graphics;

using Color = Android.Graphics.Color;

namespace Smartphone.App.Android.Framework.Builders {

	public abstract class GenericDrawableBuilder {

		protected Context Context { get; }

		private readonly List<Tuple<int[], Drawable, Color?>> _mapping = new List<Tuple<int[], Drawable, Color?>>();

		protected GenericDrawableBuilder( Context c) {
			Context = c;
		}

		public void ClearMapping() {
			_mapping.Clear();
		}

		public Drawable Build() {

			var drawable = new ColorStateListDrawable();
			// OrderByDescending is stable, so entries with equal flag counts keep insertion order;
			// a default with 0 flags added first still lands after a pressed entry with 1 flag.
			var orderedMapping = _mapping.OrderByDescending( m => m.Item1.Length );
			foreach( var state in orderedMapping ) {
				drawable.AddState( state.Item1, state.Item2, state.Item3 );
			}

			return drawable;
		}

		protected void AddState( Drawable drawable, Color? c = null, params int[] states ) {
			_mapping.Add( new Tuple<int[], Drawable, Color?>( states, drawable, c) );
		}

	}

}
