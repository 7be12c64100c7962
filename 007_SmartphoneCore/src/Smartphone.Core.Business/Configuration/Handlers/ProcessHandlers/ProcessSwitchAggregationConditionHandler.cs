/*
 * Runs the handlers of the first switch option whose condition holds, or FallbackHandlers when
 * none holds. Options are tested in list order against the source chosen by the base class. The
 * matched condition and its handler count are kept in fields so Diagnostics can describe the last
 * run.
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
    public class ProcessSwitchAggregationConditionHandler : ProcessAggregationHandler
    {
        public List<ProcessAggregateSwitchOption> SwitchOptions { get; set; }

        public List<IProcessActionHandler> FallbackHandlers { get; set; }

        private ICondition _matchCondition;
        /// <summary>
        /// Both fields are written only when an option matches; GetHandlers never clears them.
        /// </summary>
        private int _handlerCount = 0;

        public override IEnumerable<IProcessActionHandler> GetHandlers(EvaluationContext context, EvaluationContextSource? source)
        {
            // A null option list returns null rather than FallbackHandlers, so the base class runs
            // nothing.
            if (SwitchOptions == null)
            {
                return null;
            }

            foreach (var switchOption in SwitchOptions)
            {
                // Evaluation stops at the first match, so later options are never evaluated, even
                // if they would also hold.
                if (context.Evaluate(switchOption.Condition, source: source))
                {
                    _matchCondition = switchOption.Condition;
                    _handlerCount = switchOption.Handlers.Count;
                    return switchOption.Handlers;
                }
            }

            return FallbackHandlers;
        }

        public override string Diagnostics
        {
            get
            {
                if (_matchCondition != null)
                {
                    return $"Match condition {_matchCondition.ToString()} - returning {_handlerCount} handlers";
                }
                else
                {
                    // Reported when no match has been stored; a null fallback list counts as 0.
                    return $"No condition matched - running {(FallbackHandlers == null ? 0 : FallbackHandlers.Count)} handlers";
                }
            }
        }
    }
}
