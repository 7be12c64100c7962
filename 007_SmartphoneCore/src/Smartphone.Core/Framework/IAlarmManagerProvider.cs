/*
 * Start/stop contract for alarms, where Start takes an isIdle flag.
 */
namespace Smartphone.Core.Framework
{
    public interface IAlarmManagerProvider
    {
        void Start(bool isIdle);
        void Stop();
    }
}
