/*
 * Signature control definition with a custom height and watermark images, each paired with a
 * condition.
 */
using Smartphone.Core.Business.Configuration.Controls;
using System;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    public class LayoutSignatureDefinition : LayoutControlDefinition
    {
        public override LayoutControlType Type => LayoutControlType.Signature;

        public List<Tuple<ICondition, DynamicImageControl>> Watermarks { get; set; }

        public int CustomHeight { get; set; }
    }
}
