namespace Smartphone.Core.Business.DynamicForms
{
    public enum OtherScreenType
    {
        None,
        Scanner,
        Maps,
        Camera,
        CardScan,
        Settings
    }
}
