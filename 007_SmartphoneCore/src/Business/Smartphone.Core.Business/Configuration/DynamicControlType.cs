using System;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration
{
    /// <summary>
    /// Enumeration of different types of controls that can be template driven
    /// </summary>
    [Serializable()]
    public enum DynamicControlType
    {
        /// <summary>
        /// Values count up from zero in this order, so inserting a type mid-list renumbers every
        /// later type.
        /// </summary>
        TextBox,
        CheckBox,
        Picker,
        List,
        Button,
        Heading,
        Label,
        Signature,
        TextView,
        TextBoxWithButton,
        Image,
        Slider,
        DatePicker,
        DynamicSet,
        ButtonStrip,
        IconLabel,
        LabelCarousel,
        Hyperlink,
        LogbookGraph,
        DateLabelToggle,
        TimePicker,
        PagedChecklist,
        WheelCheck,
        Barcode,
        StackPanel,
        FullScreenSignature,
        ConditionalButton,
        ButtonGrid,
        AnnotatedImage,
        RadioButtons,
        ScanView,
        /// <summary>
        /// Add new types above the alias block. Each alias shares its target's value, so ToString
        /// on such a value may return either name.
        /// </summary>
        ReadOnly,

        // the names the Android control factory gives the types above
        Text = TextBox,
        Note = TextView,
        Date = DatePicker,
        Time = TimePicker,
        DateToggle = DateLabelToggle,
        Logbook = LogbookGraph,
        RadioGroup = RadioButtons,
        ToggleButton = CheckBox,
        PelsaroLabel = Label,
    }
}
