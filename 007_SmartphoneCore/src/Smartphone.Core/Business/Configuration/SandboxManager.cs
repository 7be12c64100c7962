/*
 * Keeps a first-in, first-out queue of SandboxExecutor objects per sandbox name and runs only the
 * head of each queue. RegisterSandbox enqueues, CompleteSandboxTask dequeues, and both then call
 * CheckSandbox. CheckSandbox executes the head when the shared dynamic-form view model reports no
 * sandbox property bag for that name. All queue access goes through one static lock.
 */
using System.Collections.Generic;
using System.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration
{
    /// <summary>
    /// State management class for Sandboxes.  This class will handle tracking sandbox work in queues for each Sandbox.
    /// </summary>
    public class SandboxManager
    {
        /// <summary>
        /// Being public and static, every instance and any outside code that locks it serialize on
        /// the same monitor. CheckSandbox calls the view model and Execute while holding it.
        /// </summary>
        public static readonly object syncObject = new object();

        /// <summary>
        /// Lookup for Sandbox processes.
        /// </summary>
        private Dictionary<string, Queue<SandboxExecutor>> _sandboxes = new Dictionary<string, Queue<SandboxExecutor>>();

        public SandboxExecutor GetCurrentSandbox(string name)
        {
            lock (syncObject)
            {
                // If Queue does not exist or there is nothing in it, null will be returned.
                if (_sandboxes.TryGetValue(name, out Queue<SandboxExecutor> queue) && queue.Count > 0)
                {
                    return queue.Peek();
                }
                else
                {
                    return null;
                }
            }
        }

        public int GetSandboxCount(string name)
        {
            lock (syncObject)
            {
                return _sandboxes.TryGetValue(name, out Queue<SandboxExecutor> queue) ? queue.Count : 0;
            }
        }

        public void RegisterSandbox(SandboxExecutor e)
        {
            lock (syncObject)
            {
                if (!_sandboxes.ContainsKey(e.Name))
                {
                    _sandboxes.Add(e.Name, new Queue<SandboxExecutor>());
                }

                // For example, registering A and then B under one name gives the queue [A, B]. The
                // check that follows looks only at A, and B waits until CompleteSandboxTask
                // removes A.
                _sandboxes[e.Name].Enqueue(e);
            }

            CheckSandbox(e.Name);
        }

        public void CompleteSandboxTask(string name)
        {
            lock (syncObject)
            {
                if (_sandboxes.TryGetValue(name, out Queue<SandboxExecutor> queue) && queue != null && queue.Count > 0)
                {
                    // This removes whatever is at the head. Callers pass only a name, so the
                    // finished task must be the head's.
                    queue.Dequeue();
                }
            }

            CheckSandbox(name);
        }

        public void CheckSandbox(string name)
        {
            lock (syncObject)
            {
                if (_sandboxes.TryGetValue(name, out Queue<SandboxExecutor> queue) && queue != null && queue.Count > 0)
                {
                    var e = queue.Peek();

                    if (e != null && ServiceRegistry.RequestService<IDynamicFormViewModelShared>().GetSandboxPropertyBag(e.Name) == null)
                    {
                        e.Execute();
                    }
                }
            }
        }
    }
}
