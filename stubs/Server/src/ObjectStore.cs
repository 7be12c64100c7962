// Stand-in for the app's backend server (messaging service): the objects the app sends to the endpoints its configuration names, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Server
{
    /// <summary>
    /// Collections of JSON objects by URL path (without regard to case), in memory until the server stops:
    /// <list type="bullet">
    /// <item>POST {Url}: keeps the object in the collection {Url} under its "Id" (any case), or under a new number (counted per collection) put in "Id"; answers 201 with it.</item>
    /// <item>GET {Url}: the collection as an array; GET {Url}/{id}: the object kept under id.</item>
    /// <item>PUT {Url}/{id} (or PUT {Url} with the id in the body): keeps the object in place of the one under id;
    /// PATCH the same way puts the properties sent into the kept object; DELETE {Url}/{id} (or with the id in the body) drops it.</item>
    /// </list>
    /// What is not kept answers 404; a body that is not a JSON object answers 400. Each change prints a line on the console.
    /// </summary>
    public sealed class ObjectStore
    {
        private readonly Dictionary<string, List<JsonObject>> _collections = new Dictionary<string, List<JsonObject>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, int> _lastIds = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        public Response Handle(string method, string path, string body)
        {
            lock (_collections)
            {
                var sent = Parse(body);
                if (method == "GET")
                {
                    if (_collections.TryGetValue(path, out var all))
                    {
                        return Response.Ok(new JsonArray(all.Select(o => o.DeepClone()).ToArray()));
                    }
                    var (collection, id) = Parent(path);
                    var found = Find(collection, id);
                    return found == null ? NotKept(path) : Response.Ok(found.DeepClone());
                }

                if (method != "DELETE" && sent == null)
                {
                    return Response.Error(400, "invalid_request", "A JSON object is expected");
                }

                if (method == "POST")
                {
                    var id = IdOf(sent) ?? (sent["Id"] = _lastIds[path] = _lastIds.GetValueOrDefault(path) + 1).ToString();
                    return Keep(path, id, sent, 201);
                }

                var (where, key) = _collections.ContainsKey(path) && IdOf(sent) != null ? (path, IdOf(sent)) : Parent(path);
                var kept = Find(where, key);
                switch (method)
                {
                    case "PUT":
                        return Keep(where, key, sent, 200);
                    case "PATCH" when kept != null:
                        foreach (var property in sent.ToList())
                        {
                            kept[property.Key] = property.Value?.DeepClone();
                        }
                        return Keep(where, key, kept, 200);
                    case "DELETE" when kept != null:
                        _collections[where].Remove(kept);
                        Console.WriteLine($"  dropped {where}/{key}");
                        return Response.Ok(new JsonObject());
                    default:
                        return NotKept(path);
                }
            }
        }

        private Response Keep(string collection, string id, JsonObject item, int status)
        {
            if (!_collections.TryGetValue(collection, out var list))
            {
                _collections[collection] = list = new List<JsonObject>();
            }

            var old = list.FindIndex(o => IdOf(o) == id);
            var copy = item.DeepClone().AsObject();
            if (IdOf(copy) == null)
            {
                copy["Id"] = id;
            }
            if (old < 0)
            {
                list.Add(copy);
            }
            else
            {
                list[old] = copy;
            }

            var json = copy.ToJsonString(HttpServer.Readable);
            Console.WriteLine($"  kept {collection}/{id}: {(json.Length > 300 ? json.Substring(0, 300) + "…" : json)}");
            return new Response(status, copy.DeepClone());
        }

        private JsonObject Find(string collection, string id) =>
            collection != null && _collections.TryGetValue(collection, out var list) ? list.FirstOrDefault(o => IdOf(o) == id) : null;

        private static (string Collection, string Id) Parent(string path)
        {
            var at = path.LastIndexOf('/');
            return at < 0 ? (null, path) : (path.Substring(0, at), path.Substring(at + 1));
        }

        /// <summary>The object's "Id" (any case) as text, or null.</summary>
        private static string IdOf(JsonObject item)
        {
            var id = item?.FirstOrDefault(p => string.Equals(p.Key, "Id", StringComparison.OrdinalIgnoreCase)).Value;
            return id == null ? null : id.GetValueKind() == JsonValueKind.String ? id.GetValue<string>() : id.ToJsonString();
        }

        private static JsonObject Parse(string body)
        {
            try
            {
                return body.Length == 0 ? null : JsonNode.Parse(body) as JsonObject;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static Response NotKept(string path) => Response.Error(404, "not_found", $"Nothing is kept at {path}");
    }
}
