/*
 * Adapter for a swipeable RecyclerView in which each page is built from a layout template and one
 * element of a JSON array. At construction it reads the array from the view model's property bag
 * under the definition's MetadataProperty, and raises OnDataSourceChanged with the count. Each
 * bound holder gets an empty vertical LinearLayout that CreateView fills with a layout from
 * LayoutFactory for that position's array element.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json.Linq;
using Smartphone.App.Android.Business.Controls;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.DynamicForms;
using System;

namespace Smartphone.App.Android.UI.Adapters
{
    public class SwipePagerAdapter : RecyclerViewAdapter
    {
        private readonly DynamicFormViewModelShared _model;
        private LayoutSwipePanelDefinition _definition;
        private JArray _dataSource;
        /// <summary>
        /// Not assigned anywhere in this class, so both change events report 0 as the selected
        /// index.
        /// </summary>
        private int _selectedIndex;
        private ItemTouchHelper _itemTouchHelper;
        public EventHandler<SwipePagerEventArgs> OnDataSourceChanged;

        public SwipePagerAdapter(LayoutSwipePanelDefinition swipeDefinition, StackContainer container, DynamicFormViewModelShared model, EventHandler<SwipePagerEventArgs> handler)
        {
            Container = container;
            _model = model;
            _definition = swipeDefinition;
            // The handler is attached before BindControls runs, so it already receives the event
            // raised during construction.
            OnDataSourceChanged += handler;
            BindControls();
        }

        public StackContainer Container { get; set; }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            SetView(holder, position);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Every holder starts as an empty vertical container filling its parent, and the page
            // content is added when it is bound.
            var view = new LinearLayout(parent.Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(-1, -1),
                Orientation = Orientation.Vertical
            };

            LayoutViewHolder vHolder = new LayoutViewHolder(view);
            return vHolder;
        }

        /// <summary>
        /// Returns 0 when no array was found, so the list shows no pages.
        /// </summary>
        public override int ItemCount => _dataSource?.Count ?? 0;

        public void SetView(RecyclerView.ViewHolder viewHolder, int position)
        {
            CreateView(position, Container, (LayoutViewHolder) viewHolder);
        }

        public void CreateView(int position, StackContainer template, LayoutViewHolder vHolder)
        {
            // The same Container template is used for every position, and the array element at
            // that position supplies the data.
            View layout = LayoutFactory.CreateLayoutStacks(Container, null, ((View) vHolder.ItemView).Context, vHolder, _model, _dataSource[position], true);
            // If no layout is produced, the holder keeps whatever views it already had, which may
            // be from an earlier position.
            if (layout == null) return;
            ((ViewGroup) vHolder.ItemView).RemoveAllViews();
            ((ViewGroup) vHolder.ItemView).AddView(layout);
        }

        public void FireDataSourceChange()
        {
            // Lets callers re-announce the current state; the count falls back to 0 when there is
            // no data source.
            OnDataSourceChanged?.Invoke(this, new SwipePagerEventArgs() { SelectedIndex = _selectedIndex, TotalCount = _dataSource?.Count ?? 0});
        }

        private void BindControls()
        {
            int currentSize = 0;

            //If the swipe panel has a metadataproperty set, read the data source from the model
            if (_dataSource == null && !string.IsNullOrEmpty(_definition.MetadataProperty))
            {
                // A missing key or a value that is not a JArray leaves _dataSource null, and
                // binding stops on the next line.
                _dataSource = _model.PropertyBag[_definition.MetadataProperty] as JArray;
            }

            if (_dataSource == null) return;
            // With currentSize fixed at 0, the event below is raised only when the array has at
            // least one element.
            if (currentSize == _dataSource.Count) return;

            OnDataSourceChanged?.Invoke(this, new SwipePagerEventArgs { SelectedIndex = _selectedIndex, TotalCount = _dataSource.Count });
        }

    }

    /// <summary>
    /// Carries the selected page index and the total page count to OnDataSourceChanged handlers.
    /// </summary>
    public class SwipePagerEventArgs : EventArgs
    {
        public int SelectedIndex { get; set; }

        public int TotalCount { get; set; }
    }
}
