/*
 * Text formatting flags that combine bitwise, for example DoubleHeight | DoubleWidth gives 48.
 */
using System;

namespace Smartphone.App.Android.Business.Tasks.Printing
{
    [Flags]
    public enum FormatOptions
    {
        None = 0,
        Empahsize = 8,
        DoubleHeight = 16,
        DoubleWidth = 32
    }
}
