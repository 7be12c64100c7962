using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.Controls
{
    /// <summary>
    /// One entry per LCID. Generators stays null unless it is configured.
    /// </summary>
    public class DynamicControlLabel
    {
        public string LCID { get; set; }
        public string LabelText { get; set; }

        /// <summary>
        /// This allows for dynamic control labels to be displayed based on a property value(s)
        /// </summary>
        public List<IValueGenerator> Generators { get; set; }
    }
}
