/*
 * Contract for converting a source into a new or existing destination object.
 */
namespace PoisonIvy.Common.Mapping {
    public interface IMapping<in TSource, TDest> {
        TDest Map(TSource source);
        TDest Map(TSource source, TDest existingDest);
    }
}
