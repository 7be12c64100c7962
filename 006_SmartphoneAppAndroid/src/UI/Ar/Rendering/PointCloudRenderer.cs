using Android.Content;
using Google.AR.Core;

namespace Smartphone.App.Android.UI.Ar.Rendering
{
    /// <summary>
    /// Draws the feature points the session tracks; the caller releases each point cloud after drawing it.
    /// The points are drawn by GL, which the host does not have: the renderer takes the calls and draws nothing.
    /// </summary>
    public class PointCloudRenderer
    {
        public void CreateOnGlThread(Context context)
        {
        }

        public void Update(PointCloud cloud)
        {
        }

        public void Draw(Pose cameraPose, float[] cameraView, float[] cameraPerspective)
        {
        }
    }
}
