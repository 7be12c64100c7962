/*
 * Adapts a Java torch listener to one .NET event. Each OnTorchStateChanged call wraps the state in
 * TorchEventArgs and raises Handler with the stored sender. IsEmpty reports whether no handler is
 * left.
 */
using System;
using Android.Runtime;
using Java.Lang;
using Evsanix.DataCapture.Core.Additions;
using Object = Java.Lang.Object;

namespace Evsanix.DataCapture.Core.Source
{
    public class TorchEventArgs : EventArgs
    {
        private readonly TorchState state;

        public TorchEventArgs(TorchState state)
        {
            this.state = state;
        }
    }

    internal class TorchListenerImplementor : Object, ITorchListener
    {
        private readonly object sender;

        public EventHandler<TorchEventArgs> Handler;

        public TorchListenerImplementor(object sender)
        {
            this.sender = ArgumentValidation.RequireNotNull(sender, nameof(sender));
        }

        public void OnTorchStateChanged(TorchState state)
        {
            // With no handler attached, the state change is dropped.
            Handler?.Invoke(sender, new TorchEventArgs(state));
        }

        internal static bool IsEmpty(TorchListenerImplementor value)
        {
            // A null argument throws NullReferenceException here.
            return value.Handler == null;
        }
    }
}
