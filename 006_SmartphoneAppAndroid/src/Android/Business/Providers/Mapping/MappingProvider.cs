/*
 * Opens the map activity through intents to show one point, a route or a set of map windows. The
 * main activity's screen type is set to Map before each launch. Points travel as parcelable
 * wrappers, and options are serialized to a JSON string under a separate extra. Windows are
 * reduced to their centre points and shown through ShowRoute.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Java.Interop;
using Java.Lang;
using Smartphone.App.Android.Business.Tasks.Model;
using Smartphone.App.Android.UI.Activities.MapActivity;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.Business.Providers {
    public class MappingProvider : IMappingProvider {
        public void ShowDestination(MapPointInfo mapPointInfo, MapOptions options = null) {
            if (ApplicationState.Instance.CurrentActivity is UI.Activities.MainActivity activity)
                activity.ScreenType = OtherScreenType.Map;

            var mapActivity = new Intent(ApplicationState.Instance.CurrentActivity, typeof(MapActivity));
            // A single point goes under the position key; ShowRoute uses a different key for its
            // array.
            mapActivity.PutExtra("com.pelsaro.fluid.MapPosition", new MapPointInfoParceable(mapPointInfo));
            if (options != null) {
                mapActivity.PutExtra("MAP_OPTIONS", options.SerializeToJsonString());
            }

            ApplicationState.Instance.CurrentActivity.StartActivity(mapActivity);
        }

        public void ShowRoute(IEnumerable<MapPointInfo> routeInfo, MapOptions options = null) {
            if (ApplicationState.Instance.CurrentActivity is UI.Activities.MainActivity activity)
                activity.ScreenType = OtherScreenType.Map;

            var mapActivity = new Intent(ApplicationState.Instance.CurrentActivity, typeof(MapActivity));
            // OfType<IParcelable> types the array so that PutExtra takes its parcelable-array
            // overload; the route keeps the caller's order.
            var parcelables = routeInfo.Select(r => new MapPointInfoParceable(r)).OfType<IParcelable>().ToArray();
            mapActivity.PutExtra("com.pelsaro.fluid.MapRoute", parcelables);
            if (options != null) {
                mapActivity.PutExtra("MAP_OPTIONS", options.SerializeToJsonString());
            }
            ApplicationState.Instance.CurrentActivity.StartActivity(mapActivity);
        }

        /// <summary>
        /// Each centre is the mean of the corner coordinates; for example, NE latitude 10 and SW
        /// latitude 6 give 8. A null list throws from Select.
        /// </summary>
        public void ShowWindows(List<MapWindowInfo> windows, MapOptions options = null) {
            // each window is shown as a pin at its centre, labelled with its pin text
            ShowRoute(windows.Select(w => new MapPointInfo {
                Latitude = (w.NorthEastLatitude + w.SouthWestLatitude) / 2,
                Longitude = (w.NorthEastLongitude + w.SouthWestLongitude) / 2,
                Subtitle = w.PinText,
                PinText = w.PinText
            }), options);
        }
    }
}
