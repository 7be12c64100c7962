/*
 * Describes a date label toggle control with day-count limits backward and forward, optional fixed
 * minimum and maximum dates, and optional vertical padding.
 */
using System;

namespace Smartphone.Core.Business.Configuration.Controls
{
    public class DynamicDateToggleControl : DynamicControl
    {
        public DynamicDateToggleControl()
        {
            ControlType = DynamicControlType.DateLabelToggle;
        }
        public int MaxPrevDays { get; set; }
        public int MaxNextDays { get; set; }
        public DateTime? MinDate { get; set; }
        public DateTime? MaxDate { get; set; }
        public int? VerticalPaddingDp { get; set; }
    }
}
