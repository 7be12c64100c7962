using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    /// <summary>
    /// <para>
    /// Action handler that can close a printer connection.
    /// </para>
    /// </summary>
    public class ClosePrinterConnectionHandler : SharedActionHandler
    {
        /// <summary>
        /// Handles closing the connection to the printer.
        /// </summary>
        /// <param name="context">The evaluation context to process.</param>
        /// <returns>True if successful, false otherwise.</returns>
        protected async override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            IGenericPdfProvider provider = ServiceRegistry.RequestService<IGenericPdfProvider>();
            // A missing PDF provider is reported as failure, which halts only through HaltOnFail
            // or SpecificResult.
            if (provider != null)
            {
                // The close is awaited so that the next action starts only after the connection
                // has been closed.
                await provider.ClosePrinterConnection();
                return true;
            }

            return false;
        }
    }
}
