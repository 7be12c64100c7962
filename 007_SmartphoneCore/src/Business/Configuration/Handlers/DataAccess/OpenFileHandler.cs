/*
 * Asks the form navigator to open a file whose name comes from a property generator, optionally
 * from the documents folder, and always reports success.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.DataAccess
{
    /// <summary>
    /// A file open handler
    /// </summary>
    public class OpenFileHandler : SharedActionHandler
    {
        public IPropertyGenerator FileNameGenerator { get; set; }

        public bool UseDocumentsFolder { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var filename = context.GetValue(FileNameGenerator, null);
            // A null generated name does nothing; any other value is turned into text with
            // ToString before it is passed on.
            if (filename != null)
            {
                var filenameAsString = filename.ToString();
                var formNavigator = ServiceRegistry.RequestService<IFormNavigator>();
                formNavigator.OpenFile(filenameAsString, UseDocumentsFolder);
            }
            return Task.FromResult(true);
        }
    }

}
