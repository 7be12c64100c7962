/*
 * Font families that can be picked by name, plus System.
 */
namespace Smartphone.Core.Business.Configuration
{
    public enum MobileFont
    {
        DINCond,
        SourceSans,
        FiraSans,
        OpenSans,
        System,
        Ubuntu
    }
}
