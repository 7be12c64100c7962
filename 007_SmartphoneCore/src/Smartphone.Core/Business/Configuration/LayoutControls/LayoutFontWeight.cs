/*
 * Font weights for layout controls; Medium shares Regular's value, so the two compare equal.
 */
namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    public enum LayoutFontWeight
    {
        Light,
        Regular,
        Bold,
        Medium = Regular
    }
}
