/*
 * Contract for a form control bound to a metadata property. It carries enable and visibility
 * conditions alongside plain Enabled and Invisible flags, its own and its parent's control names,
 * editability, hidden-value handling, default focus and its labels.
 */
using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.LayoutControls;

namespace Smartphone.Core.Business.Configuration.Controls
{
    public interface IValueControl
    {
        ICondition EnabledCondition { get; set; }

        ICondition VisibilityCondition { get; set; }

        bool Invisible { get; set; }

        bool Enabled { get; set; }

        string ControlName { get; set; }

        bool IsEditable { get; }

        string MetadataProperty { get; }

        PropertyMetadata Metadata { get; }

        string ParentControlName { get; set; }

        bool? SuppressInlineErrors { get; }

        bool KeepHiddenValue { get; }

        object DefaultHiddenValue { get; }

        bool CanEdit();

        bool HasDefaultFocus { get; }


        List<DynamicControlLabel> Labels { get; set; }
    }
}
