namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    /// <summary>
    /// Constrains a layout control to a percentage of the available space.
    /// </summary>
    public class PercentageLayoutConstraint : ILayoutControlConstraint
    {
        public LayoutConstraintType Type { get { return LayoutConstraintType.Percentage; } }

        /// <summary>
        /// A whole-number percent, for example 50 for half the space. The range is not checked
        /// here.
        /// </summary>
        public int Percentage { get; set; }
    }
}
