/*
 * Holds the action strings that BackgroundSyncService puts on intents and that
 * BackgroundAlarmService matches to start or stop itself.
 */
namespace Smartphone.App.Android.Business.Android.Services
{
    public class ServiceConstant
    {
        public ServiceConstant()
        {
        }

        public static string ActionStartService = "Smartphone.App.Android.action.START_SERVICE";
        public static string ActionStopService = "Smartphone.App.Android.action.STOP_SERVICE";
    }
}
