/*
 * Carries the row, cell index, cell name and selected item of a cell click to its handlers.
 */
using System;
using Smartphone.Core;
using Smartphone.Core.Business;

namespace Smartphone.App.Android.Business.Tasks.Model
{
    public class CellClickEventArgs : EventArgs
    {
        public int Row;
        public int Cell;
        public string CellName;
        public object SelectedItem;
    }
}
