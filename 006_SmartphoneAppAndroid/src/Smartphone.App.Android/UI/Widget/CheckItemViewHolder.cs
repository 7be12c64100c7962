/*
 * RecyclerView holder that exposes a row's container layout and text view. Neither property is set
 * by the constructors.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace Smartphone.App.Android.UI.Widget
{
    public class CheckItemViewHolder : RecyclerView.ViewHolder
    {
        public LinearLayout Container { get; set; }

        public TextView TextView { get; set; }

        public CheckItemViewHolder(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(
            javaReference, transfer)
        {
        }

        public CheckItemViewHolder(View itemView) : base(itemView)
        {
        }
    }
}
