/*
 * Collects color-per-state pairs and turns them into either a ColorStateList or a
 * ColorStateListDrawable made of plain ColorDrawables. The constructor's color is stored with no
 * state and acts as the fallback. Each When call appends one single-state entry. Both build
 * methods move stateless entries after stated ones, so the fallback is matched last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Smartphone.App.Android.Framework.Graphics;
using Color = Android.Graphics.Color;

namespace Smartphone.App.Android.Framework.Builders
{
    public class ColorBuilder
    {
        /// <summary>
        /// A null Item1 means no state, which is the default entry. A negative value, as
        /// WhenDisabled stores, means that state must be absent.
        /// </summary>
        private readonly List<Tuple<int?, Color>> _colorMapping = new List<Tuple<int?, Color>>();

        public ColorBuilder(Color color)
        {
            _colorMapping.Add(new Tuple<int?, Color>(null, color));
        }

        public ColorBuilder WhenPressed(Color solidColor)
        {
            _colorMapping.Add(new Tuple<int?, Color>(global::Android.Resource.Attribute.StatePressed, solidColor));
            return this;
        }

        public ColorBuilder WhenDisabled(Color solidColor)
        {
            _colorMapping.Add(new Tuple<int?, Color>(-global::Android.Resource.Attribute.StateEnabled, solidColor));
            return this;
        }

        public ColorBuilder WhenFocused(Color solidColor)
        {
            _colorMapping.Add(new Tuple<int?, Color>(global::Android.Resource.Attribute.StateFocused, solidColor));
            return this;
        }

        public ColorBuilder WhenChecked(Color solidColor)
        {
            _colorMapping.Add(new Tuple<int?, Color>(global::Android.Resource.Attribute.StateChecked, solidColor));
            return this;
        }

        public ColorStateList Build()
        {
            // OrderByDescending is stable, so stated entries keep their call order and the default
            // goes last. Android picks the first matching set, and an empty set matches anything.
            // Example: new ColorBuilder(white).WhenPressed(gray) gives the sets {pressed} and {}
            // with the colors gray and white.
            IOrderedEnumerable<Tuple<int?, Color>> states = _colorMapping.OrderByDescending(m => m.Item1.HasValue ? 1 : 0);
            var stateSet = states.Select(m => m.Item1.HasValue ?
                new[] { m.Item1.Value } : new int[0]).ToArray();
            var colors = states.Select(m => m.Item2.ToArgb()).ToArray();

            return new ColorStateList(stateSet, colors);
        }

        public Drawable BuildDrawable()
        {
            ColorStateListDrawable d = new ColorStateListDrawable();
            foreach (Tuple<int?, Color> mapping in _colorMapping.OrderByDescending(m => m.Item1.HasValue ? 1 : 0))
            {
                int[] mapState = mapping.Item1.HasValue ? new[] { mapping.Item1.Value } : new int[0];
                d.AddState(mapState, new global::Android.Graphics.Drawables.ColorDrawable(mapping.Item2));
            }
            return d;
        }
    }
}
