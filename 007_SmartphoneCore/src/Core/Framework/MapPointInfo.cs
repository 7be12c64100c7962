/*
 * Holds one map pin's coordinates, text fields and flag; the constructor starts every pin at
 * PinFlag.Normal.
 */
namespace Smartphone.Core.Framework
{
    public class MapPointInfo
    {
        public MapPointInfo()
        {
            Flag = PinFlag.Normal;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public string Name { get; set; }

        public string Detail { get; set; }
        
        public string Subtitle { get; set; }

        public string PinText { get; set; }

        public PinFlag Flag { get; set; }
    }
}
