// Stand-in for Android.Widget.Toast (Mono.Android): a short message; Show hands it to the host, which prints it.
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    public enum ToastLength
    {
        Long = 1,
    }

    public partial class Toast : Java.Lang.Object
    {
        private GravityFlags _gravity = GravityFlags.Bottom | GravityFlags.CenterHorizontal;

        private int _xOffset;

        private int _yOffset;

        private float _horizontalMargin;

        private float _verticalMargin;

        public Toast(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Toast(Android.Content.Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        /// <summary>The message (for a toast made with MakeText or SetText).</summary>
        public string Text { get; private set; }

        public virtual ToastLength Duration { get; set; }

        public virtual View View { get; set; }

        public virtual GravityFlags Gravity => _gravity;

        public virtual int XOffset => _xOffset;

        public virtual int YOffset => _yOffset;

        public virtual float HorizontalMargin => _horizontalMargin;

        public virtual float VerticalMargin => _verticalMargin;

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context) { Text = text, Duration = duration };

        public virtual void SetGravity(GravityFlags gravity, int xOffset, int yOffset)
        {
            _gravity = gravity;
            _xOffset = xOffset;
            _yOffset = yOffset;
        }

        public virtual void SetMargin(float horizontalMargin, float verticalMargin)
        {
            _horizontalMargin = horizontalMargin;
            _verticalMargin = verticalMargin;
        }

        public virtual void SetText(Java.Lang.ICharSequence s) => Text = s?.ToString();

        public virtual void SetText(int resId) => Text = Context.Resources.GetString(resId);

        public virtual void Show() => ActivityHost.Current.ShowToast(this);
    }
}
