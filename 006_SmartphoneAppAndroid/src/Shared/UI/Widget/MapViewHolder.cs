/*
 * Holder for a map row. When a listener is given, each click reports the holder's adapter position
 * to it. Map is not set here.
 */
using System;
using Android.Gms.Maps;
using Android.Views;
using Smartphone.App.Android.Business.Controls.LayoutControls;

namespace Smartphone.App.Android.UI.Widget
{
    public class MapViewHolder : LayoutViewHolder
    {
        public CustomMapView Map;

        public MapViewHolder(View view, Action<int> listener, bool horizontalList = false) : base(view)
        {
            IsHorizontalList = horizontalList;
            if (listener != null)
                view.Click += (sender, e) => { listener(AdapterPosition); };
        }

        public int ContentCount { get; set; }
    }
}
