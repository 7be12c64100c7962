/*
 * Relays Java context-listener callbacks to managed delegates, with one handler field per event.
 * Frame-source changes, mode additions and removals, and status changes each build an event-args
 * object holding the context and the new value. Each then invokes its handler, passing the context
 * given at construction as the sender. Observation start and stop callbacks are accepted but
 * ignored. IsEmpty lets the owner check whether any of the four handlers is still set.
 */
using System;
using Evsanix.DataCapture.Core.Additions;
using Evsanix.DataCapture.Core.Common;
using Evsanix.DataCapture.Core.Source;

namespace Evsanix.DataCapture.Core.Capture
{

    public class FrameSourceChangedEventArgs : EventArgs
    {
        readonly DataCaptureContext dataCaptureContext;
        readonly IFrameSource frameSource;

        public FrameSourceChangedEventArgs(DataCaptureContext dataCaptureContext, IFrameSource frameSource)
        {
            this.dataCaptureContext = dataCaptureContext;
            this.frameSource = frameSource;
        }
    }

    /// <summary>
    /// Shared by the mode-added and mode-removed events; which event fired is known only from the
    /// handler that receives it.
    /// </summary>
    public class ModeChangedEventArgs : EventArgs
    {
        readonly DataCaptureContext dataCaptureContext;
        readonly IDataCaptureMode mode;

        public ModeChangedEventArgs(DataCaptureContext dataCaptureContext, IDataCaptureMode mode)
        {
            this.dataCaptureContext = dataCaptureContext;
            this.mode = mode;
        }
    }

    public class StatusChangedEventArgs : EventArgs
    {
        readonly DataCaptureContext dataCaptureContext;
        readonly ContextStatus status;

        public StatusChangedEventArgs(DataCaptureContext dataCaptureContext, ContextStatus status)
        {
            this.dataCaptureContext = dataCaptureContext;
            this.status = status;
        }
    }

    internal sealed class DataCaptureContextListenerImplementor : Java.Lang.Object, IDataCaptureContextListener
    {
        readonly DataCaptureContext sender;

        public EventHandler<FrameSourceChangedEventArgs> OnFrameSourceChangedHandler;
        public EventHandler<ModeChangedEventArgs> OnModeAddedHandler;
        public EventHandler<ModeChangedEventArgs> OnModeRemovedHandler;
        public EventHandler<StatusChangedEventArgs> OnStatusChangedHandler;

        public DataCaptureContextListenerImplementor(DataCaptureContext sender)
        {
            // The sender stored here is passed to all four events, not the dataCaptureContext
            // argument of the callback.
            this.sender = ArgumentValidation.RequireNotNull(sender, nameof(sender));
        }

        public void OnFrameSourceChanged(DataCaptureContext dataCaptureContext, IFrameSource frameSource)
        {
            // With no handler attached the call does nothing. The field is read once, so clearing
            // it from another thread between the check and the call does not throw.
            OnFrameSourceChangedHandler?.Invoke(
                sender,
                new FrameSourceChangedEventArgs(dataCaptureContext, frameSource)
            );
        }

        public void OnModeAdded(DataCaptureContext dataCaptureContext, IDataCaptureMode mode)
        {
            OnModeAddedHandler?.Invoke(
                sender,
                new ModeChangedEventArgs(dataCaptureContext, mode)
            );
        }

        public void OnModeRemoved(DataCaptureContext dataCaptureContext, IDataCaptureMode mode)
        {
            OnModeRemovedHandler?.Invoke(
                sender,
                new ModeChangedEventArgs(dataCaptureContext, mode)
            );
        }

        /// <summary>
        /// The observation callbacks are part of the listener interface but have no managed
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

        public void OnStatusChanged(DataCaptureContext dataCaptureContext, ContextStatus status)
        {
            OnStatusChangedHandler?.Invoke(
                sender,
                new StatusChangedEventArgs(dataCaptureContext, status)
            );
        }

        /// <summary>
        /// True only if all four handlers are null; it becomes false as soon as any one is
        /// assigned.
        /// </summary>
        internal static bool IsEmpty(DataCaptureContextListenerImplementor value) =>
            value.OnFrameSourceChangedHandler == null &&
            value.OnModeAddedHandler == null &&
            value.OnModeRemovedHandler == null &&
            value.OnStatusChangedHandler == null;
    }
}
