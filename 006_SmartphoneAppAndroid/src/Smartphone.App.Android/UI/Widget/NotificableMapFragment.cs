/*
 * A MapFragment that raises Loaded once its base view is created. NewInstance stores the given
 * GoogleMapOptions in the fragment's arguments.
 */
using System;
using Android.Gms.Maps;
using Android.OS;
using Android.Views;

namespace Smartphone.App.Android.UI.Widget
{
    public class NotifableMapFragment : MapFragment
    {
        private static string SUPPORT_MAP_BUNDLE_KEY = "MapOptions";

        public event EventHandler<EventArgs> Loaded;

        public static NotifableMapFragment NewInstance(GoogleMapOptions options)
        {
            var fragment = new NotifableMapFragment();

            var args = new Bundle();
            args.PutParcelable(SUPPORT_MAP_BUNDLE_KEY, options);
            fragment.Arguments = args;

            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            // Raised synchronously before the view is returned, so handlers must subscribe before
            // the view is created.
            Loaded?.Invoke(this, EventArgs.Empty);
            return view;
        }
    }
}
