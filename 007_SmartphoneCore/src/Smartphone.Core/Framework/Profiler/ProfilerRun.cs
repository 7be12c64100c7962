/*
 * Records the handler instances timed during one profiled run and turns them into per-handler
 * reports. GetFullHandlerInfo walks Handlers in list order and subtracts each handler's
 * descendants' time from its own elapsed ticks to give the time spent in the handler itself.
 * Handlers already reported as parents count with their own net time, so the result depends on the
 * order of Handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Framework.Profiler
{
	public class ProfilerRun
	{
		public ProfilerRun()
		{
			Id = Guid.NewGuid();

			Handlers = new List<ProfilerHandlerInstance>();

			ExecutionStack = new Stack<HandlerExecution>();
		}
		public Guid Id { get; set; }

		public string ProcessId { get; set; }

		public string PageId { get; set; }

		public string ActionType { get; set; }

		public string Identifier { get; set; }

		public List<ProfilerHandlerInstance> Handlers { get; set; }

		public Stack<HandlerExecution> ExecutionStack { get; set; }


		public IEnumerable<ProfilerHandlerReport> GetFullHandlerInfo()
		{
			var parents = new List<ProfilerHandlerReport>();

			foreach (var h in Handlers)
			{
				// This sums over every handler whose HandlerChain contains h, joined against
				// parents already reported. For Handlers [C, B, A], where A (100 ticks) contains B
				// (60), which contains C (20): C has 0 child time and a net of 20. B subtracts C's
				// 20 for a net of 40. A subtracts B's net 40 plus C's 20, leaving 40.
				long childexecutiontime = (from ih in Handlers
						  where ih.HandlerChain.Contains(h.InstanceId)
						  join parent in parents on ih.InstanceId equals parent.InstanceId into child
						  from p in child.DefaultIfEmpty()
						  select new { Parent = p, MainRecord = ih }).ToList().Sum(ch => ch.Parent?.RawTime ?? ch.MainRecord.ElapsedTicks);

				var r = new ProfilerHandlerReport(h)
			    {
		            PageId = PageId,
		            ProcessId = ProcessId,
		            ActionType = ActionType,
		            Identifier = Identifier,
		            
		            ChildExecutionTime = childexecutiontime,
		            
		            OriginalExecutionTime = h.ElapsedTicks,
		            RawTime = h.ElapsedTicks -childexecutiontime,
		            Time = string.Format("{0} ms", (h.ElapsedTicks - childexecutiontime) / TimeSpan.TicksPerMillisecond),
		            Ticks = h.Ticks
		        };

				if (r.ChildExecutionTime > 0) // Only if this is a parent handler
					parents.Add(r);

				yield return r;
			}
		}
	}

	public class ProfilerHandlerReport
	{
		/// <summary>
		/// Each report gets a fresh Id and copies only Name and InstanceId; the caller fills in the
		/// timing fields.
		/// </summary>
		public ProfilerHandlerReport(ProfilerHandlerInstance instance)
		{
			Id = Guid.NewGuid();
			Name = instance.Name;
			InstanceId = instance.InstanceId;
		}

		public Guid Id { get; set; }

		public string ProcessId { get; set; }

		public string PageId { get; set; }

		public string ActionType { get; set; }

		public string Identifier { get; set; }


		public string Name { get; set; }

		public Guid InstanceId { get; set; }

		public string Time { get; set; }

		public long RawTime { get; set; }

		public long Ticks { get; set; }

		public long ChildExecutionTime { get; set; }

		public long OriginalExecutionTime { get; set; }
	}

	public class ProfilerHandlerInstance
	{
		public ProfilerHandlerInstance()
		{
			HandlerChain = new List<Guid>();
		}

		public string Name { get; set; }

		public Guid InstanceId { get; set; }

		public long ElapsedTicks { get; set; }

		public long Ticks { get; set; }

		/// <summary>
		/// The InstanceIds of the handlers enclosing this one. GetFullHandlerInfo treats this
		/// handler as a descendant of every handler listed here.
		/// </summary>
		public List<Guid> HandlerChain { get; set; }
	}
}
