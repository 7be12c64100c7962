using System.Collections.Generic;
using Android.Content;
using Google.AR.Core;

namespace Smartphone.App.Android.UI.Ar.Rendering
{
    /// <summary>
    /// Draws the planes the session has detected, each filled with a grid texture from the app's assets.
    /// The planes are drawn by GL, which the host does not have: the renderer takes the calls and draws nothing.
    /// </summary>
    public class PlaneRenderer
    {
        public void CreateOnGlThread(Context context, string gridDistanceTextureName)
        {
        }

        public void DrawPlanes(IEnumerable<Plane> allPlanes, Pose cameraPose, float[] cameraPerspective)
        {
        }
    }
}
