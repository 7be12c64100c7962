// Stand-in for the Android view hierarchy base classes (Mono.Android); members the app and the bindings call only.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace Android.Views
{
    /// <summary>
    /// A view: it keeps its properties, listeners and events and fires them when acted on (PerformClick, DispatchTouchEvent,
    /// RequestFocus...). Measure/Layout work out sizes the plain way (Window.PerformLayout runs them for a whole screen);
    /// Draw paints the background and OnDraw onto a Canvas. Nothing is shown on a screen.
    /// </summary>
    public partial class View : Java.Lang.Object
    {
        private ViewTreeObserver _observer;

        private IOnClickListener _clickListener;

        private IOnTouchListener _touchListener;

        private ViewStates _visibility = ViewStates.Visible;

        private bool _enabled = true;

        private bool _pressed;

        private int _measuredWidth;

        private int _measuredHeight;

        public View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Context = Application.Context;
            WillNotDraw = this is ViewGroup;
        }

        public View(Android.Content.Context context)
        {
            Context = context;
            // as on Android, a view group draws nothing of its own until it says otherwise (SetWillNotDraw(false))
            WillNotDraw = this is ViewGroup;
        }

        public View(Android.Content.Context context, Android.Util.IAttributeSet attrs) : this(context)
        {
        }

        public View(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : this(context)
        {
        }

        public Context Context { get; }

        public Android.Content.Res.Resources Resources => Context?.Resources ?? Android.Content.Res.Resources.Shared;

        public int Id { get; set; } = NoId;

        public const int NoId = -1;

        private static int _nextGeneratedId = 1;

        /// <summary>An id for a view made in code: as Android's, below the range of the resource ids (0x00FFFFFF).</summary>
        public static int GenerateViewId() => System.Threading.Interlocked.Increment(ref _nextGeneratedId) & 0x00FFFFFF;

        public Java.Lang.Object Tag { get; set; }

        public string ContentDescription { get; set; }

        public virtual ViewStates Visibility
        {
            get => _visibility;
            set
            {
                _visibility = value;
                RequestLayout();
            }
        }

        public virtual bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                RefreshDrawableState();
            }
        }

        public bool Focusable { get; set; }

        public bool FocusableInTouchMode { get; set; }

        public bool Clickable { get; set; }

        public bool LongClickable { get; set; }

        public bool Selected { get; set; }

        public bool Activated { get; set; }

        public bool DuplicateParentStateEnabled { get; set; }

        public bool NestedScrollingEnabled { get; set; }

        public bool Pressed
        {
            get => _pressed;
            set
            {
                _pressed = value;
                RefreshDrawableState();
            }
        }

        public bool IsFocused { get; private set; }

        public virtual bool HasFocus => IsFocused || (this is ViewGroup group && group.Children.Any(child => child.HasFocus));

        public bool IsShown
        {
            get
            {
                for (View view = this; view != null; view = view.Parent as View)
                {
                    if (view.Visibility != ViewStates.Visible)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public bool IsAttachedToWindow => RootView is DecorView decor && decor.Attached;

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public IViewParent Parent { get; internal set; }

        public View RootView
        {
            get
            {
                View view = this;
                while (view.Parent is View parent)
                {
                    view = parent;
                }
                return view;
            }
        }

        public ViewTreeObserver ViewTreeObserver
        {
            get
            {
                var root = RootView;
                return root._observer ?? (root._observer = new ViewTreeObserver());
            }
        }

        public Android.OS.IBinder WindowToken => IsAttachedToWindow ? (RootView as DecorView)?.Token : null;

        public Drawable Background { get; set; }

        public int PaddingLeft { get; private set; }

        public int PaddingTop { get; private set; }

        public int PaddingRight { get; private set; }

        public int PaddingBottom { get; private set; }

        public int MinimumHeight { get; private set; }

        public int MinimumWidth { get; private set; }

        public int Left { get; private set; }

        public int Top { get; private set; }

        public int Right { get; private set; }

        public int Bottom { get; private set; }

        public int Width => Right - Left;

        public int Height => Bottom - Top;

        public int MeasuredWidth => _measuredWidth & 0xffffff;

        public int MeasuredHeight => _measuredHeight & 0xffffff;

        public float Alpha { get; set; } = 1f;

        public float TranslationX { get; set; }

        public float TranslationY { get; set; }

        /// <summary>The visual position: the layout position plus the translation.</summary>
        public void SetX(float x) => TranslationX = x - Left;

        public void SetY(float y) => TranslationY = y - Top;

        public float ScaleX { get; set; } = 1f;

        public float ScaleY { get; set; } = 1f;

        public string TransitionName { get; set; }

        public virtual TextAlignment TextAlignment { get; set; } = TextAlignment.Gravity;

        public virtual TextDirection TextDirection { get; set; } = TextDirection.Inherit;

        public StatusBarVisibility SystemUiVisibility { get; set; }

        public bool WillNotDraw { get; private set; }

        public event EventHandler Click;

        public event EventHandler<LongClickEventArgs> LongClick;

        public event EventHandler<TouchEventArgs> Touch;

        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
            RequestLayout();
        }

        public void SetMinimumHeight(int minHeight) => MinimumHeight = minHeight;

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        public virtual void SetBackgroundResource(int resid) => Background = resid == 0 ? null : Resources.GetDrawable(resid);

        public void SetWillNotDraw(bool willNotDraw) => WillNotDraw = willNotDraw;

        public void SetOnClickListener(IOnClickListener l)
        {
            _clickListener = l;
            Clickable = true;
        }

        public void SetOnTouchListener(IOnTouchListener l) => _touchListener = l;

        public bool HasOnClickListeners => _clickListener != null || Click != null;

        /// <summary>A tap: the click listener and the Click event run; true when someone listened.</summary>
        public virtual bool PerformClick()
        {
            bool handled = false;
            if (_clickListener != null)
            {
                _clickListener.OnClick(this);
                handled = true;
            }
            if (Click != null)
            {
                Click(this, EventArgs.Empty);
                handled = true;
            }
            return handled;
        }

        /// <summary>A touch: the touch listener or Touch event first, else OnTouchEvent (which clicks on a tap's Up).</summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (!Enabled)
            {
                return false;
            }
            if (_touchListener != null && _touchListener.OnTouch(this, e))
            {
                return true;
            }
            if (Touch != null)
            {
                var args = new TouchEventArgs(true, e);
                Touch(this, args);
                if (args.Handled)
                {
                    return true;
                }
            }
            return OnTouchEvent(e);
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (!Clickable && !HasOnClickListeners)
            {
                return false;
            }
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    Pressed = true;
                    break;
                case MotionEventActions.Up:
                    Pressed = false;
                    PerformClick();
                    break;
                case MotionEventActions.Cancel:
                    Pressed = false;
                    break;
            }
            return true;
        }

        public virtual bool OnKeyPreIme(Keycode keyCode, KeyEvent e) => false;

        /// <summary>Gives this view the focus (taking it from the focused view of the same screen).</summary>
        public bool RequestFocus()
        {
            if (!Focusable && !FocusableInTouchMode || !IsShown)
            {
                return false;
            }
            if (!IsFocused)
            {
                RootView.FindFocus()?.SetFocused(false);
                SetFocused(true);
            }
            return true;
        }

        public virtual void ClearFocus()
        {
            if (IsFocused)
            {
                SetFocused(false);
            }
        }

        /// <summary>The focused view in this view's subtree, or null.</summary>
        public View FindFocus()
        {
            if (IsFocused)
            {
                return this;
            }
            if (this is ViewGroup group)
            {
                foreach (var child in group.Children)
                {
                    var focused = child.FindFocus();
                    if (focused != null)
                    {
                        return focused;
                    }
                }
            }
            return null;
        }

        private void SetFocused(bool focused)
        {
            IsFocused = focused;
            OnFocusChanged(focused);
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true, focused));
            RefreshDrawableState();
        }

        protected virtual void OnFocusChanged(bool gainFocus)
        {
        }

        public View FindViewById(int id) => FindViewTraversal(view => view.Id == id);

        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        public View FindViewWithTag(Java.Lang.Object tag) => FindViewTraversal(view => view.Tag != null && view.Tag.Equals(tag));

        internal View FindViewTraversal(Func<View, bool> match)
        {
            if (match(this))
            {
                return this;
            }
            if (this is ViewGroup group)
            {
                foreach (var child in group.Children)
                {
                    var found = child.FindViewTraversal(match);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        public bool Post(Action action)
        {
            ActivityHost.Current.Post(action, 0);
            return true;
        }

        public void Invalidate()
        {
        }

        public void PostInvalidate()
        {
        }

        public void PostInvalidateDelayed(long delayMilliseconds, int left, int top, int right, int bottom)
        {
        }

        public virtual void RequestLayout()
        {
        }

        public void RefreshDrawableState()
        {
            DrawableStateChanged();
        }

        /// <summary>The view's current state, as Android.Resource.Attribute.State* ids.</summary>
        public int[] GetDrawableState()
        {
            var states = new List<int>();
            if (Enabled)
            {
                states.Add(Android.Resource.Attribute.StateEnabled);
            }
            if (IsFocused)
            {
                states.Add(Android.Resource.Attribute.StateFocused);
            }
            if (Pressed)
            {
                states.Add(Android.Resource.Attribute.StatePressed);
            }
            if (Selected)
            {
                states.Add(Android.Resource.Attribute.StateSelected);
            }
            if (Activated)
            {
                states.Add(Android.Resource.Attribute.StateActivated);
            }
            if (this is Android.Widget.ICheckable checkable && checkable.Checked)
            {
                states.Add(Android.Resource.Attribute.StateChecked);
            }
            return states.ToArray();
        }

        protected virtual void DrawableStateChanged()
        {
            Background?.SetState(GetDrawableState());
        }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            SetMeasuredDimension(GetDefaultSize(Math.Max(MinimumWidth, PaddingLeft + PaddingRight), widthMeasureSpec),
                GetDefaultSize(Math.Max(MinimumHeight, PaddingTop + PaddingBottom), heightMeasureSpec));
        }

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            _measuredWidth = measuredWidth;
            _measuredHeight = measuredHeight;
        }

        public static int GetDefaultSize(int size, int measureSpec)
        {
            var mode = MeasureSpec.GetMode(measureSpec);
            return mode == MeasureSpecMode.Unspecified ? size : MeasureSpec.GetSize(measureSpec);
        }

        public static int ResolveSizeAndState(int size, int measureSpec, int childMeasuredState)
        {
            int specSize = MeasureSpec.GetSize(measureSpec);
            switch (MeasureSpec.GetMode(measureSpec))
            {
                case MeasureSpecMode.AtMost:
                    return size > specSize ? specSize | 0x1000000 : size;
                case MeasureSpecMode.Exactly:
                    return specSize;
                default:
                    return size;
            }
        }

        /// <summary>Places the view in its parent (Android's View.layout; named apart because the app's views use the name Layout for Android.Text.Layout).</summary>
        public void LayoutTo(int l, int t, int r, int b)
        {
            int oldWidth = Width;
            int oldHeight = Height;
            bool changed = l != Left || t != Top || r != Right || b != Bottom;
            Left = l;
            Top = t;
            Right = r;
            Bottom = b;
            if (changed && (oldWidth != Width || oldHeight != Height))
            {
                OnSizeChanged(Width, Height, oldWidth, oldHeight);
            }
            OnLayout(changed, l, t, r, b);
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
        }

        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
        }

        /// <summary>Paints the view (its background, then OnDraw) onto <paramref name="canvas"/>.</summary>
        public void Draw(Canvas canvas)
        {
            if (Background != null)
            {
                Background.SetBounds(0, 0, Width, Height);
                Background.Draw(canvas);
            }
            OnDraw(canvas);
        }

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        protected internal virtual void OnAttachedToWindow()
        {
        }

        protected internal virtual void OnDetachedFromWindow()
        {
        }

        public partial interface IOnClickListener : IJavaObject
        {
            void OnClick(View v);
        }

        public partial interface IOnTouchListener : IJavaObject
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public partial class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public partial class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }

            public MotionEvent Event { get; }
        }

        public partial class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool handled, bool hasFocus)
            {
                Handled = handled;
                HasFocus = hasFocus;
            }

            public bool Handled { get; set; }

            public bool HasFocus { get; }
        }

        public static partial class MeasureSpec
        {
            private const int ModeMask = unchecked((int)0xC0000000);

            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & ~ModeMask) | ((int)mode & ModeMask);

            public static int GetSize(int measureSpec) => measureSpec & ~ModeMask;

            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & ModeMask);
        }
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 1073741824,
        AtMost = -2147483648,
    }

    public partial interface IViewParent : IJavaObject
    {
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    /// <summary>A view holding child views; measures and places them as a frame (subclasses stack them).</summary>
    public abstract partial class ViewGroup : View, IViewParent
    {
        private readonly List<View> _children = new List<View>();

        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected ViewGroup(Android.Content.Context context) : base(context)
        {
        }

        protected ViewGroup(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ViewGroup(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        internal IReadOnlyList<View> Children => _children;

        public int ChildCount => _children.Count;

        public DescendantFocusability DescendantFocusability { get; set; } = DescendantFocusability.BeforeDescendants;

        public bool DisallowInterceptTouchEvent { get; private set; }

        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public int IndexOfChild(View child) => _children.IndexOf(child);

        public virtual void AddView(View child) => AddView(child, -1);

        public virtual void AddView(View child, int index) => AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams());

        public virtual void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);

        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child.Parent != null)
            {
                throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            child.LayoutParameters = @params;
            child.Parent = this;
            if (index < 0 || index > _children.Count)
            {
                _children.Add(child);
            }
            else
            {
                _children.Insert(index, child);
            }
            if (IsAttachedToWindow)
            {
                child.DispatchAttached();
            }
            RequestLayout();
        }

        public virtual void RemoveView(View view)
        {
            int index = _children.IndexOf(view);
            if (index >= 0)
            {
                RemoveViewAt(index);
            }
        }

        public virtual void RemoveViewAt(int index)
        {
            var child = _children[index];
            _children.RemoveAt(index);
            if (child.IsFocused)
            {
                child.ClearFocus();
            }
            bool attached = IsAttachedToWindow;
            child.Parent = null;
            if (attached)
            {
                child.DispatchDetached();
            }
            RequestLayout();
        }

        public virtual void RemoveAllViews()
        {
            while (_children.Count > 0)
            {
                RemoveViewAt(_children.Count - 1);
            }
        }

        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
            DisallowInterceptTouchEvent = disallowIntercept;
            (Parent as IViewParent)?.RequestDisallowInterceptTouchEvent(disallowIntercept);
        }

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        protected virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            int width = 0;
            int height = 0;
            foreach (var child in _children.Where(c => c.Visibility != ViewStates.Gone))
            {
                MeasureChild(child, widthMeasureSpec, heightMeasureSpec);
                var margins = child.LayoutParameters as MarginLayoutParams;
                width = Math.Max(width, child.MeasuredWidth + (margins?.LeftMargin ?? 0) + (margins?.RightMargin ?? 0));
                height = Math.Max(height, child.MeasuredHeight + (margins?.TopMargin ?? 0) + (margins?.BottomMargin ?? 0));
            }
            SetMeasuredDimension(ResolveSizeAndState(Math.Max(width + PaddingLeft + PaddingRight, MinimumWidth), widthMeasureSpec, 0),
                ResolveSizeAndState(Math.Max(height + PaddingTop + PaddingBottom, MinimumHeight), heightMeasureSpec, 0));
        }

        protected virtual void MeasureChild(View child, int parentWidthMeasureSpec, int parentHeightMeasureSpec)
        {
            var lp = child.LayoutParameters ?? GenerateDefaultLayoutParams();
            var margins = lp as MarginLayoutParams;
            child.Measure(
                GetChildMeasureSpec(parentWidthMeasureSpec, PaddingLeft + PaddingRight + (margins?.LeftMargin ?? 0) + (margins?.RightMargin ?? 0), lp.Width),
                GetChildMeasureSpec(parentHeightMeasureSpec, PaddingTop + PaddingBottom + (margins?.TopMargin ?? 0) + (margins?.BottomMargin ?? 0), lp.Height));
        }

        public static int GetChildMeasureSpec(int spec, int padding, int childDimension)
        {
            int size = Math.Max(0, MeasureSpec.GetSize(spec) - padding);
            var mode = MeasureSpec.GetMode(spec);
            if (childDimension >= 0)
            {
                return MeasureSpec.MakeMeasureSpec(childDimension, MeasureSpecMode.Exactly);
            }
            if (childDimension == LayoutParams.MatchParent)
            {
                return mode == MeasureSpecMode.Unspecified ? MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified) : MeasureSpec.MakeMeasureSpec(size, mode);
            }
            return mode == MeasureSpecMode.Unspecified ? MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified) : MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.AtMost);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            foreach (var child in _children.Where(c => c.Visibility != ViewStates.Gone))
            {
                var margins = child.LayoutParameters as MarginLayoutParams;
                int left = PaddingLeft + (margins?.LeftMargin ?? 0);
                int top = PaddingTop + (margins?.TopMargin ?? 0);
                child.LayoutTo(left, top, left + child.MeasuredWidth, top + child.MeasuredHeight);
            }
        }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            if (!DisallowInterceptTouchEvent && OnInterceptTouchEvent(e))
            {
                return base.DispatchTouchEvent(e);
            }
            foreach (var child in Enumerable.Reverse(_children).Where(c => c.Visibility == ViewStates.Visible))
            {
                float x = e.GetX() - child.Left;
                float y = e.GetY() - child.Top;
                if (x >= 0 && y >= 0 && x < child.Width && y < child.Height)
                {
                    var childEvent = e.Offset(-child.Left, -child.Top);
                    if (child.DispatchTouchEvent(childEvent))
                    {
                        return true;
                    }
                }
            }
            return base.DispatchTouchEvent(e);
        }

        public partial class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;

            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public partial class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public int LeftMargin { get; set; }

            public int TopMargin { get; set; }

            public int RightMargin { get; set; }

            public int BottomMargin { get; set; }

            public int MarginStart
            {
                get => LeftMargin;
                set => LeftMargin = value;
            }

            public int MarginEnd
            {
                get => RightMargin;
                set => RightMargin = value;
            }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }

    public partial class View
    {
        internal void DispatchAttached()
        {
            OnAttachedToWindow();
            if (this is ViewGroup group)
            {
                foreach (var child in group.Children.ToList())
                {
                    child.DispatchAttached();
                }
            }
        }

        internal void DispatchDetached()
        {
            if (this is ViewGroup group)
            {
                foreach (var child in group.Children.ToList())
                {
                    child.DispatchDetached();
                }
            }
            OnDetachedFromWindow();
        }
    }

    /// <summary>A view whose surface a camera or renderer draws on; the holder tells its callbacks when the surface exists.</summary>
    public partial class SurfaceView : View
    {
        private SurfaceHolder _holder;

        public SurfaceView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public SurfaceView(Android.Content.Context context) : base(context)
        {
        }

        public SurfaceView(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ISurfaceHolder Holder => _holder ?? (_holder = new SurfaceHolder());

        protected internal override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            ((SurfaceHolder)Holder).Create();
        }

        protected internal override void OnDetachedFromWindow()
        {
            ((SurfaceHolder)Holder).Destroy();
            base.OnDetachedFromWindow();
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            ((SurfaceHolder)Holder).Change(w, h);
        }

        private sealed class SurfaceHolder : Java.Lang.Object, ISurfaceHolder
        {
            private readonly List<ISurfaceHolderCallback> _callbacks = new List<ISurfaceHolderCallback>();

            public bool IsValid { get; private set; }

            public void AddCallback(ISurfaceHolderCallback callback)
            {
                _callbacks.Add(callback);
                if (IsValid)
                {
                    callback.SurfaceCreated(this);
                }
            }

            internal void Create()
            {
                IsValid = true;
                _callbacks.ToList().ForEach(callback => callback.SurfaceCreated(this));
            }

            internal void Change(int width, int height)
            {
                _callbacks.ToList().ForEach(callback => callback.SurfaceChanged(this, Format.Rgba8888, width, height));
            }

            internal void Destroy()
            {
                IsValid = false;
                _callbacks.ToList().ForEach(callback => callback.SurfaceDestroyed(this));
            }
        }
    }

    public partial interface ISurfaceHolder : IJavaObject
    {
        void AddCallback(ISurfaceHolderCallback callback);
    }

    public partial interface ISurfaceHolderCallback : IJavaObject
    {
        void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height);

        void SurfaceCreated(ISurfaceHolder holder);

        void SurfaceDestroyed(ISurfaceHolder holder);
    }

    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public enum DescendantFocusability
    {
        BeforeDescendants = 131072,
        BlockDescendants = 393216,
    }

    public enum TextAlignment
    {
        Gravity = 1,
        Center = 4,
        ViewStart = 5,
        ViewEnd = 6,
    }

    public enum LayoutDirection
    {
    }

    public enum TextDirection
    {
        Inherit = 0,
        Locale = 5,
    }

    [Flags]
    public enum StatusBarVisibility
    {
    }

    [Flags]
    public enum SystemUiFlags
    {
        Visible = 0,
        LightStatusBar = 8192,
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        FillHorizontal = 7,
        CenterVertical = 16,
        Top = 48,
        Bottom = 80,
        FillVertical = 112,
        Center = 17,
        Fill = 119,
        Start = 8388611,
        End = 8388613,
    }
}
