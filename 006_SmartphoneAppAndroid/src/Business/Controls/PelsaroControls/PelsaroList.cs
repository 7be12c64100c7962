/*
 * Shows a JSON-backed list from the view model's property bag in a RecyclerView, optionally
 * wrapped in a SwipeRefreshLayout for pull-to-refresh. CreateView either builds the views or, when
 * the context offers an enabled IViewCache and the control has an id, reuses and reattaches those
 * cached for that id. In both cases it then hooks load-completion, cell-tap and refresh events.
 * Each event is turned into a DynamicFormAction and queued on the thread pool for the view model.
 * Update swaps in new items when the bound property changes, and ScrollTo finds an item and
 * scrolls to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Newtonsoft.Json.Linq;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Business.Tasks.Model;
using Smartphone.App.Android.UI;
using Smartphone.App.Android.UI.Adapters;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;

namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
    public class PelsaroList : SimpleControlWrapper<DynamicListControl, View>
    {
        private SwipeRefreshLayout _refreshLayout;
        private DragDropListView _listView;
        private ItemTouchHelper _itemTouchHelper;

        public PelsaroList(DynamicListControl control)
            : base(control)
        {
        }

        public override bool ApplyPadding
        {
            get { return false; }
        }

        protected override View CreateView(Context c)
        {
            object controlIdObject = ControlIdObject;
            // The cache is used only when the control has an id and the context is an IViewCache
            // that is enabled; otherwise cachedViewHolder is null and nothing is read from or
            // stored in a cache.
            var cachedViewHolder = controlIdObject != null && c is IViewCache viewCache && viewCache.Enabled ? viewCache : null;

            var control = Control;

            // If there is no view model or the property is not a JArray, the list starts empty
            // rather than failing.
            var items = ViewModel?.PropertyBag[control.MetadataProperty] as JArray;
            var jsonObjectList = items?.Values<JObject>().ToList() ?? new List<JObject>();

            var cachedViews = cachedViewHolder?.Get(controlIdObject) as CachedViews;

            ListTemplateAdapter listAdapter;
            if (cachedViews == null)
            {
                listAdapter = 
                    new ListTemplateAdapter(jsonObjectList, () => Control, ViewModel, control.AndroidDeleteIconText, control.AndroidDeleteIconStyle);

                // BlockDescendants keeps focus on the list itself instead of on the cells' child
                // views.
                _listView = new DragDropListView(c)
                {
                    Tag = control.ControlName,
                    ContentDescription = control.ControlName,
                    DescendantFocusability = DescendantFocusability.BlockDescendants,
                    LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                };
                // The touch callback is built around the adapter, so swipe and drag gestures act
                // on the adapter's items.
                ItemTouchHelper.Callback callback = new ItemTouchCallback(listAdapter);
                _itemTouchHelper = new ItemTouchHelper(callback);
                _itemTouchHelper.AttachToRecyclerView(_listView);
                _listView.NestedScrollingEnabled = false;
                _listView.AddItemDecoration(new DividerItemDecoration(_listView.Context, DividerItemDecoration.Vertical));
                _listView.SetAdapter(listAdapter);

                var layoutManager = new RecyclerViewLayoutManager(c, 1, false, _listView);
                _listView.SetLayoutManager(layoutManager);

                // With pull-to-refresh the list becomes a child of the refresh layout, and that
                // layout is what CreateView returns.
                if (control.PullToRefresh)
                {
                    _refreshLayout
                            = new SwipeRefreshLayout(c)
                            {
                                LayoutParameters = new ViewGroup.LayoutParams(
                                ViewGroup.LayoutParams.MatchParent,
                                ViewGroup.LayoutParams.WrapContent)
                            };
                    _refreshLayout.AddView(_listView);
                }
            }
            else
            {
                // Reused views may still be attached to the parent from an earlier CreateView
                // call, and Android refuses to add a view that already has a parent. The outermost
                // view, the refresh layout if there is one and otherwise the list, is therefore
                // detached first.
                _refreshLayout = cachedViews.RefreshLayout;
                _listView = cachedViews.ListView;
                _itemTouchHelper = cachedViews.ItemTouchHelper;

                var viewToRemove = (View)_refreshLayout ?? _listView;

                (viewToRemove.Parent as ViewGroup)?.RemoveView(viewToRemove);

                listAdapter = (ListTemplateAdapter)_listView.GetAdapter();
                // The cached adapter keeps its instance and only gets the new items and the view
                // model's active filter.
                listAdapter.UpdateItems(jsonObjectList, ViewModel?.GetActiveFilter());

                // A reused list would otherwise keep its old scroll offset; an empty list is left
                // alone.
                if (jsonObjectList.Count > 0)
                {
                    _listView.ScrollToPosition(0);
                }
            }

            // Each handler is a local function so the matching cleanup can unsubscribe exactly
            // that delegate; without it, a cached list reused by later CreateView calls would keep
            // piling up subscriptions.
            void ListLoadCompletedHandler(object _, EventArgs eventArgs)
            {
                // The view model is called from a thread-pool thread, so action processing does
                // not run on the UI thread.
                ThreadPool.QueueUserWorkItem(args => ViewModel?.ProcessEvent(new DynamicFormAction(ActionType.LoadMoreItems)));
            }

            _listView.OnListLoadCompleted += ListLoadCompletedHandler;
            AddCleanup(() => _listView.OnListLoadCompleted -= ListLoadCompletedHandler);

            if (control.ListenForCellTaps)
            {
                var listTemplateAdapter = listAdapter;

                void ItemClickListener(object sender, CellClickEventArgs args)
                {
                    ThreadPool.QueueUserWorkItem(arg => ViewModel?.ProcessEvent(
                      new DynamicFormAction(ActionType.Click) { Identifier = args.CellName, Data = args.SelectedItem }));
                }

                listTemplateAdapter.CellClicked += ItemClickListener;
                AddCleanup(() => listTemplateAdapter.CellClicked -= ItemClickListener);
            }

            if (_refreshLayout != null)
            {
                void RefreshListener(object sender, EventArgs args)
                {
                    ThreadPool.QueueUserWorkItem(args => ViewModel?.ProcessEvent(new DynamicFormAction(ActionType.ResetRequest) {ActionSource = ActionSource.PullToRefresh}));
                }

                _refreshLayout.Refresh += RefreshListener;
                AddCleanup(() => _refreshLayout.Refresh -= RefreshListener); 
            }

            // On creation a Click action with ActionSource.Code is queued for the first item. The
            // item is read when the work item runs; if the adapter is empty at that point, Data is
            // null.
            if (control.InitialSelect)
            {
                var listTemplateAdapter = listAdapter;

                ThreadPool.QueueUserWorkItem(args => ViewModel?.ProcessEvent(new DynamicFormAction(ActionType.Click)
                {
                    ActionSource = ActionSource.Code,
                    Data = listTemplateAdapter.ItemCount > 0 ? listTemplateAdapter.Items[0] : null,
                }));
            }

            // Views are stored only on first creation, and only if a cache holder was found.
            if (cachedViews == null)
            {
                cachedViews = 
                    new CachedViews { RefreshLayout = _refreshLayout, ListView = _listView, ItemTouchHelper = _itemTouchHelper };
                cachedViewHolder?.Add(controlIdObject, cachedViews);
            }

            return (View)_refreshLayout ?? _listView;
        }

        /// <summary>
        /// The item is located by its primary-key property when the control defines one, for
        /// example a key "id" whose value is "7" matches the adapter entry with "id" equal to "7".
        /// Without a key it is located by IndexOf on the object. A negative index means not found
        /// and does nothing. The scroll is posted to the list's UI queue and is also guarded by
        /// RunEventHandlerSafely.
        /// </summary>
        public void ScrollTo(JObject selectedObject)
        {
            RunEventHandlerSafely(() =>
            {
                if (selectedObject != null)
                {
                    if (_listView?.GetAdapter() is not ListTemplateAdapter listAdapter)
                    {
                        return;
                    }

                    int selectedObjectIndex;

                    var primaryKey = Control?.PrimaryKeyProperty;

                    if (!string.IsNullOrEmpty(primaryKey))
                    {
                        var primaryKeyValue = selectedObject.Value<string>(primaryKey);

                        selectedObjectIndex = listAdapter.FindIndex(primaryKey, primaryKeyValue);
                    }
                    else
                    {
                        selectedObjectIndex = listAdapter.IndexOf(selectedObject);
                    }
                    
                    if (selectedObjectIndex >= 0)
                    {
                        _listView?.Post(() =>
                        {
                            RunEventHandlerSafely(() => { _listView?.ScrollToPosition(selectedObjectIndex); });
                        });
                    }
                }
            });
        }

        /// <summary>
        /// The refresh spinner is stopped first, so a pull-to-refresh ends whenever the bound
        /// property changes. A value that is not a JArray is treated as an empty array and clears
        /// the list. Errors while converting or applying the items are logged and not rethrown.
        /// </summary>
        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
            RunEventHandlerSafely(() =>
            {
                if (_refreshLayout != null)
                {
                    _refreshLayout.Refreshing = false;
                }

                var items = e.PropertyValue as JArray ?? new JArray();

                if (_listView != null)
                {
                    if (_listView.GetAdapter() is ListTemplateAdapter listAdapter)
                    {
                        // The array is locked while it is enumerated into a list for the adapter.
                        lock (items)
                        {
                            try
                            {
                                List<JObject> eventItems = items.Values<JObject>().ToList();
                                
                                listAdapter.UpdateItems(eventItems, viewModel.GetActiveFilter());
                            }
                            catch (Exception ex)
                            {
                                ServiceRegistry
                                    .RequestService<ILoggingHandler>().LogMessage(LoggingLevel.Error, "Exception updating list - error message: {0} stack trace: {1}", new object[] { ex.Message, ex.StackTrace });
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Holds the views built for one control id so later CreateView calls can reuse them;
        /// RefreshLayout is null when pull-to-refresh was off.
        /// </summary>
        private class CachedViews
        {
            public SwipeRefreshLayout RefreshLayout;
            public DragDropListView ListView;
            public ItemTouchHelper ItemTouchHelper;
        }
    }
}
