using System;

namespace Smartphone.Core.SAL.ReferenceData
{
    /// <summary>
    /// Raised by <see cref="IReferenceDataManager"/> when the reference data has been updated.
    /// </summary>
    public class ReferenceDataUpdateEventArgs : EventArgs
    {
    }
}
