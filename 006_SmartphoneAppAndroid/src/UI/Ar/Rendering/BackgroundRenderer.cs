using Android.Content;
using Google.AR.Core;

namespace Smartphone.App.Android.UI.Ar.Rendering
{
    /// <summary>
    /// Draws the camera image behind the AR scene: the session fills the external texture named <see cref="TextureId"/>
    /// with each camera frame. The image is drawn by GL, which the host does not have: the renderer names the texture
    /// and draws nothing.
    /// </summary>
    public class BackgroundRenderer
    {
        // the first texture name a new GL context gives out
        private const int CameraTextureName = 1;

        public int TextureId { get; private set; } = -1;

        public void CreateOnGlThread(Context context)
        {
            TextureId = CameraTextureName;
        }

        public void Draw(Frame frame)
        {
        }
    }
}
