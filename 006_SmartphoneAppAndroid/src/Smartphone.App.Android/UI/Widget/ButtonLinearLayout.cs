/*
 * A LinearLayout that, when used as a bottom panel, shrinks while
 * ApplicationState.Instance.IsSipVisible is true. It restores its normal height otherwise.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Smartphone.App.Android.Business;
using Smartphone.Core.Business.Configuration.Controls;

namespace Smartphone.App.Android.UI.Widget
{
    public class ButtonLinearLayout : LinearLayout
    {
        /// <summary>
        /// Holds the height from the last normal measure of a bottom panel. This is the base for
        /// the reduced height.
        /// </summary>
        public int ButtonOriginalHeight { get; set; }
        public PanelLocation PanelLocation { get; set; }

        protected ButtonLinearLayout(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(
            javaReference, transfer)
        {
        }

        public ButtonLinearLayout(Context context) : base(context)
        {
        }

        public ButtonLinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ButtonLinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs,
            defStyleAttr)
        {
        }

        public ButtonLinearLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(
            context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            if (PanelLocation != PanelLocation.Bottom)
            {
                base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
                return;
            }

            // Forces the height to exactly 60% of ButtonOriginalHeight; for example, 200 gives
            // 120. If no normal measure was recorded and nothing set the property, the height is
            // 0.
            if (ApplicationState.Instance.IsSipVisible)
                base.OnMeasure(widthMeasureSpec,
                    MeasureSpec.MakeMeasureSpec((int) (ButtonOriginalHeight * 0.6),
                        MeasureSpecMode.Exactly));
            else
            {
                base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
                // Recorded only here, so it holds the height last measured while IsSipVisible was
                // false.
                ButtonOriginalHeight = MeasuredHeight;
            }
        }
    }
}
