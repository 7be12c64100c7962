using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Speech;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Card.IO;
using Java.Util;
using Newtonsoft.Json.Linq;
using OpenId.AppAuth;
using Smartphone.App.Android.Business;
using Smartphone.App.Android.Business.Android.BroadcastReceivers;
using Smartphone.App.Android.Business.Android.Services;
using Smartphone.App.Android.Business.Controls;
using Smartphone.App.Android.Business.Controls.PelsaroControls;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Business.Controls.LayoutControls;
using Smartphone.App.Android.Business.Providers;
using Smartphone.App.Android.Business.Tasks;
using Smartphone.App.Android.Business.Tasks.Scanning;
using Smartphone.App.Android.Business.Util;
using Smartphone.App.Android.Framework;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.UI.Adapters;
using Smartphone.App.Android.UI.Ar;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.Configuration.Validators;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Device.Motion;
using Smartphone.Core.Device.Sound;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using AlertDialog = Android.App.AlertDialog;
using Color = Android.Graphics.Color;
using ContentValues = Android.Content.ContentValues;
using ContextExtensions = Smartphone.App.Android.Framework.Util.ContextExtensions;
using File = System.IO.File;
using Path = System.IO.Path;
using Type = System.Type;

namespace Smartphone.App.Android.UI.Activities
{
    /// <summary>
    /// SingleTop launch mode delivers a new intent for a running instance to OnNewIntent instead of
    /// creating another activity. Listing screen size, UI mode and orientation under
    /// ConfigurationChanges keeps the instance alive across rotation, so OnConfigurationChanged
    /// runs instead of a recreate. The ActionView filter with a browsable custom scheme lets links
    /// start the activity; the launch intent is kept in _launchIntent and routed after the first
    /// form load.
    /// </summary>
    [Activity(Theme = "@style/Pelsaro.Light", LaunchMode = LaunchMode.SingleTop, AlwaysRetainTaskState = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.UiMode | ConfigChanges.Orientation)]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "mobilestar")]
    public class MainActivity : ScanActivity.ScanActivity, IFormNavigator, ViewTreeObserver.IOnGlobalLayoutListener, IViewCache
    {
        // Holds the per-activity state that must be reached through _instanceId: the linked view
        // model, the view cache, and one handler per view-model event, each of which only forwards
        // to the matching activity method. The handlers are instance methods of this object, so
        // detaching them needs this same instance, which the static Instances map supplies.
        private class PrivateData
        {
            private readonly MainActivity _activity;
            /// <summary>
            /// Set only while linked. Null means no subscriptions are held, and UnlinkFormViewModel
            /// then returns at once.
            /// </summary>
            private DynamicFormViewModelShared _viewModel;

            public PrivateData(MainActivity activity)
            {
                _activity = activity;
            }

            /// <summary>
            /// Replaced on every ConfigurationChanged call. It is null when control caching is
            /// disabled, and the IViewCache members then return null or do nothing.
            /// </summary>
            public ViewCache ViewCache { get; set; }

            /// <summary>
            /// Subscribes every forwarding handler to the view model and to its ValueManager, then
            /// links the auth handlers and replays the handlers for the initial configuration. A
            /// second call without UnlinkFormViewModel in between would attach each handler twice,
            /// so LoadFormList unlinks first. A null view model is ignored and leaves any earlier
            /// link in place.
            /// </summary>
            public void LinkFormViewModel(DynamicFormViewModelShared vm)
            {
                if (vm == null) return;

                // Stored before the subscriptions so ManagedFormChanged can pass this model on,
                // and UnlinkFormViewModel can later detach from the same object.
                _viewModel = vm;
                vm.OnFormChange += ManagedFormChanged;
                vm.OnConfigurationChange += ManagedConfigurationChanged;
                vm.OnPropertyChange += ManagedPropertyBagValueUpdated;
                vm.ValueManager.VisibilityStateChanged += ManagedValueManagerVisibilityChanged;
                vm.ValueManager.ValidityChanged += ManagedValueManagerValidityChanged;
                vm.ValueManager.EnabledChanged += ManagedValueManagerEnabledChanged;
                vm.ValueManager.RefreshRequired += ManagedValueManagerRefreshRequired;
                vm.OnFormUpdate += ManagedFormUpdated;
                vm.OnFocusChange += ManagedFocusChanged;
                vm.OnListEditStateChange += ManagedListEditStateChange;
                vm.OnLoading += ManagedLoadingApplication;
                vm.OnRequestDataUpdate += ManagedRequestDataUpdate;
                vm.OnListRowChange += ManagedOnListRowChanged;
                vm.OnPageDestroyed += ManagedOnPageDestroyed;
                vm.OnPickerContentChange += ManagedOnPickerContentChanged;
                vm.OnLocaleChange += ManagedOnLocaleChanged;
                vm.OnThemeChange += ManagedOnThemeChange;
                vm.OnScanViewStateChange += ManagedOnScanViewStateChanged;

                // Runs after all subscriptions, so any events that
                // RunEventHandlersForInitialConfig raises already reach the activity.
                vm.LinkAuthHandlers();
                vm.RunEventHandlersForInitialConfig();
            }

            void ManagedOnThemeChange(object sender, System.EventArgs e)
            {
                _activity.OnThemeChanged();
            }

            private void ManagedOnLocaleChanged(object sender, System.EventArgs e)
            {
                _activity.OnLocaleChanged();
            }

            private void ManagedOnPickerContentChanged(object sender, PickerContentChangeEventArgs e)
            {
                _activity.OnPickerContentChanged(e);
            }

            void ManagedOnScanViewStateChanged(object sender, ScanViewStateEventArgs e)
            {
                _activity.OnScanViewStateChanged(e);
            }

            private void ManagedOnPageDestroyed(object sender, System.EventArgs e)
            {
                _activity.OnPageDestroyed();
            }

            private void ManagedOnListRowChanged(object sender, PropertyRowChangedEventArgs e)
            {
                _activity.OnListRowChanged(e);
            }

            private void ManagedRequestDataUpdate(object sender, RequestDataUpdateEventArgs e)
            {
                _activity.RequestDataUpdate(e);
            }

            private void ManagedLoadingApplication(object sender, LoadingEventArgs e)
            {
                // Passes the sender through to match LoadingApplication's event-handler signature.
                // LoadFormList also calls that method directly, with the activity as the sender.
                _activity.LoadingApplication(sender, e);
            }

            private void ManagedListEditStateChange(object sender, ListEditStateChangeEventArgs e)
            {
                _activity.ListEditStateChange(e);
            }

            private void ManagedFocusChanged(object sender, FocusEventArgs e)
            {
                _activity.FocusChanged(e);
            }

            private void ManagedFormUpdated(object sender, FormUpdateEventArgs e)
            {
                _activity.FormUpdated(e);
            }

            private void ManagedValueManagerRefreshRequired(object sender, ControlRefreshEventArgs e)
            {
                _activity.ValueManagerRefreshRequired(e);
            }

            private void ManagedValueManagerEnabledChanged(object sender, ControlEnabledEventArgs e)
            {
                _activity.ValueManagerEnabledChanged(e);
            }

            private void ManagedValueManagerValidityChanged(object sender, ControlValidityEventArgs e)
            {
                _activity.ValueManagerValidityChanged(e);
            }

            private void ManagedValueManagerVisibilityChanged(object sender, System.EventArgs e)
            {
                _activity.ValueManagerVisibilityChanged();
            }

            private void ManagedPropertyBagValueUpdated(object sender, PropertyBagChangedEventArgs e)
            {
                _activity.PropertyBagValueUpdated(e);
            }

            private void ManagedConfigurationChanged(object sender, System.EventArgs e)
            {
                _activity.ConfigurationChanged();
            }

            /// <summary>
            /// Passes the stored view model rather than the sender, so FormChanged always acts on
            /// the model this object linked.
            /// </summary>
            private void ManagedFormChanged(object sender, System.EventArgs e)
            {
                _activity.FormChanged(_viewModel);
            }

            /// <summary>
            /// Reverses LinkFormViewModel: each handler added there is removed here, and the auth
            /// handlers are unlinked. _viewModel is cleared before detaching, so a repeated or
            /// nested call returns at the guard.
            /// </summary>
            public void UnlinkFormViewModel()
            {
                if (_viewModel == null) return;

                var vm = _viewModel;
                _viewModel = null;

                vm.OnFormChange -= ManagedFormChanged;
                vm.OnConfigurationChange -= ManagedConfigurationChanged;
                vm.OnPropertyChange -= ManagedPropertyBagValueUpdated;
                vm.ValueManager.VisibilityStateChanged -= ManagedValueManagerVisibilityChanged;
                vm.ValueManager.ValidityChanged -= ManagedValueManagerValidityChanged;
                vm.ValueManager.EnabledChanged -= ManagedValueManagerEnabledChanged;
                vm.ValueManager.RefreshRequired -= ManagedValueManagerRefreshRequired;
                vm.OnFormUpdate -= ManagedFormUpdated;
                vm.OnFocusChange -= ManagedFocusChanged;
                vm.OnListEditStateChange -= ManagedListEditStateChange;
                vm.OnLoading -= ManagedLoadingApplication;
                vm.OnRequestDataUpdate -= ManagedRequestDataUpdate;
                vm.OnListRowChange -= ManagedOnListRowChanged;
                vm.OnPageDestroyed -= ManagedOnPageDestroyed;
                vm.OnPickerContentChange -= ManagedOnPickerContentChanged;
                vm.OnLocaleChange -= ManagedOnLocaleChanged;
                vm.OnThemeChange -= ManagedOnThemeChange;
                vm.OnScanViewStateChange -= ManagedOnScanViewStateChanged;
                vm.UnlinkAuthHandlers();
            }

            /// <summary>
            /// Static map from each activity's instance id to its PrivateData. Every read and write
            /// takes a lock on the dictionary, so calls from different threads do not interleave.
            /// The only removal is Set with null, which OnDestroy calls.
            /// </summary>
            private static readonly Dictionary<Guid, PrivateData> Instances = new Dictionary<Guid, PrivateData>();

            /// <summary>
            /// Returns null for an unknown id, for example after OnDestroy removed the entry. This
            /// is why callers use ?. on the result.
            /// </summary>
            public static PrivateData Get(Guid id)
            {
                lock (Instances)
                {
                    PrivateData result;
                    Instances.TryGetValue(id, out result);
                    return result;
                }
            }

            /// <summary>
            /// A null instance removes the id's entry; any other value adds it or replaces the
            /// existing one.
            /// </summary>
            public static void Set(Guid id, PrivateData instance)
            {
                lock (Instances)
                {
                    if (instance == null)
                    {
                        Instances.Remove(id);
                    }
                    else
                    {
                        Instances[id] = instance;
                    }
                }
            }
        }

        /// <summary>
        /// Request codes of the activities started for a result
        /// </summary>
        public enum IntentRequestType
        {
            /// <summary>
            /// Each member's integer value is the request code passed to StartActivityForResult and
            /// compared in OnActivityResult, so reordering members changes the codes. Unknown is 0,
            /// the same code OpenSettings uses for the system settings screen, so that result
            /// matches no branch and goes to OnActivityResultEvent.
            /// </summary>
            Unknown,
            PhotoCapture,
            Voice,
            Nfc,
            Ar,
            Auth,
            AuthEnd,
            CardScan,
            DocumentScan,
            PhotoGallery
        }

        /// <summary>
        /// Permission request codes
        /// </summary>
        public enum PermissionRequestCode
        {
            Phone,
            Storage,
            Camera,
            Location
        }

        #region Private Variables

        // Key into PrivateData.Instances. A new Guid per activity object keeps two instances from
        // sharing subscriptions or a cache.
        private readonly Guid _instanceId = Guid.NewGuid();
        // Wrappers for every control on the current page, added by the row build in LoadForm and
        // by CreateLayout for stacked layouts. Handlers search this list by name, property
        // dependency or type. It is cleaned and cleared at each page load and in OnPageDestroyed.
        private readonly List<IWrapper> _controls = new List<IWrapper>();
        // One entry per stack container built by GetLinearlayout. The last entry supplies the
        // spacing for the next child laid out, and every entry re-checks its visibility condition
        // when the value manager reports a visibility change. Only OnPageDestroyed empties it.
        private readonly List<ContainerInfo> _containers = new List<ContainerInfo>();

        // Drawer toggle that owns the menu, the title and the drawer arrow. It is created in
        // OnCreate, and members that use it without ?. assume OnCreate got that far.
        private DynamicActionBarDrawerToggle _toggle;
        // Pending child-activity results, one per kind. Starting another capture of the same kind
        // replaces the pending object, and OnActivityResult completes whichever object is current.
        private PhotoIntentTask _currentPhotoIntent;
        // Shared by SelectPhoto and GetDocumentPhoto. Both the gallery and the document-scan
        // results complete this object.
        private DocumentPhotoIntentTask _documentPhotoIntent;
        private ArIntentTask _currentAr;
        private CardScanTask _currentCardScan;

        // Owns the panel layouts that pages are drawn into, plus focus and sip handling. Created
        // in OnCreate.
        private PanelManager _panelManager;
        // Routes incoming intents, including the saved launch intent, to its registered tasks. It
        // is enabled in OnResume and cancelled in OnPause and OnPageDestroyed.
        private ForegroundDispatchProvider _foregroundDispatchProvider;
        private NetworkConnectionChangedHandler _networkStateChangeReceiver;

        // Raised from OnActivityResult for request codes that no built-in branch returns from, so
        // other components can receive their own results.
        public EventHandler<ActivityResultEventArgs> OnActivityResultEvent;

        // Null until the view model first reports a list edit state. Once set, LoadForm reapplies
        // it to the lists of every new page.
        private bool? _listEditingEnabled;
        // Set when OnCreate defers LoadFormList for a storage permission request. The permission
        // callback then loads the form list once and clears the flag.
        private bool _permissionNotGranted;
        // Last sip visibility seen by OnGlobalLayout, so actions and re-layout happen only on a
        // change.
        private bool _isSipVisible;
        // Blocks overlapping back navigations while a vm.MoveBack call is still running.
        private bool _movingBack;
        // True from OnPageDestroyed until LoadForm has built the next page. While it is set, most
        // view-model handlers drop their updates, because _controls is being torn down or rebuilt.
        private bool _isNewPageLoading;
        // Mirrors whether a ViewCache exists, so IViewCache.Enabled can answer without going
        // through PrivateData.
        private bool _isViewCacheEnabled;

        // Created by ScanBarcode and completed by LaunchSingleScan. The batch scan uses the list
        // source on the next line in the same way.
        private TaskCompletionSource<string> _barcodeTaskSource;
        private TaskCompletionSource<List<string>> _barcodeListTaskSource;
        // Records which child screen was opened, so OnResume can raise the matching return action.
        // It is reset to NoAction once handled.
        private OtherScreenType _screenType;

        // Static, so the stored form view model and the checks for rooted devices, services and
        // warnings are shared by all activity instances.
        private static readonly ActivityState _currentState = new ActivityState();

        // Static, so there is at most one loading dialog across instances. Null means no dialog is
        // shown.
        private static ThemedDialogBuilder.ProgressDialogBuilder _loadingDialog;
        // Periodic CPU and memory logging task. Each configuration change cancels it and may
        // replace it.
        private Timer _timer;
        // Launch intent held until the first LoadFormList has built a view model. It is then
        // routed once and cleared.
        private Intent _launchIntent;
        private ResourceShim _resourceShim;

        // Gravity and distribution of the stack container most recently built by GetLinearlayout.
        // CreateLayout reads them for the controls that follow, so the results depend on
        // containers being built depth-first.
        private GravityFlags _parentGravity;
        private bool _equalDistribution;
        // Spacer view with weight 1 and the tag dummyView. CreateLayout adds a new one to a parent
        // layout before a centre-aligned control when the parent has no spacer yet.
        private View _dummyView;

        #endregion

        // Registers this instance's PrivateData before any lifecycle callback runs, so
        // GetPrivateData finds it until OnDestroy removes it. The constructor also registers the
        // activity as the form navigator service.
        public MainActivity()
        {
            var d = new PrivateData(this);
            PrivateData.Set(_instanceId, d);
            ServiceRegistry.RegisterService<IFormNavigator>(this);
        }

        #region Properties

        // Creates the ResourceShim around the base resources on first access and returns that same
        // object on every later call.
        public override global::Android.Content.Res.Resources Resources => _resourceShim ?? (_resourceShim = new ResourceShim(base.Resources));

        public OtherScreenType ScreenType
        {
            get => _screenType;
            set => _screenType = value;
        }

        private PrivateData GetPrivateData()
        {
            return PrivateData.Get(_instanceId);
        }

        public bool DisplayHintText { get; private set; }

        public bool SuppressAutoComplete { get; private set; }

        // Looked up on every access, so it follows whichever view model is registered at that
        // moment. It can be null, and most callers check for that.
        public DynamicFormViewModelShared ViewModel => ServiceRegistry.RequestService<IDynamicFormViewModelShared>() as DynamicFormViewModelShared;

        // Set by OnConfigurationChanged and cleared by LoadForm.
        public bool JustRotated { get; set; }

        private IConfigurationManager ConfigurationManager => ServiceRegistry.RequestService<IConfigurationManager>();

        #endregion

        #region Overrides

        /// <summary>
        /// Process preformed scan or nfc intents which launch an activity
        /// </summary>
        /// <param name="intent"></param>
        protected override void OnNewIntent(Intent intent)
        {
            // Hands the intent to the dispatch provider and then disposes the managed wrapper.
            // Route must therefore finish with the intent before it returns.
            _foregroundDispatchProvider?.Route(intent);
            intent?.Dispose();
        }

        /// <summary>
        /// Callback for requesting permissions
        /// </summary>
        /// <param name="requestCode"></param>
        /// <param name="permissions"></param>
        /// <param name="grantResults"></param>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // For each result, a granted permission is reported to the provider. A denied
            // permission that the provider does not handle shows an alert, and pressing OK closes
            // the activity.
            var permissionProvider = ServiceRegistry.RequestService<IPermissionProvider>();
            // An empty grantResults array, as delivered for a cancelled request, skips the
            // per-permission handling but still reaches the deferred form load below.
            if (permissionProvider != null && grantResults.Length > 0)
            {
                for (var i = 0; i < grantResults.Length; i++)
                {
                    if (grantResults[i] == Permission.Granted)
                    {
                        permissionProvider.RequestPermissionsGranted(permissions[i]);
                        continue;
                    }

                    if (permissionProvider.RequestPermissionsDenied(permissions[i]))
                    {
                        continue;
                    }

                    // The message is chosen from the whole permissions array, not from the current
                    // entry: storage first, then fine location, otherwise camera. Example: a
                    // request for storage and camera in which only camera is denied shows the
                    // storage message.
                    var message = permissions.Contains(global::Android.Manifest.Permission.WriteExternalStorage)
                        ? DynamicControlHelpers.CurrentLabel(AppMessages.InsufficientPermissionMessage)
                        : permissions.Contains(global::Android.Manifest.Permission.AccessFineLocation)
                            ? DynamicControlHelpers.CurrentLabel(AppMessages.InsufficientPermissionLocationMessage)
                            : DynamicControlHelpers.CurrentLabel(AppMessages.InsufficientPermissionCameraMessage);

                    new ThemedDialogBuilder(this)
                        .Alert(DynamicControlHelpers.CurrentLabel(AppMessages.InsufficientPermissionTitle), message)
                        .SetPositiveButton(DynamicControlHelpers.CurrentLabel(SystemMessages.OKLabel))
                        .Display(() => RunOnUiThread(() =>
                        {
                            // API 21 and later call FinishAndRemoveTask, which also removes the
                            // task from recents. Earlier versions only finish the activity.
                            if ((int)Build.VERSION.SdkInt >= 21)
                            {
                                FinishAndRemoveTask();
                            }
                            else
                            {
                                Finish();
                            }
                        }));
                }
            }

            // Runs only when OnCreate deferred the form load, whatever the grant outcome. The flag
            // is cleared, so a later permission result does not load again.
            switch (_permissionNotGranted)
            {
                case true:
                    LoadFormList();
                    _permissionNotGranted = false;
                    break;
            }

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The drawer toggle gets the first chance to handle the selection. Only items it does
            // not consume reach the base class.
            if (_toggle.OnOptionsItemSelected(item))
            {
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Clears focus of any controls in the Fluid UI
        /// </summary>
        public void ClearFocusOnControls()
        {
            _panelManager.ClearFocus();
        }

        /// <summary>
        /// Called when the global layout changes
        /// </summary>
        public void OnGlobalLayout()
        {
            // Compares the root view height with the content frame height. A difference above 200
            // density-independent pixels counts as the soft keyboard being open. Example: at
            // density 2.0, a 600 px difference exceeds 400 and sets IsSipVisible to true.
            using (var contentView = FindViewById(Resource.Id.content_frame))
            {
                if (contentView != null)
                {
                    var heightDiff = contentView.RootView.Height - contentView.Height;
                    ApplicationState.Instance.IsSipVisible = heightDiff > 200 * Resources.DisplayMetrics.Density;

                    // Only a change of visibility raises SipShow or SipHide and re-lays out the
                    // button strips, so repeated layout passes with the same keyboard state do
                    // nothing more.
                    if (ApplicationState.Instance.IsSipVisible != _isSipVisible)
                    {
                        _isSipVisible = ApplicationState.Instance.IsSipVisible;

                        ViewModel?.ProcessEvent(_isSipVisible
                                ? new DynamicFormAction(ActionType.SipShow)
                                : new DynamicFormAction(ActionType.SipHide));

                        // This is to force the button strips to regenerate it's child controls and set
                        // the size based on context to ensure that whether the sip is visible or not,
                        // the buttons will always fit on one line
                        foreach (var control in _controls.OfType<PelsaroButtonStrip>())
                        {
                            control.ButtonStripView.RequestLayout();
                        }

                        // This is to force any button strips on nested stack panels in stack panels to regenerate it's child controls and set
                        // the size based on context to ensure that whether the sip is visible or not,
                        // the buttons will always fit on one line
                        foreach (var stackPanel in _controls.OfType<PelsaroStackpanel>())
                        {
                            if (stackPanel.Controls != null)
                            {
                                foreach (var childControl in stackPanel.Controls)
                                {
                                    var buttonStrip = childControl.Value as PelsaroButtonStrip;
                                    buttonStrip?.ButtonStripView.RequestLayout();
                                }
                            }
                        }

                        // Image buttons that define a shrink font size are resized for the new
                        // keyboard state; the others are left alone.
                        foreach (var control in _controls.OfType<LayoutImageButton>())
                        {
                            if (control.ShrinkFontSize != null)
                            {
                                control.Resize(_isSipVisible);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region On Destroy

        /// <summary>
        /// Called when activity is created.  Load up the form list.
        /// </summary>
        /// <param name="savedInstanceState"></param>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Exit this activity rather than start if root
            if (_currentState.ShowDeviceIsRootedMessage(this))
            {
                // Returning here skips all later setup, so fields such as _toggle and
                // _panelManager stay null for this instance.
                return;
            }

            // Initialise the Barcode Library
            ZXing.Mobile.MobileBarcodeScanner.Initialize(Application);

            // Initialise the Font Provider
            FontProvider.Initialize(Assets);

            // Reset the theme
            ConfigurationManager.SetBrireRoTheme();

            // Set the current activitiy as the application instance for future use
            ApplicationState.Instance.CurrentActivity = this;

            // Set the location manager system service, within the application state
            ApplicationState.Instance.LocationManager = GetSystemService(LocationService) as LocationManager;

            // The content view is set before PanelManager and the drawer toggle are created from
            // this activity.
            SetContentView(Resource.Layout.MainActivity);

            Window.SetBackgroundDrawable(new ColorDrawable(ThemeProvider.Background));

            _panelManager = new PanelManager(this);

            // The toggle gets the localised options label and calls MenuItemClick when a drawer
            // menu option is chosen.
            _toggle = new DynamicActionBarDrawerToggle(
                this,
                DynamicControlHelpers.CurrentLabel(SystemMessages.OptionsLabel),
                MenuItemClick
            );

            // Set all icons in the drawer to this color
            _toggle.DrawerArrowDrawable.Color = new Color(243, 247, 249, 255);

            // Register the Scanner Logic Provider for the entire application
            ServiceRegistry.RegisterService<IScannerLogic>(new AndroidScannerLogic(this));

            // Delegated to the shared ActivityState, which receives this activity as context.
            _currentState.TryStartFcmServices(this);

            // Hide the icon beside the menu icon that links back to MS parent app
            SupportActionBar.SetDisplayShowHomeEnabled(false);

            // Initialise the Permission Provider
            ServiceRegistry.RequestService<IPermissionProvider>()?.Initialise();

            // Check for write external storage permission
            if (AndroidX.Core.Content.ContextCompat.CheckSelfPermission(this, global::Android.Manifest.Permission.WriteExternalStorage) != Permission.Granted)
            {
                // Request storage permissions and defer loading of form list
                ServiceRegistry.RequestService<IPermissionProvider>().AssertPermission(PermissionCode.Storage, true);
                // Form loading waits for the permission result. OnRequestPermissionsResult calls
                // LoadFormList when this flag is set.
                _permissionNotGranted = true;
            }
            else
            {
                // Load the list of forms now
                LoadFormList();
            }

            // Set the proxy server using new Proxy Object
            ProxyChangedReceiver.SetDefaultProxy();

            // The receiver is only created here. It is registered in OnResume and unregistered in
            // OnPause, so it listens only while the activity is in the foreground.
            _networkStateChangeReceiver = new NetworkConnectionChangedHandler();
            _foregroundDispatchProvider = new ForegroundDispatchProvider(this);
            _foregroundDispatchProvider.RegisterTask(new LaunchAppFromUrlTask());
            // The dispatch provider is registered as a service only after its launch task is
            // added, so the first intent routed through it can already be handled by that task.
            ServiceRegistry.RegisterService(_foregroundDispatchProvider);
            ServiceRegistry.RegisterService<INfcProvider>(new AndroidNfcProvider(this));

            using (var contentView = FindViewById(Resource.Id.content_frame))
            {
                // Registers this activity for global layout callbacks on the content frame. Those
                // callbacks drive sip detection in OnGlobalLayout. The using block disposes only
                // the managed wrapper and leaves the listener in place.
                contentView.ViewTreeObserver.AddOnGlobalLayoutListener(this);
            }

            // Saved so LoadFormList can route it once the first view model has been built.
            _launchIntent = Intent;

            // First spacer view. CreateLayout replaces the field with a new view each time it adds
            // a spacer.
            _dummyView = new View(this)
            {
                LayoutParameters = new LinearLayout.LayoutParams(0, 0, 1),
                Tag = "dummyView"
            };
        }

        protected override void OnStart()
        {
            // Set again on each start because OnStop clears it.
            ApplicationState.Instance.CurrentActivity = this;
            _currentState.ShowGooglePlayWarningIfRequired(this);
            base.OnStart();
        }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            // Syncs the drawer indicator once the activity's state has been restored.
            _toggle?.SyncState();
            base.OnPostCreate(savedInstanceState);
        }

        /// <summary>
        /// If launching a child activity, such as a photo picker, reload sounds
        /// with final callback
        /// </summary>
        protected override void OnResume()
        {
            // Sounds stay loaded across a camera scan, because OnPause also skips releasing them
            // when ScreenType is SingleScan.
            if (ScreenType != OtherScreenType.SingleScan)
            {
                // Load the sound file
                ServiceRegistry.RequestService<ISoundManager>()?.LoadSounds();
            }

            // Raises one return action for the screen that was opened, then resets the marker so a
            // later resume does not raise it again. SettingsReturn comes from OpenSettings and
            // CardScan from CaptureCardDetails.
            if (ScreenType != OtherScreenType.NoAction)
            {
                switch (ScreenType)
                {
                    case OtherScreenType.SingleScan:
                        ViewModel?.ProcessEvent(new DynamicFormAction(ActionType.ScanReturn));
                        break;

                    case OtherScreenType.NfcScan:
                        ViewModel?.ProcessEvent(new DynamicFormAction(ActionType.NfcReturn));
                        break;

                    case OtherScreenType.CardScan:
                        ViewModel?.ProcessEvent(new DynamicFormAction(ActionType.CardScanReturn));
                        break;

                    case OtherScreenType.SettingsReturn:
                        ViewModel?.ProcessEvent(new DynamicFormAction(ActionType.SettingsReturn));
                        break;
                }

                _screenType = OtherScreenType.NoAction;
            }

            // Dispatch, the network receiver and motion updates run only while the activity is
            // resumed. OnPause undoes each of them.
            _foregroundDispatchProvider?.EnableDispatchProvider();
            _networkStateChangeReceiver?.Register(this, new IntentFilter(ConnectivityManager.ConnectivityAction));
            ServiceRegistry.RequestService<IMotionService>()?.Resume();

            base.OnResume();
        }

        /// <summary>
        /// If going to a child activity, such as a photo picker, release all sounds
        /// with final callback
        /// </summary>
        protected override void OnPause()
        {
            // Failures while releasing resources are reported through the exception handler and do
            // not stop base.OnPause from running.
            try
            {
                if (ScreenType != OtherScreenType.SingleScan)
                {
                    ServiceRegistry.RequestService<ISoundManager>()?.ReleaseSounds();
                }

                _foregroundDispatchProvider?.Cancel(false);
                _networkStateChangeReceiver?.Unregister(this);
                ServiceRegistry.RequestService<IMotionService>()?.Pause();
            }
            catch (Exception ex)
            {
                ExceptionHandler.ProcessException(ex);
            }

            base.OnPause();
        }

        /// <summary>
        /// Sets current activity to null to remove memory leak.
        /// </summary>
        protected override void OnStop()
        {
            // Cleared so the application state does not hold a stopped activity. OnCreate and
            // OnStart set it again.
            ApplicationState.Instance.CurrentActivity = null;
            base.OnStop();
        }

        /// <summary>
        /// If destroy is due to a configuration change, the process will restart.  Otherwise
        /// this is a true exit, and all aspects of the application are destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            // Stop the location providers on destroy
            ServiceRegistry.RequestService<IGpsPositionService>()?.Stop();

            // If this is a true exit kill the server connection info
            ServiceRegistry.RequireService<Core.SAL.IServerApi>()?.ClearLogonDetails();

            // Clear the current application
            ConfigurationManager?.ClearCurrentApplication();

            // Unsubscribe the view model
            UnlinkFormViewModel();

            // Disable the device scanner if enabled
            ServiceRegistry.RequestService<IScannerLogic>()?.CurrentCameraScanner?.Uninitialize();

            // Clear the active scanner
            DynamicFormViewModelShared.ClearActiveScanner();
            // Removed last, after UnlinkFormViewModel has used it. Later GetPrivateData calls
            // return null, so the ?. callers do nothing.
            PrivateData.Set(_instanceId, null);

            base.OnDestroy();
        }

        /// <summary>
        /// This allows the basic hooking of orientation change, using the
        /// default library.
        /// </summary>
        /// <param name="newConfig">The new config.</param>
        public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
        {
            // The toggle adjusts to the new configuration, and JustRotated stays raised until the
            // next LoadForm clears it.
            _toggle?.OnConfigurationChanged(newConfig);
            JustRotated = true;

            base.OnConfigurationChanged(newConfig);
        }

        /// <summary>
        /// Handle back button
        /// </summary>
        /// <param name="keyCode"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            // MoveBack runs on a background task and posts its UI work back with RunOnUiThread.
            // Returning true stops the default back handling from finishing the activity.
            if (keyCode == Keycode.Back)
            {
                Task.Run(() => { MoveBack(); });
                return true;
            }

            return base.OnKeyDown(keyCode, e);
        }

        #endregion

        #region Back Button

        /// <summary>
        /// Move back when the device's back button is clicked.  If
        /// the drawer is open, close it.
        /// </summary>
        private void MoveBack()
        {
            // An open drawer takes the back press. Closing it is posted to the UI thread and
            // skipped if the toggle has been disposed in the meantime.
            if (_toggle.IsDrawerOpen())
            {
                RunOnUiThread(() =>
                {
                    if (!_toggle.IsDisposed)
                    {
                        _toggle.CloseDrawerOnBack();
                    }
                });
                return;
            }

            // Ignores a back press while an earlier one is still being processed by the view
            // model.
            if (_movingBack)
            {
                return;
            }

            var vm = ViewModel;
            if (vm == null)
            {
                return;
            }

            // Set before the call and cleared in the continuation, whether the task faulted or
            // not, so a failed back navigation does not block later ones.
            _movingBack = true;
            vm.MoveBack(true).ContinueWith(vp =>
            {
                _movingBack = false;
                if (vp.IsFaulted)
                {
                    ExceptionHandler.ProcessException(vp.Exception);
                }
                else if (vp.Result == HandlerResults.ExitApplication)
                {
                    // The page's back handler leaves the application: finish, as the back key does on a root activity
                    RunOnUiThread(Finish);
                }
            });
        }

        // Reloads the form list on the UI thread. It reuses a stored view model when one exists.
        public void NavigateToPrevious()
        {
            RunOnUiThread(LoadFormList);
        }

        #endregion

        #region Card Scanning

        public Task<JObject> CaptureCardDetails()
        {
            // Marks the card scan so OnResume raises CardScanReturn once the card activity closes.
            ScreenType = OtherScreenType.CardScan;

            // Replaced on each call. The CardScan branch of OnActivityResult completes only the
            // latest task.
            _currentCardScan = new CardScanTask();

            var intent = new Intent(this, typeof(CardIOActivity));

            // customize these values to suit your needs.
            intent.PutExtra(CardIOActivity.ExtraRequireExpiry, true); // default: false
            intent.PutExtra(CardIOActivity.ExtraRequireCvv, true); // default: false
            intent.PutExtra(CardIOActivity.ExtraHideCardioLogo, true); // default: false

            // Launch the intent.
            StartActivityForResult(intent, (int)IntentRequestType.CardScan);

            // The caller awaits this task. It completes with a JObject of card details, or with
            // null when the scan returns no data.
            return _currentCardScan.CompletionTask;
        }

        #endregion

        /// <summary>
        /// Interface method implementation.  Implements the barcode scanning to return a string task,
        /// using marshall task.
        /// </summary>
        /// <param name="customBarcodeTypes">A list of barcode types to restrict scans to</param>
        /// <returns></returns>
        public async Task<string> ScanBarcode(List<string> customBarcodeTypes = null, IValidator validator = null)
        {
            // Hide the sip which may be visible after returning
            _panelManager.HideSip();

            // Create a new completion source of task 
            _barcodeTaskSource = new TaskCompletionSource<string>();

            // Set the return flag back
            ScreenType = OtherScreenType.SingleScan;

            // Run the scan
            await LaunchSingleScan(customBarcodeTypes, validator);

            // Awaited after LaunchSingleScan returns. When the scan was handed to an outstanding
            // scan operation, LaunchSingleScan does not complete this source.
            var scanResult = await _barcodeTaskSource.Task;

            // Return the result back
            return scanResult;
        }

        // Registers a scan operation, runs the camera scanner and completes _barcodeTaskSource
        // with the result. A null or empty result while an operation is still outstanding runs
        // that operation instead and leaves the source pending. ScanBarcode must have created the
        // source first.
        public async Task LaunchSingleScan(List<string> customBarcodeTypes, IValidator validator)
        {
            // Hide the sip which may be visible after returning
            _panelManager.HideSip();

            // Set the return flag back
            ScreenType = OtherScreenType.SingleScan;

            var scannerLogic = ServiceRegistry.RequestService<IScannerLogic>();

            // Registered before scanning, so the scanner logic knows the barcode types and the
            // validator for this request.
            scannerLogic.RegisterScanOperation(new ScanOperation(customBarcodeTypes, validator));

            // Run the scan
            var scanResult = await scannerLogic.CurrentCameraScanner.ScanBarcode(customBarcodeTypes, validator);

            if (string.IsNullOrEmpty(scanResult))
            {
                if (scannerLogic.HasOutstandingScanOperation)
                {
                    await scannerLogic.RunCurrentScanOperation();
                    return;
                }
            }

            // TaskCompletionSource.SetResult throws if the source is already completed, so each
            // ScanBarcode call pairs with exactly one completion here.
            _barcodeTaskSource.SetResult(scanResult);
        }

        /// <summary>
        /// Interface method implementation.  Implements the batch barcode scanning to return a string task,
        /// using marshall task.
        /// </summary>
        /// <param name="validator">The validator to use when validating the barcode</param>
        /// <param name="maxBatchSize">The maximum batch size</param>
        /// <param name="displaySavePrompt">Whether the save prompt should be prompted</param>
        /// <param name="customBarcodeTypes">A list of barcode types to restrict scans to</param>
        /// <param name="manipulationHandlers">A list of handlers that can manipulate barcodes</param>
        /// <param name="captureDuplicates">Whether to capture duplicates</param>
        /// <returns>A list of barcodes</returns>
        public async Task<List<string>> ScanBarcodes(IValidator validator, int maxBatchSize = 10, bool displaySavePrompt = false,
            List<string> customBarcodeTypes = null, List<IDynamicFormActionHandler> manipulationHandlers = null, bool captureDuplicates = false)
        {
            // Hide the sip which may be visible after returning
            _panelManager.HideSip();

            // Create a new completion source of task 
            _barcodeListTaskSource = new TaskCompletionSource<List<string>>();

            // Set the return flag back
            ScreenType = OtherScreenType.SingleScan;

            // Launch the scanner
            await LaunchMultipleScan(validator, maxBatchSize, displaySavePrompt, customBarcodeTypes, manipulationHandlers, captureDuplicates);

            // Awaited after LaunchMultipleScan returns. It stays pending when the batch was handed
            // to an outstanding scan operation.
            var scanResult = await _barcodeListTaskSource.Task;

            // Return the result back
            return scanResult;
        }

        // Batch version of LaunchSingleScan, registered with the Batch operation type. Only a null
        // result with an outstanding operation runs that operation; an empty list still completes
        // _barcodeListTaskSource.
        public async Task LaunchMultipleScan(IValidator validator, int maxBatchSize = 10, bool displaySavePrompt = false, List<string> customBarcodeTypes = null,
            List<IDynamicFormActionHandler> manipulationHandlers = null, bool captureDuplicates = false)
        {
            // Hide the sip which may be visible after returning
            _panelManager.HideSip();

            // Set the return flag back
            ScreenType = OtherScreenType.SingleScan;

            var scannerLogic = ServiceRegistry.RequestService<IScannerLogic>();

            scannerLogic.RegisterScanOperation(new ScanOperation(customBarcodeTypes, validator) { Type = ScanOperationType.Batch });

            // Launch the scanner
            var scanResult = await scannerLogic.CurrentCameraScanner.ScanBarcodes(validator, maxBatchSize,
                displaySavePrompt, customBarcodeTypes, manipulationHandlers, captureDuplicates);

            if (scanResult == null && scannerLogic.HasOutstandingScanOperation)
            {
                await scannerLogic.RunCurrentScanOperation();
                return;
            }

            _barcodeListTaskSource.SetResult(scanResult);
        }

        /// <summary>
        /// Scans a QR code
        /// </summary>
        /// <returns>A QR code</returns>
        public Task<JToken> ScanQRCode()
        {
            // Hide the sip which may be visible after returning
            _panelManager.HideSip();

            // Set the return flag back
            ScreenType = OtherScreenType.SingleScan;

            // Run the qr scan
            return ServiceRegistry.RequestService<IScannerLogic>()?.CurrentCameraScanner?.ScanQRCode();
        }

        // Starts the camera through PhotoIntentTask and returns its completion task. When no
        // intent can be created or an exception is thrown, it returns a completed task holding
        // null, so callers treat null bytes as no photo.
        public Task<byte[]> GetPhoto(PhotoSettings s, string fileName = null, Core.Business.Configuration.Handlers.MessagingHandlers.Helpers.IPropertyGenerator fileNameGenerator = null, string generatedExtension = null)
        {
            try
            {
                _currentPhotoIntent = new PhotoIntentTask(s);

                // This will return null if the path doesn't exist
                var intent = _currentPhotoIntent.TryCreateIntent(this, fileName, fileNameGenerator, generatedExtension);

                if (intent != null)
                {
                    StartActivityForResult(intent, (int)IntentRequestType.PhotoCapture);
                    return _currentPhotoIntent.CompletionTask;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ProcessException(ex);
            }

            return Task.FromResult<byte[]>(null);
        }

        // Offers a chooser between an open-document picker and the media store picker, both
        // limited to images. The result arrives with the PhotoGallery request code and completes
        // _documentPhotoIntent.
        public Task<byte[]> SelectPhoto(PhotoSettings settings = null)
        {
            _documentPhotoIntent = new DocumentPhotoIntentTask(this, settings);

            // Take a picture directly
            var intent = new Intent();
            intent.SetType("image/*");
            intent.SetAction(Intent.ActionOpenDocument);

            var secondaryIntent = new Intent(Intent.ActionPick, MediaStore.Images.Media.ExternalContentUri);
            secondaryIntent.SetType("image/*");

            var chooserIntent = Intent.CreateChooser(intent, DynamicControlHelpers.CurrentLabel(AppMessages.SelectPhotoLabel));
            // ExtraInitialIntents adds the media store picker as a further choice next to the
            // document picker.
            chooserIntent.PutExtra(Intent.ExtraInitialIntents, new IParcelable[] { secondaryIntent });

            StartActivityForResult(chooserIntent, (int)IntentRequestType.PhotoGallery);

            return _documentPhotoIntent.CompletionTask;
        }

        // Uses the same completion object as SelectPhoto but starts with the DocumentScan code, so
        // OnActivityResult reads the scanned uri from the extras. A failure while building or
        // starting the intent yields a completed task holding null.
        public Task<byte[]> GetDocumentPhoto(PhotoSettings settings = null)
        {
            try
            {
                _documentPhotoIntent = new DocumentPhotoIntentTask(this, settings);

                // Take a picture directly
                var intent = _documentPhotoIntent.GetIntent();

                StartActivityForResult(intent, (int)IntentRequestType.DocumentScan);
                return _documentPhotoIntent.CompletionTask;
            }
            catch (Exception ex)
            {
                ExceptionHandler.ProcessException(ex);
            }

            return Task.FromResult<byte[]>(null);
        }

        // It seems that Android doesn't have any direct indented way of printing
        // lab labels
        public Task<bool> SendDocument(string fileName, string uti, Dictionary<string, string> annotations)
        {
            return Task.FromResult(true);
        }

        // Starts the AR activity and returns a task that completes with the measured volume, or
        // with an empty Volume when nothing usable comes back.
        public Task<Volume> GetVolume(List<VolumeOption> volumeOptions = null)
        {
            // Create the Marshall task if the intent is created
            _currentAr = new ArIntentTask();

            var intent = new Intent(this, typeof(ARActivity));

            if (volumeOptions != null)
            {
                var volumeParcelableList = new List<IParcelable>();

                foreach (var v in volumeOptions)
                {
                    // Each option is wrapped as a parcelable so it can travel in the intent extras
                    // under the volumeOptions key.
                    volumeParcelableList.Add(new VolumeParcelable(v));
                }

                intent.PutParcelableArrayListExtra("volumeOptions", volumeParcelableList);
            }

            StartActivityForResult(intent, (int)IntentRequestType.Ar);

            return _currentAr.CompletionTask;
        }

        // Resolves the file under the app's external Documents folder or the MyDocuments special
        // folder, then opens it through the FileProvider so the viewer gets temporary read access.
        // Does nothing when the file is missing or no installed app can view it.
        public void OpenFile(string fileName, bool useDocumentsFolder = false)
        {
            RunOnUiThread(() =>
            {
                // Retrieve and launch the file
                var filePath = Path.Combine(useDocumentsFolder
                    ? Application.Context.GetExternalFilesDir(global::Android.OS.Environment.DirectoryDocuments).AbsolutePath
                    : System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), fileName);

                if (!File.Exists(filePath)) return;

                var file = new Java.IO.File(filePath);
                // The authority is the package name followed by .provider, and it must match the
                // provider declared for the app.
                var uri = FileProvider.GetUriForFile(this, ApplicationContext.PackageName + ".provider", file);
                var intent = new Intent(Intent.ActionView, uri);

                // Grant permissions to the relevant apps
                intent.AddFlags(ActivityFlags.GrantReadUriPermission);

                // ResolveActivity returns null when no installed app handles the intent;
                // StartActivity would throw in that case.
                if (intent.ResolveActivity(PackageManager) != null)
                {
                    StartActivity(intent);
                }
            });
        }

        // Simple function to clear all memory from memory.
        // use with caution, this could run a lot.
        public void CleanUp()
        {
            // Times a forced full garbage collection and logs how long it took at debug level.
            var x = System.Diagnostics.Stopwatch.StartNew();

            GC.Collect();

            x.Stop();
            ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(Core.Business.Configuration.Handlers.DiagnosticsHandlers.LoggingLevel.Debug, $@"Completed a process. Run GC, took: {x.ElapsedMilliseconds}Milliseconds.");
        }

        public void OpenSettings(bool openAppSettings = false)
        {
            // Set before either branch, so OnResume raises SettingsReturn when the user comes
            // back.
            ScreenType = OtherScreenType.SettingsReturn;

            if (openAppSettings)
            {
                // Take the user directly to their app settings
                var intent = new Intent();
                intent.SetAction(Settings.ActionApplicationDetailsSettings);
                var uri = global::Android.Net.Uri.FromParts("package", Application.Context.PackageName, null);
                intent.SetData(uri);
                StartActivity(intent);

                return;
            }

            // Open up the android settings panel
            StartActivityForResult(new Intent(Settings.ActionSettings), 0);
        }

        // Camera capture with default settings and no file name.
        public Task<byte[]> GetPhoto()
        {
            return GetPhoto(null);
        }

        // Runs on the UI thread and opens the url only when some installed app can handle it.
        public void DisplayUrl(string url)
        {
            RunOnUiThread(() =>
            {
                var uri = global::Android.Net.Uri.Parse(url);
                var intent = new Intent(Intent.ActionView, uri);

                if (intent.ResolveActivity(PackageManager) != null)
                {
                    StartActivity(intent);
                }
            });
        }

        // Only checks whether an installed activity can handle the url; nothing is launched.
        public Task<bool> CanLaunchApp(string appUrl)
        {
            var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(appUrl));
            return Task.FromResult(intent.ResolveActivity(PackageManager) != null);
        }

        // The NewTask flag starts the target in its own task when requested.
        public void LaunchApp(string appUrl, bool startAsNewTask)
        {
            var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(appUrl));

            if (startAsNewTask)
            {
                intent.AddFlags(ActivityFlags.NewTask);
            }

            StartActivity(intent);
        }

        // ActionDial opens the dialer with the number filled in, and the user still has to place
        // the call. The returned task always holds true once the intent is started.
        public Task<bool> MakeCall(string phoneNumber)
        {
            var uri = global::Android.Net.Uri.Parse("tel:" + phoneNumber);
            var intent = new Intent(Intent.ActionDial, uri);
            StartActivity(intent);

            return Task.FromResult(true);
        }

        #region Unimplemented

        public Task<byte[]> TakeScreenshot(PhotoSettings settings)
        {
            return null;
        }

        #endregion

        /// <summary>
        /// Runs when we are finished with the child activity
        /// </summary>
        /// <param name="requestCode">The request of type IntentRequestType</param>
        /// <param name="resultCode">The status of Activity.Result</param>
        /// <param name="data"></param>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // The Auth response is parsed here and the token is stored on a background task. This
            // branch and the AuthEnd branch do not return, so OnActivityResultEvent is raised for
            // them as well.
            if (requestCode == (int)IntentRequestType.Auth && data != null)
            {
                var resp = AuthorizationResponse.FromIntent(data);
                var authProvider = ServiceRegistry.RequestService<Core.Device.IAuthProvider>() as AndroidAuthProvider;
                if (authProvider != null)
                {
                    Task.Run(async () => { await authProvider.SetToken(resp); });
                }
            }

            if (requestCode == (int)IntentRequestType.AuthEnd && data != null)
            {
                // The provider receives true when the intent carries an AuthorizationException and
                // false otherwise.
                var error = AuthorizationException.FromIntent(data);
                var authProvider = ServiceRegistry.RequestService<Core.Device.IAuthProvider>() as AndroidAuthProvider;
                if (authProvider != null)
                {
                    authProvider.SetSessionEndResult(error != null);
                }
            }

            // Speech results arrive as a list and the first entry is used. When no data comes
            // back, an empty string is passed so the waiting speech provider still gets a result.
            if (requestCode == (int)IntentRequestType.Voice)
            {
                if (ServiceRegistry.RequestService<ISpeechProvider>() is AndroidSpeechProvider speechProvider)
                {
                    var key = "";
                    if (data != null)
                    {
                        key = data.GetStringArrayListExtra(RecognizerIntent.ExtraResults).FirstOrDefault();
                    }

                    speechProvider.SetRecordResult(key);
                }

                return;
            }

            if (requestCode == (int)IntentRequestType.PhotoCapture)
            {
                // Only the result code is passed; the photo task decides from it how to complete.
                _currentPhotoIntent?.SetResult(resultCode);
                return;
            }

            if (requestCode == (int)IntentRequestType.Ar)
            {
                if (data != null)
                {
                    // A missing extra, or a parcelable without ActualVolume, completes with an
                    // empty Volume, so the awaiting caller always gets a value. The field is
                    // cleared afterwards.
                    var volumeP = data.GetParcelableExtra("volume") as VolumeParcelable;

                    if (volumeP != null && volumeP.ActualVolume != null)
                    {
                        _currentAr?.SetResult(volumeP.ActualVolume);
                    }
                    else
                    {
                        _currentAr?.SetResult(new Volume());
                    }
                }
                else
                {
                    _currentAr?.SetResult(new Volume());
                }

                _currentAr = null;

                return;
            }

            if (requestCode == (int)IntentRequestType.CardScan)
            {
                if (data != null)
                {
                    // The card.io result is cast from the Java parcelable and copied into a
                    // JObject holding the number, holder, expiry month and year, CVV, card type
                    // name and redacted number.
                    var scanResult = data.GetParcelableExtra(CardIOActivity.ExtraScanResult).JavaCast<CreditCard>();

                    var o = JObject.FromObject(new
                    {
                        scanResult.CardNumber,
                        scanResult.CardholderName,
                        scanResult.ExpiryMonth,
                        scanResult.ExpiryYear,
                        scanResult.Cvv,
                        CardType = scanResult.CardType.Name,
                        scanResult.RedactedCardNumber
                    });

                    _currentCardScan.SetResult(o);
                }
                else
                {
                    // A scan that returns no data completes the task with null.
                    _currentCardScan.SetResult(null);
                }

                return;
            }

            if (requestCode == (int)IntentRequestType.DocumentScan)
            {
                if (data != null)
                {
                    // The scanned image uri is read from the scannedResult extra.
                    var selectedImageUri = (global::Android.Net.Uri)data.Extras.GetParcelable("scannedResult");

                    if (selectedImageUri == null)
                    {
                        _documentPhotoIntent.SetResult(null);
                    }

                    _documentPhotoIntent.SetResult(selectedImageUri);
                }
                else
                {
                    _documentPhotoIntent.SetResult(null);
                }

                return;
            }

            if (requestCode == (int)IntentRequestType.PhotoGallery)
            {
                // The gallery returns the chosen image as the intent's data uri. A missing uri
                // completes with null.
                if (data?.Data != null)
                {
                    _documentPhotoIntent.SetResult(data.Data);
                }
                else
                {
                    _documentPhotoIntent.SetResult(null);
                }

                return;
            }

            // Reached for codes with no dedicated branch, including the Auth and AuthEnd codes and
            // the settings code 0.
            OnActivityResultEvent?.Invoke(this, new ActivityResultEventArgs { RequestCode = requestCode, ResultCode = resultCode, Data = data });
        }

        #region Event subscribers

        // Drawer menu choices become ToolbarItemClick actions carrying the option id and its
        // custom data, but only while a process is loaded.
        private void MenuItemClick(DynamicMenuOption menu)
        {
            var vm = ViewModel;
            if (vm?.CurrentProcess != null)
            {
                vm.ProcessEvent(new DynamicFormAction(ActionType.ToolbarItemClick) { Identifier = menu.OptionId, Data = menu.CustomData });
            }
        }

        /// <summary>
        /// Loads the current application, reusing a stored view model where one exists
        /// </summary>
        private void LoadFormList()
        {
            // Unlinks first, so the previous model's handlers are gone before another model is
            // linked. A stored model with a running process is re-registered and linked directly.
            // Otherwise a loading dialog is shown and a new model is built on a background task.
            UnlinkFormViewModel();
            Title = string.Empty;

            if (_currentState?.CurrentFormViewModel?.CurrentProcess != null)
            {
                ServiceRegistry.RegisterService<IDynamicFormViewModelShared>(_currentState.CurrentFormViewModel);
                // Cleared after re-registering, so the stored model is reused only once.
                _currentState.CurrentFormViewModel = null;
                LinkFormViewModel();
                return;
            }

            LoadingApplication(this, new LoadingEventArgs { IsLoading = true });

            Task.Run(() =>
            {
                // The result is not assigned here. LinkFormViewModel reads the model through the
                // ViewModel property.
                new DynamicFormViewModelShared(new Core.Business.Configuration.Process(ConfigurationManager.StartApplication(false)), null);
                // Linking is posted to the UI thread, so the launch intent below may be routed
                // before the link has run.
                RunOnUiThread(LinkFormViewModel);

                if (_launchIntent != null)
                {
                    // Cleared before routing, so the launch intent is handled by one load at most.
                    var launchIntent = _launchIntent;
                    _launchIntent = null;
                    _foregroundDispatchProvider.Route(launchIntent);
                }
            });
        }

        private void UnlinkFormViewModel()
        {
            GetPrivateData()?.UnlinkFormViewModel();
        }

        private void OnLocaleChanged()
        {
            // Refreshes the drawer title so it follows the new locale.
            _toggle.DrawTitleText = DynamicControlHelpers.CurrentLabel(SystemMessages.OptionsLabel);
        }

        // Recolours the drawer icon and the status bar for the new theme. A light header
        // background gets dark status bar icons through LightStatusBar; a dark one gets the
        // default flags.
        private void OnThemeChanged()
        {
            RunOnUiThread(() =>
            {
                // Update toggle icons
                if (_toggle != null)
                {
                    _toggle.DrawerArrowDrawable.Color = ThemeProvider.HeaderMenuIconColor;
                }

                // Update header bar
                Window?.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                Window?.SetStatusBarColor(ThemeProvider.HeaderBarBackgroundColor);
                var decorView = Window?.DecorView;
                if (!UIHelper.IsDark(ThemeProvider.HeaderBarBackgroundColor))
                {
                    decorView.SystemUiVisibility = (StatusBarVisibility)SystemUiFlags.LightStatusBar;
                }
                else
                {
                    decorView.SystemUiVisibility = (StatusBarVisibility)SystemUiFlags.Visible;
                }
            });
        }

        /// <summary>
        /// On destroy of the page
        /// </summary>
        private void OnPageDestroyed()
        {
            // Cancels dispatch, then tears down the page's controls on the UI thread and blocks
            // until that finishes, so the next page is not built while old wrappers remain. The
            // flag set here makes handlers ignore updates until LoadForm completes.
            _foregroundDispatchProvider.Cancel(true);

            // Clear the current page controls
            var tcs = new TaskCompletionSource<byte>();

            RunOnUiThread(() =>
            {
                _isNewPageLoading = true;

                foreach (var wrap in _controls)
                {
                    wrap?.CleanUp();
                }

                _controls.Clear();
                _containers.Clear();

                // This is required to reset the container controls dictionary
                // so that it gets built and cached again
                LayoutFactory.ClearContainer();

                tcs.TrySetResult((byte)0);
            });

            // Wait for the task to complete
            tcs.Task.Wait();
        }

        /// <summary>
        /// Register for updates on property changes
        /// </summary>
        private void LinkFormViewModel()
        {
            // Returns without linking when no view model is registered. Otherwise it subscribes
            // through PrivateData and then builds the page.
            var vm = ViewModel;
            if (vm == null) return;

            // Handle view model events
            GetPrivateData()?.LinkFormViewModel(vm);

            // Force initial update, and row manipulation in case barcode scan is initiated from startup form
            LoadForm()?.Wait();
        }

        /// <summary>
        /// A configuration change has occurred
        /// </summary>
        private void ConfigurationChanged()
        {
            // The drawer title is refreshed on the UI thread because configuration changes can be
            // raised from other threads.
            RunOnUiThread(() =>
            {
                if (_toggle != null)
                {
                    _toggle.DrawTitleText = DynamicControlHelpers.CurrentLabel(SystemMessages.OptionsLabel);
                }
            });

            var c = ServiceRegistry.RequestService<IConfigurationManager>();
            // The scanner is set up again only when the configuration has at least one property.
            if (c != null && c.GetPropertyList().Any())
            {
                InitializeScannerOnConfigChange();
            }

            var c2 = c?.ControlCachingOptions;
            // Every configuration change creates a new cache, which discards any views cached
            // earlier. The cache is null when caching options are missing or disabled.
            var vc = c2 != null && c2.Enabled ? new ViewCache(c2) : null;
            _isViewCacheEnabled = vc != null;
            var pd = GetPrivateData();
            pd.ViewCache = vc;

            // Create notification channel for Android 8+
            if ((int)Build.VERSION.SdkInt >= 26)
            {
                var notificationManager = (NotificationManager)global::Android.App.Application.Context.GetSystemService(global::Android.App.Application.NotificationService);
                var notificationChannelDescription = DynamicControlHelpers.CurrentLabel(AppMessages.AlarmNotificationChannelLabel);
                // Created only when no channel with this id exists, so later configuration changes
                // leave an existing channel unchanged.
                NotificationChannel notificationChannel = notificationManager.GetNotificationChannel(BackgroundSyncService.AlarmManagerId);

                if (notificationChannel == null)
                {
                    notificationChannel = new NotificationChannel(BackgroundSyncService.AlarmManagerId, notificationChannelDescription, NotificationImportance.Low)
                    {
                        Description = DynamicControlHelpers.CurrentLabel(AppMessages.AlarmNotificationDescription)
                    };

                    notificationManager.CreateNotificationChannel(notificationChannel);
                }
            }

            // The old logging timer is cancelled first. A new one starts only when a logging
            // period is configured; it first fires after 10000 ms and then every period in
            // milliseconds.
            _timer?.Cancel();
            if (c?.CpuMemoryLoggingPeriod != null)
            {
                _timer = new Timer();
                _timer.ScheduleAtFixedRate(new CpuUsageTimerTask(this), 10000, c.CpuMemoryLoggingPeriod.GetValueOrDefault());
            }
        }

        // Dropped during page loads. Otherwise, every data-updating wrapper that depends on the
        // changed property is asked to update on the UI thread.
        private void RequestDataUpdate(RequestDataUpdateEventArgs e)
        {
            if (_isNewPageLoading) return;

            RunOnUiThread(() =>
            {
                var controlsToUpdate = _controls.Where(c => c.IsDependentOnProperty(e.PropertyName)).OfType<IDataUpdater>();
                foreach (var control in controlsToUpdate)
                {
                    control.RequestUpdate(e.PropertyName);
                }
            });
        }

        // Shows the progress dialog when loading starts and none is up. Every other call,
        // including a second loading start while a dialog is shown, closes the existing dialog.
        // The dialog is cancelled only while the activity is alive, but the reference is always
        // dropped.
        public void LoadingApplication(object sender, LoadingEventArgs e)
        {
            RunOnUiThread(() =>
            {
                // Show a progress indicator
                if (e.IsLoading && _loadingDialog == null)
                {
                    _loadingDialog = new ThemedDialogBuilder(this)
                        .Progress(DynamicControlHelpers.CurrentLabel(AppMessages.LoadingApplicationLabel));

                    _loadingDialog.Display();
                }
                else
                {
                    if (_loadingDialog != null)
                    {
                        if (!IsFinishing && !IsDestroyed)
                        {
                            _loadingDialog.Cancel();
                        }
                        _loadingDialog = null;
                    }
                }
            });
        }

        // Forwards the edit state. SetListEditingState also remembers it for later pages.
        private void ListEditStateChange(ListEditStateChangeEventArgs e)
        {
            SetListEditingState(e.EditEnabled);
        }

        // Runs on the calling thread, unlike the neighbouring handlers. A PelsaroList that depends
        // on the property takes precedence, and a LayoutList is scrolled only when no PelsaroList
        // matches.
        private void OnListRowChanged(PropertyRowChangedEventArgs e)
        {
            if (_isNewPageLoading) return;

            var pelsaroList = _controls.OfType<PelsaroList>().FirstOrDefault(c => c.IsDependentOnProperty(e.PropertyName));
            if (pelsaroList != null)
            {
                pelsaroList?.ScrollTo(e.Item);
                return;
            }
            var layoutListDefinition = _controls.OfType<LayoutList>().FirstOrDefault(c => c.IsDependentOnProperty(e.PropertyName));
            layoutListDefinition?.ScrollTo(e.Item);
        }

        private void OnPickerContentChanged(PickerContentChangeEventArgs e)
        {
            if (_isNewPageLoading) return;

            RunOnUiThread(() =>
            {
                // Only picker-type spinners tied to the property are considered, and only the
                // first match is refreshed.
                var control = _controls.OfType<PelsaroSpinner>().FirstOrDefault(c => c.ControlType == DynamicControlType.Picker && c.IsDependentOnProperty(e.PropertyName));
                control?.RefreshList();
            });
        }

        private void OnScanViewStateChanged(ScanViewStateEventArgs e)
        {
            if (_isNewPageLoading) return;
            RunOnUiThread(() =>
            {
                // The first scan view on the page receives the new scanner state.
                var scanView = _controls.OfType<IScanView>().FirstOrDefault();
                scanView?.SetScannerState(e.Enabled);
            });
        }

        /// <summary>
        /// Runs on form change event
        /// </summary>
        private void FormChanged(DynamicFormViewModelShared vm)
        {
            // When the desired orientation from the configuration differs from the device's
            // current orientation, the process controls are reset before the form is loaded.
            var deviceInfo = ServiceRegistry.RequestService<IDeviceInfoService>();
            if (deviceInfo != null && ConfigurationManager.DesiredOrientation != deviceInfo.OrientationMode)
            {
                // Force a reload
                vm.CurrentProcess.ResetControls();
            }

            // Blocks until the UI-thread build finishes. The background refresh and the scroll to
            // the top are posted afterwards.
            LoadForm().Wait();

            RunOnUiThread(() =>
            {
                Window.SetBackgroundDrawable(new ColorDrawable(ThemeProvider.Background));
                var scrollView = FindViewById<LockableScrollView>(Resource.Id.main_layout_scroll);
                scrollView?.ScrollTo(0, 0);
            });
        }

        // Null arguments or FormUpdate.None do nothing. PageContent refreshes the title and Menu
        // refreshes the drawer menu, and one update can carry both flags.
        private void FormUpdated(FormUpdateEventArgs args)
        {
            if (args == null)
            {
                return;
            }

            if (args.FormUpdateFlags == FormUpdate.None)
            {
                return;
            }

            RunOnUiThread(() =>
            {
                var vm = ViewModel;
                if (vm == null) return;

                if (args.FormUpdateFlags.HasFlag(FormUpdate.PageContent))
                {
                    UpdateTitle(vm);
                }

                if (args.FormUpdateFlags.HasFlag(FormUpdate.Menu))
                {
                    UpdateMenu(vm);
                }
            });
        }

        private void FocusChanged(FocusEventArgs args)
        {
            if (_isNewPageLoading) return;
            
            RunOnUiThread(() =>
            {
                var vm = ViewModel;
                // The panel manager picks the focus target from the control name, which is null
                // when no arguments were given.
                _panelManager.SetDefaultFocus(vm, _controls, args?.ControlName);
            });
        }

        /// <summary>
        /// Controls added to the list must be added using the AddControl method, so
        /// that they can listen for enabled updates.
        /// </summary>
        /// <param name="e"></param>
        private void ValueManagerEnabledChanged(ControlEnabledEventArgs e)
        {
            // Check to see if the page changed event has been raised first
            if (_isNewPageLoading && e.ControlId != "NEXT_BUTTON_RESERVED") return;

            // The reserved next-button id is still handled during page loads, because it targets
            // the panel manager and not a page control. Any other id updates every wrapper that
            // holds the control or its inner control.
            RunOnUiThread(() =>
            {
                if (e.ControlId == "NEXT_BUTTON_RESERVED")
                {
                    _panelManager.SetNextButtonEnabled(e.IsEnabled);
                    return;
                }

                var controlsToUpdate = _controls.Where(c => { return c.HasControl(e.ControlId) || c.HasControl(e.InnerControlId); });
                foreach (var control in controlsToUpdate)
                {
                    control.HandleControlEnabledUpdate(e);
                }
            });
        }

        /// <summary>
        /// Refresh the collection of spinners
        /// </summary>
        /// <param name="e"></param>
        private void ValueManagerRefreshRequired(ControlRefreshEventArgs e)
        {
            // Dropped during page loads. Otherwise it refreshes host wrappers for the current page
            // in four passes: refreshable focus-list controls, focus-list hosts whose inner
            // controls include e.ControlId, refreshable stacked-layout controls, then layout hosts
            // with that inner control.
            switch (_isNewPageLoading)
            {
                case true:
                    return;
            }

            RunOnUiThread(() =>
            {
                var vm = ViewModel;
                var focusList = vm?.CurrentProcess?.CurrentPage?.Controls;
                var layoutList = vm?.CurrentProcess?.CurrentPage?.PageLayout?.GetControlSet();

                // Returns when the page has neither a control list nor a stacked layout.
                if ((focusList == null && layoutList == null) || _controls == null)
                    return;

                var refreshControls = focusList?.Where(c => c is IRefreshableControl).ToList();
                var refreshLayoutControls = layoutList?.Where(c => c is IRefreshableControl).ToList();

                if (refreshControls != null && refreshControls.Any())
                {
                    foreach (var c in refreshControls)
                    {
                        // Wrappers are matched by control name. A control whose wrapper does not
                        // implement IRefreshControlHost is skipped.
                        var wrapper = _controls?.FirstOrDefault(r => r.ControlName == c.ControlName);
                        (wrapper as IRefreshControlHost)?.Refresh(c, vm);
                    }
                }

                // Focus list controls
                var controlHosts = focusList?.Where(c => c is IControlHost).ToList();

                if (controlHosts != null)
                {
                    foreach (var c in controlHosts)
                    {
                        var controlHost = ((IControlHost)c).InnerControls?.FirstOrDefault(ic => ic.ControlName == e.ControlId);
                        if (controlHost != null)
                        {
                            var wrapper = _controls?.FirstOrDefault(r => r.ControlName == c.ControlName);
                            // When no wrapper has exactly the grid's name, the first wrapper whose
                            // name starts with the grid's name is used instead.
                            if (wrapper == null && c is DynamicButtonGridControl)
                            {
                                // This control has inner controls, not tracked independently
                                wrapper = _controls?.FirstOrDefault(r => r.ControlName?.StartsWith(c.ControlName) == true);
                            }
                            (wrapper as IRefreshControlHost)?.Refresh(controlHost, vm);
                        }
                    }
                }

                // In v2.32 support for refreshing items which are set as direct children of the stack panel was added
                if (refreshLayoutControls != null)
                {
                    foreach (var c in refreshLayoutControls)
                    {
                        var wrapper = _controls?.FirstOrDefault(r => r.ControlName == c.ControlName);
                        (wrapper as IRefreshControlHost)?.Refresh(c, vm);
                    }
                }

                // Layout list controls
                var layoutHosts = layoutList?.Where(c => c is IControlHost).ToList();

                if (layoutHosts != null)
                {
                    foreach (var layout in layoutHosts)
                    {
                        var innerControl = ((IControlHost)layout).InnerControls?.FirstOrDefault(ic => ic.ControlName == e.ControlId);
                        if (innerControl != null)
                        {
                            var wrapper = _controls?.FirstOrDefault(r => r.ControlName == layout.ControlName);
                            if (wrapper == null && layout is LayoutButtonGridDefinition)
                            {
                                // This control has inner controls, not tracked independently
                                wrapper = _controls?.FirstOrDefault(r => r.ControlName?.StartsWith(layout.ControlName) == true);
                            }
                            (wrapper as IRefreshControlHost)?.Refresh(innerControl, vm);
                        }
                    }
                }
            });
        }

        // Updates are skipped during page loads. Otherwise the wrappers that depend on the changed
        // property are updated on the UI thread.
        private void PropertyBagValueUpdated(PropertyBagChangedEventArgs e)
        {
            // We do nothing when the page is loading because we're going to change pages
            if (_isNewPageLoading) return;

            RunOnUiThread(() =>
            {
                var vm = ViewModel;

                // Dependent wrappers are updated, except the one named in e.ControlName; a null or
                // empty name updates all of them. The list is copied first, so updates that change
                // _controls do not disturb the loop.
                var controlsToUpdate = _controls.Where(c => c.IsDependentOnProperty(e.PropertyName)).ToList();

                foreach (var control in controlsToUpdate)
                {
                    if (vm != null && (string.IsNullOrEmpty(e.ControlName) || e.ControlName != control.ControlName))
                        control.Update(e, vm);
                }
            });
        }

        private void ValueManagerVisibilityChanged()
        {
            // We do nothing when the page is loading because we're going to change pages
            if (_isNewPageLoading) return;

            RunOnUiThread(() =>
            {
                var vm = ViewModel;
                if (vm?.PropertyBag != null)
                {
                    foreach (var control in _controls)
                    {
                        // Each wrapper re-checks its visibility against the property bag, using
                        // Gone as the hidden state. Each container then re-checks its own
                        // condition.
                        control.SetControlVisbilityState(vm.PropertyBag, ViewStates.Gone);
                    }

                    foreach (var container in _containers)
                    {
                        container.SetContainerVisibilityState(vm.PropertyBag);
                    }
                }
            });
        }

        private void ValueManagerValidityChanged(ControlValidityEventArgs e)
        {
            if (_isNewPageLoading) return;

            RunOnUiThread(() =>
            {
                // Only the first wrapper that holds the control receives the validity update.
                var control = _controls.FirstOrDefault(c => c.HasControl(e.ControlId));
                control?.UpdateValidity(e);
            });
        }

        // The state is stored even during a page load, so LoadForm can apply it once the new lists
        // exist.
        private void SetListEditingState(bool editingEnabled)
        {
            // We do nothing when the page is loading because we're going to change pages
            if (!_isNewPageLoading)
            {
                // Find the pelsaro list first, then the layout list
                var recyclerViews = _controls.OfType<PelsaroList>()
                    .Select(c => _panelManager.FindViewByTag<AndroidX.RecyclerView.Widget.RecyclerView>(c.ControlName))
                    .Where(c => c != null);

                if (!recyclerViews.Any())
                {
                    recyclerViews = _controls.OfType<LayoutList>()
                        .Select(c => _panelManager.FindViewByTag<AndroidX.RecyclerView.Widget.RecyclerView>(c.ControlName))
                        .Where(c => c != null);
                }

                foreach (var recyclerView in recyclerViews)
                {
                    // Regenerate list
                    if (recyclerView.GetAdapter() is RecyclerViewAdapter adapter)
                    {
                        // Sets whether the list's adapter allows dragging. Adapters of other types
                        // are left unchanged.
                        adapter.IsDraggable = editingEnabled;
                    }
                }
            }

            _listEditingEnabled = editingEnabled;
        }

        private void UpdateMenu(DynamicFormViewModelShared fm)
        {
            // Menu options are applied only while a process is loaded.
            if (fm.CurrentProcess != null)
            {
                _toggle?.SetMenuOptions(fm.MenuOptions);
            }
        }

        // Title sources in order: the page's title generator when a property bag exists, else the
        // page's title property read from the bag, else fm.PageTitle or an empty string. Returns
        // the toggle's result, or false when there is no toggle. LoadForm uses that result to
        // choose between clearing and saving focus.
        private bool UpdateTitle(DynamicFormViewModelShared fm)
        {
            var pageTitle = fm.PageTitle ?? string.Empty;

            if (fm.CurrentProcess?.CurrentPage?.TitleGenerator is { } pg && fm.PropertyBag != null)
            {
                // A generator that yields null keeps PageTitle, and the title property is not
                // tried in that case.
                if (pg.GetValue(EvaluationContext.Default()) is { } value)
                {
                    pageTitle = value.ToString();
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(fm.CurrentProcess?.CurrentPage?.TitleProperty) && fm.PropertyBag != null &&
                    fm.PropertyBag.TryGetValue(fm.CurrentProcess.CurrentPage.TitleProperty, out var titleValue) && titleValue != null)
                {
                    pageTitle = titleValue.ToString();
                }
            }

            return _toggle != null && _toggle.UpdateCurrentTitle(pageTitle);
        }

        #endregion

        #region Load Form

        /// <summary>
        /// Retrieve and load form
        /// </summary>
        private Task LoadForm()
        {
            // Completed from the UI thread once the page is built, so callers can Wait on or await
            // the rebuild.
            var completionSource = new TaskCompletionSource<byte>();

            RunOnUiThread(() =>
            {
                // Clear any existing loading dialog
                if (_loadingDialog != null)
                {
                    _loadingDialog.Cancel();
                    _loadingDialog = null;
                }

                var vm = ViewModel;
                if (vm == null) return;

                // Update display metrics first
                ContextExtensions.ResetCachedDisplayMetrics(this);

                // Hint text and auto-complete suppression are read from the theme before controls
                // are created, because the created controls read them from this activity.
                var themeProvider = ServiceRegistry.RequestInstance<IThemeProvider>();
                if (themeProvider != null)
                {
                    DisplayHintText = themeProvider.DisplayHintText;
                    SuppressAutoComplete = themeProvider.SuppressAutoComplete;
                }

                // Set the properties for the menu and screen
                UpdateMenu(vm);
                _panelManager?.HideSip();

                // Stays null when the page has neither a landscape condition nor a non-default
                // fixed orientation. Otherwise the condition, evaluated against the process
                // property bag, chooses Landscape or Portrait.
                OrientationMode? or = null;

                // Check for a dynamic orientation
                if (vm.CurrentProcess != null)
                {
                    if (vm.CurrentProcess?.CurrentPage?.LandscapeCondition is { } landscapeCondition)
                    {
                        or = landscapeCondition.Evaluate(EvaluationContext.FromBag(vm.CurrentProcess.PropertyBag))
                            ? OrientationMode.Landscape
                            : OrientationMode.Portrait;
                    }
                    else if (vm.CurrentProcess?.CurrentPage?.FixedOrientation != OrientationMode.Default)
                    {
                        or = vm.CurrentProcess?.CurrentPage?.FixedOrientation;
                    }
                }

                // Reset flag
                JustRotated = false;
                
                OrientationHelper.SetOrientation(this, or);

                // A true result from UpdateTitle clears the last focus. False saves the current
                // focus, which RestoreFocus applies after the rebuild.
                if (UpdateTitle(vm))
                {
                    _panelManager?.ClearLastFocus();
                }
                else
                {
                    _panelManager?.SaveFocus();
                }

                // The previous page's wrappers are cleaned up and the panels emptied and reset
                // before any new control is created.
                foreach (var wrap in _controls)
                {
                    wrap.CleanUp();
                }

                _controls.Clear();
                _panelManager?.ClearViews();
                _panelManager?.RestoreOriginalLayoutParams();

                // Check if page has changed
                if (CheckPageChange(vm))
                {
                    // Stacked layouts have already been built inside CheckPageChange, so the row
                    // build below is skipped and the task is completed.
                    _isNewPageLoading = false;
                    completionSource.TrySetResult(0);
                    return;
                }

                var viewCache = GetPrivateData()?.ViewCache;
                // Advances the cache's reload counter and evicts stale or surplus entries. The
                // remaining keys are then passed to the controls root.
                viewCache?.FormReload();

                DynamicControlsRoot.FormReload(viewCache?.GetKeys());

                // controlIndex numbers the wrappers whose SetTag accepts an index. rowIndex starts
                // a new row whenever a control's display index is 0.
                int controlIndex = 0, rowIndex = 0;
                var allControls = vm.AllControls(Core.Device.Orientation.Current);
                if (allControls != null)
                {
                    var dynamicControls = allControls.OfType<DynamicControl>().ToArray();

                    // Older versions of Honeywell OS appear to not handle scrolling views of one element but
                    // none -scrolling signature controls properly
                    if ((int)Build.VERSION.SdkInt <= 22)
                    {
                        // On API 22 and below, the scroll view's layout params depend on whether
                        // the page has a full-screen signature control.
                        _panelManager.SetScrollViewLayoutParams(!dynamicControls.OfType<DynamicFullScreenSignatureControl>().Any());
                    }

                    // GroupBy calls the key selector once per control in order, so the counter
                    // rises at each display index 0. Example: display indexes 0, 1, 0 in the
                    // middle panel give row 1 for the first two and row 2 for the third. A leading
                    // control with index 1 would fall into row 0.
                    var rows = dynamicControls
                        .GroupBy(c =>
                        {
                            if ((AndroidControlHelpers.DisplayIndex(c) == 0))
                            {
                                rowIndex++;
                            }

                            return new { c.PanelLocation, rowIndex };
                        });

                    foreach (var row in rows)
                    {
                        // Each definition can yield several wrappers. Each non-null wrapper is
                        // added to _controls before its view is created.
                        var ctls = row
                            .SelectMany(ctl =>
                                ControlFactory
                                    .Create(this, ctl, vm)
                                    .Select(controlWrapper =>
                                    {
                                        if (controlWrapper == null)
                                        {
                                            return null;
                                        }

                                        _controls?.Add(controlWrapper);
                                        var control = controlWrapper.Create(this);

                                        if (controlWrapper.SetTag(controlIndex))
                                        {
                                            controlIndex++;
                                        }

                                        return new { View = control, Control = ctl, Wrapper = controlWrapper };
                                    })).Where(ctl => ctl != null).ToArray();

                        var wrap = true;
                        View view;

                        // There's no automatic defaulting for 1.7 so do it manually
                        var padding = ctls.Length == 1 ? ctls.FirstOrDefault() : null;
                        var padLeft = 0;
                        var padRight = 0;
                        var padTop = 0;
                        var padBottom = 0;

                        // A single-control row uses the control's view directly, and the wrapper's
                        // ApplyPadding decides whether padding is applied; a missing wrapper means
                        // no padding.
                        if (ctls.Length == 1 && padding != null)
                        {
                            wrap = padding.Wrapper?.ApplyPadding ?? false;
                            view = padding.View;

                            if (padding.Control.Padding != null)
                            {
                                padLeft = padding.Control.Padding.Left;
                                padRight = padding.Control.Padding.Right;
                                padTop = padding.Control.Padding.Top;
                                padBottom = padding.Control.Padding.Bottom;
                            }
                        }
                        else
                        {
                            // Multi-control rows are placed into columns by display index and
                            // width through ControlFactory.CreateRow, and these rows always get
                            // padding.
                            var columns = ctls.Select(c => new ControlFactory.ViewPosition
                            {
                                View = c.View,
                                ColumnIndex = AndroidControlHelpers.DisplayIndex(c.Control),
                                ColumnWidth = AndroidControlHelpers.DisplayWidth(c.Control)
                            });

                            // Use the largest padding set on any of the controls in the row
                            if (ctls.Any(r => r.Control.Padding != null))
                            {
                                // Each side takes the largest value among the controls that define
                                // padding. Example: lefts of 4 and 12 give 12.
                                padLeft = ctls.Where(r => r.Control.Padding != null).Max(r => r.Control.Padding.Left);
                                padRight = ctls.Where(r => r.Control.Padding != null).Max(r => r.Control.Padding.Right);
                                padTop = ctls.Where(r => r.Control.Padding != null).Max(r => r.Control.Padding.Top);
                                padBottom = ctls.Where(r => r.Control.Padding != null).Max(r => r.Control.Padding.Bottom);
                            }

                            view = ControlFactory.CreateRow(this, columns);
                        }

                        if (view != null)
                        {
                            if (wrap)
                            {
                                // Left and right fall back to 10 dp when unset. Top and bottom
                                // keep the view's own padding unless the configured value is
                                // larger. Example: padTop 4 with view.PaddingTop 12 keeps 12.
                                var defPad = ContextExtensions.ConvertToPixels(this, 10);
                                view.SetPadding(padLeft == 0 ? defPad : ContextExtensions.ConvertToPixels(this, padLeft),
                                    padTop == 0 || padTop < view.PaddingTop ? view.PaddingTop : ContextExtensions.ConvertToPixels(this, padTop),
                                        padRight == 0 ? defPad : ContextExtensions.ConvertToPixels(this, padRight),
                                            padBottom == 0 || padBottom < view.PaddingBottom ? view.PaddingBottom : ContextExtensions.ConvertToPixels(this, padBottom));
                            }

                            // The row goes into the panel that its grouping key names.
                            _panelManager?.AddView(row.Key.PanelLocation, view);
                            var required = false;

                            foreach (var ctl in ctls)
                            {
                                ctl.Wrapper?.SetControlEnabledState(vm.PropertyBag);
                                if (ctl.Wrapper != null && ctl.Wrapper.SetControlVisbilityState(vm.PropertyBag, ViewStates.Gone))
                                {
                                    required = true;
                                }
                                // Hook runs after the enabled and visibility states are set, so
                                // each wrapper starts listening with its initial state already
                                // applied.
                                ctl.Wrapper?.Hook();
                            }

                            // Only run this if the anything within the row is hidden
                            if (ctls.Length > 1 && required)
                            {
                                // Check whether any column of the row holds more than one control
                                var hidden = ctls.GroupBy(c => c.Control.ColumnIndex)
                                    .Any(i => i.Count() > 1);

                                // If any column holds two or more controls, the state passed for
                                // hidden controls is Gone, so stacked controls collapse; otherwise
                                // it is Invisible, which keeps each column's space. Example:
                                // column indexes 0, 1, 1 use Gone; 0, 1, 2 use Invisible.
                                foreach (var ctl in ctls)
                                {
                                    ctl.Wrapper?.SetControlVisbilityState(vm.PropertyBag, hidden ? ViewStates.Gone : ViewStates.Invisible);
                                }
                            }
                        }
                    }
                }

                // The page is marked ready before focus is restored and the list state is
                // reapplied, so handlers raised from here on act on the new controls.
                _isNewPageLoading = false;

                ControlFactory.SetLastInputAction(_controls);
                _panelManager?.RestoreFocus(vm, _controls);

                if (_listEditingEnabled != null)
                {
                    SetListEditingState(_listEditingEnabled.Value);
                }

                completionSource.TrySetResult(0);
            });

            return completionSource.Task;
        }

        /// <summary>
        /// Check for page change. Supports posting and pre-eval expressions,
        /// as well as null actions to forward between pages automatically
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        private bool CheckPageChange(DynamicFormViewModelShared vm)
        {
            // Returns true when the page has a stacked layout, and LoadForm then skips its row
            // build. The three panels are built in the order top, middle, bottom, and any
            // exception is only logged.
            if (vm?.CurrentProcess?.CurrentPage?.PageLayout != null)
            {
                // Run on the UI thread to make sure this is inserted before the other elements
                RunOnUiThread(() =>
                {
                    try
                    {
                        CreateStack(vm.CurrentProcess.CurrentPage.PageLayout.Top, PanelLocation.Top);
                        CreateStack(vm.CurrentProcess.CurrentPage.PageLayout.Middle, PanelLocation.Middle);
                        CreateStack(vm.CurrentProcess.CurrentPage.PageLayout.Bottom, PanelLocation.Bottom);
                        // Run after all three stacks, so panels left without children can be
                        // hidden.
                        _panelManager.SetPanelVisibilityForNoChild();
                    }
                    catch (Exception ex)
                    {
                        global::Android.Util.Log.Debug("fluid", ex.Message);
                    }
                });

                return true;
            }

            return false;
        }

        private View CreateStack(StackContainer stackContainer, PanelLocation location)
        {
            var parentView = LayoutStacks(stackContainer, null, location);
            return parentView;
        }

        // Depth-first: builds the view for current, recurses into a container's contents with that
        // view as their parent, then adds the view to its own parent. A container's children are
        // therefore added before the container joins its parent. A BackgroundColor gives the view
        // a rounded rectangle background.
        private View LayoutStacks(IStackable current, View parent, PanelLocation location)
        {
            // Grab any orphan views and collate
            var view = CreateLayout(current, parent, location);
            var sp = current as StackContainer;

            if (sp != null)
            {
                if (view is LinearLayout linearLayout)
                {
                    foreach (var c in sp.Contents)
                    {
                        LayoutStacks(c, linearLayout, location);
                    }
                }
            }

            if (parent is LinearLayout l)
            {
                // Auto grow each stack panel by taking the 0th index child from the stack panel (which will be the inner view)
                // only if the parent is a grow outer view for a grow horizontal parent stack panel
                if (l.Tag != null && l.Tag.ToString().Contains("GrowOuter"))
                {
                    // For a grow outer container, the child goes into the container's first child,
                    // which is the stack layout itself.
                    l = l.GetChildAt(0) as LinearLayout;
                }

                // Top-level calls have no parent. Their returned view is the panel layout, which
                // is already attached.
                l.AddView(view);
            }

            var sp2 = current as StackContainer;

            // A background is applied only when BackgroundColor is set. Color.ParseColor throws on
            // a string it cannot parse.
            if (sp2 != null && !string.IsNullOrEmpty(sp2.BackgroundColor))
            {
                // Convert background and border colors to android color object
                var backgroundColor = Color.ParseColor(sp2.BackgroundColor);
                // A missing border colour draws a transparent stroke.
                var borderColor = string.IsNullOrEmpty(sp2.BorderColor) ? Color.Transparent : Color.ParseColor(sp2.BorderColor);

                // Create a new instance of drawable to add border and round corners
                var shape = new GradientDrawable();

                // Add rectangle shape to drawable
                shape.SetShape(ShapeType.Rectangle);

                // Add colors and border to shape
                shape.SetColor(backgroundColor);
                shape.SetStroke(sp2.BorderWidth, borderColor);
                // The corner radius falls back to 10 pixels when the configured radius is zero or
                // negative.
                shape.SetCornerRadius(sp2.BorderCornerRadius > 0 ? sp2.BorderCornerRadius : 10);

                // Assign generated drawable to view to change background color
                view.Background = shape;
            }

            return view;
        }

        // With no parent, the root stack container reuses the panel layout for its location. A
        // middle stack that directly holds a layout list uses the list panel instead. Nested
        // containers get new LinearLayouts, and stacked controls are created through LayoutFactory
        // and added to _controls.
        private View CreateLayout(IStackable stackable, View parent, PanelLocation location)
        {
            // This control is at the top of the stack
            if (parent == null)
            {
                if (stackable == null) return null;

                View v = null;
                var sp = (StackContainer)stackable;

                switch (location)
                {
                    case PanelLocation.Top:
                        return GetLinearlayout(sp, (LinearLayout)_panelManager.TopLayout);

                    case PanelLocation.Middle:

                        // This section is required to improve rendering of layout, when a list is present in the layout
                        // the actual new list is added to the panel on the list panel path 
                        if (sp.Contents.Any(c => c is StackedControl lb && lb.ControlDefinition.GetType() == typeof(LayoutListDefinition)))
                        {
                            return GetLinearlayout(sp, (LinearLayout)_panelManager.ListLayout);
                        }

                        return GetLinearlayout(sp, (LinearLayout)_panelManager.MiddleLayout);

                    case PanelLocation.Bottom:
                        return GetLinearlayout(sp, (LinearLayout)_panelManager.BottomLayout);

                    default:
                        return v;
                }
            }

            // 2. if the ct is of type Stack Panel, create it and add it to the tree,
            // linking it up to the parent.
            if (stackable is StackContainer kt)
            {
                return GetLinearlayout(kt, null, parent);
            }

            // It's a layout control
            if (stackable is StackedControl sc)
            {
                // This is a safe cast, because other types of controls don't have inner controls
                var l = parent as LinearLayout;

                // Spacing of the most recent container is converted to pixels and halved again for
                // the layout factory. Example: a stack spacing of 16 is stored as 8, and half of 8
                // dp in pixels is passed.
                var dp = 0;
                if (_containers.LastOrDefault() != null)
                {
                    dp = ContextExtensions.ConvertToPixels(this, _containers.LastOrDefault().Spacing);
                }

                // Pass the internal actions down to the layout controls and become the delegate for actions on child controls
                var layoutControlWrapper = LayoutFactory.Create(this, sc.ControlDefinition, ViewModel, _parentGravity, l?.Orientation ?? global::Android.Widget.Orientation.Horizontal, dp / 2, sc.Grow, _equalDistribution, false);

                // A weight-1 spacer goes in before a centre-aligned control only when the parent
                // has none yet, so each parent layout gets at most one.
                if (sc.ControlDefinition is IAlignmentControl && ((IAlignmentControl)sc.ControlDefinition).Alignment == LayoutAlignment.Centre && l.FindViewWithTag("dummyView") == null)
                {
                    _dummyView = new View(this)
                    {
                        LayoutParameters = new LinearLayout.LayoutParams(0, 0, 1),
                        Tag = "dummyView"
                    };

                    l.AddView(_dummyView);
                }

                var child = layoutControlWrapper?.Create(this) ?? null;
                _controls?.Add(layoutControlWrapper);
                layoutControlWrapper?.SetControlEnabledState(ViewModel.PropertyBag);
                // Enabled and visibility states come from the current property bag before Hook
                // starts listening. The created child is passed in for the visibility call.
                layoutControlWrapper?.SetControlVisbilityState(ViewModel.PropertyBag, ViewStates.Gone, child);
                layoutControlWrapper?.Hook();

                return child;
            }

            return null;
        }

        // Builds or reuses the LinearLayout for a stack container. It chooses layout params from
        // the grow, distribution and constraint settings, applies margins and records a
        // ContainerInfo. Returns the grow outer container when one was made, otherwise the layout.
        // It also sets _equalDistribution and _parentGravity for the controls created next.
        private LinearLayout GetLinearlayout(StackContainer sc, LinearLayout baseParent, View parent = null)
        {
            LinearLayout.LayoutParams lp;
            LinearLayout growOuterContainer = null;

            _equalDistribution = sc.Distribution == StackDistribution.Equally;

            if (sc.Grow)
            {
                // Zero width with weight 1 lets a growing stack share the parent's horizontal
                // space with its siblings.
                lp = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1);

                // A horizontal growing stack panel within a parent vertical stack panel will need to be surrounded
                // by an outer container, which contains it, this allows the horizontal stack panel to grow within
                // a vertical stack panel and only take up as much room as of the vertical stack panel, not overflow it
                if (parent is LinearLayout p && p.Orientation == global::Android.Widget.Orientation.Vertical)
                {
                    growOuterContainer = new LinearLayout(this)
                    {
                        LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                        Orientation = global::Android.Widget.Orientation.Horizontal,
                        Tag = sc.Name + "GrowOuter",
                        TransitionName = sc.Name + "GrowOuter"
                    };
                }
            }
            else
            {
                if (sc.Distribution == StackDistribution.EquallyAndFillRow || sc.Distribution == StackDistribution.Equally || sc.HasConstraintChild)
                {
                    // Equal or fill distributions and constraint children take the full width.
                    // Horizontal stacks wrap their height, while vertical ones fill it.
                    lp = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                        sc.Orientation == StackOrientation.Horizontal ? ViewGroup.LayoutParams.WrapContent : ViewGroup.LayoutParams.MatchParent);
                }
                else
                {
                    // If there is base parent (old v1.2 implementation of child layout) - use that for the layout params, if not use wrap content
                    lp = baseParent != null ? (LinearLayout.LayoutParams)baseParent.LayoutParameters : new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                }
            }

            // Set margins
            if (sc.Margins != null)
            {
                // Explicit margins take precedence, with leading and trailing mapped to left and
                // right.
                lp.SetMargins(sc.Margins.Leading, sc.Margins.Top,
                   sc.Margins.Trailing, sc.Margins.Bottom);
            }

            else
            {
                // Without explicit margins, the last container's spacing is converted to pixels
                // and halved on every side. Zero spacing leaves the margins as they are.
                if (_containers.LastOrDefault() != null)
                {
                    // Set margins of 5dp around each resizing control if no spacing value is set with
                    // default spacing, so that items do not appear directly adjacent to one another
                    var spacing = ContextExtensions.ConvertToPixels(this, _containers.LastOrDefault().Spacing);

                    if (spacing != 0)
                    {
                        spacing = spacing / 2;
                        lp.SetMargins(spacing, spacing, spacing, spacing);
                    }
                }
            }

            // A base parent, which is a panel layout, is used as the container and keeps its own
            // orientation. Otherwise a new layout tagged with the stack name is made.
            var container = baseParent ?? new LinearLayout(this)
            {
                Orientation = sc.Orientation == StackOrientation.Horizontal
                    ? global::Android.Widget.Orientation.Horizontal
                    : global::Android.Widget.Orientation.Vertical,
                Tag = sc.Name,
                TransitionName = sc.Name
            };

            if (sc.HasConstraintChild)
            {
                // A WeightSum of 1 makes the children's weights fractions of this container.
                container.WeightSum =  1;
            }

            // Stored in the field as well as applied, so the controls created next inherit this
            // container's alignment.
            _parentGravity = LayoutControlHelper.GetAlignment(sc.Alignment);
            container.SetGravity(_parentGravity);
            container.LayoutParameters = lp;

            if (growOuterContainer != null)
            {
                // Insert into grow outer container if exists for vertically applied
                // stack panels, where the stack panel itself has a horizontal orientation
                growOuterContainer.AddView(container);
            }

            // The info tracks the outermost view, so hiding a grow stack also hides its outer
            // container. Spacing is stored halved and truncated; for example, 5 becomes 2.
            var spacer = new ContainerInfo
            {
                Stack = growOuterContainer ?? container,
                VisibilityCondition = sc.VisibilityCondition,
                Spacing = (int)(sc.Spacing / 2.0)
            };

            // Visibility is evaluated against the current property bag right away, before the
            // container is recorded.
            spacer.SetContainerVisibilityState(ViewModel.PropertyBag);
            _containers.Add(spacer);

            return growOuterContainer ?? container;
        }

        #endregion

        #region IViewCache implementation

        // Reports the flag that ConfigurationChanged set when it created the cache.
        bool Smartphone.App.Android.Business.Controls.Framework.IViewCache.Enabled => _isViewCacheEnabled;

        object Smartphone.App.Android.Business.Controls.Framework.IViewCache.Get(object key)
        {
            // Returns null when there is no PrivateData or caching is off.
            return GetPrivateData()?.ViewCache?.Get(key);
        }

        void Smartphone.App.Android.Business.Controls.Framework.IViewCache.Add(object key, object value)
        {
            GetPrivateData()?.ViewCache?.Add(key, value);
        }

        // Caches views by reference identity, not by Equals, and ages entries by form reload
        // count. FormReload drops entries not added within the last _maxReloads reloads, then
        // trims the oldest entries while more than _maxControls remain.
        private class ViewCache
        {
            private readonly Dictionary<object, Entry> _viewCache;
            private readonly int _maxReloads;
            private readonly int _maxControls;

            private int _loadCount;

            public ViewCache(ControlCachingOptions options)
            {
                // Identity comparison keeps two equal but distinct keys as separate entries.
                _viewCache = new Dictionary<object, Entry>(new IdentityEqualityComparer<object>());
                // Missing or non-positive options fall back to 50 reloads and 200 controls.
                _maxReloads = options?.MaxPages > 0 ? options.MaxPages.Value : 50;
                _maxControls = options?.MaxControls > 0 ? options.MaxControls.Value : 200; // Leave some room for gc
            }

            public object Get(object key)
            {
                if (key == null || !_viewCache.TryGetValue(key, out var cacheEntry))
                {
                    return null;
                }

                return cacheEntry.Value;
            }

            public void Add(object key, object value)
            {
                if (key == null || value == null) return;

                // Adding an existing key replaces its entry and refreshes its load index. Reads
                // through Get do not refresh it.
                _viewCache[key] = new Entry { Value = value, LastLoadIndex = _loadCount };
            }

            /// <summary>
            /// Example: with _maxReloads at 50, the 60th reload gives a minLoadIndex of 10, so
            /// entries last added at load index 9 or earlier are removed. If 230 entries then
            /// remain with _maxControls at 200, the 30 with the lowest load index are removed.
            /// </summary>
            public void FormReload()
            {
                _loadCount++;

                // The counter still advances on an empty cache, so ages stay consistent for
                // entries added later.
                if (_viewCache.Count == 0) return;

                var minLoadIndex = _loadCount - _maxReloads;

                if (minLoadIndex > 0)
                {
                    // Remove the entries that have not been used within the allowed number of reloads
                    var removeKeys = _viewCache
                        .Where(kvp => kvp.Value.LastLoadIndex < minLoadIndex)
                        .Select(kvp => kvp.Key)
                        .ToList();

                    if (removeKeys.Count > 0)
                    {
                        removeKeys.ForEach(o => _viewCache.Remove(o));
                    }
                }

                if (_viewCache.Count > _maxControls)
                {
                    int extra = _viewCache.Count - _maxControls;

                    // The keys are copied to a list before removal, so the dictionary is not
                    // changed while it is being enumerated.
                    _viewCache
                        .OrderBy(kvp => kvp.Value.LastLoadIndex)
                        .Take(extra)
                        .Select(kvp => kvp.Key)
                        .ToList()
                        .ForEach(o => _viewCache.Remove(o));
                }
            }

            /// <summary>
            /// Returns a copy, so later cache changes do not alter the list handed to FormReload.
            /// </summary>
            public IList<object> GetKeys() => _viewCache.Keys.ToList();

            private class Entry
            {
                public object Value;
                /// <summary>
                /// Value of _loadCount when the entry was last added; FormReload compares it to
                /// decide eviction.
                /// </summary>
                public int LastLoadIndex;
            }
        }
        #endregion
    }
}
