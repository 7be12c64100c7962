/*
 * Runs a group of action handlers under a named in-process lock, so that groups sharing a Key run
 * one at a time. LockableHandlerManager keeps a FIFO queue of waiters for each key. The first
 * RequestLock takes the key, and later requests wait on tasks that ReleaseLock completes in
 * arrival order. LockAggregationHandler takes the lock, runs Handlers and picks the first matching
 * outcome branch. It releases the lock in a finally block and only then runs the chosen outcome
 * handlers, outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Business.DataObjects;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class LockableHandlerManager
    {
        /// <summary>
        /// Static, so all manager instances share one monitor even though each instance has its own
        /// dictionary.
        /// </summary>
        private static readonly object _syncObject = new object();
        
        /// <summary>
        /// A key that is present means the lock is held. Its queue lists the waiters and is empty
        /// when nobody waits.
        /// </summary>
        Dictionary<string, Queue<TaskCompletionSource<bool>>> _locks = new Dictionary<string, Queue<TaskCompletionSource<bool>>>();
        
        public Task RequestLock(string key)
        {
            lock (_syncObject)
            {
                // The key is already held, so this queues a waiter whose task completes when a
                // release hands the lock over.
                if (_locks.TryGetValue(key, out Queue<TaskCompletionSource<bool>> setup)) 
                {
                    TaskCompletionSource<bool> request = new TaskCompletionSource<bool>();
                    setup.Enqueue(request);
                    return request.Task;
                }
                // The key is not held, so this marks it held with an empty queue and returns an
                // already completed task.
                _locks[key] = new Queue<TaskCompletionSource<bool>>();
            }
            return Task.FromResult(true);
        }

        /// <summary>
        /// Hands the lock to the oldest waiter, or frees the key when no one waits. Releasing a key
        /// that is not held does nothing.
        /// </summary>
        public void ReleaseLock(string key)
        {
            lock (_syncObject)
            {
                if (_locks.TryGetValue(key, out Queue<TaskCompletionSource<bool>> setup)) 
                {
                    TaskCompletionSource<bool> next = null;
                    if(setup.Count > 0)
                    {
                        next = setup.Dequeue();
                    }
                    else
                    {
                        _locks.Remove(key);
                    }
                    if(next != null)
                    {
                        // Completed inside the monitor. The key stays in the dictionary, so the
                        // woken waiter owns the lock without acquiring it again.
                        next.TrySetResult(true);
                    }
                }
            }
        }
    }
    
    public class LockAggregationHandler : DynamicFormActionHandler
    {
        public string Key { get; set; }
        
        public List<IDynamicFormActionHandler> Handlers { get; set; }
        public List<Tuple<ICondition, List<IDynamicFormActionHandler>>> OutcomeHandlers { get; set; }
        
        public override async Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var result = new HandlerResult(HandlerResults.Continue);
            var lockHandler = ServiceRegistry.RequestService<LockableHandlerManager>();
            // Waits for the lock before any handler runs. The lock is not reentrant: a nested
            // request for the same Key waits until this run releases it.
            await lockHandler.RequestLock(Key);
            List<IDynamicFormActionHandler> handlers = null;
            try
            {
                foreach(var handler in Handlers)
                {
                    handler.SetProfilerRun(ProfilerRun);
                    result = await handler.CallHandler(action, context);
                    // Any result other than Continue ends the run early, and the finally block
                    // still releases the lock.
                    if(result.Result != HandlerResults.Continue)
                    {
                        return result;
                    }
                }
                // Takes the first branch whose condition is null or evaluates true against the
                // property bag. A null condition matches everything, so branch order decides the
                // outcome.
                handlers = OutcomeHandlers?.FirstOrDefault(x => x.Item1 == null || context.Evaluate(x.Item1, null, EvaluationContextSource.PropertyBag))?.Item2;
            }
            finally
            {
                lockHandler.ReleaseLock(Key);
            }
            // Outcome handlers run after the release, so they can request the same Key again
            // without waiting on this run.
            if(handlers != null)
            {
                foreach(var handler in handlers)
                {
                    handler.SetProfilerRun(ProfilerRun);
                    result = await handler.CallHandler(action, context);
                    if(result.Result != HandlerResults.Continue)
                    {
                        return result;
                    }
                }
            }
            return result;
        }
    }
}
