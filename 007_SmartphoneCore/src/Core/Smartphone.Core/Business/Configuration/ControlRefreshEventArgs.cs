/*
 * Event data that carries only the ControlId of the control concerned.
 */
using Smartphone.Core.Framework;
using System;

namespace Smartphone.Core.Business.Configuration
{
    public class ControlRefreshEventArgs : EventArgs
    {
        public string ControlId { get; set; }
    }
}
