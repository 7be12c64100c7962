// Stand-in for Google.Android.Flexbox (Xamarin.Google.Android.Flexbox): FlexboxLayout, which lays its children in rows that wrap, and its layout parameters.
using System;
using Android.Content;
using Android.Runtime;

namespace Google.Android.Flexbox
{
    public enum FlexWrap
    {
        Nowrap = 0,
        Wrap = 1,
    }

    public partial class FlexboxLayout : global::Android.Views.ViewGroup
    {
        public FlexboxLayout(Context context) : base(context)
        {
        }

        protected FlexboxLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual FlexWrap FlexWrap { get; set; } = FlexWrap.Nowrap;

        /// <summary>Layout parameters of a flex item.</summary>
        public partial class LayoutParams : global::Android.Views.ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            /// <summary>The share of the row's free space the item takes.</summary>
            public virtual float FlexGrow { get; set; }
        }
    }
}
