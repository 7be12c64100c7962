/*
 * Result codes for an optimisation run and for a single stop. Success is 0, and OK is an alias of
 * it.
 */
namespace Smartphone.Core.Framework
{
    public enum OptimisationResult
    {
        Success,
        FailedGeneralError,
        FailedOptAlreadyRunning,
        OptNotSetup,
        Unknown,
        NotSupported,
        OK = Success
    }

    public enum OptimisationStopResult
    {
        Ok,
        ErrorDeliveryMidnight,
        ErrorMaxdistance,
        ErrorTimeWindow,
        ErrorWaitTime,
        Unknown
    }
}
