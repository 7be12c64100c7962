using Android.Content;
using Google.AR.Core;

namespace Smartphone.App.Android.UI.Ar.Rendering
{
    /// <summary>
    /// Tells the AR session the size and rotation of the view it draws into, once after each change:
    /// a new surface size, a turn of the display, or a resume (the display may have turned meanwhile).
    /// The stand-in session takes no display geometry: the helper takes the calls and does nothing.
    /// </summary>
    public class DisplayRotationHelper
    {
        public DisplayRotationHelper(Context context)
        {
        }

        public void OnResume()
        {
        }

        public void OnPause()
        {
        }

        public void OnSurfaceChanged(int width, int height)
        {
        }

        public void UpdateSessionIfNeeded(Session session)
        {
        }
    }
}
