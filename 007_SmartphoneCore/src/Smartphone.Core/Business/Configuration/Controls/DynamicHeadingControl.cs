/*
 * Describes a heading control whose text is the current-culture label, formatted with Params
 * against an evaluation context.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Smartphone.Core.Business.Configuration.Handlers.UIHandlers;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Controls
{
    public class DynamicHeadingControl : DynamicControl
    {
        public DynamicHeadingControl() : base()
        {
            ControlType = DynamicControlType.Heading;
            // Reads the shared theme at construction time, giving 26 under a non-OpenSans theme
            // and 24 otherwise; a later SetTheme does not change headings that already exist.
            FontSize = FontSizeHelper.GetAdjustedSize(26);
        }

        public bool Center { get; set; }
        
        public string ForeColor { get; set; }

        public float FontSize { get; set; }

        public List<string> Params { get; set; }

        public bool HidePadding { get; set; }
        public bool UseBoldFont { get; set; }

        public string GetHeading(EvaluationContext context)
        {
            return MessageHelpers.FormatParameterMessage(Label, Params, context);
        }

        [JsonIgnore]
        public override bool IsEditable => false;
    }
}
