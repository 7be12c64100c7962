using System;

namespace Smartphone.App.Android
{
    public static class MicrosoftAppCenter
    {
        /// <summary>
        /// The App Center app secret the crash reports are sent under. It belongs to the deployment, not to the code:
        /// the environment variable APPCENTER_SECRET gives it, and without it App Center starts with none.
        /// </summary>
        public static string ApiKey => Environment.GetEnvironmentVariable("APPCENTER_SECRET") ?? string.Empty;
    }
}
