/*
 * Printer command byte values. Some names share a value (FeedDots and FeedFF, NL and LineFeed), so
 * either name in a pair yields the same byte.
 */
namespace Smartphone.App.Android.Business.Tasks.Printing
{
    public enum Commands
    {
        Esc = 27,
        Initialisze = 64,
        GS = 29,
        Cut = 86,
        Justify = 97,
        Feed = 100,
        FeedDots = 74,
        FeedFF = 74,
        Bold = 69,
        NL = 10,
        Language = 116,
        Format = 33,
        Image = 42,
        PageMode = 76,
        LineFeed = 10,
        FF = 12,
        Cancel = 24
    }
}
