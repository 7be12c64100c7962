/*
 * Base holder for layout rows. ControlsByProperty maps a property name to its views, and
 * subclasses may set IsHorizontalList.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace Smartphone.App.Android.UI.Widget
{
    public class LayoutViewHolder : RecyclerView.ViewHolder
    {
        public bool IsHorizontalList { get; protected set; }
        public Dictionary<string, List<View>> ControlsByProperty { get; set; }

        /// <summary>
        /// This constructor leaves ControlsByProperty null; only the View constructor creates it.
        /// </summary>
        public LayoutViewHolder(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public LayoutViewHolder(View itemView) : base(itemView)
        {
            ControlsByProperty = new Dictionary<string, List<View>>();
        }
    }
}
