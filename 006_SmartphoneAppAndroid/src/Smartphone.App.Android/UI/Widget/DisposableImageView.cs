/*
 * An ImageView that remembers it has been disposed and reports this through
 * IDisposableControl.IsDisposed. Code that keeps a reference can check this before using the view.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;
using Smartphone.App.Android.Business;

namespace Smartphone.App.Android.UI.Widget
{
    public class DisposableImageView : ImageView, IDisposableControl
    {
        private bool _disposed;

        public DisposableImageView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public DisposableImageView(Context context)
            : base(context)
        {
        }

        public DisposableImageView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public DisposableImageView(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        public DisposableImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        /// <summary>
        /// The flag is set after the base disposal finishes, whether disposing is true or false.
        /// Once set, it is never cleared.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _disposed = true;
        }

        #region IDisposableControl

        public bool IsDisposed => _disposed;

        #endregion
    }
}
