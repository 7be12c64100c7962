// Stand-in for MyGeotab's API (https://my.geotab.com/apiv1): sign-in, then JSON-RPC Get/Add/Set/GetAddresses over the entities of a data file and those added since.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Server
{
    /// <summary>
    /// One MyGeotab database, read from the data file given with --geotab and kept in memory:
    /// {"database": "name", "&lt;TypeName&gt;": [entities…], …, "addresses": [{"x": longitude, "y": latitude, "formattedAddress": "…"}]}.
    /// The type names are MyGeotab's (User, Device, DutyStatusLog, DutyStatusViolation, AnnotationLog, StatusData…); an entity
    /// refers to another by {"id": …}. A User signs in with its "name" and "password" (never sent back). A "dateTime" may be
    /// written "today", "today-1 22:00" or "today 06:30": that local time on the day the server starts; or "today 60%": that share
    /// of the part of the day that had passed when the server started (loaded this file), a time passed at any hour.
    /// </summary>
    public sealed class GeotabDatabase
    {
        private static readonly Regex Relative = new Regex(@"^today([+-]\d+)?(?: (\d{1,2}):(\d\d)| (\d{1,3})%)?$");

        private static DateTime _loaded;

        private readonly Dictionary<string, List<JsonObject>> _entities = new Dictionary<string, List<JsonObject>>();

        private readonly List<JsonObject> _addresses = new List<JsonObject>();

        private int _nextId;

        public string Name { get; private set; }

        /// <summary>The signed-in sessions: session id → user name.</summary>
        public ConcurrentDictionary<string, string> Sessions { get; } = new ConcurrentDictionary<string, string>();

        public static GeotabDatabase Load(string file)
        {
            _loaded = DateTime.Now;
            var json = JsonNode.Parse(File.ReadAllText(file)).AsObject();
            var database = new GeotabDatabase { Name = (string)json["database"] };
            foreach (var (type, list) in json.Where(p => p.Value is JsonArray))
            {
                var entities = list.AsArray().Select(e => e.DeepClone().AsObject()).ToList();
                foreach (var entity in entities.Where(e => e["dateTime"] != null))
                {
                    entity["dateTime"] = Time(entity["dateTime"]).UtcDateTime.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
                }
                if (type == "addresses")
                {
                    database._addresses.AddRange(entities);
                }
                else
                {
                    database._entities[type] = entities;
                }
            }
            return database;
        }

        public JsonObject FindUser(string name, string password)
        {
            lock (_entities)
            {
                return _entities.GetValueOrDefault("User")?.FirstOrDefault(u => string.Equals((string)u["name"], name, StringComparison.OrdinalIgnoreCase)
                    && password != null && (string)u["password"] == password);
            }
        }

        /// <summary>
        /// The entities of a type that match every field of the search: fromDate/toDate bound "dateTime" (both inclusive),
        /// "xSearch": {"id"} is the entity's reference x (userSearch the driver where the type has no user), any other field is
        /// compared with the entity's own. Null when the database has no such type.
        /// </summary>
        public JsonArray Get(string type, JsonObject search)
        {
            lock (_entities)
            {
                if (!_entities.TryGetValue(type, out var entities))
                {
                    return null;
                }
                var found = new JsonArray();
                foreach (var entity in entities.Where(e => search == null || search.All(s => Matches(e, s.Key, s.Value))))
                {
                    var copy = entity.DeepClone().AsObject();
                    copy.Remove("password");
                    found.Add(copy);
                }
                return found;
            }
        }

        /// <summary>
        /// Adds an entity (isUpdate false: under a new id, which it returns) or replaces the fields of the one with its id (null
        /// when there is none). Objects it holds are kept as references ({"id"}); its "annotations" are added as AnnotationLogs.
        /// </summary>
        public string Put(string type, JsonObject entity, bool isUpdate)
        {
            lock (_entities)
            {
                var entities = _entities.TryGetValue(type, out var list) ? list : _entities[type] = new List<JsonObject>();
                var stored = isUpdate ? entities.FirstOrDefault(e => (string)e["id"] == (string)entity["id"]) : new JsonObject { ["id"] = NewId() };
                if (stored == null)
                {
                    return null;
                }
                foreach (var (name, value) in entity.Where(p => p.Key != "id").ToList())
                {
                    stored[name] = value is JsonObject reference && reference["id"] != null ? new JsonObject { ["id"] = reference["id"].DeepClone() } : value?.DeepClone();
                }
                if (stored["annotations"] is JsonArray annotations)
                {
                    stored["annotations"] = new JsonArray(annotations.Select(a => (JsonNode)new JsonObject { ["id"] = Put("AnnotationLog", a.AsObject(), false) }).ToArray());
                }
                if (!isUpdate)
                {
                    entities.Add(stored);
                }
                return (string)stored["id"];
            }
        }

        /// <summary>"b" and a number in hex that no entity has as its id yet.</summary>
        private string NewId()
        {
            string id;
            do
            {
                id = "b" + (++_nextId).ToString("X", CultureInfo.InvariantCulture);
            }
            while (_entities.Values.Any(list => list.Any(e => (string)e["id"] == id)));
            return id;
        }

        /// <summary>For each coordinate {"x": longitude, "y": latitude}, the address of the data file nearest to it.</summary>
        public JsonArray GetAddresses(JsonArray coordinates)
        {
            var found = new JsonArray();
            foreach (var point in coordinates)
            {
                double x = Number(point["x"]), y = Number(point["y"]);
                var nearest = _addresses.OrderBy(a => Math.Pow(Number(a["x"]) - x, 2) + Math.Pow(Number(a["y"]) - y, 2)).FirstOrDefault();
                found.Add(new JsonObject { ["formattedAddress"] = (string)nearest?["formattedAddress"] });
            }
            return found;
        }

        private static bool Matches(JsonObject entity, string field, JsonNode value)
        {
            switch (field)
            {
                case "fromDate":
                    return entity["dateTime"] != null && Time(entity["dateTime"]) >= Time(value);
                case "toDate":
                    return entity["dateTime"] != null && Time(entity["dateTime"]) <= Time(value);
            }
            if (field.EndsWith("Search"))
            {
                var name = field.Substring(0, field.Length - "Search".Length);
                var reference = entity[name] ?? (name == "user" ? entity["driver"] : null);
                return reference != null && reference["id"]?.ToString() == value?["id"]?.ToString();
            }
            return string.Equals(entity[field]?.ToString(), value?.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        private static double Number(JsonNode node) => double.Parse(node.ToString(), CultureInfo.InvariantCulture);

        /// <summary>An ISO date (UTC unless it says otherwise) or the data file's "today[±days][ HH:mm| NN%]" in local time.</summary>
        private static DateTimeOffset Time(JsonNode node)
        {
            var text = node.ToString();
            var relative = Relative.Match(text);
            if (relative.Success)
            {
                var day = _loaded.Date.AddDays(relative.Groups[1].Success ? int.Parse(relative.Groups[1].Value, CultureInfo.InvariantCulture) : 0);
                var time = relative.Groups[2].Success ? new TimeSpan(int.Parse(relative.Groups[2].Value), int.Parse(relative.Groups[3].Value), 0)
                    : relative.Groups[4].Success ? TimeSpan.FromTicks(_loaded.TimeOfDay.Ticks * int.Parse(relative.Groups[4].Value) / 100) : TimeSpan.Zero;
                return new DateTimeOffset(day + time);
            }
            return DateTimeOffset.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
        }
    }

    /// <summary>
    /// MyGeotab's requests as the app's GeotabManager makes them, relative to the address it is pointed at:
    /// <list type="bullet">
    /// <item>GET apiv1/Authenticate?userName=…&amp;password=…[&amp;database=…]: {"result": {"credentials": {"database", "sessionId",
    /// "userName"}, "path": the server to call next (this one)}}.</item>
    /// <item>POST apiv1 with a JSON-RPC call {"method": "Get"|"Add"|"Set"|"GetAddresses", "params": {"typeName", "credentials",
    /// "search"|"entity"|"coordinates"}}: {"result": …}.</item>
    /// </list>
    /// Failures come as MyGeotab sends them, with status 200: {"error": {"name": "JSONRPCError", "message", "errors": [{"name", "message"}]}}.
    /// </summary>
    public static class GeotabEndpoints
    {
        public static void Map(Router router, GeotabDatabase database)
        {
            router.Map("GET", "apiv1/Authenticate", r => Authenticate(r, database));
            router.Map("POST", "apiv1", r => Call(r, database));
        }

        private static Response Authenticate(Request request, GeotabDatabase database)
        {
            var name = request.Query["userName"];
            var named = request.Query["database"];
            if ((named != null && !string.Equals(named, database.Name, StringComparison.OrdinalIgnoreCase)) || database.FindUser(name, request.Query["password"]) == null)
            {
                return Error("InvalidUserException", "Incorrect login credentials");
            }

            var session = Guid.NewGuid().ToString("N");
            database.Sessions[session] = name;
            return Result(new JsonObject
            {
                ["credentials"] = new JsonObject { ["database"] = database.Name, ["sessionId"] = session, ["userName"] = name },
                ["path"] = new Uri(request.BaseUrl).Authority
            });
        }

        private static Response Call(Request request, GeotabDatabase database)
        {
            var call = JsonNode.Parse(request.Body);
            var parameters = call["params"]?.AsObject() ?? new JsonObject();
            var credentials = parameters["credentials"];
            if (credentials == null || !string.Equals((string)credentials["database"], database.Name, StringComparison.OrdinalIgnoreCase)
                || !database.Sessions.TryGetValue((string)credentials["sessionId"] ?? string.Empty, out var user)
                || !string.Equals(user, (string)credentials["userName"], StringComparison.OrdinalIgnoreCase))
            {
                return Error("InvalidUserException", "Incorrect login credentials");
            }

            var type = (string)parameters["typeName"];
            switch ((string)call["method"])
            {
                case "Get":
                    var found = database.Get(type, parameters["search"]?.AsObject());
                    return found == null ? Error("ArgumentException", $"Unknown type '{type}'") : Result(found);
                case "Add":
                case "Set":
                    var update = (string)call["method"] == "Set";
                    var id = database.Put(type, parameters["entity"].AsObject(), update);
                    return id == null ? Error("ArgumentException", $"No {type} with id '{parameters["entity"]["id"]}'") : Result(update ? null : JsonValue.Create(id));
                case "GetAddresses":
                    return Result(database.GetAddresses(parameters["coordinates"].AsArray()));
                default:
                    return Error("MissingMethodException", $"Unknown method '{call["method"]}'");
            }
        }

        private static Response Result(JsonNode result) => Response.Ok(new JsonObject { ["result"] = result, ["jsonrpc"] = "2.0" });

        private static Response Error(string name, string message)
        {
            return Response.Ok(new JsonObject
            {
                ["error"] = new JsonObject
                {
                    ["name"] = "JSONRPCError",
                    ["message"] = message,
                    ["errors"] = new JsonArray { new JsonObject { ["name"] = name, ["message"] = message } }
                },
                ["jsonrpc"] = "2.0"
            });
        }
    }
}
