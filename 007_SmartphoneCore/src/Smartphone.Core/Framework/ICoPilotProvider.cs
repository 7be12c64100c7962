/*
 * Contract with async request/response pairs for optimising jobs and for navigation, plus License,
 * which takes ALKSettings.
 */
using Smartphone.Core.Business.Configuration;
using System.Threading.Tasks;

namespace Smartphone.Core.Framework
{
    public interface ICoPilotProvider
    {
        Task<CoPilotOptimisationResponse> OptimiseJobs(CoPilotOptimisationRequest optimisationRequest);

        Task<CoPilotNavigationResponse> NavigateTo(CoPilotNavigationRequest navigationRequest);

        void License(ALKSettings alkSettings);
    }
}
