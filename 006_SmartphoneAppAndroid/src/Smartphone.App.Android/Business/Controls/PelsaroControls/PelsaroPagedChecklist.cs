/*
 * Shows a checklist split into pages, one page at a time, and keeps every page's answers as (item
 * id, answer) pairs. On creation it parses the saved answers from the control's metadata property,
 * lines them up with the configured items, writes them straight back, and builds a heading with
 * previous and next buttons above a list for the current page. Button clicks and horizontal swipes
 * change the page; each move first saves the visible page's answers from the adapter and then
 * rebuilds the list. Checks and update requests write all pages back to the property bag as one
 * JSON array, while incoming bag changes are ignored.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Orientation = Android.Widget.Orientation;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json.Linq;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.UI;
using Smartphone.App.Android.UI.Adapters;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Button = Android.Widget.Button;

namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
    public class PelsaroPagedChecklist : SimpleControlWrapper<DynamicPagedChecklistControl, global::Android.Views.View>,
        IDataUpdater, ISwipeListener, ICheckListener
    {
        private Context _c;
        private LinearLayout _layout;
        private TextView _title;
        private Button _right;
        private Button _left;
        private DragDropListView _listView;
        /// <summary>
        /// Index of the page being shown; MovePage keeps it between 0 and the page count minus 1.
        /// </summary>
        private int _page;
        private int _maxPages;
        private PagedChecklistTemplateAdapter _listAdapter;
        /// <summary>
        /// Answers indexed [page][item], each pairing the item id with its answer text, or "" when
        /// there is none; InitCheckedList sizes it from the control's pages.
        /// </summary>
        private Tuple<string, string>[][] _checkedList;
        /// <summary>
        /// Saved answers from the metadata in flat order across all pages, or null when the
        /// property was empty.
        /// </summary>
        private List<Tuple<string, string>> _proplist;
        private ItemTouchHelper _itemTouchHelper;

        public PelsaroPagedChecklist(DynamicPagedChecklistControl control) : base(control)
        {
        }

        /// <summary>
        /// Takes an answer from _proplist only when the entry at the same flat position has the
        /// same item id. The position keeps counting across pages: with 2 items on page 0, item 0
        /// of page 1 is checked against _proplist[2]. A mismatch, or a list that is too short,
        /// gives "" for that item, and the index still advances.
        /// </summary>
        public void InitCheckedList()
        {
            var control = Control;
            _maxPages = control.Pages.Count;
            _checkedList = new Tuple<string, string>[_maxPages][];
            var proplistIndex = 0;
            for (var page = 0; page < _maxPages; page++)
            {
                var entries = control.Pages[page].Items.Count;
                _checkedList[page] = new Tuple<string, string>[entries];
                for (var item = 0; item < entries; item++)
                {
                    var result = "";
                    if (_proplist != null && proplistIndex < _proplist.Count && _proplist[proplistIndex].Item1 == control.Pages[page].Items[item].Id)
                    {
                        result = _proplist[proplistIndex].Item2;
                    }

                    _checkedList[page][item] = new Tuple<string, string>(control.Pages[page].Items[item].Id, result);
                    proplistIndex++;
                }
            }
        }

        /// <summary>
        /// Each element must be an object whose first property is the question id and whose last is
        /// the answer, as UpdateInput writes them. The text of each property is cut at a fixed
        /// offset and stripped of quotes, so the values depend on that layout.
        /// </summary>
        public void MetaToList(object metadata)
        {
            _proplist = new List<Tuple<string, string>>();
            var parsed = JArray.FromObject(metadata);
            const char c = '\"';
            for (var i = 0; i < parsed.Count; i++)
            {
                var n = parsed[i].First.ToString()
                    .Remove(0, 13)
                    .Trim(c); //Removing '{Question: '
                var a = parsed[i].Last.ToString().Remove(0, 10);
                a = a.Trim(c); //Removing 'Answer: '
                var tuple = new Tuple<string, string>(n, a);
                _proplist.Add(tuple);
            }
        }

        public override bool ApplyPadding => false;

        protected override global::Android.Views.View CreateView(Context c)
        {
            _c = c;
            var control = Control;
            var viewModel = ViewModel;
            if (viewModel.PropertyBag[control.MetadataProperty] != null)
            {
                MetaToList(viewModel.PropertyBag[control.MetadataProperty]);
            }

            // Order matters here: _proplist must be filled before InitCheckedList reads it, and
            // _checkedList and _maxPages must exist before UpdateInput walks them. Writing at this
            // point puts the lined-up answers into the bag at once.
            InitCheckedList();
            UpdateInput(control.MetadataProperty);
            _layout = new LinearLayout(_c)
            {
                Tag = control.ControlName,
                ContentDescription = control.ControlName,
                LayoutParameters = new LinearLayout.LayoutParams(-1, -1, 1.0f),
                Orientation = Orientation.Vertical
            };
            // _layout must exist before these calls, because both add their views to it; the
            // heading is added first so that it sits above the list.
            SetHeading();
            SetChecklist();

            _layout.SetGravity(GravityFlags.FillHorizontal | GravityFlags.FillVertical);

            return _layout;
        }

        /// <summary>
        /// Builds a new adapter and list for the current page from that page's saved checkmarks. It
        /// registers this wrapper for check and swipe callbacks and appends the list to _layout;
        /// MovePage removes the old list before calling it again.
        /// </summary>
        void SetChecklist()
        {
            var control = Control;
            var items = control.Pages[_page].Items;
            var pageCheckmarks = _checkedList[_page];
            _listAdapter = new PagedChecklistTemplateAdapter(_c, items, pageCheckmarks);
            _listAdapter.RegisterCheckListener(this);
            _listView = null;

            // -1 and -2 are the Android match-parent and wrap-content sizes, so the list fills the
            // width and takes the height of its content.
            _listView = new DragDropListView(_c)
            {
                CanSwipe = true,
                Tag = control.ControlName,
                ContentDescription = control.ControlName,
				DescendantFocusability = DescendantFocusability.BlockDescendants,
				LayoutParameters = new ViewGroup.LayoutParams(-1, -2)
            };
            _listView.AddItemDecoration(new DividerItemDecoration(_listView.Context, (int)Orientation.Vertical));
            _listView.SetAdapter(_listAdapter);
            RecyclerViewLayoutManager manager = new RecyclerViewLayoutManager(_c, (int)Orientation.Vertical, false, _listView);
            _listView.SetLayoutManager(manager);
            _listView.RegisterSwipeListener(this);
            ItemTouchHelper.Callback callback = new ItemTouchCallback(_listAdapter);
            _itemTouchHelper = new ItemTouchHelper(callback);
            _itemTouchHelper.AttachToRecyclerView(_listView);
            _layout.AddView(_listView);
        }

        void SetHeading()
        {
            var control = Control;
            var heading = new LinearLayout(_c)
            {
                Tag = control.ControlName,
                ContentDescription = control.ControlName,
                LayoutParameters = new LinearLayout.LayoutParams(-1, -2),
                Orientation = Orientation.Horizontal
            };

            heading.SetPadding(10, 10, 10, 10);
            heading.SetDividerDrawable(new ColorDrawable(ThemeProvider.SeperatorColor));
            //Initializing Views
            _left = new Button(_c);
            _left.SetTextColor(ThemeProvider.Foreground);
            _left.ScaleX = .5f;
            _left.ScaleY = .5f;
            _left.Click += LeftOnClick;
            AddCleanup(() => { _left.Click -= LeftOnClick; });

            _right = new Button(_c)
            {
                ScaleX = .5f,
                ScaleY = .5f
            };
            _right.SetTextColor(ThemeProvider.Foreground);
            _right.Click += RightOnClick;
            AddCleanup(() => { _right.Click -= RightOnClick; });

            // The title has weight 1 and the buttons have none, so it takes the width left between
            // the two buttons and centres its text there.
            _title = new TextView(_c)
            {
                Text = control.Pages[_page].Title,
                LayoutParameters = new LinearLayout.LayoutParams(-2, -2, 1.0f),
                Gravity = GravityFlags.Center
            };
            _title.Theme(FontProvider.LabelTypeface);
            heading.AddView(_left);
            heading.AddView(_title);
            heading.AddView(_right);
            // Needs _left and _right to be set first; on page 0 it shows the previous arrow as
            // disabled.
            UpdateButtons();
            _layout.AddView(heading);
        }

        /// <summary>
        /// Runs on a check change from the adapter and rewrites the whole answer array, not only
        /// the changed item.
        /// </summary>
        public void OnCheck()
        {
            UpdateInput(Control.MetadataProperty);
        }

        /// <summary>
        /// A swipe beyond 150 in either direction changes the page: 200 moves right to the next
        /// page, -200 moves left to the previous one, and 100 does nothing.
        /// </summary>
        public void OnSwipe(int swipe)
        {
            if (swipe > 150)
            {
                MovePage(Direction.Right);
            }
            else if (swipe < -150)
            {
                MovePage(Direction.Left);
            }
        }

        /// <summary>
        /// Saves the shown page's checkmarks from the adapter before _page changes; otherwise they
        /// would be lost when the list is rebuilt. At either end the page stays the same, so Right
        /// on the last of 3 pages keeps index 2, but the title, buttons and list are still rebuilt.
        /// </summary>
        private void MovePage(Direction direction)
        {
            var control = Control;
            _checkedList[_page] = _listAdapter.GetCheckList();
            if (direction == Direction.Left && _page != 0)
            {
                _page--;
            }
            else if (direction == Direction.Right && _page < control.Pages.Count - 1)
            {
                _page++;
            }

            _title.Text = control.Pages[_page].Title;
            UpdateButtons();
            _layout.RemoveView(_listView);
            SetChecklist();
        }

        /// <summary>
        /// Both buttons are reset to the enabled images first and then switched to disabled at the
        /// ends; with a single page, both end up disabled.
        /// </summary>
        private void UpdateButtons()
        {
            var control = Control;
            _left.SetBackgroundResource(Resource.Drawable.previous);
            _right.SetBackgroundResource(Resource.Drawable.next);

            if (_page == 0)
            {
                _left.SetBackgroundResource(Resource.Drawable.previous_disabled);
            }

            if (_page == control.Pages.Count - 1)
            {
                _right.SetBackgroundResource(Resource.Drawable.next_disabled);
            }
        }

        /// <summary>
        /// Flattens all pages into a JSON array of Question/Answer objects in page-then-item order,
        /// the same flat order InitCheckedList uses when reading them back, and stores it under
        /// propertyName.
        /// </summary>
        private void UpdateInput(string propertyName)
        {
            var control = Control;
            var answers = new JArray();
            for (var page = 0; page < _maxPages; page++)
            {
                for (var item = 0; item < control.Pages[page].Items.Count; item++)
                {
                    var jobject = new JObject
                    {
                        new JProperty("Question", _checkedList[page][item].Item1), new JProperty("Answer", _checkedList[page][item].Item2)
                    };
                    answers.Add(jobject);
                }
            }

            ViewModel.PropertyBag.UpdateBag(propertyName, answers);
        }

        /// <summary>
        /// Bag changes are not applied here; the shown answers come only from _checkedList and the
        /// adapters.
        /// </summary>
        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
        }

        /// <summary>
        /// Copies the current page's checkmarks from the adapter first, so the written array
        /// includes changes made since the last page move.
        /// </summary>
        public void RequestUpdate(string propertyName)
        {
            _checkedList[_page] = _listAdapter.GetCheckList();
            UpdateInput(propertyName);
        }

        private void LeftOnClick(object sender, EventArgs args)
        {
            RunEventHandlerSafely(() =>
            {
                MovePage(Direction.Left);
            });
        }

        private void RightOnClick(object sender, EventArgs args)
        {
            RunEventHandlerSafely(() =>
            {
                MovePage(Direction.Right);
            });
        }

        private enum Direction
        {
            Left,
            Right
        }
    }
}
