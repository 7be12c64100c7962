/*
 * Holds one iOS haptic event: whether it is continuous, its sharpness, intensity, duration and
 * relative start time.
 */
namespace Smartphone.Core.Framework
{
	public class iOSHapticDetail
	{
		public bool Continuous { get; set; }
		public double Sharpness { get; set; }
		public double Intensity { get; set; }
		public double Duration { get; set; }
		public double RelativeTime { get; set; }
	}
}
