/*
 * Shows a view-model JSON array as a horizontal RecyclerView list with drag-and-drop through an
 * ItemTouchHelper. Views built by CreateView are stored in an IViewCache taken from the Context,
 * keyed by the control id, when that cache is enabled. A later CreateView reuses them, detaches
 * them from their old parent and feeds the adapter the current items. Update pushes changed array
 * values into the adapter. The list and refresh events queue view-model actions on the thread
 * pool, and each subscription is paired with a cleanup that removes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Newtonsoft.Json.Linq;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.UI;
using Smartphone.App.Android.UI.Adapters;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.App.Android.Business.Controls.LayoutControls
{
    public class LayoutHorizontalList : SimpleLayoutWrapper<LayoutHorizontalListDefinition, View>
    {
        private SwipeRefreshLayout _refreshLayout;
        private DragDropListView _listView;
        private ItemTouchHelper _itemTouchHelper;

        public LayoutHorizontalList(LayoutHorizontalListDefinition control, GravityFlags parentGravity) : base(control, parentGravity)
        {
            
        }

        public override bool ApplyPadding
        {
            get { return false; }
        }

        /// <summary>
        /// Holds the views kept in the view cache so that a later CreateView for the same control
        /// id can reuse them.
        /// </summary>
        private class CachedViews
        {
            public SwipeRefreshLayout RefreshLayout;
            public DragDropListView ListView;
            public ItemTouchHelper ItemTouchHelper;
        }

        protected override View CreateView(Context c)
        {
            var ctl = Control;

            var cache = c as IViewCache;
            object controlRefId = ControlIdObject;

            // The cache is used only when the control has an id and the context offers an enabled
            // IViewCache; otherwise no caching takes place.
            if (controlRefId != null && cache != null && cache.Enabled)
            {
                cache = c as IViewCache;
            }
            else
            {
                cache = null;
            }

            var vm = ViewModel;
            // A null view model or a property that is not a JArray gives an empty item list.
            var listItems = (vm?.PropertyBag[ctl.MetadataProperty] as JArray)?.Values<JObject>().ToList() ?? new List<JObject>();
            var cached = cache?.Get(controlRefId) as CachedViews;

            ListHorizontalContainerAdapter adapter;
            if (cached == null)
            {
                // The control definition is passed as a delegate, and the raw array may be null
                // here.
                adapter = new ListHorizontalContainerAdapter(vm?.PropertyBag[ctl.MetadataProperty] as JArray,
                    () => ctl, ctl.Layout, vm);

                // BlockDescendants keeps focus on the list itself rather than on its item views.
                _listView = new DragDropListView(c)
                {
                    Tag = ctl.ControlName,
                    ContentDescription = ctl.ControlName,
                    DescendantFocusability = DescendantFocusability.BlockDescendants,
                    LayoutParameters = new ViewGroup.LayoutParams(
                        ViewGroup.LayoutParams.MatchParent,
                        ViewGroup.LayoutParams.WrapContent)
                };

                var _itemTouchCallback = new ItemTouchCallback(adapter);
                _itemTouchHelper = new ItemTouchHelper(_itemTouchCallback);

                // Attaching the helper hooks the callback into the list's touch handling, which
                // drives the adapter's move and swipe behaviour.
                _itemTouchHelper.AttachToRecyclerView(_listView);

                _listView.NestedScrollingEnabled = false;

                _listView.SetAdapter(adapter);

                // Horizontal orientation, not reversed.
                var lm = new RecyclerViewLayoutManager(c, (int) Orientation.Horizontal, false, _listView);
                _listView.SetLayoutManager(lm);
            }
            else
            {
                _refreshLayout = cached.RefreshLayout;
                _listView = cached.ListView;
                _itemTouchHelper = cached.ItemTouchHelper;
                ((_refreshLayout ?? (View) _listView).Parent as ViewGroup)?.RemoveView(_refreshLayout ?? (View) _listView);

                adapter = (ListHorizontalContainerAdapter) _listView.GetAdapter();
                // The reused adapter is refreshed with the current items and the view model's
                // active filter.
                adapter.UpdateItems(listItems, vm?.GetActiveFilter());

                // Scrolling back to the start happens only when there are items to scroll to.
                if (listItems.Count > 0)
                {
                    _listView.ScrollToPosition(0);
                }
            }

            // The handler runs the refresh action off the UI thread and reads ViewModel when it
            // runs, not when it was created.
            EventHandler<EventArgs> listLoadCompleted = (o, eventArgs) => ThreadPool.QueueUserWorkItem(ob => { ViewModel?.ProcessEvent(new DynamicFormAction {ActionType = ActionType.RefreshDynamicControl}, null); });

            _listView.OnListLoadCompleted += listLoadCompleted;

            // Removing the handler at cleanup stops a reused cached list from collecting one extra
            // handler for each CreateView.
            AddCleanup(() => _listView.OnListLoadCompleted -= listLoadCompleted);

            if (_refreshLayout != null)
            {
                EventHandler refreshRequested = (sender, args) => ThreadPool.QueueUserWorkItem(ob => { ViewModel?.ProcessEvent(new DynamicFormAction(ActionType.RefreshDataForIdentifier) {ActionSource = ActionSource.Mobile}, null); });

                _refreshLayout.Refresh += refreshRequested;

                AddCleanup(() => _refreshLayout.Refresh -= refreshRequested);
            }

            // The views are stored only on first creation and only when caching is active.
            if (cached == null && cache != null)
            {
                cached = new CachedViews
                {
                    RefreshLayout = _refreshLayout,
                    ListView = _listView,
                    ItemTouchHelper = _itemTouchHelper
                };
                cache.Add(controlRefId, cached);
            }

            // Returns the refresh layout when there is one, otherwise the list itself; the same
            // rule decides which view is detached on reuse.
            return _refreshLayout ?? (View) _listView;
        }

        /// <summary>
        /// Stops any running refresh indicator, then replaces the adapter's items with the new
        /// array. Failures while updating the items are logged rather than thrown.
        /// </summary>
        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
            RunEventHandlerSafely(() =>
            {
                if (_refreshLayout != null)
                {
                    _refreshLayout.Refreshing = false;
                }

                // A value that is not a JArray becomes an empty array, which clears the list.
                var listToken = e.PropertyValue as JArray ?? new JArray();

                if (_listView != null)
                {
                    var adapter = _listView.GetAdapter() as ListTemplateAdapter;
                    if (adapter != null)
                    {
                        // Locking the array instance serialises this read with other code that
                        // locks the same JArray.
                        lock (listToken)
                        {
                            try
                            {
                                var listItems = listToken.Values<JObject>().ToList();
                                adapter.UpdateItems(listItems, viewModel.GetActiveFilter());
                            }
                            catch (Exception ex)
                            {
                                ServiceRegistry.RequestService<ILoggingHandler>().LogMessage(LoggingLevel.Error, "Exception updating list - error message: {0} stack trace: {1}", new object[] {ex.Message, ex.StackTrace}, false);
                            }
                        }
                    }
                }
            });
        }
    }
}
