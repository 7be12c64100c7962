/*
 * A signature control variant: the base constructor runs first, and then the control type is
 * overwritten with the full-screen type. The watermark and height settings are inherited from the
 * signature control.
 */
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;

namespace Smartphone.Core.Business.Configuration.Controls
{
    public class DynamicFullScreenSignatureControl : DynamicSignatureControl
    {
        public DynamicFullScreenSignatureControl() : base()
        {
            ControlType = DynamicControlType.FullScreenSignature;
        }       

        public IPropertyGenerator HelperTextGenerator { get; set; }

        public string CustomActionName { get; set; }

        public int? FontSize { get; set; }
    }
}
