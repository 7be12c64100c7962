/*
 * Raises a test exception on purpose. With Background set it throws inside a Task.Run task that
 * nothing awaits, so the handler itself returns true; otherwise it throws straight out of the
 * handler.
 */
using System;
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class GenerateExceptionHandler : SharedActionHandler
    {
        public bool Background { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            if (Background)
            {
                Task.Run(() => { throw new Exception("Generated test exception in background"); } );
            }
            else
            {
                throw new Exception("Generated test exception");
            }

            return Task.FromResult(true);
        }
    }
}
