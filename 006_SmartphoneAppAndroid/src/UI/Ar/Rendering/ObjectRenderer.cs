using Android.Content;

namespace Smartphone.App.Android.UI.Ar.Rendering
{
    /// <summary>
    /// Draws one of the boxes the person can place on a detected plane, sized as the volume option it stands for,
    /// lit by the frame's light estimate. The box is drawn by GL, which the host does not have: the renderer takes
    /// the calls and draws nothing.
    /// </summary>
    public class ObjectRenderer
    {
        public ObjectRenderer(VolumeParcelable volume)
        {
        }

        public void CreateOnGlThread(Context context, int objectIndex)
        {
        }

        public void setMaterialProperties(float ambient, float diffuse, float specular, float specularPower)
        {
        }

        public void updateModelMatrix(float[] modelMatrix, float scaleFactor)
        {
        }

        public void Draw(float[] cameraView, float[] cameraPerspective, float lightIntensity)
        {
        }
    }
}
