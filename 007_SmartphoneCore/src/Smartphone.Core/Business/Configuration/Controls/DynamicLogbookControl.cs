namespace Smartphone.Core.Business.Configuration.Controls
{
    /// <summary>
    /// The only addition to DynamicControl is the property name used to pick the phase.
    /// </summary>
    public class DynamicLogbookControl: DynamicControl
    {
        public DynamicLogbookControl() : base() {
            ControlType = DynamicControlType.LogbookGraph;
        }
        /// <summary>
        /// This property tells the logbook rendering which plan phase to display when multiple groups exist in the plan
        /// </summary>
        public string SelectedPhaseIdProperty { get; set; }
    }
}
