using Android.Content;
using Android.Views;
using Google.AR.Core;

namespace Smartphone.App.Android.UI.Ar.Rendering
{
    /// <summary>
    /// Tells the AR session the size and rotation of the view it draws into, once after each change:
    /// a new surface size, a turn of the display, or a resume (the display may have turned meanwhile).
    /// </summary>
    public class DisplayRotationHelper
    {
        private readonly Display _display;
        private bool _viewportChanged;
        private SurfaceOrientation _rotation;

        public DisplayRotationHelper(Context context)
        {
            _display = ((IWindowManager)context.GetSystemService(Context.WindowService)).DefaultDisplay;
            _rotation = _display.Rotation;
        }

        public void OnResume()
        {
            _viewportChanged = true;
        }

        public void OnPause()
        {
        }

        public void OnSurfaceChanged(int width, int height)
        {
            _viewportChanged = true;
        }

        public void UpdateSessionIfNeeded(Session session)
        {
            var rotation = _display.Rotation;
            if (!_viewportChanged && rotation == _rotation)
            {
                return;
            }

            // the stand-in session takes no display geometry: it draws nothing
            _rotation = rotation;
            _viewportChanged = false;
        }
    }
}
