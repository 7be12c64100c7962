/*
 * Holds shared app-wide state. FileTransferContract supplies the content-provider authority and
 * URIs used for file transfer. ApplicationState is a singleton that tracks the current activity
 * and exposes a wait handle that is signalled while an activity is visible. Setting
 * CurrentActivity sets IsVisible, which in turn sets or resets the ManualResetEvent behind
 * VisibleWaitEvent.
 */
using System.Threading;
using Android.App;
using Android.Locations;
using Java.Util;

namespace Smartphone.App.Android.Business;

public class FileTransferContract
{
    public static string FluidUri = "com.pelsaro.fluid";
    /// <summary>
    /// Authority and the URIs below are computed once, when the type is initialised. Reassigning
    /// FluidUri later does not update them.
    /// </summary>
    public static string Authority = FluidUri + ".FileTransferProvider";

    public static global::Android.Net.Uri ContentBaseUri =
        global::Android.Net.Uri.Parse("content://" + Authority);

    public static global::Android.Net.Uri ContentBaseFolderUri =
        global::Android.Net.Uri.Parse("content://" + Authority + "/files");

    public FileTransferContract()
    {
    }
}

public class ApplicationState
{
    public  const string DialogAction = "com.pelsaro.fluid.Dialog";
    public  const string NotificationParcelableExtra = "com.pelsaro.fluid.Dialog.Details"; 
    public const string MapViewPosition = "com.pelsaro.fluid.MapPosition";
    public const string MapViewRoute = "com.pelsaro.fluid.MapRoute";

    /// <summary>
    /// Instance always returns this object, but the constructor is public, so other instances with
    /// their own independent state can still be created.
    /// </summary>
    private static readonly ApplicationState instance = new ApplicationState();

    private bool _isVisible;
    private ManualResetEvent _resetEvent;
    private Activity _activity;

    public ApplicationState()
    {
        _resetEvent = new ManualResetEvent(false);
    }

    public static ApplicationState Instance => instance;

    public bool IsVisible
    {
        get
        {
            return _isVisible;
        }
        protected set
        {
            _isVisible = value;
            // Keeps the event in step with visibility. Set releases every thread waiting on
            // VisibleWaitEvent, and Reset makes later waits block until an activity becomes
            // visible again.
            if(_isVisible)
            {
                _resetEvent.Set();
            }
            else
            {
                _resetEvent.Reset();
            }
        }
    }

    public Activity CurrentActivity
    {
        get => _activity;
        set 
        {
            _activity = value;
            // Assigning null marks the app as not visible, and any non-null activity marks it as
            // visible.
            IsVisible = _activity != null;
        }
    }

    public LocationManager LocationManager { get; set; }

    public WaitHandle VisibleWaitEvent => _resetEvent;

    public bool IsSipVisible { get; set; }
}
