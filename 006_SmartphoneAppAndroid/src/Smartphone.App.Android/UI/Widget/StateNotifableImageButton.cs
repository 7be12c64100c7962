/*
 * Image button that raises PressedStateChanged whenever its pressed state flips. Each time the
 * drawable state changes, it compares the current Pressed value with a cached copy. On platform
 * levels below 21 it also forces a square measured size.
 */
#region paket

using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using System;

#endregion paket

namespace Smartphone.App.Android.UI.Widget
{
    public class StateNotifableImageButton : ImageButton
    {
        #region Fields (1)

        private bool _pressed;

        #endregion Fields

        #region Constructors (4)

        protected StateNotifableImageButton(IntPtr javaReference, JniHandleOwnership transfer) :
            base(javaReference, transfer)
        {
            // Every constructor seeds the cache from the current state, so the first change is
            // detected against the real starting value.
            _pressed = Pressed;
        }

        public StateNotifableImageButton(Context context) : base(context)
        {
            _pressed = Pressed;
        }

        public StateNotifableImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _pressed = Pressed;
        }

        public StateNotifableImageButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            _pressed = Pressed;
        }

        #endregion Constructors

        #region Events and Delegates (1)

        public event EventHandler<PressedStateChangedEventArgs> PressedStateChanged;

        #endregion Events and Delegates

        #region Methods (2)

        // Protected Methods (2) 

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            if ((int)Build.VERSION.SdkInt < 21)
            {
                // On older platforms, the background.xml requires width==height in order to not be squashed to an oval. So
                // we adjust here, since our layout sets wrap_content for width and height.

                var wh = Math.Max(MeasuredWidth, MeasuredHeight);
                // Example: a measured 48x40 button becomes 48x48, while an already square one is
                // left alone.
                if ((wh != MeasuredWidth) || (wh != MeasuredHeight))
                {
                    SetMeasuredDimension(wh, wh);
                }
            }
        }

        protected override void DrawableStateChanged()
        {
            // The cache is only updated while a handler is attached, so a handler added later
            // compares against the value last seen by an earlier handler.
            if (PressedStateChanged != null && _pressed != Pressed)
            {
                _pressed = Pressed;
                // The event is raised before the base class updates the drawable state.
                PressedStateChanged(this, new PressedStateChangedEventArgs(_pressed));
            }

            base.DrawableStateChanged();
        }

        #endregion Methods
    }

    /// <summary>
    /// Carries the new pressed value. The setter is private, so the value is fixed at construction.
    /// </summary>
    public class PressedStateChangedEventArgs : EventArgs
    {
        public PressedStateChangedEventArgs(bool pressed)
        {
            Pressed = pressed;
        }

        public bool Pressed { get; private set; }
    }
}
