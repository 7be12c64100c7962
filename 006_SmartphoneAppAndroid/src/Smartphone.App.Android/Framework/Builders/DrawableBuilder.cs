/*
 * Fluent builder that loads drawables by resource id, or takes them directly, and registers each
 * one with a state set and an optional tint through the base builder's AddState. The highlight
 * tint comes from the theme unless a constructor overrides it. Pressed drawables get the theme's
 * pressed color, and Default entries pass no states.
 */
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidX.Core.Content;
using Smartphone.App.Android.Framework.Graphics;
using Smartphone.App.Android.Framework.Theming;

namespace Smartphone.App.Android.Framework.Builders
{
    public class DrawableBuilder : GenericDrawableBuilder
    {
        private Color _hilightColor = ThemeProvider.Highlight;
        private Color _buttonPressedColor = ThemeProvider.ButtonPressedColor;

        public DrawableBuilder(Context c)
            : base(c)
        {
        }

        public DrawableBuilder(Context c, Color hilightColor)
            : base(c)
        {
            this._hilightColor = hilightColor;
        }

        public DrawableBuilder Default(int resId, Color? defaultColor = null)
        {
            AddState(resId, defaultColor);
            return this;
        }

        public DrawableBuilder Default(Drawable drawable, Color? defaultColor = null)
        {
            AddState(drawable, defaultColor);
            return this;
        }

        public DrawableBuilder WhenPressed(Drawable drawable)
        {
            AddState(drawable, _buttonPressedColor, global::Android.Resource.Attribute.StatePressed);
            return this;
        }

        public DrawableBuilder WhenFocused(int resId)
        {
            // Focused entries, like WhenActivated entries, also require the enabled state, so a
            // focused but disabled view does not take this drawable.
            AddState(resId, this._hilightColor, global::Android.Resource.Attribute.StateFocused, global::Android.Resource.Attribute.StateEnabled);
            return this;
        }

        public DrawableBuilder WhenActivated(int resId)
        {
            AddState(resId, this._hilightColor, global::Android.Resource.Attribute.StateActivated,
                global::Android.Resource.Attribute.StateEnabled);
            return this;
        }

        public DrawableBuilder WhenChecked(int resId)
        {
            AddState(resId, this._hilightColor, global::Android.Resource.Attribute.StateChecked);
            return this;
        }

        /// <summary>
        /// Map tints with the highlight color when any given state is checked, activated, selected
        /// or focused, and passes no color otherwise. For example, Map(id, StatePressed) gets null,
        /// while Map(id, StatePressed, StateSelected) gets the highlight.
        /// </summary>
        public DrawableBuilder Map(int drawableId, params int[] states)
        {
            if (states.Any(s => s == global::Android.Resource.Attribute.StateChecked
                             || s == global::Android.Resource.Attribute.StateActivated
                             || s == global::Android.Resource.Attribute.StateSelected
                             || s == global::Android.Resource.Attribute.StateFocused))
            {
                AddState(drawableId, this._hilightColor, states);
            }
            else
            {
                AddState(drawableId, null, states);
            }
            return this;
        }

        /// <summary>
        /// Resolves the resource through ContextCompat with the base builder's Context, then
        /// forwards to the Drawable overload.
        /// </summary>
        private void AddState(int resourceId, Color? c = null, params int[] states)
        {
            AddState(ContextCompat.GetDrawable(Context, resourceId), c, states);
        }
    }
}
