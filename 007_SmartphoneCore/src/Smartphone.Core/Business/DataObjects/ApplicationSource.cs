/*
 * Where a loaded application came from; IConfigurationDatabase.Any checks for applications of a
 * given source.
 */
namespace Smartphone.Core.Business.DataObjects
{
    public enum ApplicationSource
    {
        FluidAgent,
        LocalStorage,
        MobileConfigurationService,
        TestBed
    }
}
