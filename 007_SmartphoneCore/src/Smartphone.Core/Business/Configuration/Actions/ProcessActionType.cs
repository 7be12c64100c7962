/*
 * Kinds of process lifecycle action; ProcessStart and ProcessEntering are aliases that share
 * ProcessStarted's value, 0.
 */
namespace Smartphone.Core.Business.Configuration.Actions
{
    public enum ProcessActionType
    {
        ProcessStarted,
        ProcessCompleted,
        ProcessCanceled,
        ProcessLoading,
        ProcessCompleting,
        ProcessStart = ProcessStarted,
        ProcessEntering = ProcessStarted
    }
}
