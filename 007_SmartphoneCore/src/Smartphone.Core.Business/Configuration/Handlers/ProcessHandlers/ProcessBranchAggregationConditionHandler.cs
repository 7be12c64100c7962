/*
 * Chooses between two handler lists by evaluating one condition against the source given by the
 * base class. It returns TrueHandlers when the condition holds and FalseHandlers otherwise. A null
 * list makes the base class run nothing.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.ProcessHandlers
{
    public class ProcessBranchAggregationConditionHandler : ProcessAggregationHandler
    {
        public ICondition Condition { get; set; }

        public List<IProcessActionHandler> TrueHandlers { get; set; }

        public List<IProcessActionHandler> FalseHandlers { get; set; }

        /// <summary>
        /// Holds the last evaluation result, for Diagnostics. Until GetHandlers first runs, it
        /// reads false.
        /// </summary>
        private bool _result;

        public override IEnumerable<IProcessActionHandler> GetHandlers(EvaluationContext context, EvaluationContextSource? source)
        {
            _result = context.Evaluate(Condition, source: source);
            if (!_result)
            {
                return FalseHandlers;
            }

            return TrueHandlers;
        }

        /// <summary>
        /// For example, a true condition with three TrueHandlers reports "evaluated as True -
        /// returning 3 handlers". A null list counts as 0.
        /// </summary>
        public override string Diagnostics => $"Condition {Condition} evaluated as {_result} - returning {(_result ? (TrueHandlers == null ? 0 : TrueHandlers.Count) : (FalseHandlers == null ? 0 : FalseHandlers.Count))} handlers";
    }
}
