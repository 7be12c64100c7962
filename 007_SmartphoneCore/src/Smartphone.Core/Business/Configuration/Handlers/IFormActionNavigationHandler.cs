/*
 * A form action handler that also names, through DestinationPage, the page it navigates to.
 */
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers
{
    public interface IFormActionNavigationHandler : IDynamicFormActionHandler, IHandler, IProfileObject
    {
        string DestinationPage { get; }
    }
}
