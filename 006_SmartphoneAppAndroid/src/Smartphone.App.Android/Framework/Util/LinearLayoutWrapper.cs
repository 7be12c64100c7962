/*
 * Holds per-row arrays of cell views together with their top-level group, as a Java object usable
 * wherever Android expects one.
 */
using System;
using Android.Views;
using Android.Runtime;
using Android.Content;
using Android.Widget;
using Java.Lang;
using Java.Util;
using Console = System.Console;

namespace Smartphone.App.Android.Framework.Util {

	public class ViewHolder : Java.Lang.Object {

		public ViewHolder( int rowCount, ViewGroup topLevel) {
			// Only the outer array is allocated; each row stays null until filled.
			CellMap = new View[rowCount][];
			TopLevel = topLevel;
		}

		public View[][] CellMap { get; private set; }
		public ViewGroup TopLevel { get; private set; }

	}
}
