/*
 * Page layout split into top, middle and bottom stack containers over a background colour.
 */
using Smartphone.Core.Business.Configuration.Controls;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    public class PageLayout
    {
        public string BackgroundColor { get; set; }

        public StackContainer Top { get; set; }
        public StackContainer Middle { get; set; }
        public StackContainer Bottom { get; set; }

        /// <summary>
        /// Concatenates the value controls of the top, middle and bottom sections in that order,
        /// skipping any section that is null.
        /// </summary>
        public List<IValueControl> GetControlSet()
        {
            var rval = new List<Controls.IValueControl>();
            if (Top != null)
                rval.AddRange(Helpers.Controls(Top));
            if (Middle != null)
                rval.AddRange(Helpers.Controls(Middle));
            if (Bottom != null)
                rval.AddRange(Helpers.Controls(Bottom));
            return rval;
        }
    }
}
