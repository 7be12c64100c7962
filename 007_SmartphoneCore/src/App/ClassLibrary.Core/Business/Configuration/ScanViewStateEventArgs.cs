/*
 * Carries whether a scan view should be enabled to event listeners.
 */
using System;

namespace Smartphone.Core.Business.Configuration
{
    public class ScanViewStateEventArgs : EventArgs
    {
        public bool Enabled { get; set; }
    }
}
