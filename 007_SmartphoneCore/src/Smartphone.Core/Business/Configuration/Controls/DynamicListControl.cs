using System;
using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.Templating;

namespace Smartphone.Core.Business.Configuration.Controls
{
    public class DynamicListControl : DynamicControl
    {
        /// <summary>
        /// The collections start empty rather than null. ListCondition and
        /// ConditionalGroupingProperties stay null unless configured. By default, row selection
        /// uses the middle position and is animated.
        /// </summary>
        public DynamicListControl() : base()
        {
            ControlType = DynamicControlType.List;
            SortFields = new List<DynamicListSort>();
            Filters = new List<DynamicListFilter>();
            GroupHeaders = new List<ListTemplate>();
            RowTemplates = new List<ListTemplate>();
            RowSelectPosition = PanelLocation.Middle;
            AnimateRowSelect = true;
        }

        public ICondition ListCondition { get; set; }

        public List<ListTemplate> RowTemplates { get; set; }

        public string PrimaryKeyProperty { get; set; }

        /// <summary>
        /// This allows for conditional escalation when it comes to fetching the primary grouping property
        /// when multiple conditions exist, they are evalaluated in order
        /// The previous property name is used for an equals comparison against the last known value (i.e. multiple conditional properties can be specified in the same order)
        /// </summary>
        public List<Tuple<ICondition, string>> ConditionalGroupingProperties { get; set; }
        
        /// <summary>
        /// This property indicates the fallback grouping property. If this property is supplied, and there are no Conditional Grouping properties, this property will be used
        /// </summary>
        public string FallbackGroupingProperty { get; set; }

        /// <summary>
        /// This property indicates what the initial grouping property was, regardless of whether additional conditional members are present
        /// </summary>
        public string GroupingProperty { get; set; }
        
        public bool HideEmptyGroupHeaders { get; set; }

        public bool SortEmptyToTop { get; set; }

        public List<ListTemplate> GroupHeaders { get; set; }

        public List<DynamicListSort> SortFields { get; set; }

        public List<DynamicListFilter> Filters { get; set; }

        public bool InitialSelect { get; set; }

        public bool ListenForCellTaps { get; set; }

        public bool PullToRefresh { get; set; }

        public string RefreshHighlightColor { get; set; }

        public string RefreshText { get; set; }

        public bool AnimateRowSelect { get; set; }

        /// <summary>
        /// This property indicates if there is an additional control in the list and its intention (top-cell (actions/add new), middle/bottom - relative to the list)
        /// If .None, the listview will cover group header controls, and the list itself - no additional row will be shown
        /// If .Top, the row will be inserted after the group header, and before the first row in the list
        /// If .Middle, the row will be inserted in place of the group header        
        /// In the case of .Bottom, a new row will be added after the last group header and after the last row in the list EXCEPT when the last row is a sub group footer or collapsed/expanded in which case it is always the last row of a collapsed/expanded list
        /// When no grouping property is supplied, .Bottom will be treated as .Top
        /// </summary>
        public PanelLocation RowSelectPosition { get; set; }

        /// <summary>
        /// Allows for rows to be deleted by swipe gestures instead of long press (required for Android phones due to text preventing long press)
        /// This property defines the character to use for the delete prompt (i.e. if your app uses a custom font this is where you would call it out)
        /// </summary>
        public string AndroidDeleteIconText { get; set; }

        /// <summary>
        /// This style is applied when the above vector font character is specified
        /// </summary>
        public VectorFontStyle AndroidDeleteIconStyle { get; set; }

    }

    /// <summary>
    /// Toggle is false by default, so the condition applies as written.
    /// </summary>
    public class DynamicListFilter
    {
        public string FilterName { get; set; }

        public ICondition Condition { get; set; }

        /// <summary>
        /// If true, this filter reverses the condition when the button label is pressed (not the image - for images the second alternate name/image should be used to display something other than show all)
        /// </summary>
        public bool Toggle { get; set; }
    }

    public class DynamicListSort
    {
        /// <summary>
        /// Json.NET binds these parameters by name when loading, so renaming field, ascending or
        /// type changes how stored sorts load. The defaults are ascending order and the String
        /// type.
        /// </summary>
        public DynamicListSort(string field, bool ascending = true, SortFieldType type = SortFieldType.String)
        {
            Field = field;
            Ascending = ascending;
            Type = type;
        }

        public string Field { get; set; }

        public bool Ascending { get; set; }

        public SortFieldType Type { get; set; }

        public List<Tuple<object, object>> Adjustments { get; set; }

        public ICondition Condition { get; set; }

        /// <summary>
        /// New functionality to parse sub values out of the list property for sorting (i.e. instead of a regular field based property, a json path can be used instead for sorting)
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// This property can be used to supply a given fallback for null sorting - if it is not supplied, nulls will essentially be ignored - probably better to supply a const value (i.e. a high number) so it is sorted to the end
        /// </summary>
        public object FallbackValue { get; set; }

        /// <summary>
        /// Returns null for a null object. A non-blank Path takes precedence over Field.
        /// FallbackValue is not applied here.
        /// </summary>
        public object GetValue(Newtonsoft.Json.Linq.JObject obj)
        {
            if (obj != null)
            {
                object result;

                if (!string.IsNullOrWhiteSpace(Path))
                {
                    // Parsed once on first use and then reused. Changing Path later does not cause
                    // it to be parsed again.
                    if (_jPath == null)
                    {
                        _jPath = new Business.Configuration.Json.ParsedJPath(Path);
                    }

                    result = _jPath.GetValue(obj);
                }
                else
                {
                    var token = obj.GetValue(Field);
                    // A JSON null is returned as null, the same as a missing field. Other tokens
                    // are returned as JToken values without conversion.
                    result = token == null || token.Type == Newtonsoft.Json.Linq.JTokenType.Null ?
                        null : token;
                }

                return result;
            }

            return null;
        }

        private Smartphone.Core.Business.Configuration.Json.ParsedJPath _jPath;
    }
}
