/*
 * Provider whose optimisation and navigation calls return a NotSupported result and whose
 * licensing call does nothing. The async methods contain no await, so their tasks are already
 * complete when returned.
 */
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.Business.Providers.CoPilot
{
    public class CoPilotProvider : ICoPilotProvider
    {
        public async Task<CoPilotOptimisationResponse> OptimiseJobs(CoPilotOptimisationRequest or)
        {
            return new CoPilotOptimisationResponse {Result = OptimisationResult.NotSupported};
        }

        public async Task<CoPilotNavigationResponse> NavigateTo(CoPilotNavigationRequest nr)
        {
            return new CoPilotNavigationResponse {Result = CoPilotNavigationResponse.NavigationResult.NotSupported, };
        }

        public void License(ALKSettings alkSettings)
        {
            
        }
    }
}
