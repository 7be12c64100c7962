/*
 * Loads a process configuration bundled in the app's assets under processes/ and passes its text
 * to DeserializeJsonString to produce a ConfigFile.
 */
using Android.Locations;
using Android.OS;
using Android.Util;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using Smartphone.App.Android.UI.Activities;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using System;
using System.IO;
using Application = Android.App.Application;

namespace Smartphone.App.Android.Business.Providers
{
    public class AndroidBundleProcessProvider : IBundleProcessProvider
    {
        /// <summary>
        /// Returns null for an empty file and for any exception thrown while opening, reading or
        /// deserializing, such as a missing asset.
        /// </summary>
        public ConfigFile LoadConfig(string fileName)
        {
            try
            {
                using (StreamReader streamReader = new StreamReader(Application.Context.Assets.Open($"processes/{fileName}")))
                {
                    var text = streamReader.ReadToEnd();
                    if (!string.IsNullOrEmpty(text))
                    {
                        return text.DeserializeJsonString<ConfigFile>();
                    }
                    return null;
                }
            }
            catch (Exception) {
                return null;
            }
        }
    }
}
