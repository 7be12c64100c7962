/*
 * Sets up the Android application process: in OnCreate it repairs the thread culture's calendar,
 * starts AppCenter crash and analytics reporting, and registers the platform implementation of
 * each service interface in ServiceRegistry, which the rest of the app later retrieves. It also
 * watches every activity's lifecycle to tell when the whole app has left the screen. A pause
 * starts a 2000 ms timer, and a resume or start within that window cancels it. Only if the timer
 * fires does the app count as backgrounded, so switching between activities does not count.
 * Entering or leaving the background changes the GPS service's update rate, or pauses and resumes
 * it. Two methods are exported to Java for reading and clearing stored comms messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Activity = Android.App.Activity;
using Android.Content;
using Android.Locations;
using Android.OS;
using Java.Util;
using Smartphone.App.Android.Framework;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.Business.Providers;
using Smartphone.App.Android.Business.Android;
using Smartphone.App.Android.Business.Android.Services;
using Smartphone.Core.Business;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework.RestClient;
using Smartphone.Core.Device;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Device.Motion;
using Smartphone.Core.Device.Scanning;
using Smartphone.Core.Device.Scanning.Bluetooth;
using Smartphone.Core.Device.Sound;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.SAL;
using Smartphone.Core.Framework.BarcodeParsing;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;

namespace Smartphone.App.Android
{
    /// <summary>
    /// Registers itself as the lifecycle callback target, so every activity's pause, resume and
    /// start reaches the timer logic below.
    /// </summary>
    [Application(Debuggable = false, LargeHeap = true)]
	public class PelsaroApplication : Application, Application.IActivityLifecycleCallbacks
	{
		/// <summary>
		/// Guards _threadTimer and _stopwatch, which the UI thread and the thread-pool timer
		/// callback both touch.
		/// </summary>
		private readonly object _threadTimerLock = new object();
		/// <summary>
		/// Timer due time and period in milliseconds; a pause not followed by a resume or start
		/// within this window marks the app as backgrounded.
		/// </summary>
		private const long MaxActivityTransitionTime = 2000;
		private System.Threading.Timer _threadTimer;
		private Stopwatch _stopwatch;

		/// <summary>
		/// Set in OnCreate; until then GetApplicationName returns null.
		/// </summary>
		private static Context _applicationContext;
		/// <summary>
		/// Set true only by the timer callback and false by every resume or start, via
		/// StopActivityTransitionTimer.
		/// </summary>
		public bool IsInBackground { get; private set; }

	    public static string GetApplicationName()
		{
			return _applicationContext?.ApplicationInfo?.LoadLabel(Application.Context.PackageManager);
	    }

        /// <summary>
        /// The runtime calls this constructor when it wraps the Java-side application object.
        /// </summary>
        public PelsaroApplication (IntPtr ptr, global::Android.Runtime.JniHandleOwnership handle) : base (ptr, handle)
        {
        }

		/// <summary>
		/// Runs on the timer's thread-pool thread. While tracking runs, GPS drops to the background
		/// rate instead of stopping; otherwise GPS is paused. If no GPS service was registered,
		/// nothing happens.
		/// </summary>
		protected void OnBecameBackground()
        {
			global::Android.Util.Log.Debug("Fluid", "Application going into background");

			var gpsService = ServiceRegistry.RequestService<IGpsPositionService>();
			var trackingManager = ServiceRegistry.RequestService<IGpsTrackingManager>();

			if (gpsService != null)
			{
				if (trackingManager != null && trackingManager.IsRunning)
				{
					gpsService.RequestUpdatesAtBackgroundRate();
				}
				else
				{
					gpsService.Pause();
				}
			}
		}

		/// <summary>
		/// Mirrors OnBecameBackground: a running tracker gets the foreground rate back, otherwise
		/// GPS resumes.
		/// </summary>
		protected void OnBecameForeground()
		{
			global::Android.Util.Log.Debug("Fluid", "Application has come into foreground");
			var gpsService = ServiceRegistry.RequestService<IGpsPositionService>();
			var trackingManager = ServiceRegistry.RequestService<IGpsTrackingManager>();

			if (gpsService != null)
			{
				if (trackingManager != null && trackingManager.IsRunning)
				{
					gpsService.RequestUpdatesAtForgroundRate();
				}
				else
				{
					gpsService.Resume();
				}
			}
		}

		/// <summary>
		/// Order matters here: the culture is fixed first, StorageProvider and AppCenter come next,
		/// and the other services follow. Each RegisterService call binds one interface to the
		/// instance created here.
		/// </summary>
		public override void OnCreate()
		{
			var ci = Thread.CurrentThread.CurrentCulture;
			// Only a culture whose calendar is not Gregorian is replaced; others are left as they
			// are.
			if (!(ci.Calendar is GregorianCalendar))
			{
				// This forces the Gregorian Calendar which was being overwritten in Android 10 + in several locales, including EN_AU. 
				//https://bugzilla.xamarin.com/show_bug.cgi?id=48756
				var gregorian = new CultureInfo(ci.Name);
				// The invariant DateTimeFormatInfo uses the Gregorian calendar, and its invariant
				// date patterns replace the locale's own.
				gregorian.DateTimeFormat = DateTimeFormatInfo.InvariantInfo;
				// Setting the default as well means threads created later get the Gregorian
				// culture, not just the current thread.
				CultureInfo.DefaultThreadCurrentCulture = gregorian;
				Thread.CurrentThread.CurrentCulture = gregorian;
			}

			if (Locale.Default.ToString() == "no-match")
			{
				// Forcing creation of ThaiBuddhist Calendar here because the
				// default calendar is not created properly without this
				var thaicalendar = new System.Globalization.ThaiBuddhistCalendar();
			}
			// Registered first so that later providers can find storage in the registry.
			base.OnCreate();
            ServiceRegistry.RegisterService<IStorageProvider>(new StorageProvider());
			Microsoft.AppCenter.Crashes.Crashes.SendingErrorReport += CrashesOnSendingErrorReport;
			Microsoft.AppCenter.Crashes.Crashes.GetErrorAttachments = AppCenterHelper.GetErrorAttachments;
			Microsoft.AppCenter.AppCenter.Start(MicrosoftAppCenter.ApiKey,
				   typeof(Microsoft.AppCenter.Analytics.Analytics), typeof(Microsoft.AppCenter.Crashes.Crashes));
			// Captured here so the static GetApplicationName can read the label without an
			// instance.
			_applicationContext = ApplicationContext;
			RegisterActivityLifecycleCallbacks(this);
			var deviceInfoService = new Smartphone.App.Android.Business.Providers.DeviceInfoService(this.ContentResolver);
			var isAndroidWithGoogleServices = AndroidHelper.SupportsGooglePlayServices();
			var locationManager = GetSystemService(LocationService) as LocationManager;
			// Without a LocationManager no IGpsTrackingManager is registered; the background and
			// foreground handlers tolerate that null.
			if (locationManager != null)
			{
				// Both branches register the same tracking manager; only devices with Google Play
				// Services also get a mapping provider and the support flag on the device info
				// service.
				if (isAndroidWithGoogleServices)
				{
					ServiceRegistry.RegisterService<IGpsTrackingManager>(new EventDrivenGpsTrackingManager());
					ServiceRegistry.RegisterService<IMappingProvider>(new MappingProvider());
					deviceInfoService.IsGooglePlaySupported = true;
				}
				else
				{
					ServiceRegistry.RegisterService<IGpsTrackingManager>(new EventDrivenGpsTrackingManager());
				}
			}
			ServiceRegistry.RegisterService<IGpsInitialiser>(new GpsInitialiser());
			ServiceRegistry.RegisterService<ICoPilotProvider>(new Smartphone.App.Android.Business.Providers.CoPilot.CoPilotProvider());
			ServiceRegistry.RegisterService<IKeychainProvider>(new AndroidKeychainProvider());
			ServiceRegistry.RegisterService<ICalendarProvider>(new AndroidCalendarProvider());
			ServiceRegistry.RegisterService<IAuthProvider>(new AndroidAuthProvider());
			ServiceRegistry.RegisterService<IReverseGeocodeService>(new ReverseGeocoder());
			ServiceRegistry.RegisterService<IEmailProvider>(new EmailProvider());
			ServiceRegistry.RegisterService<IPrintProvider>(new PrintProvider());
			ServiceRegistry.RegisterService<IPdfProvider>(new GeotabGraphPdfProvider());
			ServiceRegistry.RegisterService<IGenericPdfProvider>(new GenericPdfProvider());
			ServiceRegistry.RegisterService<IDeviceManagement>(new DeviceManagementService());
			ServiceRegistry.RegisterService<IBundleProcessProvider>(new AndroidBundleProcessProvider());
			ServiceRegistry.RegisterService<INotificationService>(new NotificationService());
			ServiceRegistry.RegisterService<IPublicStorageProvider>(new PublicStorageProvider(this));
			ServiceRegistry.RegisterService<IDatabaseCreator>(new DatabaseCreator());
			ServiceRegistry.RegisterService<IClientProvider>(new ClientProvider());
			ServiceRegistry.RegisterService<IPaymentProvider>(new StripeCardPaymentProvider());
			ServiceRegistry.RegisterService<IPermissionProvider>(new PermissionProvider());
			ServiceRegistry.RegisterService<IAlarmManagerProvider>(new AndroidAlarmManagerProvider());
			ServiceRegistry.RegisterService<IHapticProvider>(new AndroidHapticProvider());
			ServiceRegistry.RegisterService<ISmsProvider>(new AndroidSmsProvider());
			ServiceRegistry.RegisterService<ILocalLogger>(new LocalLogger());
			// The database gets a factory that builds the SQLite implementation on the file
			// config.db3 in the app's personal folder.
			ServiceRegistry.RegisterService<IConfigurationDatabase>(new ConfigurationDatabase(new Database(() => new SQLiteDatabaseImplementation(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "config.db3")))));
			ServiceRegistry.RegisterService<IDeviceInfoService>(deviceInfoService);
			ServiceRegistry.RegisterService<IBackgroundService>(new BackgroundSyncService());
			ServiceRegistry.RegisterService<IMessegeSender>(new MessageSender());
			// Shares the same deviceInfoService instance that is registered above, so the Google
			// Play flag set earlier is visible to it.
			ServiceRegistry.RegisterService<IServerApi>(new ServerApi(deviceInfoService, new NetworkInformation(BaseContext)));
			ServiceRegistry.RegisterService<IBluetoothProvider>(new AndroidBluetoothProvider());
			ServiceRegistry.RegisterService<IMultipleScannerProvider>(new AndroidMultipleScannerProvider());
			ServiceRegistry.RegisterService<ISpeechProvider>(new AndroidSpeechProvider());
			ServiceRegistry.RegisterService<ICryptoProvider>(new CryptoProvider());
			ServiceRegistry.RegisterService<ISoundManager>(new SoundPlayer());
			ServiceRegistry.RegisterService<IAppProvisioningManager>(new AppProvisioningFluidAgentManager());
			ServiceRegistry.RegisterService<IServiceLocator>(new AndroidServiceLocator());
			ServiceRegistry.RegisterService<ILocaleRetriever>(new LocaleRetriever());
			ServiceRegistry.RegisterService<IThemeProvider>(new ThemeProvider());
			ServiceRegistry.RegisterService<IQRGenerator>(new ZXingQRGenerator());
			ServiceRegistry.RegisterService<IPlatformConfigurationProvider>(new ManagedConfigurationProvider(this));
			ServiceRegistry.RegisterService<IRestClientFactory>(new AndroidRestClientFactory());
			ServiceRegistry.RegisterService(new BarcodeScanManager());
			ServiceRegistry.RegisterService<IMotionService>(new AndroidMotionService());
			ServiceRegistry.RegisterService<INotificationTokenHost>(new PushNotificationService());
			// The aggregate passes each exception to both of the handlers it holds.
			ServiceRegistry.RegisterService<IExceptionHandler>(new AggregateExceptionHandler(new List<IExceptionHandler>{new SeqExceptionHandler(), new AppCenterExceptionHandler()}));
		}

		public override void OnTerminate()
		{
			base.OnTerminate();
			// Detaches the handler attached in OnCreate.
			Microsoft.AppCenter.Crashes.Crashes.SendingErrorReport -= CrashesOnSendingErrorReport;
		}

		/// <summary>
		/// Forwards each crash report AppCenter is about to send to the registered logging handler,
		/// if there is one.
		/// </summary>
		void CrashesOnSendingErrorReport(object sender, Microsoft.AppCenter.Crashes.SendingErrorReportEventArgs e)
		{
			if (e.Report != null)
			{
				var loggerHandler = ServiceRegistry.RequestService<ILoggingHandler>();
				loggerHandler?.LogException(e.Report.Exception);
			}
		}

		public override void OnTrimMemory(TrimMemory level)
		{
			base.OnTrimMemory(level);

			// Read without forcing a collection, so this is the size before the collection below.
			var managedSizeBeforeCollection = System.GC.GetTotalMemory(false);
			var sw = Stopwatch.StartNew();
			System.GC.Collect();

			// Passing true makes this call wait for collection to finish, so the figure reflects
			// what the collection above left.
			var managedSizeAfterCollection = System.GC.GetTotalMemory(true);

			sw.Stop();
			var loggerHandler = ServiceRegistry.RequestService<ILoggingHandler>();
			// The reported amount freed is before minus after; for example 50,000,000 before and
			// 30,000,000 after logs 20000000 bytes.
			loggerHandler?.LogMessage(LoggingLevel.Debug, $"OnTrimMemory called. forced full GC with level: {level}, took: {sw.ElapsedMilliseconds}Milliseconds, freed {managedSizeBeforeCollection - managedSizeAfterCollection}bytes");
		}

		public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
		{
		}

		public void OnActivityDestroyed(Activity activity)
		{
		}

		/// <summary>
		/// Every pause arms the timer. Moving from activity A to activity B pauses A and then
		/// resumes B, so B's resume cancels it.
		/// </summary>
		public void OnActivityPaused(Activity activity)
		{
			StartActivityTransitionTimer();
		}

		/// <summary>
		/// Returning after the timer has fired raises the foreground handling before the flag is
		/// cleared.
		/// </summary>
		public void OnActivityResumed(Activity activity)
		{
			if (IsInBackground)
			{
				OnBecameForeground();
			}

			StopActivityTransitionTimer();
		}

		public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
		{
		}

		/// <summary>
		/// Started is handled the same as resumed, so whichever of the two comes first cancels the
		/// pending timer.
		/// </summary>
		public void OnActivityStarted(Activity activity)
		{
			if (IsInBackground)
			{
				OnBecameForeground();
			}

			StopActivityTransitionTimer();
		}

		public void OnActivityStopped(Activity activity)
		{
		}

		private void StartActivityTransitionTimer()
		{
			// The timer fires first after 2000 ms, with the same period, but the callback disposes
			// it on that first run.
			this._threadTimer = new System.Threading.Timer(this.OnBecomeBackgroundNotification, null, MaxActivityTransitionTime, MaxActivityTransitionTime);
			this._stopwatch = Stopwatch.StartNew();
		}

		/// <summary>
		/// Callback for the transition timer. If 2000 ms pass with no resume or start, it stops and
		/// disposes the timer under the lock, then marks the app backgrounded.
		/// </summary>
		private void OnBecomeBackgroundNotification(object obj)
		{
			lock (_threadTimerLock)
			{
				if (_threadTimer != null)
				{
					// Passing -1 (infinite) for both times stops any further callbacks before
					// disposal.
					_threadTimer.Change(-1, -1);
					_threadTimer.Dispose();
					_threadTimer = null;
				}

				_stopwatch.Stop();
			}

			IsInBackground = true;
			OnBecameBackground();
		}

		/// <summary>
		/// For example, if activity B resumes 300 ms after activity A paused, the timer is
		/// disposed, 300 ms is logged as the transition time, and the app stays in the foreground.
		/// </summary>
		private void StopActivityTransitionTimer()
		{

			lock (_threadTimerLock)
			{
				if (this._threadTimer != null)
				{
					this._threadTimer.Change(-1, -1);
					this._threadTimer.Dispose();
					this._threadTimer = null;
					_stopwatch.Stop();
					global::Android.Util.Log.Debug("Fluid", "Transition time {0} ms", _stopwatch.ElapsedMilliseconds);
				}
			}

			// Cleared even when no timer was pending.
			IsInBackground = false;
		}


		/// <summary>
		/// Exported to Java under this name. The argument is ignored; every CommsMessage row is
		/// deleted and an empty string is returned.
		/// </summary>
		[Java.Interop.Export("ClearCommsQueue")]
		public string ClearCommsQueue(string value)
		{
			Repository.DeleteAll<CommsMessage>();
			return string.Empty;
		}

		/// <summary>
		/// Returns the JSON body of the first stored message whose Uri contains value. If no
		/// message matches, the fixed text "Test" is returned.
		/// </summary>
		[Java.Interop.Export("GetCommsMessage")]
		public string GetCommsMessage(string value)
		{
			try
			{
				// Messages with a null or empty Uri are skipped. A null value makes Contains
				// throw, which the catch below turns into the returned message.
				var comms = Repository.GetAll<CommsMessage>().Where(c => !string.IsNullOrEmpty(c.Uri) && c.Uri.Contains(value));
				if (comms.Any())
				{
					var comm = comms.FirstOrDefault();
					if (comm != null)
					{
						return comm.JsonBody;

					}

				}
			}
			catch (Exception e)
			{

				// Any failure is returned to the Java caller as the exception's message instead of
				// being thrown.
				return e.Message;
			}

			return "Test";
		}
	}
}
