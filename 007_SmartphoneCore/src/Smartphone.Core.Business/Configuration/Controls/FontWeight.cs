/*
 * Names the four font weights, with Regular as the zero value.
 */
using Smartphone.Core.Device.Sound;

namespace Smartphone.Core.Business.Configuration.Controls
{
    public enum FontWeight
    {
        Regular,
        Light,
        Bold,
        SemiBold
    }
}
