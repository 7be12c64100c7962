/*
 * Describes an event raised on a dynamic form (its type, target and data) so that handlers can
 * match on it.
 */
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Actions
{
    public class DynamicFormAction
    {
        /// <summary>
        /// Every constructor, including those of the timer subclass, goes through here, so
        /// ActionSource defaults to System.
        /// </summary>
        public DynamicFormAction()
        {
            this.ActionSource = ActionSource.System;
        }

        public DynamicFormAction(ActionType action) : this()
        {
            this.ActionType = action;
        }

        /// <summary>
        /// A custom action's name is stored in Identifier. CustomActionName is left unset.
        /// </summary>
        public DynamicFormAction(string customActionName) : this()
        {
            this.ActionType = ActionType.Custom;
            this.Identifier = customActionName;
        }

        public ActionType ActionType { get; set; }
        public string CustomActionName { get; set; }
        public string Identifier { get; set; }
        public object Data { get; set; }
        public ActionSource ActionSource { get; set; }
    }

    public class DynamicFormTimerAction : DynamicFormAction
    {
        public DynamicFormTimerAction()
        {
            this.ActionType = ActionType.Timer;
        }

        /// <summary>
        /// This implicitly calls the base constructor, so ActionSource is still System.
        /// </summary>
        public DynamicFormTimerAction(int pollTimeInSeconds)
        {
            this.ActionType = ActionType.Timer;
            this.PollTimeInSeconds = pollTimeInSeconds;
        }

        /// <summary>
        /// The parameterless constructor leaves this at 0.
        /// </summary>
        public int PollTimeInSeconds { get; set; }
    }
}
