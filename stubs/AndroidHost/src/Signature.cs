// Stand-in for a finger on the touch screen: a signature drawn on a view that takes touches (the app's signature pads).
using Android.Views;

namespace AndroidHost
{
    public sealed partial class Host
    {
        /// <summary>One stroke, a zigzag from left to right across the view named (its id or description), as touch events.</summary>
        private string Sign(string name)
        {
            var view = Find(Reachable(), name);
            if (view == null)
            {
                return $"nothing named \"{name}\" to sign on";
            }
            var start = System.Environment.TickCount64;
            view.DispatchTouchEvent(MotionEvent.Obtain(start, start, MotionEventActions.Down, view.Width * 0.1f, view.Height * 0.5f, 0));
            for (int i = 1; i < 8; i++)
            {
                view.DispatchTouchEvent(MotionEvent.Obtain(start, start + i * 20, MotionEventActions.Move, view.Width * (0.1f + i * 0.1f), view.Height * (i % 2 == 0 ? 0.3f : 0.7f), 0));
            }
            view.DispatchTouchEvent(MotionEvent.Obtain(start, start + 160, MotionEventActions.Up, view.Width * 0.8f, view.Height * 0.5f, 0));
            return null;
        }
    }
}
