// Stand-in for Google's Directions API, which the app's CalculateDistance handler asks for the route between two points.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;

namespace Server
{
    /// <summary>
    /// GET maps/api/directions/json?origin=LAT,LON&amp;destination=LAT,LON[&amp;mode=driving|walking|bicycling|transit]: one
    /// route of one leg, as the Directions API answers it: its distance is the great-circle distance between the points, its
    /// duration that distance at the mode's speed (<see cref="Speeds"/>, km/h; driving when no mode is given).
    /// </summary>
    public static class DirectionsEndpoints
    {
        public static readonly Dictionary<string, double> Speeds = new Dictionary<string, double>
        {
            ["driving"] = 50, ["walking"] = 5, ["bicycling"] = 15, ["transit"] = 30,
        };

        public static void Map(Router router)
        {
            router.Map("GET", "maps/api/directions/json", Directions);
        }

        private static Response Directions(Request request)
        {
            var origin = Point(request.Query["origin"]);
            var destination = Point(request.Query["destination"]);
            if (origin == null || destination == null)
            {
                return Response.Ok(new JsonObject { ["status"] = "INVALID_REQUEST", ["routes"] = new JsonArray() });
            }
            if (!Speeds.TryGetValue(request.Query["mode"] ?? "driving", out var speed))
            {
                return Response.Ok(new JsonObject { ["status"] = "INVALID_REQUEST", ["routes"] = new JsonArray() });
            }

            var metres = Distance(origin.Value, destination.Value);
            var seconds = (int)Math.Round(metres / (speed / 3.6));
            var leg = new JsonObject
            {
                ["distance"] = new JsonObject { ["text"] = metres < 1000 ? $"{Math.Round(metres)} m" : string.Format(CultureInfo.InvariantCulture, "{0:0.#} km", metres / 1000), ["value"] = (int)Math.Round(metres) },
                ["duration"] = new JsonObject { ["text"] = seconds < 3600 ? $"{Math.Max(1, (int)Math.Round(seconds / 60.0))} mins" : $"{seconds / 3600} hours {seconds % 3600 / 60} mins", ["value"] = seconds },
                ["start_location"] = new JsonObject { ["lat"] = origin.Value.Latitude, ["lng"] = origin.Value.Longitude },
                ["end_location"] = new JsonObject { ["lat"] = destination.Value.Latitude, ["lng"] = destination.Value.Longitude },
            };
            return Response.Ok(new JsonObject { ["status"] = "OK", ["routes"] = new JsonArray(new JsonObject { ["legs"] = new JsonArray(leg) }) });
        }

        /// <summary>The great-circle (haversine) distance in metres, on a sphere of the Earth's mean radius.</summary>
        public static double Distance((double Latitude, double Longitude) from, (double Latitude, double Longitude) to)
        {
            double Radians(double degrees) => degrees * Math.PI / 180;
            var a = Math.Pow(Math.Sin(Radians(to.Latitude - from.Latitude) / 2), 2)
                + Math.Cos(Radians(from.Latitude)) * Math.Cos(Radians(to.Latitude)) * Math.Pow(Math.Sin(Radians(to.Longitude - from.Longitude) / 2), 2);
            return 2 * 6371000 * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }

        private static (double Latitude, double Longitude)? Point(string text)
        {
            var parts = text?.Split(',');
            return parts?.Length == 2 && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
                && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude)
                ? (latitude, longitude) : null;
        }
    }
}
