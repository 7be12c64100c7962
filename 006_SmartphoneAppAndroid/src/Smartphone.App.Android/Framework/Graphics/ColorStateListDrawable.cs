using System.Collections.Generic;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using AColor = Android.Graphics.Color;

namespace Smartphone.App.Android.Framework.Graphics
{
    /// <summary>
    /// StateListDrawable that remembers an optional tint for each entry and applies it when the
    /// state changes.
    /// </summary>
    public class ColorStateListDrawable : StateListDrawable
    {
        private List<AColor?> _colorFilters = new List<AColor?>();
        /// <summary>
        /// _states and _colorFilters are parallel lists. Only AddState may append to them, so their
        /// indexes stay aligned.
        /// </summary>
        private List<int[]> _states = new List<int[]>();
        public void AddState(int[] stateSet, Drawable drawable, AColor? colorFilter = null)
        {
            base.AddState(stateSet, drawable);
            _colorFilters.Add(colorFilter);
            _states.Add(stateSet);
        }

        protected override bool OnStateChange(int[] state)
        {
            // Only the first matching entry counts, in the order the entries were added.
            for (int i = 0; i < _states.Count; i++)
            {
                if (StateSet.StateSetMatches(_states[i], state))
                {
                    AColor? filter = _colorFilters[i];

                    if(filter != null)
                    {
                        // We need to set a colour filter manually here, because the button
                        // will not redraw with the proper colour after the click has bubbled
                        // up to the parent
                        this.SetColorFilter((AColor)filter, PorterDuff.Mode.SrcAtop);
                        break;
                    }

                    if ((int)global::Android.OS.Build.VERSION.SdkInt <= 22)
                    {
                        // On API level 22 and below, reset the ColorFilter with a neutral white filter
                        this.SetColorFilter(AColor.White, PorterDuff.Mode.Multiply);
                    }
                    else
                    {
                        // Entries without a tint remove any filter left over from a previous
                        // state.
                        this.ClearColorFilter();
                    }

                    break;
                }
            }
            // The base call still selects the drawable.
            return base.OnStateChange(state);
        }
    }
}
