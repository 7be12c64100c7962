/*
 * Carries settings for a map screen: navigation and custom button behaviour, which record fields
 * supply display text, coordinates, ETA and total minutes, route line styling, and pin selection
 * action and image. RouteLineWidth is nullable, so an unset width can be told apart from zero.
 */
using Smartphone.Core.Business.Configuration.Actions;

namespace Smartphone.Core.Framework
{
    public class MapOptions
    {
        public bool HideNavigationButton { get; set; }

        public string CustomButtonText { get; set; }

        public ActionType CustomButtonAction { get; set; }

        public string CustomButtonIdentifier { get; set; }

        public bool CloseMapOnButtonPress { get; set; }

        public string DisplayPropertyName { get; set; }

        public bool ListenForPositionEvents { get; set; }

        public string GpsKeyName { get; set; }

        public string LatFieldName { get; set; }

        public string LongFieldName { get; set; }

        public string ETAPropertyName { get; set; }

        public string TotalMinutesPropertyName { get; set; }

        public string RouteLineColor { get; set; }

        public int? RouteLineWidth { get; set; }

        public ActionType PinSelectAction { get; set; }

        public string PinSelectActionIdentifier { get; set; }

        public string CustomPinImage { get; set; }

        public bool SourceImageFromIsolatedStorage { get; set; }
    }
}
