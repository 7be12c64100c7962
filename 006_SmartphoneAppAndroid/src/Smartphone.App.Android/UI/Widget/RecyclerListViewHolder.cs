/*
 * Row holder that keeps view arrays per row and per cell, plus the top-level group. When a
 * listener is given, each click reports the holder's adapter position to it.
 */
using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace Smartphone.App.Android.UI.Widget
{
    public class RecyclerListViewHolder : RecyclerView.ViewHolder
    {
        public View[] RowMap { get; private set; }
        public View[][] CellMap { get; private set; }
        public ViewGroup TopLevel { get; private set; }
        public int RowCount => CellMap.Length;

        public RecyclerListViewHolder(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(
            javaReference, transfer)
        {
        }

        public RecyclerListViewHolder(View itemView, Action<int> listener) : base(itemView)
        {
            if (listener != null)
                itemView.Click += (sender, e) => { listener(AdapterPosition); };
        }

        /// <summary>
        /// Must run before RowCount is read, since CellMap is null until then. It creates rowCount
        /// empty RowMap slots and rowCount null inner CellMap arrays for the caller to fill.
        /// </summary>
        public void Initialise(int rowCount, ViewGroup topLevel)
        {
            RowMap = new View[rowCount];
            CellMap = new View[rowCount][];
            TopLevel = topLevel;
        }
    }
}
