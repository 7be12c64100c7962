using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json.Linq;
using Smartphone.App.Android.Business.Controls;
using Smartphone.App.Android.Framework.Builders;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.UI.Adapters
{
    /// <summary>
    /// Shows the items of a layout list, one under the other, each laid out by the first of the list's
    /// row (or group header) containers whose condition the item matches
    /// </summary>
    public class ListVerticalContainerAdapter : RecyclerViewAdapter
    {
        private readonly Func<LayoutListDefinition> _listConfigFunc;

        public ListVerticalContainerAdapter(List<JObject> items, Func<LayoutListDefinition> listConfigFunc, DynamicFormViewModelShared viewModel)
        {
            _listConfigFunc = listConfigFunc;
            Items = listConfigFunc().GetDisplayList(items, viewModel?.GetActiveFilter()).ToList();
        }

        private DynamicFormViewModelShared ViewModel => ServiceRegistry.RequestService<IDynamicFormViewModelShared>() as DynamicFormViewModelShared;

        public List<JObject> Items { get; private set; }

        public override int ItemCount => Items?.Count ?? 0;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            => new MapViewHolder(new LinearLayout(parent.Context) { LayoutParameters = new LinearLayout.LayoutParams(-1, -2), Orientation = Orientation.Horizontal }, Click);

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = (MapViewHolder)holder;
            var itemView = (LinearLayout)viewHolder.ItemView;
            var item = Items[position];

            itemView.RemoveAllViews();
            viewHolder.ControlsByProperty.Clear();

            var template = _listConfigFunc()?.GetTemplate(item);
            if (template == null)
            {
                return;
            }

            // The row fills the width left by the delete button
            var row = new LinearLayout(itemView.Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent, 1),
                Orientation = Orientation.Vertical,
                Tag = template.Name
            };

            template.CreateLayoutStacks(row, itemView.Context, viewHolder, ViewModel, item);
            itemView.AddView(row);

            if (template.AllowDeleteCondition != null && EvaluationContext.FromItem(item).Evaluate(template.AllowDeleteCondition, null, EvaluationContextSource.PropertyBag))
            {
                itemView.AddView(GetDeleteButton(template, item, itemView.Context));
            }
        }

        public void UpdateItems(List<JObject> items, DynamicListFilter filter)
        {
            var updatedItems = _listConfigFunc()?.GetDisplayList(items, filter).ToList();
            if (updatedItems == null)
            {
                return;
            }

            Items = updatedItems;
            NotifyDataSetChanged();
        }

        public override void OnItemMoved(int fromPosition, int toPosition)
        {
            if (Items == null || fromPosition < 0 || toPosition < 0 || Items.Count <= fromPosition || Items.Count <= toPosition)
            {
                return;
            }

            var movingItem = Items[fromPosition];
            Items.RemoveAt(fromPosition);
            Items.Insert(toPosition, movingItem);
            NotifyItemMoved(fromPosition, toPosition);
        }

        public override void OnItemDropped()
        {
            var metadataProperty = _listConfigFunc()?.MetadataProperty;
            if (!string.IsNullOrEmpty(metadataProperty))
            {
                var items = new JArray(Items);
                ThreadPool.QueueUserWorkItem(o => ViewModel?.PropertyBag.UpdateBag(metadataProperty, items, PropertyBag.PropertyBagUpdateType.Filter));
            }
        }

        private void Click(int position)
        {
            if (Items == null || position < 0 || Items.Count <= position)
            {
                return;
            }

            ThreadPool.QueueUserWorkItem(item =>
            {
                ViewModel?.ProcessEvent(new DynamicFormAction { ActionSource = ActionSource.Automatic, ActionType = ActionType.DetailsClick, Data = item });
            }, Items[position]);
        }

        private View GetDeleteButton(LayoutListContainer template, JObject item, Context context)
        {
            View deleteButton;
            if (!string.IsNullOrEmpty(template.DeleteButtonText))
            {
                deleteButton = new TextView(context) { Text = template.DeleteButtonText, Gravity = GravityFlags.Center }
                    .Theme(FontProvider.MediumTypeface, ThemeProvider.ButtonColor);
                deleteButton.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
            }
            else
            {
                var size = context.ConvertToPixels(30);
                var deleteIcon = new ImageButton(context)
                {
                    LayoutParameters = new LinearLayout.LayoutParams(size, size) { Gravity = GravityFlags.CenterVertical }
                };

                deleteIcon.SetBackgroundColor(Color.Transparent);
                deleteIcon.SetImageDrawable(new GlyphiconDrawableBuilder(context, VectorFontStyle.Solid, true).Button("\uf00d").Build());
                deleteButton = deleteIcon;
            }

            deleteButton.Focusable = false;
            deleteButton.Click += (sender, args) =>
                ThreadPool.QueueUserWorkItem(o => ViewModel?.ProcessEvent(new DynamicFormAction(ActionType.DeleteClick) { ActionSource = ActionSource.Automatic, Data = item }));

            return deleteButton;
        }
    }
}
