/*
 * Describes one configurable form page: its controls, action handlers, menu options, title,
 * display conditions and orientation settings, plus an ordered list of barcode parsing options,
 * each guarded by a condition. GetTitle and GetParsingOptions are its only behaviour; everything
 * else is settable configuration.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration
{
    public class DynamicPage
    {
        public const string NEXT_BUTTON = "NEXT_BUTTON_RESERVED";

        /// <summary>
        /// Every list starts empty and focus starts at Default, so a new page can be filled in
        /// without null checks.
        /// </summary>
        public DynamicPage()
        {
            Controls = new List<DynamicControl>();
            Handlers = new List<IDynamicFormActionHandler>();
            MenuOptions = new List<DynamicMenuOption>();
            FocusType = FocusType.Default;
            PageBarcodeParsingOptions = new List<System.Tuple<ICondition, BarcodeParsingOptions>>();
        }

        public FocusType FocusType { get; set; }

        public bool ShowDebugMenu { get; set; }

        public bool ScanEnabled { get; set; }

        public string PageId { get; set; }
        public PageLayout PageLayout { get; set; }
        public List<DynamicControl> Controls { get; set; }

        public List<IDynamicFormActionHandler> Handlers { get; set; }
        public List<DynamicMenuOption> MenuOptions { get; set; }
        public IPropertyGenerator TitleGenerator { get; set; }
        public string TitleProperty { get; set; }

        public string Title { get; set; }
        public List<DynamicControlLabel> TitleLabels { get; set; }

        public bool HideNext { get; set; }

        //Condition for the form to be shown. null if none
        public ICondition Condition { get; set; }
        public ICondition NextEnabledCondition { get; set; }
        public bool LockOtherProcesses { get; set; }
        public string TitleColor { get; set; }
        public OrientationMode FixedOrientation { get; set; }
        public ICondition LandscapeCondition { get; set; }

        /// <summary>
        /// Excluded from XML serialization, so it only holds run-time state and is never written
        /// out with the page.
        /// </summary>
        [XmlIgnore]
        public bool Submitted { get; set; }

        public string GetTitle()
        {
            // Labels take priority over the plain Title whenever at least one exists; which label
            // is chosen is left to DynamicControlHelpers.CurrentLabel.
            if (TitleLabels != null && TitleLabels.Any())
            {
                return DynamicControlHelpers.CurrentLabel(TitleLabels);
            }

            return Title;
        }

        public BarcodeParsingOptions GetParsingOptions(EvaluationContext context)
        {
            if (!PageBarcodeParsingOptions.Any())
            {
                return null;
            }
            // Options are tried in list order, and the first one with no condition or a true
            // condition wins. For [(c1 false, A), (null, B)] the result is B, and null is returned
            // when nothing matches.
            return PageBarcodeParsingOptions.FirstOrDefault(bp => bp.Item1 == null || context.Evaluate(bp.Item1))?.Item2;
        }
        public List<System.Tuple<ICondition, BarcodeParsingOptions>> PageBarcodeParsingOptions { get; set; }
    }
}
