/*
 * Kinds of screen outside the form; NoAction, SingleScan, Map and SettingsReturn are aliases of
 * earlier members.
 */
namespace Smartphone.Core.Business.DynamicForms
{
    public enum OtherScreenType
    {
        None,
        Scanner,
        Maps,
        Camera,
        CardScan,
        Settings,
        NfcScan,
        Permission,
        NoAction = None,
        SingleScan = Scanner,
        Map = Maps,
        SettingsReturn = Settings
    }
}
