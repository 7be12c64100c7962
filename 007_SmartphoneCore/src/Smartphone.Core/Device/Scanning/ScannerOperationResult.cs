using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.Controls;

namespace Smartphone.Core.Device.Scanning
{
    /// <summary>
    /// The outcome of an operation on a scanner, with the messages to show when it failed.
    /// </summary>
    public class ScannerOperationResult
    {
        public bool Success { get; set; }

        public List<DynamicControlMessage> ErrorMessages { get; set; } = new List<DynamicControlMessage>();
    }
}
