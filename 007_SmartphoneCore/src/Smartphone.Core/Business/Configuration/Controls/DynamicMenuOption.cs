/*
 * Describes one menu option: localized labels, an id, an optional parent link and conditions. When
 * dynamic, it also holds the entity, filter, sorts and description property used to fill it. Label
 * resolves the current culture's text from Labels, which the constructor starts empty.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Controls
{
    public class DynamicMenuOption
    {
        public DynamicMenuOption()
        {
            Labels = new List<DynamicControlLabel>();
        }

        public List<DynamicControlLabel> Labels { get; set; }

        public string OptionId { get; set; }

        public bool IsDynamic { get; set; }

        public string DynamicEntityName { get; set; }

        public ICondition DynamicDataCondition { get; set; }

        public List<DynamicListSort> DynamicDataSorts { get; set; }

        public string DynamicDescriptionProperty { get; set; }

        public string ParentItem { get; set; }

        public bool IsParent { get; set; }

        public JToken CustomData { get; set; }

        public ICondition Condition { get; set; }

        public ICondition SelectionIndicatorCondition { get; set; }

        public ICondition AscendingIndicatorCondition { get; set; }

        public string Label => DynamicControlHelpers.CurrentLabel(Labels);
    }
}
