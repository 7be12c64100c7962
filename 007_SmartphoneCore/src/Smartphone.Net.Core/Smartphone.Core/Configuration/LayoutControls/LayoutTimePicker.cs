/*
 * Time picker control definition whose only own setting is an optional font size.
 */
using System;

namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    public class LayoutTimePickerDefinition : LayoutControlDefinition
    {
        public override LayoutControlType Type => LayoutControlType.TimePicker;

        public int? FontSize { get; set; }
    }
}
