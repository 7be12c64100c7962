/*
 * Holds GPS options with a default tolerance of 10 metres. Setting ToleranceInMetersString also
 * updates ToleranceInMeters when the text parses as a double, and otherwise keeps the previous
 * tolerance.
 */
namespace Smartphone.Core.Device.Gps
{
	public class GpsSettings
	{
		private string _toleranceInMetersString;

		public GpsSettings()
		{
			ToleranceInMeters = 10;
			ForceGPSOnInForeground = false;
		}

		public double ToleranceInMeters { get; set; }
		public string ToleranceInMetersString
		{
			get { return _toleranceInMetersString; }

			set
			{
				_toleranceInMetersString = value;
				double ftemp;
				ToleranceInMeters = !string.IsNullOrEmpty(_toleranceInMetersString) && double.TryParse(_toleranceInMetersString, out ftemp) ? ftemp : ToleranceInMeters;
			}
		}

		public bool ForceGPSOnInForeground { get; set; }
	}
}
