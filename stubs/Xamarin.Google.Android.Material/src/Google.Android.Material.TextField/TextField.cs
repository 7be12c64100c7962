// Stand-in for Google.Android.Material.TextField (Xamarin.Google.Android.Material): the outlined text field layout with its error line, and its edit text.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;

namespace Google.Android.Material.TextField
{
    public partial class TextInputLayout : global::Android.Widget.LinearLayout
    {
        private string _error;

        public TextInputLayout(Context context) : base(context)
        {
        }

        protected TextInputLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual int BoxStrokeWidth { get; set; }

        public virtual int BoxStrokeWidthFocused { get; set; }

        public virtual bool ErrorEnabled { get; set; }

        /// <summary>The error shown under the field; setting one turns the error line on.</summary>
        public virtual string Error
        {
            get => ErrorEnabled ? _error : null;
            set
            {
                _error = value;
                if (!string.IsNullOrEmpty(value))
                {
                    ErrorEnabled = true;
                }
            }
        }

        public ColorStateList ErrorTextColor { get; private set; }

        public int HintTextAppearance { get; private set; }

        public virtual void SetErrorTextColor(ColorStateList errorTextColor) => ErrorTextColor = errorTextColor;

        public virtual void SetHintTextAppearance(int resId) => HintTextAppearance = resId;
    }

    public partial class TextInputEditText : AndroidX.AppCompat.Widget.AppCompatEditText
    {
        public TextInputEditText(Context context) : base(context)
        {
        }

        protected TextInputEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
