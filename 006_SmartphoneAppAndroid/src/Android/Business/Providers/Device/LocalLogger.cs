/*
 * Writes debug messages to the Android log under a fixed tag.
 */
using Android.Util;
using Smartphone.Core.Device;

namespace Smartphone.App.Android.Business.Providers
{
	public class LocalLogger:ILocalLogger
	{
		public void WriteDebug(string message)
		{
			Log.Debug("fluid", message);
		}
	}
}
