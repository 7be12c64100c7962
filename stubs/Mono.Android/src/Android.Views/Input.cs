// Stand-in for Android.Views input: MotionEvent, KeyEvent, Keycode, GestureDetector (Mono.Android); members the app calls only.
using Android.Content;
using Android.Runtime;

namespace Android.Views
{
    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
    }

    /// <summary>One touch: an action at a point (one pointer, id 0). The runner makes them with <see cref="Obtain"/>.</summary>
    public sealed partial class MotionEvent : Java.Lang.Object
    {
        private float _x;

        private float _y;

        private MotionEvent(long downTime, long eventTime, MotionEventActions action, float x, float y, float rawX, float rawY)
        {
            DownTime = downTime;
            EventTime = eventTime;
            Action = action;
            _x = x;
            _y = y;
            RawX = rawX;
            RawY = rawY;
        }

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
            => new MotionEvent(downTime, eventTime, action, x, y, x, y);

        public long DownTime { get; }

        public long EventTime { get; }

        public MotionEventActions Action { get; }

        public float RawX { get; }

        public float RawY { get; }

        public float GetX() => _x;

        public float GetY() => _y;

        public float GetX(int pointerIndex) => _x;

        public int GetPointerId(int pointerIndex) => 0;

        public int FindPointerIndex(int pointerId) => pointerId == 0 ? 0 : -1;

        /// <summary>Moves the touch by (deltaX, deltaY) in the view's coordinates; where it is on the screen (RawX, RawY) stays.</summary>
        public void OffsetLocation(float deltaX, float deltaY)
        {
            _x += deltaX;
            _y += deltaY;
        }

        /// <summary>The same touch, moved by (dx, dy): what a child view sees.</summary>
        internal MotionEvent Offset(float dx, float dy) => new MotionEvent(DownTime, EventTime, Action, _x + dx, _y + dy, RawX, RawY);
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1,
    }

    public enum Keycode
    {
        Back = 4,
    }

    public partial class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; }

        public Keycode KeyCode { get; }
    }

    /// <summary>Turns touches into gestures: a Down is OnDown, an Up soon after its Down is OnSingleTapUp.</summary>
    public partial class GestureDetector : Java.Lang.Object
    {
        private const long TapTimeout = 500;

        private readonly IOnGestureListener _listener;

        public GestureDetector(Context context, IOnGestureListener listener)
        {
            _listener = listener;
        }

        public bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    return _listener.OnDown(e);
                case MotionEventActions.Up:
                    return e.EventTime - e.DownTime <= TapTimeout && _listener.OnSingleTapUp(e);
                default:
                    return false;
            }
        }

        public partial interface IOnGestureListener : IJavaObject
        {
            bool OnDown(MotionEvent e);

            bool OnSingleTapUp(MotionEvent e);
        }

        public partial class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
        {
            public virtual bool OnDown(MotionEvent e) => false;

            public virtual bool OnSingleTapUp(MotionEvent e) => false;
        }
    }
}
