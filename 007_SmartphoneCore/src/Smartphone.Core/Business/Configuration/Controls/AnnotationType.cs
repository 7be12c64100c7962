/*
 * Kinds of image annotation; Image is an alias that shares Circle's value, 3.
 */
using System;

namespace Smartphone.Core.Business.Configuration.Controls
{
    [Flags]
    public enum AnnotationType
    {
        AutoNum,
        Text,
        Line,
        Circle,
        None,
        Image = Circle
    }
}
