/*
 * Pairs a destination address with a timeout in milliseconds for a navigation request.
 */
namespace Smartphone.Core.Framework
{
    public class CoPilotNavigationRequest
    {
        public int TimeoutMS { get; set; }

        public CoPilotAddress Address { get; set; }
    }
}
