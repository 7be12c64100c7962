// Stand-in for the app's backend server (provisioning / configuration service): the applications it serves, read from their folders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace Server
{
    /// <summary>
    /// One application as its folder holds it:
    /// <list type="bullet">
    /// <item>Application.json: {"Id": n, "Replacements": {"[[Key]]": "value", …}, "UseProcessReplacements": bool};</item>
    /// <item>GlobalConfiguration.json: the global configuration ("InitialProcess" names the process configuration to start);</item>
    /// <item>Processes/*.json: one process configuration file each (a ConfigFile: {"ProcessConfig": {…}, "Properties": […]});</item>
    /// <item>ReferenceData/[location/]entity.json (if any): the reference data its users get (see <see cref="MessagingEndpoints"/>).</item>
    /// </list>
    /// The folder's name is the application's name; the newest file's time, reference data aside, is its LastModified.
    /// </summary>
    public sealed class StoredApplication
    {
        public const string ManifestFile = "Application.json";
        public const string GlobalConfigurationFile = "GlobalConfiguration.json";
        public const string ProcessesFolder = "Processes";
        public const string ReferenceDataFolder = "ReferenceData";

        public int Id { get; set; }

        public string Name { get; set; }

        public Dictionary<string, string> Replacements { get; set; } = new Dictionary<string, string>();

        public bool UseProcessReplacements { get; set; }

        public string GlobalConfiguration { get; private set; }

        /// <summary>The process configuration files as one JSON array, in file name order.</summary>
        public string Processes { get; private set; }

        public DateTimeOffset LastModified { get; private set; }

        public static StoredApplication Read(string folder)
        {
            var app = JsonSerializer.Deserialize<StoredApplication>(ReadJson(Path.Combine(folder, ManifestFile)));
            app.Name = Path.GetFileName(folder);
            app.GlobalConfiguration = ReadJson(Path.Combine(folder, GlobalConfigurationFile));

            var processFiles = Directory.GetFiles(Path.Combine(folder, ProcessesFolder), "*.json").OrderBy(f => f, StringComparer.Ordinal).ToList();
            app.Processes = "[" + string.Join(",", processFiles.Select(ReadJson)) + "]";

            var newest = Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                .Where(f => !Path.GetRelativePath(folder, f).StartsWith(ReferenceDataFolder + Path.DirectorySeparatorChar)).Max(File.GetLastWriteTimeUtc);
            app.LastModified = new DateTimeOffset(newest, TimeSpan.Zero);
            return app;
        }

        /// <summary>
        /// Puts the values of the replacements, and of [[BaseUrl]] when a base URL is given, in place of their keys:
        /// what the app does itself with the replacements the mobile configuration service sends beside the configuration.
        /// </summary>
        public string Replace(string configuration, string baseUrl)
        {
            var values = new Dictionary<string, string>(Replacements);
            if (baseUrl != null)
            {
                values["[[BaseUrl]]"] = baseUrl;
            }

            if (values.Count == 0)
            {
                return configuration;
            }

            var keys = string.Join("|", values.Keys.Select(Regex.Escape));
            return Regex.Replace(configuration, keys, m => values[m.Value]);
        }

        /// <summary>A file's text, refused at once when it is not JSON.</summary>
        private static string ReadJson(string file)
        {
            var text = File.ReadAllText(file);
            try
            {
                using (JsonDocument.Parse(text))
                {
                }
            }
            catch (JsonException e)
            {
                throw new InvalidDataException($"{file} is not JSON: {e.Message}");
            }
            return text;
        }
    }

    /// <summary>
    /// The folder of application folders; it is read again on every request, so a changed file is served at once with a newer LastModified.
    /// </summary>
    public sealed class ApplicationStore
    {
        private readonly string _folder;

        public ApplicationStore(string folder)
        {
            _folder = folder;
        }

        public List<StoredApplication> All()
        {
            return Directory.GetDirectories(_folder)
                .Where(d => File.Exists(Path.Combine(d, StoredApplication.ManifestFile)))
                .Select(StoredApplication.Read)
                .OrderBy(a => a.Id)
                .ToList();
        }

        /// <summary>ReferenceData/{entity}.json of the first application the account may use that has it, or null.</summary>
        public string ReferenceDataFile(Account account, string entity)
        {
            return All().Where(a => account.MayUse(a.Name))
                .Select(a => Path.Combine(_folder, a.Name, StoredApplication.ReferenceDataFolder, entity + ".json"))
                .FirstOrDefault(File.Exists);
        }
    }
}
