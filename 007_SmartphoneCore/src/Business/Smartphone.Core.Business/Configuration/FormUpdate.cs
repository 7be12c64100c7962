/*
 * Flags naming which parts of a form need refreshing. They combine bitwise, so Title | Menu equals
 * 3.
 */
using System;

namespace Smartphone.Core.Business.Configuration
{
    [Flags]
    public enum FormUpdate
    {
        None = 0x0000,
        Title = 0x0001,
        Menu = 0x0002,
        PageContent = 0x0004
    }
}
