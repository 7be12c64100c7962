// Stand-in for the app's backend server (provisioning / configuration service): sign-in and the application downloads of both provisioning services.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Server
{
    /// <summary>
    /// The requests of the app's provisioning managers, relative to the URL the app is pointed at:
    /// <list type="bullet">
    /// <item>POST authentication (both services): an x-www-form-urlencoded client_credentials grant with the device's fields and
    /// customer_name/user_name; answers {"access_token", "token_type", "expires_in"} or refuses with 400.</item>
    /// <item>GET mobile/applications[?lastModified=…] and mobile/applications/{id}?lastModified=… (the mobile configuration
    /// service): the global configuration and the process files each gzipped and base64, the replacements beside them.</item>
    /// <item>GET applications?expand=configuration[&amp;lastModified=…] and applications/{id}?lastModified=…&amp;expand=configuration
    /// (the agent service): the same applications as plain JSON, the replacements already made.</item>
    /// </list>
    /// lastModified is written yyyyMMddHHmmss.fffffff followed by Z (UTC); with it, a list holds only the applications changed
    /// since, and a single application comes without its configuration unless it changed since.
    /// </summary>
    public static class ProvisioningEndpoints
    {
        public static void Map(Router router, ApplicationStore store, Accounts accounts)
        {
            router.Map("POST", "authentication", r => Authenticate(r, accounts));
            router.Map("GET", "mobile/applications", r => Applications(r, store, accounts, MobileConfigurationService));
            router.Map("GET", "mobile/applications/{id}", r => Application(r, store, accounts, MobileConfigurationService));
            router.Map("GET", "applications", r => Applications(r, store, accounts, AgentService));
            router.Map("GET", "applications/{id}", r => Application(r, store, accounts, AgentService));
        }

        private static Response Authenticate(Request request, Accounts accounts)
        {
            var form = request.Form();
            if (form.GetValueOrDefault("grant_type") != "client_credentials")
            {
                return Response.Error(400, "unsupported_grant_type", "Only client_credentials is granted");
            }

            if (!accounts.IsClient(form.GetValueOrDefault("client_secret")))
            {
                return Response.Error(400, "invalid_client", "Unknown client");
            }

            var account = accounts.Find(form.GetValueOrDefault("customer_name"), form.GetValueOrDefault("user_name"));
            if (account == null)
            {
                return Response.Error(400, "invalid_grant", "Unknown customer or user");
            }

            return Response.Ok(new JsonObject
            {
                ["access_token"] = accounts.IssueToken(account),
                ["token_type"] = "bearer",
                ["expires_in"] = (int)Accounts.TokenLifetime.TotalSeconds
            });
        }

        private static Response Applications(Request request, ApplicationStore store, Accounts accounts, Func<StoredApplication, Request, bool, JsonObject> describe)
        {
            var account = accounts.Authorize(request, out var refusal);
            if (account == null)
            {
                return refusal;
            }

            if (!TryReadLastModified(request, out var since))
            {
                return Response.Error(400, "invalid_request", "lastModified is written yyyyMMddHHmmss.fffffffZ");
            }

            var list = new JsonArray();
            foreach (var app in Usable(store, account).Where(a => since == null || a.LastModified > since))
            {
                list.Add(describe(app, request, true));
            }
            return Response.Ok(list);
        }

        private static Response Application(Request request, ApplicationStore store, Accounts accounts, Func<StoredApplication, Request, bool, JsonObject> describe)
        {
            var account = accounts.Authorize(request, out var refusal);
            if (account == null)
            {
                return refusal;
            }

            if (!TryReadLastModified(request, out var since))
            {
                return Response.Error(400, "invalid_request", "lastModified is written yyyyMMddHHmmss.fffffffZ");
            }

            var id = request.RouteValues["id"];
            var app = Usable(store, account).FirstOrDefault(a => a.Id.ToString(CultureInfo.InvariantCulture) == id);
            if (app == null)
            {
                return Response.Error(404, "not_found", $"No application {id} for this user");
            }

            return Response.Ok(describe(app, request, since == null || app.LastModified > since));
        }

        /// <summary>The applications the user may use, each with the user's replacements over its own.</summary>
        private static IEnumerable<StoredApplication> Usable(ApplicationStore store, Account account)
        {
            foreach (var app in store.All().Where(a => account.MayUse(a.Name)))
            {
                foreach (var replacement in account.Replacements)
                {
                    app.Replacements[replacement.Key] = replacement.Value;
                }
                yield return app;
            }
        }

        /// <summary>
        /// An application as the mobile configuration service sends it (the app's ProvisioningHandlers.Configuration):
        /// GlobalConfiguration and Processes are gzipped UTF-8 JSON in base64, Replacements a JSON object in a string.
        /// </summary>
        private static JsonObject MobileConfigurationService(StoredApplication app, Request request, bool withConfiguration)
        {
            var json = new JsonObject
            {
                ["Id"] = app.Id,
                ["Name"] = app.Name,
                ["LastModified"] = app.LastModified,
                ["IsDeleted"] = false
            };

            if (withConfiguration)
            {
                json["GlobalConfiguration"] = Gzip(app.GlobalConfiguration);
                json["Processes"] = Gzip(app.Processes);
                json["Replacements"] = JsonSerializer.Serialize(app.Replacements);
                json["UseProcessReplacements"] = app.UseProcessReplacements;
                json["BaseUrl"] = request.BaseUrl;
            }
            return json;
        }

        /// <summary>
        /// An application as the agent service sends it (the app's ProvisioningApplication): the configuration as JSON,
        /// only when asked for with expand=configuration, and the replacements made here since the app makes none.
        /// </summary>
        private static JsonObject AgentService(StoredApplication app, Request request, bool withConfiguration)
        {
            var json = new JsonObject
            {
                ["Id"] = app.Id,
                ["Name"] = app.Name,
                ["Desc"] = app.Name,
                ["LastModified"] = app.LastModified,
                ["IsDeleted"] = false,
                ["Settings"] = new JsonObject { ["BaseUrl"] = request.BaseUrl }
            };

            if (withConfiguration && request.Query["expand"] == "configuration")
            {
                json["GlobalConfiguration"] = JsonNode.Parse(app.Replace(app.GlobalConfiguration, request.BaseUrl));
                json["Processes"] = JsonNode.Parse(app.UseProcessReplacements ? app.Replace(app.Processes, null) : app.Processes);
            }
            return json;
        }

        private static bool TryReadLastModified(Request request, out DateTimeOffset? since)
        {
            since = null;
            var text = request.Query["lastModified"];
            if (text == null)
            {
                return true;
            }

            if (DateTimeOffset.TryParseExact(text, "yyyyMMddHHmmss.fffffff'Z'", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var value))
            {
                since = value;
                return true;
            }
            return false;
        }

        private static string Gzip(string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            using (var output = new MemoryStream())
            {
                using (var zip = new GZipStream(output, CompressionMode.Compress))
                {
                    zip.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }
    }
}
