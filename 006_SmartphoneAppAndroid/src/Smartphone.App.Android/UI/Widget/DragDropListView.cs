/*
 * A RecyclerView that measures a finger's horizontal travel from Down to Up and, when CanSwipe is
 * set, passes it to the one registered ISwipeListener. While the finger is down, views no taller
 * than 300 px ask their ancestors not to intercept touches. Every event still reaches the base
 * RecyclerView, so scrolling and item dragging keep working.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Smartphone.App.Android.Business.Controls.Framework;

namespace Smartphone.App.Android.UI.Widget
{
    public class DragDropListView : RecyclerView
    {
        public event EventHandler<EventArgs> OnListLoadCompleted;

        private const int InvalidPointerId = -1;
        private int _activePointerId = InvalidPointerId;
        private int _downX = -1;
        private int _lastEventX = -1;

        private ISwipeListener _deltaListener;

        /// <summary>
        /// Down x minus Up x, so it is positive when the finger moved left; for example, down at
        /// 300 and up at 180 gives 120.
        /// </summary>
        private int _deltaX;

        protected DragDropListView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(
            javaReference, transfer)
        {
        }

        public DragDropListView(Context context)
            : base(context)
        {
        }

        public DragDropListView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public DragDropListView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
        }

        public bool CanSwipe { get; set; }

        public void FireListLoadCompleted()
        {
            // Raises the event with null event arguments.
            OnListLoadCompleted?.Invoke(this, null);
        }

        public void RegisterSwipeListener(ISwipeListener listener)
        {
            _deltaListener = listener;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            try
            {
                switch (e.Action)
                {
                    case MotionEventActions.Down:
                        RequestDisallowParentInterceptTouchEvent(this, true);
                        _downX = (int) e.GetX();
                        _activePointerId = e.GetPointerId(0);
                        break;
                    case MotionEventActions.Up:
                        RequestDisallowParentInterceptTouchEvent(this, false);
                        // Reported only when a pointer id was recorded on Down. A distance of zero
                        // is not reported.
                        if (CanSwipe && _activePointerId != InvalidPointerId)
                        {
                            var pointerIndex = e.FindPointerIndex(_activePointerId);

                            _lastEventX = (int) e.GetX(pointerIndex);
                            _deltaX = _downX - _lastEventX;

                            if (_deltaX != 0)
                            {
                                _deltaListener.OnSwipe(_deltaX);
                            }
                        }

                        break;
                }
            }
            catch (Exception)
            {
            }

            // Any exception in the handling above, including one thrown by the listener, is
            // swallowed, and the event still reaches the base class.
            _deltaX = 0;

            return base.OnTouchEvent(e);
        }

        /// <summary>
        /// Asks every ancestor in turn to stop, or resume, intercepting touches. Views taller than
        /// 300 px skip this, so their parents can still take over the gesture.
        /// </summary>
        private void RequestDisallowParentInterceptTouchEvent(View view, bool disallowIntercept)
        {
            if (view.Height > 300)
                return;

            while (view?.Parent != null)
            {
                view.Parent.RequestDisallowInterceptTouchEvent(disallowIntercept);
                view = view.Parent as View;
            }
        }

        /// <summary>
        /// Drops the listener reference after the base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _deltaListener = null;
        }
    }
}
