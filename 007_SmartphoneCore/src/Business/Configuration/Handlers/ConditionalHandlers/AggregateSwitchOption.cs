/*
 * Holds a condition together with a list of action handlers, as plain data with no logic.
 */
using Smartphone.Core.Business.Configuration.Actions;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.Handlers.ConditionalHandlers
{
    public class AggregateSwitchOption
    {
        public ICondition Condition { get; set; }
        public List<IDynamicFormActionHandler> Handlers { get; set; }
    }
}
