/*
 * Shows a RecyclerView list of checklist items, each row holding a label and two half-size yes/no
 * buttons whose backgrounds show the answer stored for that item. OnBindViewHolder passes each
 * position to SetView. SetView builds a horizontal row container once per holder and then refills
 * it on every bind through PopulateView. A button press sends a YES or NO action to the shared
 * dynamic-form view model, recolors both buttons, writes the answer into the checklist array that
 * GetCheckList returns, and calls the registered listener. RegisterCheckListener has to be called
 * before the first press.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.UI.Adapters
{
    public class PagedChecklistTemplateAdapter : RecyclerViewAdapter
    {
        /// <summary>
        /// Every row container gets this same fixed Id.
        /// </summary>
        private const int HorizontalContainerId = 28222;

        private readonly List<ChecklistItem> _items;

        /// <summary>
        /// Indexed in parallel with _items: Item1 holds an item Id and Item2 its answer.
        /// PopulateView and Answer read and write it at the row position, so it needs at least as
        /// many entries as _items.
        /// </summary>
        private readonly Tuple<string, string>[] _checklist;

        private readonly Context _context;

        private ICheckListener _checkListener;

        public PagedChecklistTemplateAdapter(Context context, List<ChecklistItem> items, Tuple<string, string>[] checklist)
        {
            _context = context;
            _items = items;
            _checklist = checklist;
        }

        /// <summary>
        /// Position of the row being moved. SetView hides that row and keeps the vertical offset of
        /// rows that are already shifted.
        /// </summary>
        public int? MobileCellPosition { get; set; }

        /// <summary>
        /// The position doubles as a stable id, so ids follow positions rather than items.
        /// </summary>
        public override long GetItemId(int position) => position;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            SetView(position, holder);
        }

        /// <summary>
        /// The outer vertical layout starts empty. SetView adds the horizontal row container to it
        /// on the first bind.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return new CheckItemViewHolder(new LinearLayout(parent.Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                Orientation = Orientation.Vertical
            });
        }

        public override int ItemCount => _items.Count;

        public Tuple<string, string>[] GetCheckList() => _checklist;

        public void SetView(int position, RecyclerView.ViewHolder viewHolder)
        {
            CheckItemViewHolder itemView;
            View linearLayout = (View)((CheckItemViewHolder) viewHolder).Container;
            // On a holder's first bind Container is null. NewItemView fills it, and the container
            // is tagged with the holder and attached. Later binds get the holder back through that
            // Tag.
            if (((CheckItemViewHolder) viewHolder).Container == null)
            {
                itemView = NewItemView((CheckItemViewHolder) viewHolder);
                linearLayout = itemView.Container;
                linearLayout.Tag = itemView;
                ((ViewGroup)viewHolder.ItemView).AddView(linearLayout);
            }
            else
            {
                itemView = (CheckItemViewHolder)((View)((CheckItemViewHolder) viewHolder).Container).Tag;
            }
            var survey = PopulateView(itemView, position);
            // Keeps an ongoing move's offset across a rebind. For example, a row shifted to
            // TranslationY -40 stays at -40 instead of snapping back.
            if (MobileCellPosition != null && Math.Abs(linearLayout.TranslationY) > 0)
            {
                survey.TranslationY = linearLayout.TranslationY;
            }
            // When MobileCellPosition is null the comparison is false, so every row is visible.
            survey.Visibility = position == MobileCellPosition ? ViewStates.Invisible : ViewStates.Visible;
        }

        public CheckItemViewHolder NewItemView(CheckItemViewHolder itemView)
        {
            var container = new LinearLayout(_context)
            {
                Id = HorizontalContainerId,
                LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
            };

            container.SetGravity(GravityFlags.Fill);
            // Adds 10 pixels of padding on each side of the row.
            container.SetPadding(10, 10, 10, 10);

            // A layout weight of 1 lets the label take the remaining width, which pushes the two
            // buttons to the right edge.
            var textView = new TextView(_context)
            {
                TextAlignment = TextAlignment.Gravity,
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, 1)
            };
            textView.Theme();
            textView.Gravity = GravityFlags.CenterVertical;

            itemView.Container = container;
            itemView.TextView = textView;

            return itemView;
        }

        /// <summary>
        /// Clears the container and creates new buttons on each bind, so a reused row never keeps
        /// click handlers from an earlier position.
        /// </summary>
        private View PopulateView(CheckItemViewHolder item, int position)
        {
            ((ViewGroup)item.Container).RemoveAllViews();

            var yes = new Button(_context)
            {
                ScaleX = 0.5f,
                ScaleY = 0.5f
            };

            var no = new Button(_context)
            {
                ScaleX = 0.5f,
                ScaleY = 0.5f
            };

            //set correct/not correct buttons
            if (_checklist[position].Item1 == _items[position].Id)
            {
                // "Y" gives a green check and "N" a red cross; any other value greys out both
                // buttons. If the stored Id doesn't match this item, the buttons keep their
                // default backgrounds.
                if (_checklist[position].Item2 == "Y")
                {
                    no.SetBackgroundResource(Resource.Drawable.checkmark_grey);
                    yes.SetBackgroundResource(Resource.Drawable.checkmark_green);
                }
                else if (_checklist[position].Item2 == "N")
                {
                    yes.SetBackgroundResource(Resource.Drawable.checkmark_grey);
                    no.SetBackgroundResource(Resource.Drawable.wrong_red);
                }
                else
                {
                    yes.SetBackgroundResource(Resource.Drawable.checkmark_grey);
                    no.SetBackgroundResource(Resource.Drawable.checkmark_grey);
                }
            }

            // The handler captures this bind's position and button instances.
            yes.Click += (sender, args) => {
                Answer("Y", yes, no, position);
            };

            no.Click += (sender, args) => {
                Answer("N", yes, no, position);
            };

            item.TextView.Text = _items[position].Label;

            ((ViewGroup)item.Container).AddView(item.TextView);
            ((ViewGroup)item.Container).AddView(yes);
            ((ViewGroup)item.Container).AddView(no);

            return item.Container;
        }

        private void Answer(string answer, Button yes, Button no, int position)
        {
            if (answer == "Y")
            {
                // If the service isn't registered as DynamicFormViewModelShared, ViewModel is null
                // and no action is sent, but the buttons and checklist still update.
                ViewModel?.ProcessEvent(new DynamicFormAction(ActionType.YES));
                no.SetBackgroundResource(Resource.Drawable.checkmark_grey);
                yes.SetBackgroundResource(Resource.Drawable.checkmark_green);
            }
            else if (answer == "N")
            {
                ViewModel?.ProcessEvent(new DynamicFormAction(ActionType.NO));
                yes.SetBackgroundResource(Resource.Drawable.checkmark_grey);
                no.SetBackgroundResource(Resource.Drawable.wrong_red);
            }
            //update checklist
            _checklist[position] = new Tuple<string, string>(_items[position].Id, answer);
            // Runs after the checklist entry is overwritten, so the listener sees the new answer
            // through GetCheckList.
            _checkListener.OnCheck();
        }

        /// <summary>
        /// Resolved from ServiceRegistry on every access. The cast yields null if the registered
        /// service is some other type.
        /// </summary>
        private DynamicFormViewModelShared ViewModel => ServiceRegistry.RequestService<IDynamicFormViewModelShared>() as DynamicFormViewModelShared;

        /// <summary>
        /// The setter ignores the value and only refreshes every row.
        /// </summary>
        public bool ReorderingEnabled
        {
            set
            {
                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Replaces any listener set earlier; only one is kept.
        /// </summary>
        public void RegisterCheckListener(ICheckListener listener)
        {
            _checkListener = listener;
        }
    }
}
