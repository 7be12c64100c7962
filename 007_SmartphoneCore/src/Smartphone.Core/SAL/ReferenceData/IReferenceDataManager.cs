/*
 * Contract with a ReferenceDataUpdated event and a reset call.
 */
using System;
namespace Smartphone.Core.SAL.ReferenceData
{
    public interface IReferenceDataManager
    {
        event EventHandler<ReferenceDataUpdateEventArgs> ReferenceDataUpdated;
        void ResetReferenceData();
    }
}
