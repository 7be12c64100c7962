/*
 * One selectable entry holding an id, labels per language code and an optional visibility
 * condition; its text is the label chosen by DynamicControlHelpers.CurrentLabel, which ToString
 * also returns for comparisons with the default text.
 */
using Smartphone.Core.Business.Configuration.Controls;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.DataSources
{
    public class ConditionListEntry
    {
        public ConditionListEntry()
        {
            Labels = new List<DynamicControlLabel>();
        }

        public string Id { get; set; }

        public List<DynamicControlLabel> Labels { get; set; }

        public ICondition Condition { get; set; }

        public string Label
        {
            get
            {
                return DynamicControlHelpers.CurrentLabel(Labels);
            }
        }

        public override string ToString() => Label;
    }
}
