/*
 * Guards a single nullable instance behind a lock and runs actions against it only while it is
 * set. Every invoker locks the same object, reads the current instance, skips the call when it is
 * null, and routes exceptions to chained handlers before running one Finally action. An optional
 * initialise action runs on every Set and an optional cleanup action runs on Clear, both logging
 * failures. SetIfNoInstance creates the instance lazily under the lock, and Result returns a value
 * or default. Calls nest safely on one thread because C# lock is re-entrant, which the creator
 * relies on when it calls Set.
 */
using System;

namespace Smartphone.App.Android.UI.Activities.ScanActivity
{
    /// <summary>
    /// Proxy object between references and thread critical objects to alleviate
    /// chance of concurrent modification etc
    /// </summary>
    public class SafeCaller<T>
        where T : class
    {
        /// <summary>
        /// Passing a shared lock object lets several SafeCallers serialise against each other;
        /// otherwise each gets its own.
        /// </summary>
        private readonly object _lockObject;
        private T _instance;

        /// <summary>
        /// Runs inside Clear while the instance is still set, so the cleanup sees the old value.
        /// </summary>
        private SafeCallerInvokerAction<T> _cleanAction;
        /// <summary>
        /// Runs inside Set after the new instance is stored, so it acts on the new value and is
        /// skipped when null is set.
        /// </summary>
        private SafeCallerInvokerBase<T> _initialiseAction;

        /// <summary>
        /// Both hooks get an OnErrorLog handler, so failures in them are logged instead of thrown.
        /// </summary>
        public SafeCaller(object lockObject = null, Action<T> cleanupAction = null, Action<T> initialiseAction = null)
        {
            _lockObject = lockObject ?? new object();
            if (cleanupAction != null)
            {
                SetCleanup(cleanupAction)
                    .OnErrorLog("Cleanup Failed");
            }
            if (initialiseAction != null)
            {
                _initialiseAction = this.ForRequest(initialiseAction)
                    .OnErrorLog("Initialisation Failed");
            }
        }

        public bool HasValue
        {
            get
            {
                lock (_lockObject)
                {
                    return _instance != null;
                }
            }
        }

        /// <summary>
        /// Replacing the instance does not run the cleanup on the old one; only Clear does that.
        /// </summary>
        public SafeCaller<T> Set(T instance)
        {
            lock (_lockObject)
            {
                _instance = instance;
                _initialiseAction?.Invoke();
            }
            return this;
        }

        /// <summary>
        /// Only builds the creator; nothing happens until Invoke is called on it.
        /// </summary>
        public SafeCallerCreator<T> SetIfNoInstance(Func<T> instanceCreator) => new SafeCallerCreator<T>(this, instanceCreator);
        /// <summary>
        /// Replaces any earlier cleanup, and the returned invoker lets error handlers be chained on
        /// it.
        /// </summary>
        public SafeCallerInvokerAction<T> SetCleanup(Action<T> cleanup)
        {
            _cleanAction = ForRequest(cleanup);
            return _cleanAction;
        }

        /// <summary>
        /// Removes resources from "thread safe object.
        /// </summary>
        public SafeCaller<T> Clear()
        {
            lock (_lockObject)
            {
                _cleanAction?.Invoke();
                _instance = null;
            }
            return this;
        }

        /// <summary>
        /// Prepare call to supplied method based on instance inside of safe caller. Chain with other methods as necessary
        /// </summary>
        public SafeCallerInvokerAction<T> ForRequest(Action<T> method) => new SafeCallerInvokerAction<T>(this, method);
        /// <summary>
        /// Runs straight away with no error handler, so exceptions thrown by the method are caught
        /// and discarded.
        /// </summary>
        public void Invoke(Action<T> method) => new SafeCallerInvokerAction<T>(this, method).Invoke();

        /// <summary>
        /// Returns a builder; the call happens only on InvokeForResult.
        /// </summary>
        public SafeCallerInvoker<T, TResult> Result<TResult>(Func<T, TResult> method) =>
            new SafeCallerInvoker<T, TResult>(this, method);



        public class SafeCallerCreator<T1> : SafeCallerInvokerBase<T1>
            where T1: class
        {
            private readonly Func<T1> _creatorFunc;
            public SafeCallerCreator(SafeCaller<T1> caller, Func<T1> creatorFunc) : base(caller)
            {
                _creatorFunc = creatorFunc;
            }

            /// <summary>
            /// The check and the creation happen under one lock, so two threads cannot both create
            /// an instance.
            /// </summary>
            public override void Invoke()
            {
                lock (_safeCaller._lockObject)
                {
                    try
                    {
                        if(_safeCaller._instance == null)
                        {
                            var result = _creatorFunc();
                            if (result == null)
                            {
                                // A null from the creator is turned into an exception so it
                                // reaches the OnError handlers instead of silently leaving no
                                // instance.
                                throw new NullReferenceException("Creator function returned a null instance");
                            }
                            // Set takes the same lock again, which is allowed because the current
                            // thread already holds it, and it also runs the initialise action.
                            _safeCaller.Set(result);
                        }
                    }
                    catch (Exception ex)
                    {
                        _onException?.Invoke(ex);
                    }
                    finally
                    {
                        _finally?.Invoke();
                    }
                }
            }
        }

        /// <summary>
        /// Prepare an action or call to be used on "thread safe object": usesase for "for request()" above
        /// </summary>
        public class SafeCallerInvokerAction<T1> : SafeCallerInvokerBase<T1> where T1 : class
        {
            private readonly Action<T1> _method;

            public SafeCallerInvokerAction(SafeCaller<T1> safeCaller, Action<T1> method) : base(safeCaller)
            {
                _method = method;
            }
            public override void Invoke()
            {
                lock (_safeCaller._lockObject)
                {
                    try
                    {
                        var value = _safeCaller._instance;
                        // With no instance the method is skipped silently and no error handler
                        // runs, though Finally still does.
                        if (value != null)
                        {
                            _method?.Invoke(value);
                        }
                    }
                    catch (Exception ex)
                    {
                        _onException?.Invoke(ex);
                    }
                    finally
                    {
                        _finally?.Invoke();
                    }
                }
            }
        }

        public class SafeCallerInvokerBase<T1> where T1 : class
        {
            protected SafeCaller<T1> _safeCaller;
            /// <summary>
            /// Built up by ChainExceptionHandler; handlers run in the order they were added.
            /// </summary>
            protected Action<Exception> _onException;
            /// <summary>
            /// A single action; a second call to Finally replaces the first rather than adding to
            /// it.
            /// </summary>
            protected Action _finally;

            public SafeCallerInvokerBase(SafeCaller<T1> safeCaller)
            {
                _safeCaller = safeCaller;
            }

            public virtual SafeCallerInvokerBase<T1> OnError(Action exceptionHandler)
            {
                ChainExceptionHandler(ex => exceptionHandler());
                return this;
            }

            public SafeCallerInvokerBase<T1> OnError(Action<Exception> exceptionHandler)
            {
                ChainExceptionHandler(exceptionHandler);
                return this;
            }

            public SafeCallerInvokerBase<T1> OnErrorLog(String message)
            {
                ChainExceptionHandler(ex => LogMessage(message + ". Exception: " + ex.Message));
                return this;
            }

            public SafeCallerInvokerBase<T1> Finally(Action action)
            {
                _finally = action;
                return this;
            }

            public virtual void Invoke() { }

            /// <summary>
            /// Returns default(TResult) when there is no instance, the method is null, or it
            /// throws; Finally runs in each case.
            /// </summary>
            internal virtual TResult InvokeResult<TResult>(Func<T1, TResult> method)
            {
                lock (_safeCaller._lockObject)
                {
                    try
                    {
                        var value = _safeCaller._instance;
                        if (value != null && method != null)
                        {
                            return method(value);
                        }
                    }
                    catch (Exception ex)
                    {
                        _onException?.Invoke(ex);
                    }
                    finally
                    {
                        _finally?.Invoke();
                    }
                    return default(TResult);
                }
            }
            /// <summary>
            /// allows for chaining on behaviours on errors in clean up methods
            /// </summary>
            private void ChainExceptionHandler(Action<Exception> handler)
            {
                if (_onException == null)
                {
                    _onException = handler;
                }
                else
                {
                    var previous = _onException;
                    // Wraps the previous chain so that, for example, OnErrorLog then OnError(h)
                    // logs first and then calls h.
                    _onException = (Exception ex) =>
                    {
                        previous(ex);
                        handler(ex);
                    };
                }
            }
            private void LogMessage(String message)
            {
                // Writes to the Android log under the "Fluid" tag and, when a logging handler is
                // registered, to it at Fatal level.
                global::Android.Util.Log.Info("Fluid", message);
                Core.Framework.ServiceRegistry.RequestService<Core.Framework.Logging.ILoggingHandler>()
                    ?.LogMessage(Core.Business.Configuration.Handlers.DiagnosticsHandlers.LoggingLevel.Fatal, message);
            }
        }

        /// <summary>
        /// Wraps a plain invoker base so the error and Finally options keep returning this typed
        /// builder.
        /// </summary>
        public class SafeCallerInvoker<T1, TResult> where T1 : class
        {
            private readonly Func<T1, TResult> _method;
            private readonly SafeCallerInvokerBase<T1> _inner;

            public SafeCallerInvoker(SafeCaller<T1> safeCaller, Func<T1, TResult> method)
            {
                _inner = new SafeCallerInvokerBase<T1>(safeCaller);
                _method = method;
            }

            public SafeCallerInvoker<T1, TResult> OnError(Action exceptionHandler)
            {
                _inner.OnError(exceptionHandler);
                return this;
            }

            public SafeCallerInvoker<T1, TResult> OnError(Action<Exception> exceptionHandler)
            {
                _inner.OnError(exceptionHandler);
                return this;
            }

            public SafeCallerInvoker<T1, TResult> OnErrorLog(String message)
            {
                _inner.OnErrorLog(message);
                return this;
            }

            public SafeCallerInvoker<T1, TResult> Finally(Action action)
            {
                _inner.Finally(action);
                return this;
            }

            /// <summary>
            /// Delegates to InvokeResult, so locking, the null-instance default and error handling
            /// match the other invokers.
            /// </summary>
            public TResult InvokeForResult() => _inner.InvokeResult(_method);
        }
    }
}
