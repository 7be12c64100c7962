using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Controls
{
    /// <summary>
    /// This type indicates a special control that uses icon carousel in place of ListView or CollectionView components
    /// It populates a control for each supplied inner template
    /// Paging requires a list of templates to match the expected page count
    /// </summary>
    public class DynamicLabelCarouselControl : DynamicControl, IControlHost
    {
        public DynamicLabelCarouselControl() : base()
        {
            ControlType = DynamicControlType.LabelCarousel;
            InnerControls = new List<IValueControl>();
        }
        public List<IValueControl> InnerControls { get; set; }

        public string CollectionSourcePropertyName { get; set; }

        public ValueConcatenator Concatenator { get; set; }

        /// <summary>
        /// This method checks for the presence of a related collection source and the concatenator required to create the dynamic label controls for list display
        /// Auto generated controls will be prefixed with AUTOGEN
        /// </summary>
        public void GenerateLabels(EvaluationContext context)
        {
            // Clears labels left by an earlier call so that repeated calls do not pile up. Any
            // inner control whose name starts with AUTOGEN is removed as well, including
            // configured ones.
            InnerControls.RemoveAll(ic => ic.ControlName.StartsWith("AUTOGEN"));

            if (!string.IsNullOrEmpty(CollectionSourcePropertyName) && Concatenator != null)
            {
                // A missing property, or any value that is not a JArray, leaves only the
                // non-generated controls.
                var results = context.GetProperty(CollectionSourcePropertyName) as Newtonsoft.Json.Linq.JArray;

                if (results != null)
                {
                    int count = 0;
                    var formattedDisplays = CollectionFormatHelper.FormatArray(results, context, Concatenator);

                    foreach (var displayString in formattedDisplays)
                    {
                        // Names run AUTOGEN_{ControlName}_0, _1 and so on, in array order. For
                        // ControlName "Items", the second is AUTOGEN_Items_1. Each control gets a
                        // single label under LCID "*".
                        var autogenLabel = new DynamicLabelControl
                        {
                            ControlName = $"AUTOGEN_{ControlName}_{count++}",
                            Labels = new List<DynamicControlLabel> { new DynamicControlLabel { LCID = "*", LabelText = displayString } }
                        };

                        InnerControls.Add(autogenLabel);
                    }
                }
            }
        }
    }
}
