using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.Configuration.Validators;

namespace Smartphone.Core.Business.Configuration.Controls
{
    /// <summary>
    /// Repeats one kind of inner control. GetControlInstance builds each instance from the settings
    /// held on this set.
    /// </summary>
    public class DynamicSetControl : DynamicControl
    {
        public DynamicSetControl() : base()
        {
            ControlType = DynamicControlType.DynamicSet;
            // Stored as alphanumeric unless configured otherwise.
            SubType = MetadataSubType.AlphaNumeric;
        }
  
        /// <summary>
        /// This property indicates the type of inner controls to use for the set (i.e. can be used to create a Remarks control set that supports multiple storage/pivot fields from a common metadata)
        /// Similar to auto populate collection list where the control name, label and default metadata properties are overridden
        /// </summary>
        public DynamicControlType SetControlType { get; set; }

        public DynamicFormAction ActionTemplate { get; set; }

        public string CustomActionName { get; set; }

        /// <summary>
        /// This specifies an optional entity filter - can be used to query the device (i.e. Site list or Ward list etc.)
        /// </summary>
        public string DynamicEntityName { get; set; }

        /// <summary>
        /// If the data source is Set this condition should be used to fetch the appropriate record (if you supply a row selection condition this will automatically also be bound to that, and the list is constrained to the selected item within the parent e.g. if you select a fluid type in the list, the dyanmic list for additive will limit to those values that this fluid is linked to)
        /// </summary>
        public ICondition DynamicDataCondition { get; set; }

        public List<DynamicListSort> DynamicDataSorts { get; set; }
        
        /// <summary>
        /// This optional property can be used to retrieve the alpha descriptions rather than hardcoded text
        /// </summary>
        public string DynamicSourcePropertyName { get; set; }

        /// <summary>
        /// This property is only used for binding a custom entity - it allows the caller to specify which property to use as the description value
        /// </summary>
        public string DynamicDescriptionProperty { get; set; }

        /// <summary>
        /// This property specifies which value should be written to on the Id values - useful when repeating i.e. Blood offered type when the primary key is Record ID and not the blood type
        /// </summary>
        public string DynamicIdProperty { get; set; }

        /// <summary>
        /// This property allows for a custom property to be used to indicate which item in a dynamic list should be selected (i.e. default isn't first and the value is not saved)
        /// </summary>
        public IPropertyGenerator DynamicSourceInitialValueProperty { get; set; }

        /// <summary>
        /// This property provides a default value to use for the dynamic control (if found)
        /// </summary>
        public object DynamicSourceDefaultValue { get; set; }

        /// <summary>
        /// Holds a reference to the validator associated to the inner control(s)
        /// </summary>
        public IValidator Validator { get; set; }

        /// <summary>
        /// This property allows for overriding the inner metadata type (i.e. if the source metadata is numeric but the storage needs to be alpha)
        /// </summary>
        public MetadataSubType SubType { get; set; }

        public string ForeColor { get; set; }

        /// <summary>
        /// When multiple colour conditions exist, they are evaluated in order, and the first to evaluate true is the one that will be returned
        /// </summary>
        public List<Tuple<ICondition, string>> ForeColorConditions { get; set; }

        public bool DisplayLabelBesideTextBox { get; set; }

        public bool DisplayLabelInBold { get; set; }

        public bool AlignLabelRight { get; set; }

        public bool UseTickMode { get; set; }

        /// <summary>
        /// Optional property to override the font used for an inner control
        /// </summary>
        public float? FontSize { get; set; }

        public bool UsesVectorButtons { get; set; }
        public VectorFontStyle? VectorStyle { get; set; }

        /// <summary>
        /// Returns a new control on every call. Every kind receives ColumnIndex and ColumnWidth,
        /// plus only the options relevant to that kind.
        /// </summary>
        public DynamicControl GetControlInstance()
        {
            switch (SetControlType)
            {
                // Check boxes are built as switch controls.
                case DynamicControlType.CheckBox:
                    var res = new DynamicSwitchControl
                    {
                        UseTickMode = UseTickMode,
                        ColumnIndex = ColumnIndex,
                        ColumnWidth = ColumnWidth
                    };

                    // Only an explicit FontSize overrides the size. Otherwise the new control
                    // keeps the default from its constructor.
                    if (FontSize.HasValue)
                    {
                        res.FontSize = FontSize.Value;
                    }

                    return res;
                case DynamicControlType.Label:

                    var lres = new DynamicLabelControl { AlignRight = AlignLabelRight, ColumnIndex = ColumnIndex, ColumnWidth = ColumnWidth };

                    if (FontSize.HasValue)
                    {
                        lres.FontSize = FontSize.Value;
                    }

                    if (!string.IsNullOrEmpty(this.ForeColor))
                    {
                        lres.ForeColor = ForeColor;
                    }

                    if (this.ForeColorConditions != null && this.ForeColorConditions.Any())
                    {
                        // The same list instance is shared rather than copied, and the label
                        // builds its dependency set from it.
                        lres.ForeColorConditions = this.ForeColorConditions;
                    }

                    return lres;

                case DynamicControlType.Button:

                    // VectorStyle is passed on as is, and it may be null.
                    if (UsesVectorButtons)
                    {
                        return new DynamicButtonControl
                        {
                            VectorGraphics = true,
                            VectorStyle = this.VectorStyle,
                            ColumnIndex = ColumnIndex,
                            ColumnWidth = ColumnWidth
                        };
                    }

                    return new DynamicButtonControl { ColumnIndex = ColumnIndex, ColumnWidth = ColumnWidth };

                default:
                    // Any SetControlType not handled above produces a text control.
                    return new DynamicTextControl { DisplayLabelBeside = DisplayLabelBesideTextBox, DisplayLabelInBold = DisplayLabelInBold, ColumnIndex = ColumnIndex, ColumnWidth = ColumnWidth };
            }            
        }
    }
}
