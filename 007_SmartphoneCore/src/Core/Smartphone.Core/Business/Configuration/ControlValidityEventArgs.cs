/*
 * Event data giving a control's ControlId, its IsValid result and a ForceDisplay flag.
 */
using Smartphone.Core.Framework;
using System;

namespace Smartphone.Core.Business.Configuration
{
    public class ControlValidityEventArgs : EventArgs
    {
        public string ControlId { get; set; }
        public bool IsValid { get; set; }
        public bool ForceDisplay { get; set; }
    }
}
