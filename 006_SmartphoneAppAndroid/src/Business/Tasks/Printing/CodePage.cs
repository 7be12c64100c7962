/*
 * Printer code pages, each member holding its numeric code page identifier.
 */
namespace Smartphone.App.Android.Business.Tasks.Printing
{
    public enum CodePage
    {
        Chinese = 950,
        ChineseSimplified = 54936,
        Japanese = 20932,
        Multilingual = 850,
        Korean = 949
    }
}
