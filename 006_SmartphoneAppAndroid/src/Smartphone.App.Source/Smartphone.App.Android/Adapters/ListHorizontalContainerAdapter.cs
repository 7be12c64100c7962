using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json.Linq;
using Smartphone.App.Android.Business.Controls;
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
    /// Shows the items of a horizontal list side by side, each laid out by the list's layout
    /// </summary>
    public class ListHorizontalContainerAdapter : RecyclerViewAdapter
    {
        private readonly StackContainer _layout;

        public ListHorizontalContainerAdapter(JArray items, Func<LayoutHorizontalListDefinition> listConfigFunc, StackContainer layout, DynamicFormViewModelShared viewModel)
        {
            _layout = layout;
            Items = Filter(items?.Values<JObject>().ToList() ?? new List<JObject>(), viewModel?.GetActiveFilter());
        }

        private DynamicFormViewModelShared ViewModel => ServiceRegistry.RequestService<IDynamicFormViewModelShared>() as DynamicFormViewModelShared;

        public List<JObject> Items { get; private set; }

        public override int ItemCount => Items?.Count ?? 0;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            => new MapViewHolder(new LinearLayout(parent.Context) { LayoutParameters = new LinearLayout.LayoutParams(-2, -2), Orientation = Orientation.Vertical }, Click, true);

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = (MapViewHolder)holder;
            var itemView = (ViewGroup)viewHolder.ItemView;

            itemView.RemoveAllViews();
            viewHolder.ControlsByProperty.Clear();

            if (_layout != null)
            {
                _layout.CreateLayoutStacks(itemView, itemView.Context, viewHolder, ViewModel, Items[position]);
            }
        }

        public void UpdateItems(List<JObject> items, DynamicListFilter filter)
        {
            Items = Filter(items, filter);
            NotifyDataSetChanged();
        }

        private static List<JObject> Filter(List<JObject> items, DynamicListFilter filter)
        {
            if (filter?.Condition == null)
            {
                return items;
            }

            var context = EvaluationContext.Default();
            return items.Where(item => context.Evaluate(filter.Condition, dataSource: item)).ToList();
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
    }
}
