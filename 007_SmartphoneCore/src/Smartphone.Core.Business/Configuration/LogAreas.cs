/*
 * Bit flags that select which areas get logged; each member is its own bit, so areas combine with
 * bitwise OR.
 */
using System;

namespace Smartphone.Core.Business.Configuration
{
    /// <summary>
    /// For example, Messaging | Barcoding gives 0x5, while None (0) selects no area.
    /// </summary>
    [Flags]
    public enum LogAreas
    {
        None = 0x0,
        Messaging = 0x1,
        Navigation = 0x2,
        Barcoding = 0x4,
        ButtonPress = 0x8,
        Locale = 0x10,
        Other = 0x20,
        Notifications = 0x40,
        UserInterface = 0x80
    }
}
