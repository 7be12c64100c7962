using System.Threading.Tasks;
using Serilog;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class SetMockLocaleRetriever : SharedActionHandler
    {
        public string LocalePropertyName { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            object localePropertyObj = context.GetProperty(LocalePropertyName, ContextSource, false);
            // A missing locale property leaves the current retriever untouched and still reports
            // success.
            if (localePropertyObj == null)
            {
                return Task.FromResult(true);
            }

            string locale = localePropertyObj.ToString();
            // An existing mock is reused, so repeated calls only change its locale. If the
            // registered retriever is of any other type, or none is registered, a new mock is
            // created and registered.
            if (!(ServiceRegistry.RequestService<ILocaleRetriever>()
                is MockStringLocaleRetriever localeRetriever))
            {
                localeRetriever = new MockStringLocaleRetriever();
                ServiceRegistry.RegisterService<ILocaleRetriever>(localeRetriever);
            }

            localeRetriever.SetLocale(locale);
            LocaleHelper.ResetCurrentLocale();

            var viewModelShared = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
            viewModelShared?.LocaleChange();

            return Task.FromResult(true);
        }
    }
}
