/*
 * Contract for a control that holds other value controls and exposes its children as a mutable
 * List through InnerControls, so nested controls can be reached.
 */
using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Device;
using Smartphone.Core.Device.Scanning;
using Smartphone.Core.Framework.Logging;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Controls
{
    public interface IControlHost
    {
        List<IValueControl> InnerControls { get; }
    }
}
