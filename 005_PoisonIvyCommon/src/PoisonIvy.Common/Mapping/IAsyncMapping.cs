/*
 * Contract for asynchronously converting a source into a new or supplied destination.
 */
using System.Threading.Tasks;

namespace PoisonIvy.Common.Mapping {
    public interface IAsyncMapping<in TSource, TDest> {
        Task<TDest> MapAsync(TSource source);
        Task<TDest> MapAsync(TSource source, TDest existingDest);
    }
}
