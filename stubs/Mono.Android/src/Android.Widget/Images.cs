// Stand-in for the Android image and progress widgets (Mono.Android): ImageView, ImageButton, ProgressBar, SeekBar; members the app and the bindings call only.
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace Android.Widget
{
    /// <summary>Shows a drawable (or bitmap), scaled by its scale type when drawn.</summary>
    public partial class ImageView : Android.Views.View
    {
        public ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ImageView(Android.Content.Context context) : base(context)
        {
        }

        public ImageView(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ImageView(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public ImageView(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr)
        {
        }

        public Drawable Drawable { get; private set; }

        public int MaxWidth { get; private set; } = int.MaxValue;

        public int MaxHeight { get; private set; } = int.MaxValue;

        public bool AdjustViewBounds { get; private set; }

        private ScaleType _scaleType = ScaleType.FitCenter;

        public void SetImageDrawable(Drawable drawable)
        {
            Drawable = drawable;
            RequestLayout();
        }

        public void SetImageBitmap(Bitmap bm) => SetImageDrawable(bm == null ? null : new BitmapDrawable(Resources, bm));

        public void SetScaleType(ScaleType scaleType) => _scaleType = scaleType;

        public void SetAdjustViewBounds(bool adjustViewBounds) => AdjustViewBounds = adjustViewBounds;

        public void SetMaxWidth(int maxWidth) => MaxWidth = maxWidth;

        public void SetMaxHeight(int maxHeight) => MaxHeight = maxHeight;

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            int width = Math.Min(Math.Max(Drawable?.IntrinsicWidth ?? 0, 0), MaxWidth) + PaddingLeft + PaddingRight;
            int height = Math.Min(Math.Max(Drawable?.IntrinsicHeight ?? 0, 0), MaxHeight) + PaddingTop + PaddingBottom;
            SetMeasuredDimension(ResolveSizeAndState(Math.Max(width, MinimumWidth), widthMeasureSpec, 0), ResolveSizeAndState(Math.Max(height, MinimumHeight), heightMeasureSpec, 0));
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            if (Drawable == null)
            {
                return;
            }
            int availableWidth = Width - PaddingLeft - PaddingRight;
            int availableHeight = Height - PaddingTop - PaddingBottom;
            if (_scaleType == ScaleType.FitXy || Drawable.IntrinsicWidth <= 0 || Drawable.IntrinsicHeight <= 0)
            {
                Drawable.SetBounds(PaddingLeft, PaddingTop, PaddingLeft + availableWidth, PaddingTop + availableHeight);
            }
            else
            {
                float scale = Math.Min(availableWidth / (float)Drawable.IntrinsicWidth, availableHeight / (float)Drawable.IntrinsicHeight);
                int w = (int)(Drawable.IntrinsicWidth * scale);
                int h = (int)(Drawable.IntrinsicHeight * scale);
                int left = PaddingLeft + (availableWidth - w) / 2;
                int top = PaddingTop + (availableHeight - h) / 2;
                Drawable.SetBounds(left, top, left + w, top + h);
            }
            Drawable.Draw(canvas);
        }

        public sealed partial class ScaleType : Java.Lang.Object
        {
            private ScaleType(string name)
            {
                Name = name;
            }

            public string Name { get; }

            public static ScaleType FitCenter { get; } = new ScaleType("FIT_CENTER");

            public static ScaleType FitXy { get; } = new ScaleType("FIT_XY");

            public override string ToString() => Name;
        }
    }

    public partial class ImageButton : ImageView
    {
        public ImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Clickable = true;
            Focusable = true;
        }

        public ImageButton(Android.Content.Context context) : base(context)
        {
            Clickable = true;
            Focusable = true;
        }

        public ImageButton(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
            Clickable = true;
            Focusable = true;
        }

        public ImageButton(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Clickable = true;
            Focusable = true;
        }
    }

    /// <summary>Shows progress from 0 to Max (or an indeterminate spinner).</summary>
    public partial class ProgressBar : Android.Views.View
    {
        private int _progress;

        public ProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ProgressBar(Android.Content.Context context) : base(context)
        {
        }

        public ProgressBar(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>The spinner, a ring as the theme gives every progress bar.</summary>
        public Drawable IndeterminateDrawable { get; set; } = Ring();

        public Drawable ProgressDrawable { get; set; }

        public int Max { get; set; } = 100;

        public int Progress
        {
            get => _progress;
            set => SetProgress(value, false);
        }

        private static Drawable Ring()
        {
            var ring = new GradientDrawable();
            ring.SetShape(ShapeType.Oval);
            ring.SetStroke(4, Color.Gray);
            return ring;
        }

        /// <summary>Sets the progress, clamped to 0..Max; fromUser tells listeners that a person moved it.</summary>
        public virtual void SetProgress(int progress, bool fromUser)
        {
            int value = Math.Max(0, Math.Min(Max, progress));
            if (value != _progress)
            {
                _progress = value;
                OnProgressChanged(fromUser);
            }
        }

        protected virtual void OnProgressChanged(bool fromUser)
        {
        }
    }

    public abstract partial class AbsSeekBar : ProgressBar
    {
        protected AbsSeekBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected AbsSeekBar(Android.Content.Context context) : base(context)
        {
        }

        public Drawable Thumb { get; private set; }

        public void SetThumb(Drawable thumb) => Thumb = thumb;
    }

    /// <summary>A slider: moving it (SetProgress with fromUser) fires ProgressChanged.</summary>
    public partial class SeekBar : AbsSeekBar
    {
        public SeekBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public SeekBar(Android.Content.Context context) : base(context)
        {
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        protected override void OnProgressChanged(bool fromUser)
        {
            ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, Progress, fromUser));
        }

        public partial class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser)
            {
                SeekBar = seekBar;
                Progress = progress;
                FromUser = fromUser;
            }

            public SeekBar SeekBar { get; }

            public int Progress { get; }

            public bool FromUser { get; }
        }
    }
}
