/*
 * Builds a vertical drag-and-drop RecyclerView whose rows are the JObjects held in a JArray under
 * the definition's metadata property in the property bag. Views and the touch helper are cached
 * per control id when the context is an enabled IViewCache. A reused list is detached from its old
 * parent, refilled with the active filter and scrolled to the top. Each CreateView subscribes to
 * list-load completion and, when a refresh layout exists, to pull-to-refresh, and registers
 * cleanups that remove both handlers. Update pushes a new array into the existing adapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using AndroidX.SwipeRefreshLayout.Widget;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.UI;
using Smartphone.App.Android.UI.Adapters;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Logging;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Graphics;
using Android.Runtime;
using Newtonsoft.Json.Linq;

namespace Smartphone.App.Android.Business.Controls.LayoutControls
{
    public class LayoutList : SimpleLayoutWrapper<LayoutListDefinition, View>
    {
        /// <summary>
        /// Keeps the touch helper together with the list, so a reused list stays attached to the
        /// helper that drives its drag gestures.
        /// </summary>
        private class CachedViews
        {
            public SwipeRefreshLayout RefreshLayout;
            public DragDropListView ListView;
            public ItemTouchHelper ItemTouchHelper;
        }

        private SwipeRefreshLayout _refreshLayout;
        private DragDropListView _listView;
        private ItemTouchHelper _itemTouchHelper;

        /// <summary>
        /// Lists are fixed at spacing 0 and never grow.
        /// </summary>
        public LayoutList(LayoutListDefinition control, GravityFlags parentGravity) : base(control, parentGravity, 0, false)
        {
        }

        public override bool ApplyPadding => false;

        protected override View CreateView(Context c)
        {
            var controlId = ControlIdObject;
            // A cache is used only when the control id is non-null and the context is an
            // IViewCache with Enabled true.
            var cache = controlId != null ? (c as IViewCache)?.Enabled == true ? c as IViewCache : null : null;
            var ctl = Control;
            var vm = ViewModel;

            // Anything other than a JArray, or a missing view model, gives an empty item list.
            var template = vm?.PropertyBag[ctl.MetadataProperty] as JArray;
            var items = template?.Values<JObject>().ToList() ?? new List<JObject>();
            CachedViews cachedViews = cache?.Get(controlId) as CachedViews;
            if (cachedViews == null)
            {
                // The adapter receives a delegate that returns the definition, not the definition
                // itself.
                var adapter = new ListVerticalContainerAdapter(items, () => ctl, vm);
                _listView = new DragDropListView(c)
                {
                    Tag = (Java.Lang.String)ctl.ControlName,
                    ContentDescription = ctl.ControlName,
                    DescendantFocusability = DescendantFocusability.BlockDescendants,
                    LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                };

                // The touch helper's callback works on the adapter, and attaching the helper
                // enables drag gestures on this list.
                var itemTouchCallback = new ItemTouchCallback(adapter);
                _itemTouchHelper = new ItemTouchHelper(itemTouchCallback);
                _itemTouchHelper.AttachToRecyclerView(_listView);

                // With nested scrolling off, the list does not join in the nested scrolling of an
                // enclosing scroll container.
                _listView.NestedScrollingEnabled = false;
                _listView.SetAdapter(adapter);
                var layoutManager = new RecyclerViewLayoutManager(c, LinearLayoutManager.Vertical, false, _listView);
                _listView.SetLayoutManager(layoutManager);
            }
            else
            {
                _refreshLayout = cachedViews.RefreshLayout;
                _listView = cachedViews.ListView;
                _itemTouchHelper = cachedViews.ItemTouchHelper;

                // The outer view is detached because it may still belong to an earlier parent, and
                // a view can have only one parent.
                var outerView = _refreshLayout ?? (View)_listView;
                (outerView.Parent as ViewGroup)?.RemoveView(outerView);

                var listAdapter = (ListVerticalContainerAdapter)_listView.GetAdapter();
                // The existing adapter is refilled with the current items and active filter. The
                // list scrolls to the top only when there is at least one item.
                listAdapter.UpdateItems(items, vm?.GetActiveFilter());
                if (items.Count > 0)
                {
                    _listView.ScrollToPosition(0);
                }
            }

            // Final rules are queued on the thread pool, off the UI thread. ViewModel is read when
            // the work runs, so a view model that is null by then skips the event.
            EventHandler<EventArgs> listLoadCompleted = (o, eventArgs) =>
            {
                ThreadPool.QueueUserWorkItem(ob =>
                {
                    ViewModel?.ProcessEvent(new DynamicFormAction()
                    {
                        ActionType = ActionType.ExecuteDynamicControlFinalRules
                    });
                });
            };
            _listView.OnListLoadCompleted += listLoadCompleted;
            // Removing the handler on cleanup keeps a cached list from collecting one handler per
            // CreateView call.
            AddCleanup(() =>
            {
                _listView.OnListLoadCompleted -= listLoadCompleted;
            });


            if (_refreshLayout != null)
            {
                // A user pull queues a Reload on the thread pool. Update later turns the spinner
                // off.
                EventHandler refreshHandler = (sender, args) =>
                {
                    ThreadPool.QueueUserWorkItem(ob =>
                    {
                        ViewModel?.ProcessEvent(new DynamicFormAction(ActionType.Reload)
                        {
                            ActionSource = ActionSource.User
                        });
                    });
                };
                _refreshLayout.Refresh += refreshHandler;
                AddCleanup(() =>
                {
                    _refreshLayout.Refresh -= refreshHandler;
                });
            }

            // Only freshly built views are cached.
            if (cachedViews == null && cache != null)
            {
                cachedViews = new CachedViews()
                {
                    RefreshLayout = _refreshLayout,
                    ListView = _listView,
                    ItemTouchHelper = _itemTouchHelper
                };
                cache.Add(controlId, cachedViews);
            }

            return _refreshLayout ?? (View)_listView;
        }
        
        public void ScrollTo(JObject selectedObject)
        {
            RunEventHandlerSafely(() =>
            {
                if (selectedObject != null)
                {
                    var adapter = _listView?.GetAdapter() as ListTemplateAdapter;
                }   
            });
        }

        /// <summary>
        /// Stops any refresh spinner first. A value that is not a JArray becomes an empty array,
        /// which clears the list.
        /// </summary>
        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
            RunEventHandlerSafely(() =>
            {
                if (_refreshLayout != null)
                {
                    _refreshLayout.Refreshing = false;
                }

                var value = e.PropertyValue as JArray ?? new JArray();
                if (_listView != null)
                {
                    if (_listView.GetAdapter() is ListVerticalContainerAdapter adapter)
                    {
                        // The lock only keeps out other code that locks the same JArray instance
                        // while its items are read.
                        lock (value)
                        {
                            try
                            {
                                var items = value.Values<JObject>().ToList();
                                adapter.UpdateItems(items, viewModel.GetActiveFilter());
                }
                            catch (Exception ex)
                            {
                                // Failures are logged as warnings and not rethrown, so the list
                                // keeps its previous items.
                                Smartphone.Core.Framework.ServiceRegistry.RequestService<Smartphone.Core.Framework.Logging.ILoggingHandler>().LogMessage(Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers.LoggingLevel.Warn, "Exception updating list - error message: {0} stack trace: {1}", new object[] { ex.Message, ex.StackTrace }, false);
                            }
                        }
                    }
                }
            });
        }
    }
}
