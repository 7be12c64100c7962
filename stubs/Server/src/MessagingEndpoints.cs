// Stand-in for the app's backend server (messaging service): reference data, poison messages and the configuration-named endpoints.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace Server
{
    /// <summary>
    /// What the app's messaging sends with the bearer token of api/auth/token (ServerApi and its environments), relative to its URL:
    /// <list type="bullet">
    /// <item>GET api/referencedata/{entity}: the array in ReferenceData/{entity}.json of an application the user may use, with the
    /// file's time as Last-Modified; with If-Modified-Since no older than that, 304 and no body. Paged: ?lastUpdateId=N&amp;take=M gives the
    /// first M items whose "LastUpdateId" is over N, ?lastModified=yyyyMMddHHmmss.fffffffZ&amp;take=M those whose "LastModified" is later, in
    /// that order. GET api/locationreferencedata/{location}/{entity} (and api/referencedata/{location}/{entity}) read ReferenceData/{location}/{entity}.json.</item>
    /// <item>POST Api/PoisonMessages: a message that failed its retries (PoisonIvy's HttpPoisonMessage) is printed and kept as an object (GET Api/PoisonMessages lists them); 201 and no body.</item>
    /// <item>Any other path: the objects of <see cref="ObjectStore"/> (api/surveycompletion keeps the survey responses so).</item>
    /// </list>
    /// A path the server is told to refuse (--refuse) answers 500 to every request under it, as a failing service does.
    /// </summary>
    public static class MessagingEndpoints
    {
        public static void Map(Router router, ApplicationStore store, Accounts accounts, IEnumerable<string> refused)
        {
            var objects = new ObjectStore();
            router.Map("GET", "api/referencedata/{*entity}", r => ReferenceData(r, store, accounts, r.RouteValues["entity"]));
            router.Map("GET", "api/locationreferencedata/{location}/{*entity}", r => ReferenceData(r, store, accounts, r.RouteValues["location"] + "/" + r.RouteValues["entity"]));
            router.Map("POST", "Api/PoisonMessages", r => Authorized(r, accounts, () => PoisonMessage(r, objects)));
            foreach (var method in new[] { "GET", "POST", "PUT", "PATCH", "DELETE" })
            {
                router.Map(method, "{*path}", r => Authorized(r, accounts, () => objects.Handle(method, r.RouteValues["path"], r.Body)));
            }
            foreach (var path in refused)
            {
                router.Refuse(path);
            }
        }

        private static Response Authorized(Request request, Accounts accounts, Func<Response> answer) =>
            accounts.Authorize(request, out var refusal) == null ? refusal : answer();

        private static Response ReferenceData(Request request, ApplicationStore store, Accounts accounts, string entity)
        {
            var account = accounts.Authorize(request, out var refusal);
            if (account == null)
            {
                return refusal;
            }

            var file = store.ReferenceDataFile(account, entity);
            if (file == null)
            {
                return Response.Error(404, "not_found", $"No reference data {entity} for this user");
            }

            var modified = new DateTimeOffset(File.GetLastWriteTimeUtc(file).Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond, TimeSpan.Zero);
            if (DateTimeOffset.TryParse(request.Header("If-Modified-Since"), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var since) && since >= modified)
            {
                return new Response(304, null);
            }

            IEnumerable<JsonNode> items = JsonNode.Parse(File.ReadAllText(file)).AsArray();
            var take = int.TryParse(request.Query["take"], out var count) ? count : int.MaxValue;
            if (long.TryParse(request.Query["lastUpdateId"], out var lastUpdateId))
            {
                items = items.Where(i => (long)i["LastUpdateId"] > lastUpdateId).OrderBy(i => (long)i["LastUpdateId"]).Take(take);
            }
            else if (DateTimeOffset.TryParseExact(request.Query["lastModified"], "yyyyMMddHHmmss.fffffff'Z'", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var after))
            {
                items = items.Where(i => (DateTimeOffset)i["LastModified"] > after).OrderBy(i => (DateTimeOffset)i["LastModified"]).Take(take);
            }

            var response = Response.Ok(new JsonArray(items.Select(i => i.DeepClone()).ToArray()));
            response.Headers["Last-Modified"] = modified.ToString("R", CultureInfo.InvariantCulture);
            return response;
        }

        private static Response PoisonMessage(Request request, ObjectStore objects)
        {
            var message = JsonNode.Parse(request.Body);
            Console.WriteLine($"  poison message: {message["Request"]?["Method"]} {message["Request"]?["Url"]} answered {message["Response"]?["StatusCode"]}");
            var kept = objects.Handle("POST", "Api/PoisonMessages", request.Body);

            // the app takes this answer for the failed request's, and a request that gave up has no body to read
            return new Response(kept.Status, null);
        }
    }
}
