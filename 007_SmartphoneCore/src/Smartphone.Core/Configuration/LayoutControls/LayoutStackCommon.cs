/*
 * Describes stacked layout trees: containers holding stackable contents, leaf entries wrapping a
 * single control definition, and edge margins. Extension helpers walk such a tree depth-first, in
 * content order, to gather the value controls it holds or the metadata property names that list
 * templates use.
 */
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.Configuration.Json;
using Smartphone.Core.Business.Configuration.Json.Operations;
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    public partial interface IStackable
    {
    }

    public static class Helpers
    {
        /// <summary>
        /// Recurses through a StackContainer's contents in order, then yields the wrapped
        /// definition of a StackedControl; other IStackable types yield nothing. A container's
        /// Contents must be non-null, since it is enumerated without a check.
        /// </summary>
        public static IEnumerable<Controls.IValueControl> Controls(this IStackable stackable)
        {
            if(stackable is StackContainer container)
            {
                foreach (var content in container.Contents)
                    foreach (var control in content.Controls())
                        yield return control;
            }
            if (stackable is StackedControl control1)
                yield return control1.ControlDefinition;
        }

        public static IEnumerable<string> TemplateProperties(this IStackable stackable)
        {
            // Descends only into LayoutListContainer contents, so a plain StackContainer nested in
            // a list template ends the walk on that branch; each StackedControl reached
            // contributes its MetadataProperty, and names can repeat.
            if (stackable is LayoutListContainer container)
            {
                foreach (var content in container.Contents)
                    foreach (var control in content.TemplateProperties())
                        yield return control;
            }

            if (stackable is StackedControl control1)
                yield return control1.ControlDefinition.MetadataProperty;
        }
    }

    /// <summary>
    /// Stack container with shadow settings, a grow flag and a visibility condition.
    /// </summary>
    public class StackContainer : Container, IShadowControl
    {
        public string ShadowColor { get; set; }
        public double ShadowOpacity { get; set; }
        public double ShadowRadius { get; set; }
        public double ShadowOffset { get; set; }

        public bool Grow { get; set; }

        public ICondition VisibilityCondition { get; set; }
    }

    /// <summary>
    /// Leaf of a stack that wraps one layout control definition under a name.
    /// </summary>
    public class StackedControl : IStackableControl, IStackable
    {
        public string Name { get; set; }
        public LayoutControlDefinition ControlDefinition { get; set; }
        public bool Grow { get; set; }
    }

    /// <summary>
    /// Margins for the leading, trailing, top and bottom edges; constructors that omit an edge
    /// leave it at zero.
    /// </summary>
    public class StackMargins
    {
        public StackMargins()
        {
        }

        public StackMargins(int leading, int trailing)
        {
            this.Leading = leading;
            this.Trailing = trailing;
        }

        public StackMargins(int leading, int trailing, int top, int bottom)
        {
            this.Leading = leading;
            this.Trailing = trailing;
            this.Top = top;
            this.Bottom = bottom;
        }

        public int Leading { get; set; }
        public int Trailing { get; set; }

        public int Top { get; set; }
        public int Bottom { get; set; }
    }
}
