// Stand-in for the Java classes of com.evsanix.datacapture.core.capture and .common (Evsanix Data Capture SDK): the context and its licence status.
using System.Collections.Generic;
using com.evsanix.datacapture.barcode.data;
using com.evsanix.datacapture.core.common;
using com.evsanix.datacapture.core.source;
using Java.Interop.StandIn;

namespace com.evsanix.datacapture.core.common
{
    public sealed class ContextStatus
    {
        readonly int code;
        readonly string message;
        readonly bool valid;

        internal ContextStatus(int code, string message, bool valid)
        {
            this.code = code;
            this.message = message;
            this.valid = valid;
        }

        public int getCode() => code;

        public string getMessage() => message;

        public bool isValid() => valid;
    }
}

namespace com.evsanix.datacapture.core.capture
{
    public interface DataCaptureMode
    {
    }

    public sealed class DataCaptureContextBuilder
    {
        readonly string licenseKey;

        internal DataCaptureContextBuilder(string licenseKey)
        {
            this.licenseKey = licenseKey;
        }

        public DataCaptureContextBuilder deviceName(string name) => this;

        public DataCaptureContextBuilder frameworkName(string name) => this;

        public DataCaptureContextBuilder frameworkVersion(string version) => this;

        public DataCaptureContext build() => new DataCaptureContext(licenseKey);
    }

    public sealed class DataCaptureContext
    {
        const string ListenerStatus = "(Lcom/evsanix/datacapture/core/capture/DataCaptureContext;Lcom/evsanix/datacapture/core/common/ContextStatus;)V";

        readonly ContextStatus status;
        readonly List<object> listeners = new List<object>();
        readonly List<DataCaptureMode> modes = new List<DataCaptureMode>();
        FrameSource frameSource;
        bool running;

        internal DataCaptureContext(string licenseKey)
        {
            status = CheckLicense(licenseKey);
        }

        /// <summary>
        /// The licence check. The stand-in has no licence keys of its own and accepts none: every key is refused.
        /// </summary>
        static ContextStatus CheckLicense(string licenseKey) =>
            new ContextStatus(1026, "The license key is invalid.", false);

        internal bool licensed => status.isValid();

        public static DataCaptureContextBuilder builder(string licenseKey) => new DataCaptureContextBuilder(licenseKey);

        /// <summary>A listener learns the licence status once the context runs (its camera is on), or at once if it runs already.</summary>
        public void addListener(object listener)
        {
            listeners.Add(listener);
            if (running)
                JavaVM.Call(listener, "onStatusChanged", ListenerStatus, this, status);
        }

        public void removeListener(object listener) => listeners.Remove(listener);

        public void addMode(DataCaptureMode mode) => modes.Add(mode);

        public void removeMode(DataCaptureMode mode) => modes.Remove(mode);

        public FrameSource getFrameSource() => frameSource;

        public void setFrameSource(FrameSource source, object whenDone)
        {
            frameSource = source;
            (source as Camera)?.attach(this);
            if (whenDone != null)
                JavaVM.Call(whenDone, "run", "()V");
        }

        internal void started()
        {
            if (running)
                return;
            running = true;
            foreach (var listener in listeners.ToArray())
                JavaVM.Call(listener, "onStatusChanged", ListenerStatus, this, status);
        }

        internal void process(Barcode barcode)
        {
            foreach (var mode in modes.ToArray())
                (mode as global::com.evsanix.datacapture.barcode.capture.BarcodeCapture)?.process(barcode);
        }
    }
}
