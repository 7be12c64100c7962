/*
 * Acts as a page-less process that holds its own property bag and a fixed list of handlers.
 * ProcessEvent filters that list with CanHandle and hands the matches to RunHandlers. RunHandlers
 * runs the non-finally handlers in order until one returns a stopping result, then runs every
 * finally handler. All of them share one evaluation context and an optional profiler run.
 */
using Smartphone.Core.Business;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Framework.Profiler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration
{
  public class SandboxProcess : IProcessBase
  {
    private readonly List<IDynamicFormActionHandler> _extraHandlers;

    public PropertyBag PropertyBag { get; } = new PropertyBag();

    public SandboxProcess(IEnumerable<IDynamicFormActionHandler> extraHandlers)
    {
      // Null entries and handlers without ActionInfo are dropped, and the rest are copied into a
      // new list.
      _extraHandlers = new List<IDynamicFormActionHandler>(extraHandlers == null ? Enumerable.Empty<IDynamicFormActionHandler>() : extraHandlers.Where(x => x?.ActionInfo != null));
    }

    /// <summary>
    /// There is no page, so anything that reads CurrentPage from this process gets null.
    /// </summary>
    public DynamicPage CurrentPage => null;

    public async Task<HandlerResult> ProcessEvent(DynamicFormAction action, Guid? existingProfilerRun = null)
    {
      // Continue is returned when the action is null or no handler accepts it.
      HandlerResult result = new HandlerResult(HandlerResults.Continue);
      if (action != null)
      {
        if (_extraHandlers.Count > 0)
        {
          var handlers = _extraHandlers.Where(x => x.CanHandle(action)).ToList();
          if (handlers.Count > 0)
          {
            result = await RunHandlers(handlers, action, existingProfilerRun);
          }
        }
      }
      return result;
    }

    /// <summary>
    /// The handlers list must not be null, since Count is read. The returned result is that of the
    /// last non-finally handler that completed, and finally handler results are discarded.
    /// </summary>
    public async Task<HandlerResult> RunHandlers(List<IDynamicFormActionHandler> handlers, DynamicFormAction action, Guid? existingProfilerRun)
    {
      HandlerResult result = new HandlerResult(HandlerResults.Continue);
      if (action != null)
      {
        if (handlers.Count > 0)
        {
          ProfilerManager pm = ServiceRegistry.RequestService<ProfilerManager>();
          Guid? run = null;
          // A caller-supplied run is reused and is not stopped at the end, so its owner stays
          // responsible for it.
          if (existingProfilerRun.HasValue)
          {
            run = existingProfilerRun;
          }
          else if (pm.IsEnabled && pm.IsProfiling)
          {
            run = pm.StartRun(null, action);
          }
          // One context serves all handlers. The action's Data is passed only when it is a JToken;
          // otherwise null is passed.
          var context = EvaluationContext.Create(this, null, action.Data as Newtonsoft.Json.Linq.JToken);
          foreach (var handler in handlers.Where(x => x.IsFinallyHandler == false))
          {
            try
            {
              handler.SetProfilerRun(run);
              result = await handler.CallHandler(action, context);
              // Halt, ProcessComplete, Branch and ProcessCanceled end the loop, while any other
              // result moves on to the next handler.
              if (result.Result == HandlerResults.Halt || result.Result == HandlerResults.ProcessComplete || result.Result == HandlerResults.Branch || result.Result == HandlerResults.ProcessCanceled)
              {
                break;
              }
            }
            catch (Exception e)
            {
              // The exception is swallowed and the loop continues. The result keeps the value from
              // the previous successful handler.
              ExceptionHandler.ProcessException(e, null, null);
            }
          }
          // Make sure to execute finally handlers
          foreach (var handler in handlers.Where(x => x.IsFinallyHandler))
          {
            try
            {
              handler.SetProfilerRun(run);
              await handler.CallHandler(action, context);
            }
            catch (Exception e)
            {
              ExceptionHandler.ProcessException(e, null, null);
            }
          }
          // Stops only a run this call started itself.
          if (!existingProfilerRun.HasValue && pm.IsEnabled && pm.IsProfiling)
          {
            pm.StopRun(run);
          }
        }
      }
      return result;
    }

  }

}
