using System.Threading.Tasks;
using Serilog;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class ClearMockLocaleRetriever : SharedActionHandler
    {
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var serviceLocator = ServiceRegistry.RequestService<IServiceLocator>();
            if (serviceLocator != null)
            {
                var localeRetriever = serviceLocator.FindInstance<ILocaleRetriever>();
                if (localeRetriever != null)
                {
                    // This runs only when both the locator and its instance exist; otherwise
                    // nothing changes and the action still returns true.
                    ServiceRegistry.RegisterService<ILocaleRetriever>(localeRetriever);
                    LocaleHelper.ResetCurrentLocale();

                    var viewModelShared = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
                    viewModelShared?.LocaleChange();
                }
            }

            return Task.FromResult(true);
        }
    }
}
