/*
 * Holds the stacking and border settings shared by layout containers, with no behaviour of its
 * own. Because a container is itself an IStackable, it can sit in another container's Contents, so
 * layouts nest as a tree.
 */
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    public abstract class Container : IStackable, IBorderControl
    {
        public StackMargins Margins { get; set; }
        public StackOrientation Orientation { get; set; }
        public StackDistribution Distribution { get; set; }
        public StackAlignment Alignment { get; set; }

        public double Spacing { get; set; }

        /// <summary>
        /// Children are laid out according to Orientation, Distribution, Alignment and Spacing; a
        /// child may itself be a Container.
        /// </summary>
        public List<IStackable> Contents { get; set; }
        public string Name { get; set; }

        public int BorderWidth { get; set; }
        public string BorderColor { get; set; }
        public string BackgroundColor { get; set; }
        public int BorderCornerRadius { get; set; }
        public bool HasConstraintChild { get; set; }
    }
}
