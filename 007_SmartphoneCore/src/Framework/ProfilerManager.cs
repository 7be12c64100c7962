/*
 * Times nested handler executions within profiling runs and turns finished runs into JSON summary
 * reports. StartProfiling switches profiling on. StartRun opens a run tagged with the current
 * process and page. StartExecution and CompleteExecution push and pop a stopwatch per handler on
 * that run's execution stack, and each completed handler adds one timing entry. SetRunState pauses
 * or resumes the innermost stopwatch, StopRun moves a run with at least one entry into the
 * completed set, and GetSummaryReport aggregates the completed runs. The run-changing methods lock
 * one static object that all instances share.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Framework.Profiler
{
    public class ProfilerManager
    {
        /// <summary>
        /// Static, so every ProfilerManager instance serializes on the same lock even though each
        /// instance has its own run dictionaries.
        /// </summary>
        private static readonly object _syncObject = new object();

        /// <summary>
        /// Runs that were started but not yet stopped, keyed by run id; each holds the stack of
        /// handler executions still in progress.
        /// </summary>
        private Dictionary<Guid, ProfilerRun> _currentRuns = new Dictionary<Guid, ProfilerRun>();
        /// <summary>
        /// Runs that were stopped after recording at least one handler. These are the only source
        /// for GetSummaryReport and are emptied only by ClearResults.
        /// </summary>
        private Dictionary<Guid, ProfilerRun> _completedRuns = new Dictionary<Guid, ProfilerRun>();

        /// <summary>
        /// Only GetRunForInstance checks this, together with IsProfiling; the other methods here do
        /// not consult it.
        /// </summary>
        public bool IsEnabled { get; set; }
        public bool IsProfiling { get; private set; }

        public void StartProfiling()
        {
            lock (_syncObject)
            {
                IsProfiling = true;

                // Recreates either dictionary if it is null, so later Add and Clear calls have a
                // target.
                if (_currentRuns == null) _currentRuns = new Dictionary<Guid, ProfilerRun>();
                if (_completedRuns == null) _completedRuns = new Dictionary<Guid, ProfilerRun>();
            }
        }

        public void StopProfiling()
        {
            lock (_syncObject)
            {
                IsProfiling = false;
                // Open runs are dropped, but completed runs stay available for reports until
                // ClearResults.
                _currentRuns.Clear();
            }
        }

        public void ClearResults()
        {
            lock (_syncObject)
            {
                _currentRuns.Clear();
                _completedRuns.Clear();
            }
        }

        public Guid? StartRun(IDynamicFormViewModelShared vm, ProcessActionType actionType)
        {
            return StartRun(vm, actionType.ToString());
        }

        public Guid? StartRun(IDynamicFormViewModelShared vm, DynamicFormAction action)
        {
            return StartRun(vm, action.ActionType.ToString(), action.Identifier);
        }

        /// <summary>
        /// Adds the run whether or not profiling is on. A missing view model, process or page is
        /// recorded as placeholder text instead of failing.
        /// </summary>
        public Guid? StartRun(IDynamicFormViewModelShared vm, string actionType, string identifier = null)
        {
            var run = new ProfilerRun()
            {
                ProcessId = vm?.CurrentProcess?.ProcessId ?? "No process",
                PageId = vm?.CurrentProcess?.CurrentPage?.PageId ?? "No page",
                ActionType = actionType,
                Identifier = identifier
            };

            lock (_syncObject)
            {
                _currentRuns.Add(run.Id, run);
            }

            return run.Id;
        }

        public void StopRun(Guid? id)
        {
            lock (_syncObject)
            {
                // A null or unknown id is ignored, so a second StopRun on the same id does
                // nothing.
                if (id.HasValue && _currentRuns.ContainsKey(id.Value))
                {
                    var run = _currentRuns[id.Value];
                    _currentRuns.Remove(id.Value);

                    // A run in which no handler completed is discarded rather than kept for
                    // reports.
                    if (run.Handlers.Any())
                    {
                        _completedRuns.Add(id.Value, run);
                    }
                }
            }
        }

        public Guid? GetRunForInstance(Guid instanceId)
        {
            // Returns null while either flag is off. Otherwise it returns the first open run whose
            // execution stack holds an execution of this handler instance.
            if (!IsEnabled || !IsProfiling) return null;

            return _currentRuns.Values
                .FirstOrDefault(h => h.ExecutionStack.Any(hr => hr.InstanceId == instanceId))
                ?.Id;
        }

        public void StartExecution(Guid? run, IProfileObject handler)
        {
            lock (_syncObject)
            {
                // run must carry a value. An id that is not an open run is skipped without timing
                // anything.
                if (_currentRuns.ContainsKey(run.Value))
                {
                    var stopWatch = new Stopwatch();
                    stopWatch.Start();

                    // The stopwatch starts before it is pushed and CompleteExecution pops it.
                    // Start and Complete calls must therefore nest like brackets, or a handler's
                    // time lands on the wrong entry.
                    _currentRuns[run.Value].ExecutionStack.Push(new HandlerExecution()
                    {
                        Stopwatch = stopWatch,
                        InstanceId = handler.InstanceId
                    });
                }
            }
        }

        public void CompleteExecution(Guid? run, IProfileObject handler)
        {
            lock (_syncObject)
            {
                if (_currentRuns.ContainsKey(run.Value))
                {
                    var runInformation = _currentRuns[run.Value];

                    // Pops the innermost execution whatever handler is passed in; the handler
                    // argument supplies only the id and name written to the entry.
                    var execution = runInformation.ExecutionStack.Pop();
                    execution.Stopwatch.Stop();

                    var profilerHandlerInstance = new ProfilerHandlerInstance()
                    {
                        ElapsedTicks = execution.Stopwatch.ElapsedTicks,
                        InstanceId = handler.InstanceId,
                        Name = handler.Name ?? handler.GetType().Name,
                        Ticks = DateTime.Now.Ticks,
                        HandlerChain = runInformation.ExecutionStack.Select(s => s.InstanceId).ToList(),
                    };
                    runInformation.Handlers.Add(profilerHandlerInstance);
                }
            }
        }

        /// <summary>
        /// Pauses or resumes the innermost execution's stopwatch, so time spent while the run is
        /// disabled is left out of ElapsedTicks. The handler argument is not used, and Peek needs
        /// at least one started execution.
        /// </summary>
        public void SetRunState(Guid? run, IHandler handler, bool enabled)
        {
            lock (_syncObject)
            {
                if (_currentRuns.ContainsKey(run.Value))
                {
                    var runInformation = _currentRuns[run.Value];
                    var execution = runInformation.ExecutionStack.Peek();

                    if (enabled)
                    {
                        execution.Stopwatch.Start();
                    }
                    else
                    {
                        execution.Stopwatch.Stop();
                    }
                }
            }
        }

        public JArray GetSummaryReport(ProfilerReportType type)
        {
            // Flattens the handler info of every completed run; open runs are not included. This
            // read of _completedRuns does not take the lock.
            var handlers = _completedRuns.Values
                .SelectMany(h => h.GetFullHandlerInfo());

            switch (type)
            {
                case ProfilerReportType.AllHandlers:

                    // One JSON object per recorded handler entry, without aggregation.
                    return new JArray(handlers.Select(JObject.FromObject));
                case ProfilerReportType.TotalTimeHandlers:

                    // Groups entries by handler instance and sums RawTime; the name comes from the
                    // group's first entry.
                    return new JArray(handlers
                        .GroupBy(h => h.InstanceId)
                        .Select(g => new
                        {
                            RawTime = g.Sum(h => h.RawTime),
                            Name = g.First().Name,
                            InstanceId = g.Key
                        })
                        .Select(JObject.FromObject));
                case ProfilerReportType.AverageTimeHandlers:
                    // For each instance, the process, page, action and identifier come only from
                    // the first entry, even if the instance ran in several runs. Averages treat
                    // RawTime as ticks: at 10,000 ticks per millisecond, a total of 60,000 over 3
                    // executions gives RawAverage 20,000 and "2 ms". Results are sorted slowest
                    // average first.
                    return new JArray(handlers
                        .GroupBy(h => h.InstanceId)
                        .Select(g => new
                        {
                            TotalTime = g.Sum(h => h.RawTime),
                            Name = g.First().Name,
                            InstanceId = g.Key,
                            ExecutionCount = g.Count(),
                            ProcessId = g.First().ProcessId,
                            PageId = g.First().PageId,
                            ActionType = g.First().ActionType,
                            Identifier = g.First().Identifier
                        })
                        .Select(g => new
                        {
                            RawAverage = g.TotalTime / g.ExecutionCount,
                            RawMilliseconds = g.TotalTime / TimeSpan.TicksPerMillisecond / g.ExecutionCount,
                            g.Name,
                            g.InstanceId,
                            AverageTime = $"{g.TotalTime / TimeSpan.TicksPerMillisecond / g.ExecutionCount} ms",
                            g.ExecutionCount,
                            g.TotalTime,
                            g.ActionType,
                            g.PageId,
                            g.ProcessId,
                            g.Identifier

                        })
                        .OrderByDescending(g => g.RawAverage)
                        .Select(JObject.FromObject));
            }

            // Any report type not handled above yields null.
            return null;
        }
    }

    /// <summary>
    /// One in-progress handler timing on a run's stack. SetRunState may pause and resume its
    /// stopwatch.
    /// </summary>
    public class HandlerExecution
    {
        public Stopwatch Stopwatch { get; set; }
        public Guid InstanceId { get; set; }
    }
}
