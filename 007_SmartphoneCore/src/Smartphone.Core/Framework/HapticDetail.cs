/*
 * Holds an Android vibration duration and the pause between pulses.
 */
namespace Smartphone.Core.Framework
{
	public class AndroidHapticDetail
	{
		public double Duration { get; set; }
		public double SleepTimeInBetween { get; set; }
	}
}
