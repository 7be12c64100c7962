/*
 * Adapter that shows a list of arbitrary objects in a spinner through their ToString text, with a
 * warning icon on the closed view when it is marked invalid. An empty list still reports one row,
 * shown with no text, so the spinner always has something to draw. GetView remembers the last view
 * it returned, and the IsValid setter puts the icon on that view.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Smartphone.App.Android.Framework.Builders;
using Smartphone.App.Android.Framework.Graphics;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration.Controls;

namespace Smartphone.App.Android.UI.Adapters
{
    public class SpinnerAdapter : BaseAdapter<object>, ISpinnerAdapter
    {
        /// <summary>
        /// Built once and shared by every adapter instance as the invalid-state icon.
        /// </summary>
        private static readonly Drawable InvalidDrawable = new TextDrawable((char) 0xf071, ThemeProvider.ErrorHighlight, VectorFontStyle.Solid);

        private readonly LayoutInflater _inflater;
        private readonly Context _context;
        private List<object> _items;
        /// <summary>
        /// The view most recently returned by GetView; SetValidIcon changes only this view.
        /// </summary>
        private TextViewWithIcon _currentView;
        private bool _isValid;
        private float _fontSize;

        public SpinnerAdapter(Context context, List<object> items, float fontSize)
        {
            _inflater = (LayoutInflater) context.GetSystemService(Context.LayoutInflaterService);
            _context = context;
            _items = items;
            _fontSize = fontSize;
        }

        public override int ViewTypeCount => 1;

        /// <summary>
        /// An empty list reports one row, and both the indexer and the views map that row to null
        /// text.
        /// </summary>
        public override int Count => _items.Count == 0 ? 1 : _items.Count;

        public override object this[int position] => _items.Count == 0 ? null : _items[position];

        /// <summary>
        /// Matches by ToString text and returns the first match, so two items with the same text
        /// both resolve to the lower index. It returns -1 for null or no match.
        /// </summary>
        public int IndexOf(object item)
        {
            if (item != null)
            {
                var data = item.ToString();
                for (var i = 0; i < _items.Count; i++)
                {
                    if (_items[i].ToString() != data) 
                        continue;
                    return i;
                }
            }

            return -1;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return (Java.Lang.Object) this[position];
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override int GetItemViewType(int position) => 0;

        /// <summary>
        /// Reuses convertView only if it is a TextViewWithIcon; otherwise it builds and themes a
        /// new one before setting the text.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView as TextViewWithIcon;
            if (view == null)
            {
                view = new TextViewWithIcon(_context)
                {
                    LayoutParameters = new ViewGroup.LayoutParams(-1, -2),
                    DuplicateParentStateEnabled = true,
                    TextSize = _fontSize,
                    TextDirection = TextDirection.Locale
                };

                view.Theme();

                // Both values go through ConvertToPixels before being applied to the view.
                view.SetMinimumHeight(_context.ConvertToPixels(30));
                view.SetPadding(_context.ConvertToPixels(7), 0, 0, 0);
            }

            view.Text = _items.Count == 0 ? null : _items[position].ToString();
            _currentView = view;
            return _currentView;
        }

        private void SetValidIcon()
        {
            if (_currentView != null)
                _currentView.Icon = IsValid ? null : InvalidDrawable;
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;
            if (view == null)
            {
                view = _inflater.Inflate(Resource.Layout.spinner_row, parent, false);
                view.SetMinimumHeight(_context.ConvertToPixels(30));
            }

            var textView = view.FindViewById<TextView>(Resource.Id.spinnerRowText);
            textView.TextDirection = TextDirection.Locale;
            // The background is rebuilt on every call, including for reused rows, and shows the
            // highlight color while the row is selected or pressed.
            textView.Background = new ShapeDrawableBuilder(_context).Solid(ThemeProvider.SeperatorColor)
                .WhenSelected(ThemeProvider.Highlight).WhenPressed(ThemeProvider.Highlight).Build();

            textView.TextSize = _fontSize;
            textView.Text = _items?.Count == 0 ? null : _items?[position]?.ToString();

            textView.Theme();

            return view;
        }

        /// <summary>
        /// Replaces the list reference and tells the spinner to query Count and the views again.
        /// </summary>
        public void UpdateListData(List<object> items)
        {
            _items = items;
            NotifyDataSetChanged();
        }

        public bool IsValid
        {
            get => _isValid;
            set
            {
                // The icon is refreshed only on a change. Since the field starts false, setting
                // false before any true leaves the current view without the icon.
                if (_isValid != value)
                {
                    _isValid = value;
                    SetValidIcon();
                }
            }
        }
    }
}
