/*
 * A layout constraint that reports whether it is a percentage or a fixed width.
 */
using System;
using Smartphone.Core.Business.Configuration.Controls;

namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    public interface ILayoutControlConstraint
    {
        LayoutConstraintType Type { get; }
    }
}
