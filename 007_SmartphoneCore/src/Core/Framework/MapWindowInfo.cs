/*
 * Describes a rectangular map area by its north-east and south-west corner coordinates, plus pin
 * text.
 */
namespace Smartphone.Core.Framework
{
    public class MapWindowInfo
    {
        public double NorthEastLatitude { get; set; }
        public double NorthEastLongitude { get; set; }

        public double SouthWestLatitude { get; set; }
        public double SouthWestLongitude { get; set; }

        public string PinText { get; set; }
    }
}
