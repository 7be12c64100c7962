/*
 * Checks and requests Android runtime permissions for the app's permission codes and turns each
 * request into a task that completes when the user answers. AssertPermission maps a code to one or
 * more manifest permissions and returns true at once if all are granted. Otherwise it stores a
 * PermissionTask in PermissionTaskList and asks through the current activity. The activity's
 * result handling then calls RequestPermissionsGranted or RequestPermissionsDenied, which find the
 * code again from the permission name, complete the stored task and show messages. A denial marks
 * the entry DoNotAskAgain, so later calls show an error instead of asking again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AndroidX.AppCompat.App;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.UI.Activities;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Device.Scanning;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Debugger = System.Diagnostics.Debugger;
using Gravity = Android.Views.GravityFlags;
using Manifest=Android.Manifest;
using Application = Android.App.Application;

namespace Smartphone.App.Android.Business.Providers
{
  public class PermissionProvider : IPermissionProvider
  {
    /// <summary>
    /// Holds one entry per permission code. Null means nothing is pending, while a PermissionTask
    /// means a request is outstanding or was denied.
    /// </summary>
    public Dictionary<PermissionCode, PermissionTask> PermissionTaskList { get; set; }

    private GpsStatus _gpsStatus;

    public GpsStatus GpsStatus
    {
      // Recomputes from live permission checks on every read, replacing whatever the setter
      // stored. On API 29 and later, fine location without background location gives
      // AuthorizedWhileUsing; older versions report Authorized as soon as fine location is
      // granted.
      get
      {
        if ((int) global::Android.OS.Build.VERSION.SdkInt >= 29)
          _gpsStatus = ContextCompat.CheckSelfPermission(Application.Context, Manifest.Permission.AccessFineLocation) != global::Android.Content.PM.Permission.Granted ? GpsStatus.Unauthorized : ContextCompat.CheckSelfPermission(Application.Context, Manifest.Permission.AccessBackgroundLocation) != global::Android.Content.PM.Permission.Granted ? GpsStatus.AuthorizedWhileUsing : GpsStatus.Authorized;
        else
          _gpsStatus = ContextCompat.CheckSelfPermission(Application.Context, Manifest.Permission.AccessFineLocation) != global::Android.Content.PM.Permission.Granted ? GpsStatus.Unauthorized : GpsStatus.Authorized;

        return _gpsStatus;
      }
      set => _gpsStatus = value;
    }

    public PermissionProvider()
    {
    }

    /// <summary>
    /// Every code starts with a null entry, so the dictionary indexers used elsewhere find a key
    /// for each listed code.
    /// </summary>
    private void InitialiseTaskList() =>
        PermissionTaskList = new Dictionary<PermissionCode, PermissionTask>()
        {
          { PermissionCode.GpsAccess, null },
          { PermissionCode.GpsAccessAllTime, null },
          { PermissionCode.WriteExternalStorage, null },
          { PermissionCode.Camera, null },
          { PermissionCode.Calender, null },
          { PermissionCode.PhoneInformationGathering, null },
          { PermissionCode.ActivityRecognition, null }
        };

    /// <summary>
    /// Replaces the whole dictionary, so any task still awaited from an earlier request is dropped
    /// without ever being completed.
    /// </summary>
    public void Initialise()
    {
      InitialiseTaskList();
      GpsStatus = GpsStatus.NotDetermined;
    }

    public Task<bool> AssertPermission(PermissionCode code, bool showError = true)
    {
      if (PermissionTaskList == null)
        InitialiseTaskList();

      var permissions = MapPermission(code);
      var hasPermission = false;

      // Stops at the first missing permission. For example, Calender needs both read and write
      // calendar, so a granted read with a denied write still counts as not granted.
      foreach (string permission in permissions)
      {
        hasPermission = ContextCompat.CheckSelfPermission(Application.Context, permission) == global::Android.Content.PM.Permission.Granted;

        if (!hasPermission)
          break;
      }

      if (hasPermission)
        return Task.FromResult(true);

      var activity = ApplicationState.Instance.CurrentActivity;
      // Without a current activity nothing can be asked, so the call answers false instead of
      // waiting.
      if (activity == null)
        return Task.FromResult(false);

      var permissionMessages = GetWarningMessages(code);

      // Only the first caller for a code starts a system request. Later callers, while that
      // request is pending, receive the same task, so one dialog answers them all.
      if (PermissionTaskList[code] == null)
      {
        var request = PermissionTaskList[code] = new PermissionTask() { ShowErrorMessage = showError };
        // Request code 0 is shared by every request; the callbacks identify the code from the
        // permission name instead.
        ActivityCompat.RequestPermissions(activity, permissions, 0);
        return request.TaskSource.Task;
      }
      else if (PermissionTaskList[code].DoNotAskAgain && PermissionTaskList[code].ShowErrorMessage)
      {
          // A denied entry is kept with DoNotAskAgain set, so instead of asking again the user
          // sees the localized warning, and the task already completed with false is returned
          // below.
          var notificationService = ServiceRegistry.RequestInstance<INotificationService>();
          notificationService?.ShowMessage(LocaleHelper.GetMessage(permissionMessages), NotificationType.Error);
      }

      return PermissionTaskList[code]?.TaskSource?.Task;
    }

    /// <summary>
    /// Completes the pending task for the code that owns this permission name with true. It then
    /// clears the entry so a later AssertPermission asks afresh. On API 30 and later, if fine
    /// location is granted while the system would still show a rationale for background location,
    /// the explanation dialog opens for the "all the time" request.
    /// </summary>
    public void RequestPermissionsGranted(string permission)
    {
      var permissionCode = GetPermissionCode(permission);
      bool showBackgroundPermissionMessage = (int) global::Android.OS.Build.VERSION.SdkInt >= 30 && permissionCode == PermissionCode.GpsAccess && ActivityCompat.ShouldShowRequestPermissionRationale(ApplicationState.Instance.CurrentActivity, Manifest.Permission.AccessBackgroundLocation);
      if (showBackgroundPermissionMessage)
      {
        var loggingProvider = ServiceRegistry.RequestInstance<ILoggingHandler>();
        loggingProvider?.LogMessage(LoggingLevel.Info, $"GpsStatus: {GpsStatus}. Allow all the time option is not granted, displaying explanation message why we need the option.");
        ShowPermissionExplanation(Manifest.Permission.AccessBackgroundLocation);
      }

      PermissionTaskList[permissionCode]?.TaskSource?.TrySetResult(true);
      PermissionTaskList[permissionCode] = null;

      // Queued notifications are flushed only when the registered service wraps a
      // NotificationService and no other permission request is still waiting for the user.
      var registeredNotificationService = ServiceRegistry.RequestService<INotificationService>();
      if (registeredNotificationService != null)
      {
        if (((NotificationServiceDecorator)registeredNotificationService).Implementation is NotificationService notificationService && !IsWaitingUserInput())
        {
          notificationService.ProcessQueuedMessages();
        }
      }
    }

    /// <summary>
    /// Returns false when the current activity is not MainActivity or for a storage denial, and
    /// true otherwise. On Android 10, a background-location denial that would still show a
    /// rationale opens the explanation dialog. When no rationale would be shown, showErrorMessage
    /// becomes false and the warning then depends on the stored ShowErrorMessage.
    /// </summary>
    public bool RequestPermissionsDenied(string permission)
    {
      var mainActivity = ApplicationState.Instance.CurrentActivity as MainActivity;
      if (mainActivity == null)
        return false;
      
      var showErrorMessage = true;
      if (global::Android.OS.Build.VERSION.SdkInt == global::Android.OS.BuildVersionCodes.Q && permission == Manifest.Permission.AccessBackgroundLocation)
      {
        showErrorMessage = ActivityCompat.ShouldShowRequestPermissionRationale(mainActivity, permission);

        if (showErrorMessage)
        {
          var loggingProvider = ServiceRegistry.RequestInstance<ILoggingHandler>();
          loggingProvider?.LogMessage(LoggingLevel.Info, $"GpsStatus: {GpsStatus}. Allow all the time option is not granted, displaying explanation message why we need the option.");
          ShowPermissionExplanation(permission);
        }
      }

      var permissionCode = GetPermissionCode(permission);
      var permissionMessages = GetWarningMessages(permissionCode);

      if (PermissionTaskList[permissionCode] != null)
      {
        // Completing with false lets awaiting callers continue. The entry is kept so further
        // AssertPermission calls see DoNotAskAgain.
        PermissionTaskList[permissionCode].DoNotAskAgain = true;
        PermissionTaskList[permissionCode].TaskSource?.TrySetResult(false);

        // Storage denials clear the entry and show no warning, so storage can be asked for again
        // on the next call.
        if (permissionCode == PermissionCode.WriteExternalStorage)
        {
          PermissionTaskList[permissionCode] = null;
          return false;
        }

        // showErrorMessage stays true except for Android 10 background location, so most denials
        // show the warning even when the request was made with showError false.
        if (showErrorMessage || PermissionTaskList[permissionCode].ShowErrorMessage)
        {
          var registeredNotificationService = ServiceRegistry.RequestInstance<INotificationService>();
          registeredNotificationService?.ShowMessage(LocaleHelper.GetMessage(permissionMessages), NotificationType.Error);
        }
      }

      return true;
    }

    /// <summary>
    /// True while any of the checked codes has a request that has not been denied. GpsAccessAllTime
    /// entries, such as the one ShowPermissionExplanation creates, do not affect the result.
    /// </summary>
    public bool IsWaitingUserInput()
    {
      return PermissionTaskList?[PermissionCode.GpsAccess] != null && !PermissionTaskList[PermissionCode.GpsAccess].DoNotAskAgain ||
             PermissionTaskList?[PermissionCode.Camera] != null && !PermissionTaskList[PermissionCode.Camera].DoNotAskAgain ||
             PermissionTaskList?[PermissionCode.WriteExternalStorage] != null && !PermissionTaskList[PermissionCode.WriteExternalStorage].DoNotAskAgain ||
             PermissionTaskList?[PermissionCode.Calender] != null && !PermissionTaskList[PermissionCode.Calender].DoNotAskAgain ||
             PermissionTaskList?[PermissionCode.PhoneInformationGathering] != null && !PermissionTaskList[PermissionCode.PhoneInformationGathering].DoNotAskAgain ||
             PermissionTaskList?[PermissionCode.ActivityRecognition] != null && !PermissionTaskList[PermissionCode.ActivityRecognition].DoNotAskAgain;
    }

    /// <summary>
    /// On Android 10 only, GpsAccess also asks for background location in the same request; on
    /// other versions background location is requested only through GpsAccessAllTime or the
    /// explanation dialog.
    /// </summary>
    private string[] MapPermission(PermissionCode permissionCode)
    {
      var permissionList = new List<string>();
      switch (permissionCode)
      {
        case PermissionCode.GpsAccess:
          permissionList.Add(Manifest.Permission.AccessFineLocation);
          
          if (global::Android.OS.Build.VERSION.SdkInt == global::Android.OS.BuildVersionCodes.Q)
            permissionList.Add(Manifest.Permission.AccessBackgroundLocation);

          break;
        case PermissionCode.GpsAccessAllTime:
          permissionList.Add(Manifest.Permission.AccessBackgroundLocation);
          break;
        case PermissionCode.Camera:
          permissionList.Add(Manifest.Permission.Camera);
          break;
        case PermissionCode.WriteExternalStorage:
          permissionList.Add(Manifest.Permission.WriteExternalStorage);
          break;
        case PermissionCode.Calender:
          permissionList.Add(Manifest.Permission.ReadCalendar);
          permissionList.Add(Manifest.Permission.WriteCalendar);
          break;
        case PermissionCode.PhoneInformationGathering:
          permissionList.Add(Manifest.Permission.ReadPhoneState);
          break;
        case PermissionCode.ActivityRecognition:
          permissionList.Add(Manifest.Permission.ActivityRecognition);
          break;
      }

      return permissionList.ToArray();
    }

    /// <summary>
    /// Both location codes share one message. Any code not listed, such as
    /// PhoneInformationGathering or ActivityRecognition, falls through to the phone message.
    /// </summary>
    private List<DynamicControlMessage> GetWarningMessages(PermissionCode code)
    {
      switch (code)
      {
        case PermissionCode.GpsAccess:
        case PermissionCode.GpsAccessAllTime:
          return AppMessages.LocationPermissionInfoMessage;
      }

      switch (code)
      {
        case PermissionCode.Calender:
          return AppMessages.CalendarPermissionInfoMessage;
        case PermissionCode.Camera:
          return AppMessages.CameraPermissionInfoMessage;
        case PermissionCode.WriteExternalStorage:
          return AppMessages.StoragePermissionInfoMessage;
        default:
          return AppMessages.PhonePermissionInfoMessage;
      }
    }

    /// <summary>
    /// Reverse of MapPermission, used by the callbacks. Either calendar permission maps to
    /// Calender, and any unrecognised name falls back to ActivityRecognition.
    /// </summary>
    private PermissionCode GetPermissionCode(string permission)
    {
      if (permission == Manifest.Permission.AccessFineLocation)
        return PermissionCode.GpsAccess;
      if (permission == Manifest.Permission.AccessBackgroundLocation)
        return PermissionCode.GpsAccessAllTime;
      if (permission == Manifest.Permission.WriteExternalStorage)
        return PermissionCode.WriteExternalStorage;
      if (permission == Manifest.Permission.Camera)
        return PermissionCode.Camera;
      if (permission == Manifest.Permission.WriteCalendar ||
          permission == Manifest.Permission.ReadCalendar)
        return PermissionCode.Calender;
      if (permission == Manifest.Permission.ReadPhoneState)
        return PermissionCode.PhoneInformationGathering;

      return PermissionCode.ActivityRecognition;
    }

    /// <summary>
    /// Shows an explanation dialog on the UI thread. When OK is pressed, it requests the given
    /// permission and marks MainActivity as being on the permission screen. TrySetResult keeps only
    /// the first outcome, so the returned task is true if the OK handler runs before the Display
    /// callback and false if the callback runs first. Below API 29 the task is already true before
    /// the dialog appears. The GpsAccessAllTime entry created here, with ShowErrorMessage false,
    /// gives the later callbacks a pending entry to complete or mark.
    /// </summary>
    public Task<bool> ShowPermissionExplanation(string permission)
    {
      var taskCompletion = new TaskCompletionSource<bool>();

      if ((int) global::Android.OS.Build.VERSION.SdkInt < 29)
        taskCompletion.TrySetResult(true);

      if (PermissionTaskList[PermissionCode.GpsAccessAllTime] == null)
      {
        PermissionTaskList[PermissionCode.GpsAccessAllTime] = new PermissionTask { ShowErrorMessage = false };
      }
      
      var configurationService = ServiceRegistry.RequestService<IConfigurationManager>();
      // A configured location message overrides the built-in localized explanation; a null or
      // empty setting falls back to the built-in text.
      var message = string.IsNullOrEmpty(configurationService?.LocationPermissionMessage) ? DynamicControlHelpers.CurrentLabel(AppMessages.LocationPermissionExplanationMessage) : configurationService.LocationPermissionMessage;

      ApplicationState.Instance.CurrentActivity.RunOnUiThread(() =>
      {
        var themedBuilder = new ThemedDialogBuilder(ApplicationState.Instance.CurrentActivity, false).Alert(DynamicControlHelpers.CurrentLabel(AppMessages.LocationPermissionLabel), message, false).SetNegativeButton(DynamicControlHelpers.CurrentLabel(SystemMessages.OKLabel), () =>
        {
          var requestPermission = new List<string> { permission };
          ActivityCompat.RequestPermissions(ApplicationState.Instance.CurrentActivity, requestPermission.ToArray(), 0);
          if (ApplicationState.Instance.CurrentActivity is MainActivity mainActivity)
          {
            mainActivity.ScreenType = OtherScreenType.Permission;
          }

          taskCompletion.TrySetResult(true);
        }, true);

        themedBuilder.Display(() =>
        {
          taskCompletion.TrySetResult(false);
        });
      });

      return taskCompletion.Task;
    }
  }
}
