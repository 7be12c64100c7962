// Stand-in for the location services the app calls: Google's Directions API (the route between two points) and the messaging service's store of the positions a GPS tracker posts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace Server
{
    /// <summary>
    /// <list type="bullet">
    /// <item>GET maps/api/directions/json?origin=LAT,LON&amp;destination=LAT,LON[&amp;mode=driving|walking|bicycling|transit]: one
    /// route of one leg, as the Directions API answers it: its distance is the great-circle distance between the points, its
    /// duration that distance at the mode's speed (<see cref="Speeds"/>, km/h; driving when no mode is given).</item>
    /// <item>POST api/gpspositions with the bearer token: the positions a tracker sends (an array, or an object holding one) are
    /// kept for the user and printed, a line each.</item>
    /// </list>
    /// </summary>
    public static class LocationEndpoints
    {
        public static readonly Dictionary<string, double> Speeds = new Dictionary<string, double>
        {
            ["driving"] = 50, ["walking"] = 5, ["bicycling"] = 15, ["transit"] = 30,
        };

        private static readonly Dictionary<string, JsonArray> Positions = new Dictionary<string, JsonArray>();

        public static void Map(Router router, Accounts accounts)
        {
            router.Map("GET", "maps/api/directions/json", Directions);
            router.Map("POST", "api/gpspositions", r => Keep(r, accounts));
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

        private static Response Keep(Request request, Accounts accounts)
        {
            var account = accounts.Authorize(request, out var refusal);
            if (account == null)
            {
                return refusal;
            }

            var sent = JsonNode.Parse(request.Body);
            var positions = sent as JsonArray ?? (sent as JsonObject)?.Select(p => p.Value).OfType<JsonArray>().FirstOrDefault();
            if (positions == null)
            {
                return Response.Error(400, "invalid_request", "An array of positions is expected");
            }

            lock (Positions)
            {
                if (!Positions.TryGetValue(account.User, out var kept))
                {
                    Positions[account.User] = kept = new JsonArray();
                }
                foreach (var position in positions)
                {
                    kept.Add(position?.DeepClone());
                    Console.WriteLine($"gps position of {account.User}: {position?.ToJsonString()}");
                }
            }
            return Response.Ok(new JsonObject());
        }
    }
}
