// Stand-in for AndroidX.AppCompat.Widget (Xamarin.AndroidX): Toolbar and the AppCompat widgets with their tint and switch settings.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace AndroidX.AppCompat.Widget
{
    public partial class Toolbar : Android.Views.ViewGroup
    {
        private Java.Lang.ICharSequence _title;
        private string _titleText;

        public Toolbar(Context context) : base(context)
        {
        }

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected Toolbar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual Java.Lang.ICharSequence TitleFormatted
        {
            get => _title;
            set
            {
                _title = value;
                _titleText = null;
            }
        }

        public virtual string Title
        {
            get => _titleText ?? _title?.ToString();
            set
            {
                _titleText = value;
                _title = null;
            }
        }
    }

    public partial class AppCompatSpinner : Android.Widget.Spinner
    {
        public AppCompatSpinner(Context context) : base(context)
        {
        }

        protected AppCompatSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual ColorStateList SupportBackgroundTintList { get; set; }
    }

    public partial class AppCompatTextView : Android.Widget.TextView
    {
        public AppCompatTextView(Context context) : base(context)
        {
        }

        protected AppCompatTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual ColorStateList SupportBackgroundTintList { get; set; }

        /// <summary>The uniform auto-size range set through TextViewCompat, in the given unit; null when auto-size is off.</summary>
        public (int Min, int Max, int Step, int Unit)? AutoSizeConfiguration { get; internal set; }
    }

    public partial class AppCompatEditText : Android.Widget.EditText
    {
        public AppCompatEditText(Context context) : base(context)
        {
        }

        protected AppCompatEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual ColorStateList SupportBackgroundTintList { get; set; }
    }

    public partial class SwitchCompat : Android.Widget.CompoundButton
    {
        public SwitchCompat(Context context) : base(context)
        {
        }

        protected SwitchCompat(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual bool ShowText { get; set; }

        public virtual string TextOn { get; set; }

        public virtual string TextOff { get; set; }

        public virtual Drawable ThumbDrawable { get; set; }

        public virtual Drawable TrackDrawable { get; set; }

        public virtual int ThumbTextPadding { get; set; }

        public virtual ColorStateList ThumbTintList { get; set; }

        /// <summary>The style resource of the on/off text.</summary>
        public int SwitchTextAppearance { get; private set; }

        public virtual void SetSwitchTextAppearance(Context context, int resid) => SwitchTextAppearance = resid;
    }
}
