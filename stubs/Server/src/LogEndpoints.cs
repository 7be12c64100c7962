// Stand-in for the log servers the app's log sinks write to: a Seq server's ingestion (api/events/raw) and an HTTP log endpoint (api/logs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Server
{
    /// <summary>
    /// Keeps, in memory and in order, the log events the app sends:
    /// <list type="bullet">
    /// <item>POST api/events/raw (Serilog's Seq sink): compact JSON events (CLEF), one a line, or {"Events": [...]}; answers 201
    /// {"MinimumLevelAccepted": null}; 400 when a line is not a JSON object. GET api/events: the events kept.</item>
    /// <item>POST api/logs (the app's HTTP log sink): a JSON array of events; answers 200; 400 when it is not an array.
    /// GET api/logs: the events kept.</item>
    /// </list>
    /// </summary>
    public static class LogEndpoints
    {
        public static void Map(Router router)
        {
            var seq = new List<JsonNode>();
            var http = new List<JsonNode>();
            router.Map("POST", "api/events/raw", r => Keep(seq, SeqEvents(r.Body), 201, new JsonObject { ["MinimumLevelAccepted"] = null }));
            router.Map("GET", "api/events", r => Kept(seq));
            router.Map("POST", "api/logs", r => Keep(http, Parse(r.Body) is JsonArray events ? events.ToList() : null, 200, new JsonObject()));
            router.Map("GET", "api/logs", r => Kept(http));
        }

        /// <summary>The events of a Seq ingestion body, or null when it holds anything but JSON objects.</summary>
        private static List<JsonNode> SeqEvents(string body)
        {
            if (Parse(body) is JsonObject batch && batch["Events"] is JsonArray events)
            {
                return events.ToList();
            }

            var lines = body.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(Parse).ToList();
            return lines.All(l => l is JsonObject) ? lines : null;
        }

        private static Response Keep(List<JsonNode> store, List<JsonNode> events, int status, JsonObject answer)
        {
            if (events == null)
            {
                return Response.Error(400, "invalid_request", "The body is not a batch of JSON log events");
            }

            lock (store)
            {
                store.AddRange(events.Select(e => e.DeepClone()));
            }
            return new Response(status, answer);
        }

        private static Response Kept(List<JsonNode> store)
        {
            lock (store)
            {
                return Response.Ok(new JsonArray(store.Select(e => e.DeepClone()).ToArray()));
            }
        }

        private static JsonNode Parse(string text)
        {
            try
            {
                return JsonNode.Parse(text);
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
