// Stand-in for the app's backend server (messaging service): push notification registrations, api/notificationregistrations.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Server
{
    /// <summary>
    /// The devices registered for push messages (ServerApi.CreateNotificationsRegistration / DeleteNotificationsRegistration), in memory:
    /// <list type="bullet">
    /// <item>POST api/notificationregistrations with the bearer token and {User, Location, Platform, SerialNumber, NotificationToken}:
    /// keeps the registration under a new id and answers it with that RegistrationId; 400 without a NotificationToken.</item>
    /// <item>DELETE api/notificationregistrations/{id} with the bearer token: the registration is gone; 404 when no registration of that user has the id.</item>
    /// <item>GET api/notificationregistrations: what the server keeps, for a person to look at.</item>
    /// </list>
    /// </summary>
    public static class NotificationEndpoints
    {
        public static void Map(Router router, Accounts accounts)
        {
            var registrations = new ConcurrentDictionary<string, (Account Account, JsonObject Registration)>();
            router.Map("POST", "api/notificationregistrations", r => Register(r, accounts, registrations));
            router.Map("DELETE", "api/notificationregistrations/{id}", r => Unregister(r, accounts, registrations));
            router.Map("GET", "api/notificationregistrations", r => Response.Ok(new JsonArray(registrations.Values.Select(v => v.Registration.DeepClone()).ToArray())));
        }

        private static Response Register(Request request, Accounts accounts, ConcurrentDictionary<string, (Account, JsonObject)> registrations)
        {
            var account = accounts.Authorize(request, out var refusal);
            if (account == null)
            {
                return refusal;
            }

            JsonObject registration;
            try
            {
                registration = JsonNode.Parse(request.Body) as JsonObject;
            }
            catch (JsonException)
            {
                registration = null;
            }
            if (string.IsNullOrEmpty((string)registration?["NotificationToken"]))
            {
                return Response.Error(400, "invalid_request", "A registration is {User, Location, Platform, SerialNumber, NotificationToken}");
            }

            // a device has one registration: its newest token
            foreach (var earlier in registrations.Where(r => r.Value.Item1 == account && (string)r.Value.Item2["SerialNumber"] == (string)registration["SerialNumber"]))
            {
                registrations.TryRemove(earlier.Key, out _);
            }

            var id = Guid.NewGuid().ToString("N");
            registration["RegistrationId"] = id;
            registrations[id] = (account, registration);
            return Response.Ok(registration.DeepClone());
        }

        private static Response Unregister(Request request, Accounts accounts, ConcurrentDictionary<string, (Account Account, JsonObject)> registrations)
        {
            var account = accounts.Authorize(request, out var refusal);
            if (account == null)
            {
                return refusal;
            }

            var id = request.RouteValues["id"];
            if (!registrations.TryGetValue(id, out var kept) || kept.Account != account || !registrations.TryRemove(id, out _))
            {
                return Response.Error(404, "not_found", $"No registration {id} of this user");
            }
            return Response.Ok(new JsonObject());
        }
    }
}
