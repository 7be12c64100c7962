/*
 * Lets a child process hand results back by writing each generated value into its parent's
 * property bag under the paired key. With no parent process, nothing is written and the handler
 * still returns true.
 */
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
    public class SetProcessResultHandler : ProcessActionHandler
    {
        public List<Tuple<string, IPropertyGenerator>> ResultProperties { get; set; }

        public override Task<bool> Handle(ProcessAction action, EvaluationContext context)
        {
            if (context.ParentProcess != null)
            {
                foreach (var resultProperty in ResultProperties)
                {
                    var val = context.GetValue(resultProperty.Item2, null);
                    // Null values are written too, so a result key can be overwritten with null.
                    context.UpdateBag(EvaluationContextSource.ParentPropertyBag, resultProperty.Item1, val, false, false);
                }
            }

            return Task.FromResult(true);
        }
    }
}
