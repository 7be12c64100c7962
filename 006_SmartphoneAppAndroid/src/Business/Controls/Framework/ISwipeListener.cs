/*
 * Callback contract for a swipe, reported as an integer state.
 */
namespace Smartphone.App.Android.Business.Controls.Framework
{
    public interface ISwipeListener
    {
        void OnSwipe(int state);
    }
}
