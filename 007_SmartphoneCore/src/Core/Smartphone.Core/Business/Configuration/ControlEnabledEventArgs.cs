/*
 * Event data carrying a ControlId, an InnerControlId and the control's new enabled state.
 */
using Smartphone.Core.Framework;
using System;

namespace Smartphone.Core.Business.Configuration
{
    public class ControlEnabledEventArgs : EventArgs
    {
        public string ControlId { get; set; }
        public string InnerControlId { get; set; }
        public bool IsEnabled { get; set; }
    }
}
