using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Serilog;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Device.Sound;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Profiler;

namespace Smartphone.Core.Business.Configuration
{
    public partial class ConfigurationManager : IConfigurationManager
    {
        public OrientationMode DesiredOrientation { get; set; }

        public bool AllowRotate { get; set; }

        #region RTL Language Support
        /// <summary>
        /// The locale regex patterns that must be matched to use the RTL layout
        /// </summary>
        public List<string> RTLLocales { get; set; }

        /// <summary>
        /// The language to override LTR layout behaviors for
        /// </summary>
        public List<string> RTLLanguages { get; set; }

        /// <summary>
        /// Allows the system to keep RTL layout even if the Culture is reverted to English regardless of whether any languages are listed in the <see cref="RTLLanguages"/> or <see cref="RTLLocales"/> collections.
        /// <value>True if the current culture locale / language should takes precedence over RTL layouts for default languages - i.e. MX-MN</value>
        /// </summary>
        public bool OverrideDefaultLanguageLayout { get; set; }
        #endregion

        private void SetDefaultSettings()
        {
            ShowNotification = false;
            UseOptionsIcon = false;
            ShowQueueSize = false;
            PlayBarcodeErrorSound = false;
            //Doing this makes it so that an error shows under the field on its first instance instead of after the second instance which prevented a user from noticing and fixing the error in timely manner.
            DisplayInlineErrors = true;

            UseForegroundGpsService = false;
            UseAsyncHandlers = false;

            CloneListConditions = false;

            BarcodeFailureSound = null;
            // Collections are emptied in place rather than replaced, so a list that was null stays
            // null and callers must still handle a null collection.
            DefaultMessageBoxSounds?.Clear();
            DefaultMessageIcons?.Clear();
            DefaultNotificationLength = null;
            ConfigurationPollPeriod = null;
            LoggingPollPeriod = null;

            DisplayBarcodeFailureAsNotification = false;
            SuppressPushToast = false;
            ParkFailedMessages = false;
            AutoUnparkOnLogonSuccess = false;

            AutoAdjustFontSize = false;

            AllowScanTorch = false;
            EvsanixSettings = null;

            // Rotation defaults to allowed, unlike most flags here, which default to false.
            AllowRotate = true;
            DesiredOrientation = OrientationMode.Portrait;

            ALKSettings = null;

            AllowableCharacterRegex = string.Empty;

            LogAreas = LogAreas.None;

            CachedEntities?.Clear();

            RTLLocales?.Clear();
            RTLLanguages?.Clear();
            OverrideDefaultLanguageLayout = false;

            // The cached regexes are reset together with their settings so no entries built under
            // the previous configuration remain.
            RegexCacheSettings = null;
            var regexCache = ServiceRegistry.RequestService<RegexCache>();
            regexCache?.Reset();

            // Unlike the regex cache and scanner logic, the ProfilerManager result is not
            // null-checked, so it must be registered before defaults are applied.
            var profilerManager = ServiceRegistry.RequestService<ProfilerManager>();
            // Profiling is disabled before the running session is stopped.
            profilerManager.IsEnabled = false;
            profilerManager.StopProfiling();

            var scannerLogic = ServiceRegistry.RequestService<IScannerLogic>();
            scannerLogic?.ClearCurrentScanner();
        }
    }
}
