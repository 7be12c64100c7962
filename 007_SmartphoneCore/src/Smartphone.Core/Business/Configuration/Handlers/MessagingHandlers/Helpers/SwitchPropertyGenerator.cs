/*
 * Chooses a value by testing conditions in list order and returning the output of the generator
 * paired with the first condition that holds. If no condition matches, DefaultGenerator supplies
 * the value, or null is returned when it is not set. The SourcePropertyFromActionData flag decides
 * which data the conditions are tested against.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    /// <summary>
    /// A property generator using a switch statement value. Can use the Source Property From ActionData = True to get the value from the DynamicActionData, 
    /// </summary>
    public class SwitchPropertyGenerator : PropertyGenerator
    {
        public SwitchPropertyGenerator()
        {
            SwitchOptions = new List<Tuple<ICondition, IPropertyGenerator>>();
        }

        public List<Tuple<ICondition, IPropertyGenerator>> SwitchOptions
        {
            get;
            set;
        }

        public IPropertyGenerator DefaultGenerator
        {
            get;
            set;
        }

        public bool SourcePropertyFromActionData
        {
            get;
            set;
        }

        public override object GetValue(EvaluationContext context)
        {
            // Conditions read from the action data when the flag is set and action data exists.
            // They read from the current process when the flag is set but action data is null, and
            // from the current token otherwise.
            EvaluationContextSource? evalContext = SourcePropertyFromActionData ? 
                                                    ((context.ActionData == null) ? EvaluationContextSource.CurrentProcess : EvaluationContextSource.ActionData) : 
                                                    EvaluationContextSource.CurrentToken;

            // The first condition that holds wins, so later options are neither evaluated nor
            // used.
            foreach(var option in SwitchOptions)
            {
                if(context.Evaluate(option.Item1, source: evalContext))
                {
                    return context.GetValue(option.Item2);
                }
            }

            if(DefaultGenerator != null)
            {
                return context.GetValue(DefaultGenerator);
            }
            return null;
        }
    }
}
