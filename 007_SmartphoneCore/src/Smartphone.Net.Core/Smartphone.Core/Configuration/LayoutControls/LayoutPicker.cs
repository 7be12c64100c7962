/*
 * Picker control definition that takes its options from a picker data source, with a flag to start
 * blank and an optional font size.
 */
using Smartphone.Core.Business.Configuration.DataSources;
using System;

namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    public class LayoutPickerDefinition : LayoutControlDefinition
    {
        public override LayoutControlType Type => LayoutControlType.Picker;

        public PickerDataSource DataSource { get; set; }
        public bool DefaultToBlank { get; set; }

        public int? FontSize { get; set; }
    }
}
