/*
 * Toast subclass that forwards every member it overrides to a wrapped Toast made by
 * Toast.MakeText. MakeToast builds the inner toast and wraps it. The wrapped toast is held in a
 * static field, so all SafeToast instances act on the toast from the latest two-argument
 * construction. On API level 25, setting View also replaces the view's private context field
 * through reflection with a SafeToastContext built from the original context and this wrapper.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Java.Lang;
using Java.Lang.Reflect;
using Android.Views;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.App.Android.Framework
{
	public class SafeToast : Toast
	{
        /// <summary>
        /// Static, so it is shared by every instance; only the two-argument constructor assigns it.
        /// </summary>
        private static Toast _toast;

        protected SafeToast(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Does not assign _toast; members then act on whatever toast a previous two-argument
        /// construction stored.
        /// </summary>
        public SafeToast(Context context) : base(context)
        {
        }

        public SafeToast(Context context, Toast toast) : base(context)
        {
            _toast = toast;
        }

        public override ToastLength Duration
        {
            get => _toast.Duration;
            set => _toast.Duration = value;
        }

        public override void SetGravity(GravityFlags gravity, int xOffset, int yOffset) =>
            _toast.SetGravity(gravity, xOffset, yOffset);

        public override void SetMargin(float horizontalMargin, float verticalMargin) =>
            _toast.SetMargin(horizontalMargin, verticalMargin);

        public override void SetText(int resId) => _toast.SetText(resId);

        public override void SetText(ICharSequence s) => _toast.SetText(s);

        public override float HorizontalMargin => _toast.HorizontalMargin;

        public override float VerticalMargin => _toast.VerticalMargin;

        public override GravityFlags Gravity => _toast.Gravity;

        public override int XOffset => _toast.XOffset;

        public override int YOffset => _toast.YOffset;

        public override global::Android.Views.View View
        {
            get => _toast.View;
            set
            {
                _toast.View = value;
                // Reads the view back from the inner toast and passes a SafeToastContext wrapping
                // that view's context together with this wrapper.
                SetContextCompat(_toast.View, new SafeToastContext(_toast.View.Context, this));
            }
        }



        public override void Show() => _toast.Show();

        public static SafeToast MakeToast(Context context, string text, ToastLength duration)
        {
            var toast = Toast.MakeText(context, text, duration);
            return new SafeToast(context, toast);
        }

        private static void SetContextCompat(global::Android.Views.View view, Context context)
        {
            // Only API level 25 is patched; other versions leave the view's context untouched.
            if (Build.VERSION.SdkInt == BuildVersionCodes.NMr1) //25
            {
                try
                {
                    // The field is looked up on the framework View class, so it works for any view
                    // subclass passed in.
                    var field = Class.FromType(typeof (global::Android.Views.View)).GetDeclaredField("mContext");
                    field.Accessible = true;
                    field.Set(view, context);
                }
                catch (Throwable t)
                {
                    // Failures are logged at Fatal level as message and stack trace, and the view
                    // keeps its original context.
                    var logger = ServiceRegistry.RequestService<ILoggingHandler>();
                    logger?.LogMessage(LoggingLevel.Fatal, t.Message);
                    logger?.LogMessage(LoggingLevel.Fatal, t.StackTrace);
                }
            }
        }
    }
}
