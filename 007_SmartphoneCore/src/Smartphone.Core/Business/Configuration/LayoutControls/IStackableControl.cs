/*
 * A stackable item that also carries a settable layout control definition.
 */
using System.ComponentModel.Design;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    public interface IStackableControl : IStackable
    {
        LayoutControlDefinition ControlDefinition { get; set; }
    }
}
