// Stand-in for AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout (Xamarin.AndroidX): pull-to-refresh; the host runner pulls, the layout raises Refresh and shows the spinner until the app clears Refreshing.
using System;
using Android.Content;
using Android.Runtime;

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public partial class SwipeRefreshLayout : Android.Views.ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context)
        {
        }

        protected SwipeRefreshLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler Refresh;

        public virtual bool Refreshing { get; set; }

        /// <summary>Host input: the person pulls the content down.</summary>
        public void Pull()
        {
            if (Refreshing)
            {
                return;
            }

            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }
}
