// Stand-in for Android.Views windows: Window, its decor view, IWindowManager, Display, ViewTreeObserver (Mono.Android); members the app calls only.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 128,
        Fullscreen = 1024,
        DrawsSystemBarBackgrounds = int.MinValue,
    }

    public enum WindowFeatures
    {
        NoTitle = 1,
    }

    /// <summary>The top-level view of a window: a frame whose one child (id Android.Resource.Id.Content) holds the content view.</summary>
    internal sealed class DecorView : Android.Widget.FrameLayout
    {
        public DecorView(Context context) : base(context)
        {
            Content = new Android.Widget.FrameLayout(context) { Id = Android.Resource.Id.Content };
            AddView(Content, new Android.Widget.FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        public Android.Widget.FrameLayout Content { get; }

        public Android.OS.IBinder Token { get; } = new WindowToken();

        /// <summary>True once the window is on the screen (Window.PerformLayout).</summary>
        public bool Attached { get; set; }

        private sealed class WindowToken : Java.Lang.Object, Android.OS.IBinder
        {
        }
    }

    /// <summary>An activity's or dialog's window: its flags, background and decor view.</summary>
    public partial class Window : Java.Lang.Object
    {
        private readonly HashSet<WindowFeatures> _features = new HashSet<WindowFeatures>();

        private DecorView _decor;

        public Window(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public View DecorView => Decor;

        internal DecorView Decor => _decor ?? (_decor = new DecorView(Context));

        /// <summary>The view set by SetContentView, or null.</summary>
        public View ContentView => Decor.Content.GetChildAt(0);

        public WindowManagerFlags Flags { get; private set; }

        public Drawable Background { get; private set; }

        public int StatusBarColor { get; private set; }

        public int LayoutWidth { get; private set; } = ViewGroup.LayoutParams.MatchParent;

        public int LayoutHeight { get; private set; } = ViewGroup.LayoutParams.MatchParent;

        public bool RequestFeature(WindowFeatures featureId) => _features.Add(featureId) || true;

        public void SetContentView(View view)
        {
            Decor.Content.RemoveAllViews();
            if (view.Parent is ViewGroup parent)
            {
                parent.RemoveView(view);
            }
            Decor.Content.AddView(view, view.LayoutParameters ?? new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);

        public void SetBackgroundDrawable(Drawable drawable) => Background = drawable;

        public void SetStatusBarColor(Color color) => StatusBarColor = color.ToArgb();

        public void SetLayout(int width, int height)
        {
            LayoutWidth = width;
            LayoutHeight = height;
        }

        /// <summary>
        /// Measures and places the whole window on the screen (the runner calls it after each step), attaches the views
        /// that are new, then tells the global-layout listeners.
        /// </summary>
        public void PerformLayout()
        {
            var metrics = Context?.Resources?.DisplayMetrics ?? new Android.Util.DisplayMetrics();
            if (!Decor.Attached)
            {
                Decor.Attached = true;
                Decor.DispatchAttached();
            }
            int widthSpec = LayoutWidth >= 0 ? View.MeasureSpec.MakeMeasureSpec(LayoutWidth, MeasureSpecMode.Exactly)
                : View.MeasureSpec.MakeMeasureSpec(metrics.WidthPixels, LayoutWidth == ViewGroup.LayoutParams.MatchParent ? MeasureSpecMode.Exactly : MeasureSpecMode.AtMost);
            int heightSpec = LayoutHeight >= 0 ? View.MeasureSpec.MakeMeasureSpec(LayoutHeight, MeasureSpecMode.Exactly)
                : View.MeasureSpec.MakeMeasureSpec(metrics.HeightPixels, LayoutHeight == ViewGroup.LayoutParams.MatchParent ? MeasureSpecMode.Exactly : MeasureSpecMode.AtMost);
            Decor.Measure(widthSpec, heightSpec);
            Decor.LayoutTo(0, 0, Decor.MeasuredWidth, Decor.MeasuredHeight);
            Decor.ViewTreeObserver.DispatchOnGlobalLayout();
        }
    }

    /// <summary>Tells listeners that a view tree was laid out (Window.PerformLayout calls it).</summary>
    public sealed partial class ViewTreeObserver : Java.Lang.Object
    {
        private readonly List<IOnGlobalLayoutListener> _globalLayoutListeners = new List<IOnGlobalLayoutListener>();

        internal ViewTreeObserver()
        {
        }

        public event EventHandler GlobalLayout;

        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener victim) => _globalLayoutListeners.Add(victim);

        public void DispatchOnGlobalLayout()
        {
            foreach (var listener in _globalLayoutListeners.ToList())
            {
                listener.OnGlobalLayout();
            }
            GlobalLayout?.Invoke(this, EventArgs.Empty);
        }

        public partial interface IOnGlobalLayoutListener : IJavaObject
        {
            void OnGlobalLayout();
        }
    }

    public partial interface IWindowManager : IJavaObject
    {
        Display DefaultDisplay { get; }

        void AddView(View view, ViewGroup.LayoutParams @params);

        void RemoveView(View view);

        void RemoveViewImmediate(View view);

        void UpdateViewLayout(View view, ViewGroup.LayoutParams @params);
    }

    /// <summary>The system's window manager: keeps the views added over the activities (the runner may print them).</summary>
    public partial class WindowManager : Java.Lang.Object, IWindowManager
    {
        internal WindowManager()
        {
        }

        public List<View> Views { get; } = new List<View>();

        public Display DefaultDisplay { get; } = new Display();

        public void AddView(View view, ViewGroup.LayoutParams @params)
        {
            view.LayoutParameters = @params;
            lock (Views)
            {
                Views.Add(view);
            }
        }

        public void RemoveView(View view)
        {
            lock (Views)
            {
                Views.Remove(view);
            }
        }

        public void RemoveViewImmediate(View view) => RemoveView(view);

        public void UpdateViewLayout(View view, ViewGroup.LayoutParams @params) => view.LayoutParameters = @params;
    }

    /// <summary>The screen, as the app's display metrics give it.</summary>
    public partial class Display : Java.Lang.Object
    {
        internal Display()
        {
        }

        private static Android.Util.DisplayMetrics Metrics => Android.Content.Res.Resources.Shared.DisplayMetrics;

        public SurfaceOrientation Rotation => SurfaceOrientation.Rotation0;

        public void GetMetrics(Android.Util.DisplayMetrics outMetrics) => outMetrics.SetTo(Metrics);

        public void GetSize(Point outSize)
        {
            outSize.X = Metrics.WidthPixels;
            outSize.Y = Metrics.HeightPixels;
        }
    }

    public enum SurfaceOrientation
    {
        Rotation0 = 0,
    }
}
