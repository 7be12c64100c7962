using System;
using Android.Content;
using Android.Widget;

namespace Smartphone.App.Android.UI.Widget
{
    /// <summary>
    /// The text box in which an annotation text is typed on an AnnotatedImageView
    /// </summary>
    public class AnnotateEditText : EditText
    {
        protected AnnotateEditText(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public AnnotateEditText(Context context) : base(context)
        {
        }
    }
}
