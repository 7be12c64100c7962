using System;

namespace Smartphone.App.Android.UI.Activities.ScanActivity
{
    /// <summary>
    /// An overlay of a scan activity that can ask the activity to close
    /// </summary>
    public interface ICloseable
    {
        event Action<EventArgs> OnClose;
    }
}
