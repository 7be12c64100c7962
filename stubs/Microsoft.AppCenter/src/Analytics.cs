// Stand-in for Microsoft.AppCenter.Analytics's Analytics service (only named to AppCenter.Start).
namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
    }
}
