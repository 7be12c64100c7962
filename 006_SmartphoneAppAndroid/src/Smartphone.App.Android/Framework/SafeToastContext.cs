/*
 * Context wrapper whose ApplicationContext hands out a window manager that catches errors from
 * AddView. SafeToastContext replaces ApplicationContext with ApplicationContextWrapper, which
 * intercepts only the "window" service and wraps it in WindowManagerWrapper. Every other service,
 * and every other window-manager call, goes straight to the wrapped object. A failing AddView is
 * logged as two warnings, message then stack trace, and is not rethrown.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Object = Java.Lang.Object;

namespace Smartphone.App.Android.Framework
{
    /// <summary>
    /// http://stackoverflow.com/questions/13549994/android-toast-exception-when-view-isnt-valid
    /// </summary>
    public sealed class SafeToastContext : ContextWrapper
    {
        private SafeToastContext(IntPtr javaReference, JniHandleOwnership transfer) :
            base(javaReference, transfer)
        {
        }

        public SafeToastContext(Context @base)
            : base(@base)
        {
            // Wraps the base context's application context once, and the same wrapper is returned
            // on every read of ApplicationContext.
            ApplicationContext = new ApplicationContextWrapper(BaseContext.ApplicationContext);
        }

        public SafeToastContext(Context @base, Toast toast)
            : base(@base)
        {
            // Just to be safe, make sure application context has a safe WindowManager
            ApplicationContext = new ApplicationContextWrapper(BaseContext.ApplicationContext);
        }

        public override Context ApplicationContext { get; }

        private class ApplicationContextWrapper : ContextWrapper
        {
            public ApplicationContextWrapper(Context con)
                : base(con)
            {
            }

            public override Object GetSystemService(string name)
            {
                // "window" is the value of Context.WindowService; a new wrapper is created on each
                // request.
                if ("window".Equals(name))
                {
                    // Return safe WindowManager
                    return new WindowManagerWrapper(BaseContext.GetSystemService(name).JavaCast<IWindowManager>());
                }

                return base.GetSystemService(name);
            }
        }

        private class WindowManagerWrapper : Object, IWindowManager
        {
            private readonly IWindowManager _manager;

            public WindowManagerWrapper(IWindowManager manager)
            {
                _manager = manager;
            }

            /// <summary>
            /// Releases this peer first, then disposes the wrapped window manager.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
                _manager.Dispose();
            }

            public void AddView(View view, ViewGroup.LayoutParams @params)
            {
                try
                {
                    _manager?.AddView(view, @params);
                }
                catch (Throwable throwable)
                {
                    // Throwable covers Java exceptions raised by the platform's AddView, so the
                    // caller continues without an exception.
                    ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(LoggingLevel.Warning, throwable.Message);
                    ServiceRegistry.RequestService<ILoggingHandler>()?.LogMessage(LoggingLevel.Warning, throwable.StackTrace);
                }
            }

            public void RemoveView(View view)
            {
                // Only AddView is guarded; removal and layout updates pass failures through
                // unchanged.
                _manager?.RemoveView(view);
            }

            public void UpdateViewLayout(View view, ViewGroup.LayoutParams @params)
            {
                _manager?.UpdateViewLayout(view, @params);
            }

            public void RemoveViewImmediate(View view)
            {
                _manager?.RemoveViewImmediate(view);
            }

            /// <summary>
            /// Null when there is no wrapped manager, matching the null-conditional forwarding of
            /// the other members.
            /// </summary>
            public Display DefaultDisplay => _manager?.DefaultDisplay;
        }
    }
}
