using System;
using Evsanix.DataCapture.Core.Common.Async;

namespace Evsanix.DataCapture.Core.Additions
{
    /// <summary>
    /// A java.lang.Runnable that runs a managed action, for the SDK calls that report completion.
    /// </summary>
    public sealed class Runnable : Java.Lang.Object, Java.Lang.IRunnable
    {
        readonly Action action;

        public Runnable(Action action)
        {
            this.action = ArgumentValidation.RequireNotNull(action, nameof(action));
        }

        public void Run() => action();
    }

    /// <summary>
    /// A Callback&lt;Boolean&gt; that hands the result to a managed action.
    /// </summary>
    public sealed class BoolCallback : Java.Lang.Object, ICallback
    {
        readonly Action<bool> action;

        public BoolCallback(Action<bool> action)
        {
            this.action = ArgumentValidation.RequireNotNull(action, nameof(action));
        }

        public void Run(Java.Lang.Object result) => action(((Java.Lang.Boolean)result).BooleanValue());
    }
}
