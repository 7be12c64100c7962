/*
 * Reads a stored text file into one bag property, as parsed JSON unless RawStringContent is set.
 * It also provides the helper that turns a storage file name into a per-application name. A
 * missing or empty file leaves the bag untouched. Content that fails to parse as JSON is stored as
 * the raw string instead, and the handler reports success in every case.
 */
using Newtonsoft.Json;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess
{
    public class LoadIsolatedStorageHandler : SharedActionHandler
    {
        public bool CommonFile { get; set; }

        public string PropertyName { get; set; }

        public string StorageFileName { get; set; }

        public bool RawStringContent { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // The name is made per-application before reading, and that step may also move a file
            // from the plain name to the prefixed one.
            var source = ServiceRegistry.RequireService<IStorageProvider>().ReadFile(StorageFileName.GetUniqueFileName(CommonFile));
            if (string.IsNullOrEmpty(source))
            {
                return Task.FromResult(true);
            }

            try
            {
                if (!RawStringContent)
                {
                    try
                    {
                        // JToken.Parse accepts any JSON value, so a file holding only a number or
                        // a quoted string is stored as that token rather than as an object.
                        var jsonObject = JToken.Parse(source);
                        if (jsonObject != null)
                        {
                            context.UpdateBag(UpdateSource, PropertyName, jsonObject);
                        }
                    }
                    catch (Exception)
                    {
                        context.UpdateBag(UpdateSource, PropertyName, source);
                    }
                }
                else
                {
                    context.UpdateBag(UpdateSource, PropertyName, source);
                }
            }
            catch (Exception)
            {
                // ignored
            }
            
            return Task.FromResult(true);
        }

        public override string Diagnostics => $"Loading isolated storage file {StorageFileName}";
    }

    /// <summary>
    /// Shared by the load and save handlers, so both resolve the same stored name for a given
    /// StorageFileName and CommonFile flag.
    /// </summary>
    public static class IsolatedStorageHelpers
    {
        /// <summary>
        /// Gets a unique "per application" file name so that the files of different applications are kept apart.
        /// </summary>
        public static string GetUniqueFileName(this string name, bool commonFile = false)
        {
            if (commonFile)
            {
                return name;
            }

            // The prefix is the current application's Name, then its Id, then the given name; for
            // example, name "x", Name "App" and Id 5 give "App5x".
            var cfgman = ServiceRegistry.RequireService<IConfigurationManager>();
            if (cfgman != null && cfgman.CurrentApplication != null)
            {
                var newName = $"{cfgman.CurrentApplication.Name}{cfgman.CurrentApplication.Id}{name}";

                // automatically upgrading file names
                var storageProvider = ServiceRegistry.RequireService<IStorageProvider>();
                // Runs on every call, before the prefixed name is returned, so reads and writes
                // both pass through the move.
                storageProvider?.MoveFile(name, newName);

                return newName;
            }
            return name;
        }
    }
}
