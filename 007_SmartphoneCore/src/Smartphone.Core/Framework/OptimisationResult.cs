namespace Smartphone.Core.Framework
{
    public enum OptimisationResult
    {
        Success,
        FailedGeneralError,
        FailedOptAlreadyRunning,
        OptNotSetup,
        Unknown,
        OK = Success,
        NotSupported = Unknown + 1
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
