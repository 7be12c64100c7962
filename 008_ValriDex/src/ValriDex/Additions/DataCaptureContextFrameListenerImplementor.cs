/*
 * Relays Java frame-listener callbacks to managed delegates.
 * DataCaptureContextFrameListenerImplementor implements the Java listener interface. Each
 * frame-processing callback wraps its context and frame in a FrameProcessingEventArgs and invokes
 * the matching handler field. IsEmpty reports whether both handler fields are null.
 */
using System;
using Evsanix.DataCapture.Core.Data;
using static Evsanix.DataCapture.Core.Additions.ArgumentValidation;

namespace Evsanix.DataCapture.Core.Capture
{
    public class FrameProcessingEventArgs : EventArgs
    {
        readonly DataCaptureContext dataCaptureContext;
        readonly IFrameData frameData;

        public FrameProcessingEventArgs(
            DataCaptureContext dataCaptureContext,
            IFrameData frameData
        )
        {
            this.dataCaptureContext = dataCaptureContext;
            this.frameData = frameData;
        }
    }

    internal sealed class DataCaptureContextFrameListenerImplementor : Java.Lang.Object, IDataCaptureContextFrameListener
    {
        readonly DataCaptureContext sender;

        public EventHandler<FrameProcessingEventArgs> OnFrameProcessingFinishedHandler;
        public EventHandler<FrameProcessingEventArgs> OnFrameProcessingStartedHandler;

        public DataCaptureContextFrameListenerImplementor(DataCaptureContext sender)
        {
            // The stored context becomes the sender of every forwarded event, in place of the
            // context argument the Java callback supplies.
            this.sender = RequireNotNull(sender, nameof(sender));
        }

        public void OnFrameProcessingFinished(DataCaptureContext dataCaptureContext, IFrameData frame)
        {
            // The null-conditional reads the handler field once, so when no handler is set the
            // callback does nothing.
            OnFrameProcessingFinishedHandler?.Invoke(
                sender,
                new FrameProcessingEventArgs(dataCaptureContext, frame)
            );
        }

        public void OnFrameProcessingStarted(DataCaptureContext dataCaptureContext, IFrameData frame)
        {
            OnFrameProcessingStartedHandler?.Invoke(
                sender,
                new FrameProcessingEventArgs(dataCaptureContext, frame)
            );
        }

        /// <summary>
        /// Required by the listener interface; observation start and stop are not forwarded to any
        /// handler.
        /// </summary>
        public void OnObservationStarted(DataCaptureContext dataCaptureContext)
        {
            // do nothing
        }

        public void OnObservationStopped(DataCaptureContext dataCaptureContext)
        {
            // do nothing
        }

        /// <summary>
        /// True only when neither frame handler is set; the observation callbacks play no part.
        /// </summary>
        internal static bool IsEmpty(DataCaptureContextFrameListenerImplementor value) =>
            value.OnFrameProcessingFinishedHandler == null &&
            value.OnFrameProcessingStartedHandler == null;
    }
}
