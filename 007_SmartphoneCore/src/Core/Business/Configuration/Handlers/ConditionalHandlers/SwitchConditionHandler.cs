/*
 * Chooses one action handler: that of the first switch option whose condition holds, else
 * FallbackHandler, else null. Options are evaluated in list order against the context, and the
 * match is stored for Diagnostics. A null option list yields null without trying the fallback.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.Handlers.ConditionalHandlers
{
    public class SwitchConditionHandler : DynamicFormActionConditionHandler
    {
        /// <summary>
        /// Written by GetHandler when an option matches and read only by Diagnostics.
        /// </summary>
        private ICondition _matchCondition = null;
        private IDynamicFormActionHandler _matchHandler = null;

        public List<SwitchOption> SwitchOptions { get; set; }

        public IDynamicFormActionHandler FallbackHandler { get; set; }

        public override string Diagnostics
        {
            get
            {
                if (_matchCondition != null)
                {
                    // Names the type of the handler stored at the last match.
                    return $"Match condition {_matchCondition} - returning handler {_matchHandler.GetType().Name}";
                }
                else
                {
                    return $"No condition matched - running {(FallbackHandler != null ? FallbackHandler.GetType().Name : "no")} handler";
                }
            }
        }

        public override IDynamicFormActionHandler GetHandler(EvaluationContext context)
        {
            if (SwitchOptions == null)
            {
                return null;
            }

            foreach (var option in SwitchOptions)
            {
                // Evaluation stops at the first true condition, so the order of the options sets
                // their priority.
                if (context.Evaluate(option.Condition))
                {
                    _matchCondition = option.Condition;
                    _matchHandler = option.Handler;
                    return option.Handler;
                }
            }

            if (FallbackHandler != null)
            {
                return FallbackHandler;
            }

            return null;
        }
    }
}
