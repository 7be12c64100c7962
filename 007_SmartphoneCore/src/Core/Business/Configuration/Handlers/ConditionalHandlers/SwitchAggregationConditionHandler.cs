/*
 * Picks the handler list of the first switch option whose condition holds, or the fallback list
 * when none does, and keeps the match for diagnostics. Conditions are evaluated in list order
 * against the given context source. A null option list gives null rather than the fallback.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.Handlers.ConditionalHandlers
{
    public class SwitchAggregationConditionHandler : AggregationHandler
    {
        /// <summary>
        /// Written by GetHandlers when an option matches and read only by Diagnostics.
        /// </summary>
        private ICondition _matchCondition = null;
        private int _handlerCount = 0;

        public List<AggregateSwitchOption> SwitchOptions { get; set; }

        public List<IDynamicFormActionHandler> FallbackHandlers { get; set; }

        public override string Diagnostics
        {
            get
            {
                if (_matchCondition != null)
                {
                    return $"Match condition {_matchCondition} - returning {_handlerCount} handlers";
                }
                else
                {
                    return $"No condition matched - running {(FallbackHandlers == null ? 0 : FallbackHandlers.Count )} handlers";
                }
            }
        }

        public override IEnumerable<IDynamicFormActionHandler> GetHandlers(EvaluationContext context, EvaluationContextSource? source)
        {
            if (SwitchOptions == null)
            {
                return null;
            }

            foreach (var option in SwitchOptions)
            {
                // The first true condition wins, and later options are not evaluated.
                if (context.Evaluate(option.Condition, source: source))
                {
                    _matchCondition = option.Condition;
                    _handlerCount = option.Handlers.Count;
                    return option.Handlers;
                }
            }

            return FallbackHandlers;
        }
    }
}
