// Stand-in for the Java classes of com.evsanix.datacapture.core.source, .common.feedback, .ui and .internal.sdk.time (Evsanix Data Capture SDK).
using System.Collections.Generic;
using com.evsanix.datacapture.barcode.data;
using com.evsanix.datacapture.core.capture;
using Java.Interop.StandIn;

namespace com.evsanix.datacapture.core.source
{
    public interface FrameSource
    {
    }

    public enum FrameSourceState
    {
        OFF,
        ON,
    }

    public sealed class CameraSettings
    {
    }

    /// <summary>The device's back camera: contexts that use it start when it is switched on, and it passes on what it sees.</summary>
    public sealed class Camera : FrameSource
    {
        internal static readonly Camera defaultCamera = new Camera();

        readonly List<DataCaptureContext> contexts = new List<DataCaptureContext>();
        FrameSourceState state = FrameSourceState.OFF;

        public static Camera getDefaultCamera(CameraSettings settings) => defaultCamera;

        public FrameSourceState getCurrentState() => state;

        public FrameSourceState getDesiredState() => state;

        internal void attach(DataCaptureContext context)
        {
            if (!contexts.Contains(context))
                contexts.Add(context);
        }

        public void switchToDesiredState(FrameSourceState desired) => switchToDesiredState(desired, null);

        public void switchToDesiredState(FrameSourceState desired, object callback)
        {
            state = desired;
            if (state == FrameSourceState.ON)
                foreach (var context in contexts.ToArray())
                    context.started();
            if (callback != null)
                JavaVM.Call(callback, "run", "(Ljava/lang/Object;)V", new Java.Lang.Boolean(true));
        }

        internal void present(Barcode barcode)
        {
            if (state != FrameSourceState.ON)
                return;
            foreach (var context in contexts.ToArray())
                context.process(barcode);
        }
    }
}

namespace com.evsanix.datacapture.core.common.feedback
{
    public sealed class Vibration
    {
        static readonly Vibration defaultVibration = new Vibration();

        public static Vibration getDefaultVibration() => defaultVibration;
    }

    public sealed class Sound
    {
    }

    public sealed class Feedback
    {
        readonly Vibration vibration;
        readonly Sound sound;

        public Feedback(Vibration vibration, Sound sound)
        {
            this.vibration = vibration;
            this.sound = sound;
        }

        public Vibration getVibration() => vibration;

        public Sound getSound() => sound;
    }
}

namespace com.evsanix.datacapture.core.ui
{
    public sealed class DataCaptureView
    {
        readonly List<control.Control> controls = new List<control.Control>();

        public static DataCaptureView newInstance(Android.Content.Context context, DataCaptureContext dataCaptureContext) => new DataCaptureView();

        public void addControl(control.Control control) => controls.Add(control);
    }
}

namespace com.evsanix.datacapture.core.ui.control
{
    public interface Control
    {
    }

    public sealed class TorchSwitchControl : Control
    {
        public TorchSwitchControl(Android.Content.Context context)
        {
        }
    }
}

namespace com.evsanix.datacapture.core.ui.viewfinder
{
    public interface Viewfinder
    {
    }

    public sealed class LaserlineViewfinder : Viewfinder
    {
    }

    public sealed class RectangularViewfinder : Viewfinder
    {
    }
}

namespace com.evsanix.datacapture.core.@internal.sdk.time
{
    public sealed class TimeInterval
    {
        readonly float value;

        TimeInterval(float value)
        {
            this.value = value;
        }

        public static TimeInterval seconds(float seconds) => new TimeInterval(seconds);

        public float asSeconds() => value;
    }
}
