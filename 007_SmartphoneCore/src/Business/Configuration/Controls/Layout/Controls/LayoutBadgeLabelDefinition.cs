/*
 * Extends the layout label with border styling whose background and border colours can change by
 * condition. Each colour getter walks its condition list with a caller-supplied EvaluationContext,
 * then falls back to the static colour. Text, font and refresh handling come unchanged from
 * LayoutLabelDefinition.
 */
using Smartphone.Core.Business.DynamicForms;
using System;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.LayoutControls
{
    /// <summary>
    /// Describe a label optionally in a circular badge.  Inherits from LayoutLabelDefinition.
    /// </summary>
    public class LayoutBadgeLabelDefinition : LayoutLabelDefinition, IBorderControl
    {
        public override LayoutControlType Type { get { return LayoutControlType.BadgeLabel; } }

        // IBorderControl implementation
        public int BorderWidth { get; set; }
        public string BorderColor { get; set; }
        public List<Tuple<ICondition, string>> BorderColorConditions { get; set; }
        public string BackgroundColor { get; set; }
        public List<Tuple<ICondition, string>> BackgroundColorConditions { get; set; }
        public int BorderCornerRadius { get; set; }

        /// <summary>
        /// Returns the colour of the first entry whose condition holds, checking entries in list
        /// order; for example, [(false, "red"), (true, "blue"), (true, "green")] gives "blue".
        /// </summary>
        public string GetBackgroundColor(EvaluationContext ec)
        {
            if (BackgroundColorConditions != null)
            {
                foreach (var cond in BackgroundColorConditions)
                {
                    // An entry with a null condition always matches, so it acts as a catch-all and
                    // hides every entry after it.
                    if (cond.Item1 != null)
                    {
                        if (!ec.Evaluate(cond.Item1))
                        {
                            continue;
                        }
                    }
                    // The matched colour is returned as stored, even if it is null or empty; the
                    // static BackgroundColor is not consulted then.
                    return cond.Item2;
                }
            }
            // Used only when no entry matched or there is no list; an empty static colour gives
            // null, the same as an unset one.
            if (!string.IsNullOrEmpty(BackgroundColor))
            {
                return BackgroundColor;
            }
            return null;
        }

        /// <summary>
        /// Follows the same first-match rule as GetBackgroundColor, with BorderColor as the
        /// fallback.
        /// </summary>
        public string GetBorderColor(EvaluationContext ec)
        {
            if (BorderColorConditions != null)
            {
                foreach (var cond in BorderColorConditions)
                {
                    if (cond.Item1 != null)
                    {
                        if (!ec.Evaluate(cond.Item1))
                        {
                            continue;
                        }
                    }
                    return cond.Item2;
                }
            }
            if (!string.IsNullOrEmpty(BorderColor))
            {
                return BorderColor;
            }
            return null;
        }
    }
}
