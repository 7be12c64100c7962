using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Smartphone.App.Android.Framework.Builders;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.App.Android.UI.Adapters
{
    /// <summary>
    /// The menu of the drawer: the options without a parent item are the groups, the options naming a group's
    /// OptionId as their ParentItem are its children
    /// </summary>
    public class PelsaroExpandableListAdapter : BaseExpandableListAdapter
    {
        private readonly Context _context;
        private readonly List<DynamicMenuOption> _options;

        public PelsaroExpandableListAdapter(Context context, List<DynamicMenuOption> options)
        {
            _context = context;
            _options = options;
        }

        public IEnumerable<DynamicMenuOption> Options => _options;

        public override int GroupCount => Groups.Count();

        public override bool HasStableIds => false;

        private IEnumerable<DynamicMenuOption> Groups => _options.Where(o => string.IsNullOrEmpty(o.ParentItem));

        public override int GetChildrenCount(int groupPosition) => GetChildren(groupPosition).Count;

        public override Java.Lang.Object GetGroup(int groupPosition) => null;

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition) => null;

        public override long GetGroupId(int groupPosition) => groupPosition;

        public override long GetChildId(int groupPosition, int childPosition) => childPosition;

        public override bool IsChildSelectable(int groupPosition, int childPosition) => true;

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            var option = Groups.ElementAt(groupPosition);

            // The list shows no group indicator of its own
            return GetOptionView(option, convertView, false, option.IsParent ? isExpanded ? "expand_less" : "expand_more" : null);
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            return GetOptionView(GetChildren(groupPosition)[childPosition], convertView, true, null);
        }

        private List<DynamicMenuOption> GetChildren(int groupPosition)
        {
            var parent = Groups.ElementAt(groupPosition);
            return _options.Where(o => !string.IsNullOrEmpty(o.ParentItem) && o.ParentItem == parent.OptionId).ToList();
        }

        private TextViewWithIcon GetOptionView(DynamicMenuOption option, View convertView, bool isChild, string indicator)
        {
            var view = convertView as TextViewWithIcon;
            if (view == null)
            {
                view = new TextViewWithIcon(_context)
                {
                    LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                    Gravity = GravityFlags.CenterVertical,
                    TextSize = FontProvider.GetAdjustedFontSize(18)
                };

                view.SetMinimumHeight(_context.ConvertToPixels(48));
            }

            var padding = _context.ConvertToPixels(16);
            view.SetPadding(isChild ? padding * 2 : padding, 0, padding, 0);
            view.Text = option.Label;

            var context = EvaluationContext.Default();
            var selected = option.SelectionIndicatorCondition != null && context.Evaluate(option.SelectionIndicatorCondition);

            // Colours the theme leaves unset fall back to the page colours
            var textColor = selected ? Themed(ThemeProvider.SelectedMenuTextColor, ThemeProvider.Highlight) : Themed(ThemeProvider.MenuButtonTextColor, ThemeProvider.Foreground);
            view.Theme(FontProvider.MediumTypeface, textColor);
            view.SetBackgroundColor(selected ? ThemeProvider.SelectedMenuBackgroundColor : Color.Transparent);

            var icon = indicator ?? (option.AscendingIndicatorCondition == null ? null
                : context.Evaluate(option.AscendingIndicatorCondition) ? "arrow_upward" : "arrow_downward");
            view.Icon = icon == null ? null : GetIcon(icon, textColor);

            return view;
        }

        private global::Android.Graphics.Drawables.Drawable GetIcon(string name, Color color)
        {
            var builder = new GlyphiconDrawableBuilder(_context, VectorFontStyle.MaterialIcons, false);
            builder.WithColors(color, color);
            return builder.Button(name).Build();
        }

        private static Color Themed(Color color, Color fallback) => color.A == 0 ? fallback : color;
    }
}
