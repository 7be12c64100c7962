// Stand-in for AndroidX.Fragment.App.FragmentActivity (Xamarin.AndroidX): the activity base of AppCompatActivity.
using System;
using Android.Runtime;

namespace AndroidX.Fragment.App
{
    public partial class FragmentActivity : Android.App.Activity
    {
        public FragmentActivity()
        {
        }

        protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
