/*
 * Switch control definition with font settings, label lists for its yes and no buttons and a
 * colour for each state. VectorFontStyle and FontSize are nullable, so either can be left unset.
 */
using Smartphone.Core.Business.Configuration.Controls;
using System;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    public class LayoutSwitchDefinition : LayoutControlDefinition, IFontControl
    {
        public override LayoutControlType Type => LayoutControlType.Switch;

        public string ForeColor { get; set; }

        public VectorFontStyle? VectorFontStyle { get; set; }
        public int? FontSize { get; set; }
        public LayoutFontWeight Weight { get; set; }

        public List<DynamicControlLabel> YesButtonText { get; set; }
        public List<DynamicControlLabel> NoButtonText { get; set; }

        public string YesColor { get; set; }
        public string NoColor { get; set; }
    }
}
