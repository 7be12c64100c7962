/*
 * Adapts a Java frame-source listener to .NET events. The Java side calls OnFrameOutput or
 * OnStateChanged, and each wraps its arguments in an EventArgs object and raises the matching
 * handler with the sender given at construction. Observation callbacks do nothing. IsEmpty reports
 * whether any handler is still attached.
 */
using System;
using Android.Runtime;
using Java.Lang;
using Evsanix.DataCapture.Core.Additions;
using Evsanix.DataCapture.Core.Data;

namespace Evsanix.DataCapture.Core.Source
{
    public class FrameOutputEventArgs : EventArgs
    {
        /// <summary>
        /// The constructor arguments are kept in read-only fields and cannot change after creation.
        /// </summary>
        private readonly IFrameSource source;
        private readonly IFrameData frameData;

        public FrameOutputEventArgs(IFrameSource source, IFrameData frameData)
        {
            this.source = source;
            this.frameData = frameData;
        }
    }

    public class FrameSourceStateChangedEventArgs : EventArgs
    {
        private readonly IFrameSource source;
        private readonly FrameSourceState state;

        public FrameSourceStateChangedEventArgs(IFrameSource source, FrameSourceState newState)
        {
            this.source = source;
            state = newState;
        }
    }

    internal class FrameSourceListenerImplementor : Java.Lang.Object, IFrameSourceListener
    {
        /// <summary>
        /// Given as the sender of each raised event instead of this listener object, and checked
        /// for null once in the constructor.
        /// </summary>
        private readonly object sender;

        public EventHandler<FrameOutputEventArgs> OnFrameOutputHandler;
        public EventHandler<FrameSourceStateChangedEventArgs> OnStateChangedHandler;

        public FrameSourceListenerImplementor(object sender)
        {
            this.sender = ArgumentValidation.RequireNotNull(sender, nameof(sender));
        }

        public void OnFrameOutput(IFrameSource source, IFrameData frameData)
        {
            // The null-conditional call makes a frame with no subscriber a no-op.
            OnFrameOutputHandler?.Invoke(sender, new FrameOutputEventArgs(source, frameData));
        }

        public void OnObservationStarted(IFrameSource source)
        {
            // not supported
        }

        public void OnObservationStopped(IFrameSource source)
        {
            // not supported
        }

        public void OnStateChanged(IFrameSource source, FrameSourceState newState)
        {
            OnStateChangedHandler?.Invoke(sender, new FrameSourceStateChangedEventArgs(source, newState));
        }

        internal static bool IsEmpty(FrameSourceListenerImplementor value)
        {
            // True only when both handlers are null. Passing a null listener throws a
            // NullReferenceException.
            return value.OnFrameOutputHandler == null &&
                   value.OnStateChangedHandler == null;
        }
    }
}
