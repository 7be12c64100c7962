/*
 * A TextView subclass that adds only the standard constructors, including the one Xamarin uses to
 * wrap an existing Java instance. It draws and behaves like a plain TextView.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Smartphone.App.Android.UI.Widget
{
    public class HyperlinkView : TextView
    {
        protected HyperlinkView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(
            javaReference, transfer)
        {
        }

        public HyperlinkView(Context context) : base(context)
        {
        }

        public HyperlinkView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public HyperlinkView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }
    }
}
