/*
 * Describes a checklist split into pages: the control holds an ordered list of pages, each page
 * has a title and items, and each item has an id and localized labels. Titles and item labels are
 * resolved for the current culture on read and are excluded from JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Smartphone.Core.Business.Configuration.Controls
{
    public class DynamicPagedChecklistControl : DynamicControl
    {
        public DynamicPagedChecklistControl() : base()
        {
            ControlType = DynamicControlType.PagedChecklist;
            Pages = new List<ChecklistPage>();
        }

        public List<ChecklistPage> Pages { get; set; }
    }

    public class ChecklistPage
    {
        public ChecklistPage()
        {
            Items = new List<ChecklistItem>();
        }

        public List<DynamicControlLabel> TitleLabels { get; set; }

        public List<ChecklistItem> Items { get; set; }

        [JsonIgnore]
        public string Title => DynamicControlHelpers.CurrentLabel(TitleLabels);
    }

    public class ChecklistItem
    {
        public string Id { get; set; }
        public List<DynamicControlLabel> Labels { get; set; }

        [JsonIgnore]
        public string Label => DynamicControlHelpers.CurrentLabel(Labels);
    }
}
