/*
 * Copies properties between a child process's property bag and its parent's, with the direction
 * set by the action type. On ProcessStart or ProcessLoading, values flow from the parent bag into
 * the current bag; on any other action they flow from the current bag back to the parent. With
 * PassAll set, every property is copied under its own key and nothing else runs. Otherwise each
 * populator reads one source key and writes it under a target key, either directly or through a
 * JsonManipulator. After that, each creator generates a value and writes it in the same direction.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Handlers.JsonHandlers;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.ProcessHandlers
{
    public class PopulatePropertiesProcessHandler : ProcessActionHandler
    {
        public PopulatePropertiesProcessHandler()
        {
            // Both lists start empty so Handle can loop over them without null checks, as long as
            // no caller assigns null.
            PropertyPopulators = new List<Tuple<string, JsonManipulator, string>>();
            PropertyCreators = new List<Tuple<string, IPropertyGenerator>>();
        }

        /// <summary>
        /// Item1 is the key read from the source bag, Item2 is an optional manipulator (null means
        /// a plain copy), and Item3 is the key written in the target bag.
        /// </summary>
        public List<Tuple<string, JsonManipulator, string>> PropertyPopulators { get; set; }

        /// <summary>
        /// Item1 is the key written in the target bag and Item2 is the generator that produces its
        /// value.
        /// </summary>
        public List<Tuple<string, IPropertyGenerator>> PropertyCreators { get; set; }

        /// <summary>
        /// When true, every property is copied by its own key, and PropertyPopulators and
        /// PropertyCreators are not consulted at all.
        /// </summary>
        public bool PassAll { get; set; }

        public override Task<bool> Handle(ProcessAction action, EvaluationContext context)
        {
            if (PassAll)
            {
                // Start and loading pull from the parent; every other action type pushes back to
                // the parent.
                if (action.ActionType == Actions.ProcessActionType.ProcessStart || action.ActionType == Actions.ProcessActionType.ProcessLoading)
                {
                    foreach (var kvp in context.ParentProcess.PropertyBag.GetProperties())
                    {
                        context.UpdateBag(EvaluationContextSource.PropertyBag, kvp.Key, kvp.Value, false, false);
                    }
                }
                else
                {
                    foreach (var kvp in context.CurrentProcess.PropertyBag.GetProperties())
                    {
                        context.UpdateBag(EvaluationContextSource.ParentPropertyBag, kvp.Key, kvp.Value, false, false);
                    }
                }

                // Returns before the populator and creator loops, so those lists have no effect in
                // pass-all mode.
                return Task.FromResult(true);
            }

            foreach (var populator in PropertyPopulators)
            {
                if (action.ActionType == Actions.ProcessActionType.ProcessStart || action.ActionType == Actions.ProcessActionType.ProcessLoading)
                {
                    var prop = context.GetProperty(populator.Item1, EvaluationContextSource.ParentPropertyBag);
                    // A missing source property is skipped, so the target key keeps whatever value
                    // it had.
                    if (prop != null)
                    {
                        if (populator.Item2 == null)
                        {
                            context.UpdateBag(EvaluationContextSource.PropertyBag, populator.Item3, prop, false, false);
                        }
                        else
                        {
                            // The manipulator writes its result itself, into the current bag under
                            // the Item3 key.
                            populator.Item2.ManipulateJson(context, prop, populator.Item3, false, null, EvaluationContextSource.PropertyBag);
                        }
                    }
                }
                else
                {
                    var prop = context.GetProperty(populator.Item1, EvaluationContextSource.PropertyBag);
                    if (prop != null)
                    {
                        if (populator.Item2 == null)
                        {
                            context.UpdateBag(EvaluationContextSource.ParentPropertyBag, populator.Item3, prop, false, false);
                        }
                        else
                        {
                            populator.Item2.ManipulateJson(context, prop, populator.Item3, false, null, EvaluationContextSource.ParentPropertyBag);
                        }
                    }
                }
            }

            foreach (var propertyCreator in PropertyCreators)
            {
                // A null value is skipped, so a generator that yields nothing leaves the target
                // key untouched.
                var val = context.GetValue(propertyCreator.Item2, null);
                if (val != null)
                {
                    if (action.ActionType == Actions.ProcessActionType.ProcessStart || action.ActionType == Actions.ProcessActionType.ProcessLoading)
                    {
                        context.UpdateBag(EvaluationContextSource.PropertyBag, propertyCreator.Item1, val, false, false);
                    }
                    else
                    {
                        context.UpdateBag(EvaluationContextSource.ParentPropertyBag, propertyCreator.Item1, val, false, false);
                    }
                }
            }

            // Always returns true, so this handler never stops the handler chain.
            return Task.FromResult(true);
        }
    }
}
