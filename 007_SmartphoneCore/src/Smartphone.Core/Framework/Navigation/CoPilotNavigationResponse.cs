/*
 * Wraps a single result code. Success is the enum's first member, so a new response whose result
 * is never set reads as Success.
 */
namespace Smartphone.Core.Framework
{
    public class CoPilotNavigationResponse
    {
        public NavigationResult Result { get; set; }

        public enum NavigationResult
        {
            Success, CoPilotNotSetup, BadAddressData, FailedToCalculateRoute, FailedToShowNavigation, Unknown, NotSupported
        }
    }
}
