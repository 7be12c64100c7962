/*
 * Event data carrying whether list editing is being turned on or off.
 */
using System;
namespace Smartphone.Core.Business.Configuration
{
	public class ListEditStateChangeEventArgs : EventArgs
	{
		public ListEditStateChangeEventArgs (bool editEnabled)
		{
			EditEnabled = editEnabled;
		}

		public bool EditEnabled { get; set; }
	}
}
