/*
 * Keeps at most one live CancellationTokenSource per base URL, tagged with the task id that owns
 * it. A new request for the same URL cancels the previous one and waits for it to finish before
 * taking over. GetSource cancels the current source, blocks on its ManualResetEvent until the
 * owner calls Complete, then registers a fresh source and event under the caller's task id.
 * Complete disposes the source, clears the entries and signals the event. Every non-null GetSource
 * must be followed by Complete with the same URL and task id; otherwise a later GetSource for that
 * URL blocks on WaitOne indefinitely.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Smartphone.Core.Framework {
    public class TokenManager {
        Dictionary<string, CancellationTokenSource> _tokenSources;
        Dictionary<string, ManualResetEvent> _events;

        /// <summary>
        /// Static, so one lock is shared by all TokenManager instances even though each instance
        /// has its own dictionaries.
        /// </summary>
        static object syncObject = new object();

        public TokenManager() {
            _taskIds = new Dictionary<string, Guid>();
            _tokenSources = new Dictionary<string, CancellationTokenSource>();
            _events = new Dictionary<string, ManualResetEvent>();
        }

        public CancellationTokenSource GetSource(string baseUrl, Guid taskId) {

            if (string.IsNullOrEmpty(baseUrl)) {
                return null;
            }

            CancellationTokenSource source = null;
            ManualResetEvent waitHandle = null;

            lock (syncObject) {
                _tokenSources.TryGetValue(baseUrl, out source);
                _events.TryGetValue(baseUrl, out waitHandle);

                if (source != null && waitHandle != null && !source.IsCancellationRequested)
                    source.Cancel();
            }

            // The wait happens outside the lock so that Complete can take the lock and Set this
            // event.
            if (source != null && waitHandle != null) {
                waitHandle.WaitOne();
            }

            source = new CancellationTokenSource();

            lock (syncObject) {
                // If a different task id registered for this URL during the wait, the caller gets
                // null and its new source is never stored.
                if (_taskIds.ContainsKey(baseUrl) && _taskIds[baseUrl] != taskId)
                    return null;

                _tokenSources[baseUrl] = source;
                _events[baseUrl] = new ManualResetEvent(false);
                _taskIds[baseUrl] = taskId;
            }
            return source;
        }

        private Dictionary<string, Guid> _taskIds;
        public void Complete(string baseUrl, Guid taskId) {

            if (string.IsNullOrEmpty(baseUrl)) {
                return;
            }

            CancellationTokenSource source;
            ManualResetEvent waitHandle;

            lock (syncObject) {
                // A Complete from a task that no longer owns the URL returns here, so it cannot
                // dispose or remove the newer owner's source.
                if (_taskIds.ContainsKey(baseUrl) && _taskIds[baseUrl] != taskId) {
                    return;
                }
                _tokenSources.TryGetValue(baseUrl, out source);
                _events.TryGetValue(baseUrl, out waitHandle);
            }

            lock (syncObject) {
                source?.Dispose();
                _tokenSources.Remove(baseUrl);
                // The task id is released and the event signalled only when an event was
                // registered, which releases any GetSource waiting for this URL.
                if (waitHandle != null) {
                    _events.Remove(baseUrl);
                    _taskIds.Remove(baseUrl);
                    waitHandle.Set();
                }
            }
        }
    }
}
