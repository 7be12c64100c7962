/*
 * A scanner that raises OnEnabledChange when its enabled state changes.
 */
using System;

namespace Smartphone.Core.Device.Scanning
{
    public interface IConnectableScanner
    {
        event EventHandler OnEnabledChange;
    }
}
