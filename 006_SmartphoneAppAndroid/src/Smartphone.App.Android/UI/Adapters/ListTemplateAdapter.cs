/*
 * Binds a list of JSON records to a RecyclerView, laying each record out by a list template taken
 * from a configuration that is fetched through a callback. Every holder starts as an empty
 * vertical layout: SetView builds the template's rows and cells into it once, rebuilds them when
 * the row count differs, and PopulateView then fills text, vector icons, images, colors, row
 * visibility and an optional delete button for the record. Row, cell and delete taps become
 * DynamicFormAction events that run on the thread pool against the view model from the service
 * registry, or raise CellClicked directly. Drag reordering moves entries in Items, and a drop
 * writes the reordered list back to the property bag. Decoded bitmaps and drawables are cached for
 * the adapter's lifetime, keyed by their source string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Java.Interop;
using Newtonsoft.Json.Linq;
using Serilog;
using Smartphone.App.Android.Business.Tasks.Model;
using Smartphone.App.Android.Business.Util;
using Smartphone.App.Android.Framework.Builders;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Templating;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.UI.Adapters
{
    /// <summary>
    /// Items is the single source for positions: every position and viewRow index used below refers
    /// to it.
    /// </summary>
    public class ListTemplateAdapter : RecyclerViewAdapter
    {
        /// <summary>
        /// Fixed view ids let PopulateView find the delete button and the fallback vector icon
        /// inside a row's top-level container without keeping extra references.
        /// </summary>
        private const int DeleteButtonImageId = 83783;
        private const int VectorIconId = 83784;
        /// <summary>
        /// Maps each distinct template name to a view type number, filled once in the constructor.
        /// </summary>
        private readonly Dictionary<string, int> _templatesNames;
        /// <summary>
        /// Called again on each bind and update rather than cached, so later binds use whatever
        /// configuration the callback returns at that moment.
        /// </summary>
        private readonly Func<DynamicListControl> _listConfigFunc;
        /// <summary>
        /// Keyed by the base64 image text plus the percentage scale. Tuple equality is structural,
        /// so the same image at the same scale is decoded only once; entries are never evicted.
        /// </summary>
        private readonly Dictionary<Tuple<string, int>, Bitmap> _resizeCache = new Dictionary<Tuple<string, int>, Bitmap>();
        private readonly Dictionary<string, Bitmap> _bitmapCache = new Dictionary<string, Bitmap>();
        private readonly Dictionary<string, Drawable> _drawableCache = new Dictionary<string, Drawable>();
        /// <summary>
        /// Default glyph text for the delete button, replaced when the constructor receives a
        /// non-empty deleteIcon. In that default case _deleteIconFontStyle keeps its default enum
        /// value.
        /// </summary>
        private readonly string _deleteIconText = "\uf00d";
        private readonly VectorFontStyle _deleteIconFontStyle;
        /// <summary>
        /// Cleared by setting ReorderingEnabled, so delete buttons are hidden while rows can be
        /// dragged.
        /// </summary>
        private bool _showDeleteButton;

        /// <summary>
        /// Items are built from the raw list and the view model's active filter through the list
        /// configuration. The raw list itself is not kept.
        /// </summary>
        public ListTemplateAdapter(List<JObject> list, Func<DynamicListControl> listConfigFunc, DynamicFormViewModelShared viewModel, string deleteIcon, VectorFontStyle fontStyle)
        {
            _listConfigFunc = listConfigFunc;
            var config = listConfigFunc();
            Items = config.GetDisplayList(list, viewModel.GetActiveFilter(), false).ToList();
            // -1 means no row is selected, since no position matches it.
            SelectedIndex = -1;
            _showDeleteButton = true;
            // A null or empty deleteIcon keeps both the default glyph and the default font style.
            if (!string.IsNullOrEmpty(deleteIcon))
            {
                _deleteIconText = deleteIcon;
                _deleteIconFontStyle = fontStyle;
            }

            // Union drops names that appear in both row templates and group headers, and the
            // remaining names are numbered in order. For example, rows A, B and headers B, H give
            // A:0, B:1, H:2.
            _templatesNames = config.RowTemplates.Select(x => x.Name).Union(config.GroupHeaders.Select(x => x.Name)).Select((name, ix) => new { Name = name, Index = ix }).ToDictionary(v => v.Name, v => v.Index);
        }

        /// <summary>
        /// Looked up on every access. The as-cast yields null if the registered service is another
        /// implementation, and every caller uses ?. so it then does nothing.
        /// </summary>
        private DynamicFormViewModelShared ViewModel => ServiceRegistry.RequestService<IDynamicFormViewModelShared>() as DynamicFormViewModelShared;

        public List<JObject> Items { get; private set; }
        public int SelectedIndex { get; set; }
        /// <summary>
        /// Reports 0 before Items has been assigned.
        /// </summary>
        public override int ItemCount => Items?.Count() ?? 0;

        /// <summary>
        /// Handlers are attached to cell views only if at least one subscriber exists when the row
        /// is bound.
        /// </summary>
        public event EventHandler<CellClickEventArgs> CellClicked;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            => SetView(position, holder);

        /// <summary>
        /// The holder gets an empty vertical layout (MATCH_PARENT width, WRAP_CONTENT height)
        /// whatever the viewType, because the template content is built lazily in SetView. Its
        /// click callback routes to Click with the tapped position.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            => new RecyclerListViewHolder(new LinearLayout(parent.Context) { LayoutParameters = new LinearLayout.LayoutParams(-1, -2), Orientation = Orientation.Vertical }, (pos) => Click(pos));

        /// <summary>
        /// Moves one entry within Items during a drag and tells the RecyclerView, so the list and
        /// the display stay in step.
        /// </summary>
        public override void OnItemMoved(int fromPosition, int toPosition)
        {
            // Out-of-range positions are ignored rather than thrown on.
            if (Items == null || fromPosition <= -1 || toPosition <= -1 || (Items.Count <= fromPosition || Items.Count <= toPosition))
            {
                return;
            }

            var movingItem = Items[fromPosition];
            Items.RemoveAt(fromPosition);
            Items.Insert(toPosition, movingItem);
            NotifyItemMoved(fromPosition, toPosition);
        }

        /// <summary>
        /// Persists the new order only when the configuration names a metadata property. The whole
        /// current Items list is written, not just the moved entry.
        /// </summary>
        public override void OnItemDropped()
        {
            string metadataProperty = _listConfigFunc()?.MetadataProperty;
            if (!string.IsNullOrEmpty(metadataProperty))
            {
                // The property bag update runs off the UI thread. Items is read when the work item
                // runs.
                ThreadPool.QueueUserWorkItem(ob =>
                {
                    ViewModel?.PropertyBag.UpdateBag(metadataProperty, new JArray(Items), Core.Business.Configuration.PropertyBag.PropertyBagUpdateType.Filter);
                });
            }
        }

        /// <summary>
        /// Ignores positions outside Items. Otherwise it raises a details-click action for the
        /// tapped record.
        /// </summary>
        public void Click(int position)
        {
            if (Items == null || Items.Count <= position || position < 0)
            {
                return;
            }

            // The record is captured as the work item's state at tap time, so the queued action
            // gets it even if Items changes before it runs.
            ThreadPool.QueueUserWorkItem(item =>
            {
                ViewModel?.ProcessEvent(new DynamicFormAction { ActionSource = ActionSource.Automatic, ActionType = ActionType.DetailsClick, Data = item });
            }, Items[position]);

            // Only the stored index changes here. The selected background appears the next time
            // the row is bound.
            SelectedIndex = position;
        }

        /// <summary>
        /// Linear search by deep JSON equality, so a structurally equal copy is found as well.
        /// Returns -1 when nothing matches.
        /// </summary>
        public int IndexOf(JObject obj)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (JObject.DeepEquals(Items[i], obj))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Matches on the string value of the primaryKey property. Records lacking it compare as
        /// null, and List.FindIndex returns -1 when nothing matches.
        /// </summary>
        public int FindIndex(string primaryKey, string itemPrimaryKey)
        {
            return Items.FindIndex(i => i.Value<string>(primaryKey) == itemPrimaryKey);
        }

        /// <summary>
        /// Re-runs the configuration's display filtering over the new items. A missing
        /// configuration leaves the current list untouched.
        /// </summary>
        public void UpdateItems(List<JObject> items, DynamicListFilter filter)
        {
            var config = _listConfigFunc();
            var updatedItems = config?.GetDisplayList(items, filter, false).ToList();
            if (updatedItems == null)
            {
                return;
            }

            Items = updatedItems;
            // Rebinds every row, so selection, delete buttons and cell contents are recomputed.
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Returns the template's number from _templatesNames, so holders are recycled only among
        /// rows of the same template.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            string templateName = _listConfigFunc()?.GetTemplate(Items[position])?.Name;
            if (templateName == null)
            {
                return 0;
            }

            // TryGetValue leaves value at 0 for an unknown name, so unknown names and records
            // without a template both share view type 0 with the first template.
            _templatesNames.TryGetValue(templateName, out int value);
            return value;
        }

        /// <summary>
        /// Builds the holder's view tree when needed, then fills it for the record at position.
        /// </summary>
        public void SetView(int position, RecyclerView.ViewHolder viewHolder)
        {
            var template = _listConfigFunc()?.GetTemplate(Items[position]);
            // Without a template the holder is left showing whatever it last displayed.
            if (template == null)
            {
                return;
            }

            // A holder whose TopLevel is still null has never been built. A built holder is
            // rebuilt when its row count no longer matches the template, e.g. a holder built for 3
            // rows reused for a 2-row template.
            if (((RecyclerListViewHolder)viewHolder).TopLevel == null)
            {
                CreateView(template, (RecyclerListViewHolder)viewHolder);
            }
            else if (((RecyclerListViewHolder)viewHolder).RowCount != template.Rows.Count)
            {
                // The update flag makes CreateView clear the old tree before attaching the new
                // one.
                CreateView(template, (RecyclerListViewHolder)viewHolder, true);
            }

            // The row is drawn as selected only when its position equals SelectedIndex.
            bool selected = position == SelectedIndex;
            PopulateView(template, Items[position], (RecyclerListViewHolder)viewHolder, selected, position);
        }

        /// <summary>
        /// Builds the layout ItemView &gt; horizontal top-level container &gt; weighted vertical
        /// container &gt; one horizontal container per row &gt; cell views. It records row and cell
        /// views in the holder's maps so PopulateView can reach them by index.
        /// </summary>
        private void CreateView(ListTemplate template, RecyclerListViewHolder vHolder, bool isUpdate = false)
        {
            var topLevelContainer = CreateHorizontalContainer(template, vHolder.ItemView.Context);
            var listItemContainer = CreateVerticalContainer(template, vHolder.ItemView.Context);
            topLevelContainer.AddView(listItemContainer);

            // The holder's maps are sized to the row count before they are filled below.
            vHolder.Initialise(template.Rows.Count, topLevelContainer);
            for (int rowCount = 0; rowCount < template.Rows.Count; rowCount++)
            {
                var row = template.Rows[rowCount];
                var rowContainer = CreateRowContainer(vHolder.ItemView.Context);
                listItemContainer.AddView(rowContainer);

                // Cells that CreateCellContainer skips leave a null slot here, which PopulateView
                // then skips.
                vHolder.CellMap[rowCount] = new View[row.Cells.Count];
                vHolder.RowMap[rowCount] = rowContainer;

                for (int cellCount = 0; cellCount < row.Cells.Count; cellCount++)
                {
                    var cell = row.Cells[cellCount];
                    var cellObject = CreateCellContainer(cell, rowContainer);
                    if (cellObject != null)
                    {
                        vHolder.CellMap[rowCount][cellCount] = cellObject;
                    }
                }
            }

            // On a first build ItemView is still empty. On a rebuild the previous tree must be
            // removed, or both trees would be shown stacked.
            if (!isUpdate)
            {
                ((ViewGroup)vHolder.ItemView).AddView(topLevelContainer);
            }
            else
            {
                ((ViewGroup)vHolder.ItemView).RemoveAllViews();
                ((ViewGroup)vHolder.ItemView).AddView(topLevelContainer);
            }
        }

        /// <summary>
        /// Rebinds an existing delete button's click to the row index now bound, because recycled
        /// holders move between positions.
        /// </summary>
        private void UpdateDeleteIcon(View deleteIcon, int viewRow)
            => deleteIcon.SetOnClickListener(new OnClickDelegater(v =>
            {
                // Guards against a row index that no longer exists after Items has shrunk.
                if (viewRow < Items.Count)
                {
                    ThreadPool.QueueUserWorkItem(o => ViewModel?.ProcessEvent(new DynamicFormAction(ActionType.DeleteClick) { ActionSource = ActionSource.Automatic, Data = Items[viewRow] }), null);
                }
            }));

        /// <summary>
        /// Fills a built holder from one record: delete button presence, row background, row
        /// visibility by condition, then each cell's content, color and click handler.
        /// </summary>
        private void PopulateView(ListTemplate template, JObject obj, RecyclerListViewHolder holder, bool selected, int viewRow)
        {
            var wrapper = new JObjectConditionValueSelector(obj);
            var context = EvaluationContext.FromItem(obj);
            // The delete button shows only when reordering is off, the template allows deletion,
            // and any AllowDeleteCondition evaluates true for this record.
            bool isDeleteVisible = _showDeleteButton && template.AllowDelete && (template.AllowDeleteCondition == null || context.Evaluate(template.AllowDeleteCondition, null, EvaluationContextSource.PropertyBag));
            using var deleteButton = holder.TopLevel.FindViewById(DeleteButtonImageId);
            // A recycled holder may carry a button from an earlier record that must not show one.
            if (deleteButton != null && !isDeleteVisible)
            {
                holder.TopLevel.RemoveView(deleteButton);
            }

            // A missing but needed button is created with its click already bound. An existing one
            // only needs its click rebound to viewRow.
            if (isDeleteVisible && deleteButton == null)
            {
                holder.TopLevel.AddView(GetDeleteIcon(viewRow, holder.ItemView.Context));
            }
            else if (isDeleteVisible)
            {
                UpdateDeleteIcon(deleteButton, viewRow);
            }

            string fillPadding = template.GetFillRowPaddingColor(wrapper);
            // Precedence is the selected color (when selected and one is configured), then the
            // template's fill row padding color, then transparent.
            var backgroundColor = selected && !string.IsNullOrEmpty(template.SelectedBackColor) ? Color.ParseColor(template.SelectedBackColor) : 
                fillPadding != null && !string.IsNullOrEmpty(fillPadding) ? Color.ParseColor(fillPadding) : Color.Transparent;
                
            var bgBuilder = new ColorBuilder(backgroundColor);

            // Adds the theme highlight as the pressed state unless the template disables
            // highlighting.
            if (!template.IgnoreHighlighting)
            {
                bgBuilder.WhenPressed(ThemeProvider.Highlight);
            }

            holder.TopLevel.Background = bgBuilder.BuildDrawable();
            for (int rowNumber = 0; rowNumber < template.Rows.Count; rowNumber++)
            {
                // A row is filled only if the holder has both a row container and a cell array for
                // it. This guards against holders built for fewer rows.
                var view = holder.RowMap.Length > rowNumber && holder.CellMap.Length > rowNumber && holder.CellMap[rowNumber] != null ? holder.RowMap[rowNumber] : null;
                if (view != null)
                {
                    var row = template.Rows[rowNumber];
                    // Rows whose condition fails are collapsed with Gone, so they take no space.
                    // Passing rows are set visible again because the view may be recycled.
                    if (row.Condition != null && !context.Evaluate(row.Condition, null, EvaluationContextSource.PropertyBag))
                    {
                        view.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        view.Visibility = ViewStates.Visible;
                        for (int cellCount = 0; cellCount < row.Cells.Count; cellCount++)
                        {
                            if (holder.CellMap[rowNumber].Length > cellCount)
                            {
                                var control = holder.CellMap[rowNumber][cellCount];
                                if (control != null)
                                {
                                    var cell = row.Cells[cellCount];
                                    if (cell.CellType == CellType.Text)
                                    {
                                        if (cell.IsVector)
                                        {
                                            // Rebuilds the same id that CreateOrUpdateVectorIcon
                                            // gave the icon: the hash of CellName, otherwise of
                                            // ValueProperty, otherwise VectorIconId. The hash only
                                            // needs to match within one run, since both sides
                                            // compute it the same way.
                                            int vectorImageId = !string.IsNullOrEmpty(cell.CellName) ? cell.CellName.GetHashCode() :
                                                                 !string.IsNullOrEmpty(cell.ValueProperty) ? cell.ValueProperty.GetHashCode() : VectorIconId;
                                            // Falls back to a tag lookup, since the icon also
                                            // stores its id as its tag.
                                            var vectorIcon = holder.TopLevel.FindViewById(vectorImageId) ?? holder.TopLevel.FindViewWithTag(vectorImageId);
                                            if (vectorIcon != null)
                                            {
                                                CreateOrUpdateVectorIcon(cell, holder.ItemView.Context, obj, vectorIcon, template);
                                            }
                                        }
                                        else
                                        {
                                            string value = SetCellTextValue(cell, obj, control, template);
                                            // An empty value makes the text view MATCH_PARENT (-1)
                                            // in height, while a non-empty one wraps its content
                                            // (-2).
                                            control.LayoutParameters.Height = string.IsNullOrEmpty(value) ? -1 : -2;
                                        }

                                        // The background applies to both vector and plain text
                                        // cells. It is reset to transparent when no color is
                                        // given, so a recycled view does not keep an earlier
                                        // record's color.
                                        var backColor = template.GetBackColor(cell, wrapper, selected);
                                        if (!string.IsNullOrEmpty(backColor))
                                        {
                                            Color color = Color.ParseColor(backColor);
                                            control.SetBackgroundColor(color);
                                        }
                                        else
                                        {
                                            control.SetBackgroundColor(Color.Transparent);
                                        }
                                    }
                                    else if (cell.CellType == CellType.Image)
                                    {
                                        if (control is ImageView imageView)
                                        {
                                            // In this mode the record's property holds base64
                                            // image data, which is decoded and scaled. A missing
                                            // property clears the image.
                                            if (cell.LoadImageFromValueProperty && !string.IsNullOrEmpty(cell.ValueProperty))
                                            {
                                                string imageValue = obj[cell.ValueProperty]?.ToString();
                                                // The cache key pairs the image text with the cell's
                                                // percentage scale, so one image shown at two scales
                                                // is decoded twice.
                                                imageView.SetImageBitmap(imageValue == null ? null : GetDisplayBitmap(Tuple.Create(imageValue, cell.ImagePercentageScale)));
                                            }
                                            else
                                            {
                                                string data = cell.GetImageName(wrapper);
                                                if (!string.IsNullOrEmpty(data))
                                                {
                                                    // The image name resolves either to a bitmap loaded
                                                    // from isolated storage or to a themed drawable
                                                    // resource. An empty name clears the image.
                                                    if (cell.SourceImageFromIsolatedStorage)
                                                    {
                                                        imageView.SetImageBitmap(GetBitmap(data));
                                                    }
                                                    else
                                                    {
                                                        imageView.SetImageDrawable(GetDrawable(data, holder.ItemView.Context));
                                                    }
                                                }
                                                else
                                                {
                                                    imageView.SetImageBitmap(null);
                                                }
                                            }
                                        }
                                    }

                                    // The handler is set on each bind so it carries the current
                                    // viewRow. When there are no subscribers, any listener set by
                                    // an earlier bind stays in place.
                                    if (CellClicked != null)
                                    {
                                        // Copied into a local so each lambda keeps its own cell
                                        // index, not the loop variable.
                                        int cellIndex = cellCount;
                                        control.SetOnClickListener(new OnClickDelegater(v =>
                                        {
                                            if (viewRow < Items.Count)
                                            {
                                                CellClicked?.Invoke(this, new CellClickEventArgs { Row = viewRow, Cell = cellIndex, CellName = cell.CellName, SelectedItem = Items[viewRow] });
                                            }
                                        }));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decodes in two passes: the first reads only the bounds to choose a power-of-two sample
        /// size, and the second decodes the downsampled bitmap. Non-base64 text makes
        /// Convert.FromBase64String throw FormatException, and nothing is cached.
        /// </summary>
        private Bitmap GetDisplayBitmap(Tuple<string, int> data)
        {
            if (!_resizeCache.TryGetValue(data, out var cachedItem))
            {
                byte[] imageBytes = Convert.FromBase64String(data.Item1);
                var options = new BitmapFactory.Options { InJustDecodeBounds = true };
                BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length, options);
                // For example, a 1000x2000 image at scale 40 gets sample size 4, so it is decoded
                // at 250x500.
                options.InSampleSize = CalculateInSampleSize(options, data.Item2);
                options.InJustDecodeBounds = false;
                cachedItem = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length, options);
                _resizeCache.Add(data, cachedItem);
            }

            return cachedItem;
        }

        /// <summary>
        /// Whatever the storage load returns is cached under the name, so later requests for the
        /// same name reuse it without reloading.
        /// </summary>
        private Bitmap GetBitmap(string data)
        {
            if (!_bitmapCache.TryGetValue(data, out var cachedItem))
            {
                cachedItem = ImageHelper.LoadFromIsolatedStorage(data);
                _bitmapCache.Add(data, cachedItem);
            }

            return cachedItem;
        }

        /// <summary>
        /// Drawables are cached by name only. The context passed on the first request for a name
        /// decides the resources used.
        /// </summary>
        private Drawable GetDrawable(string data, Context context)
        {
            if (!_drawableCache.TryGetValue(data, out var cachedItem))
            {
                cachedItem = ThemeProvider.GetDrawableByName(context.Resources, data, ThemeProvider.ButtonState.Enabled);
                _drawableCache.Add(data, cachedItem);
            }

            return cachedItem;
        }

        /// <summary>
        /// Enabling reordering hides every delete button and rebinds all rows. Disabling it shows
        /// them again where templates allow.
        /// </summary>
        public bool ReorderingEnabled
        {
            set
            {
                _showDeleteButton = !value;
                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// A Java listener interface can only be implemented by a Java.Lang.Object subclass, so
        /// this wraps a C# delegate for SetOnClickListener. A null delegate makes clicks do
        /// nothing.
        /// </summary>
        private class OnClickDelegater : Java.Lang.Object, View.IOnClickListener
        {
            private readonly Action<View> _delegateAction;
            public OnClickDelegater(Action<View> delegateAction)
            {
                _delegateAction = delegateAction;
            }

            public void OnClick(View v)
            {
                _delegateAction?.Invoke(v);
            }
        }

        /// <summary>
        /// Holds a size as its larger and smaller side regardless of orientation, so scaling
        /// compares like with like.
        /// </summary>
        private class Size
        {
            public Size(PhotoSettings settings)
            {
                // For example, dimensions 600 and 800 give Large 800 and Small 600. Equal sides
                // set both to the same value.
                LargeDimension = settings.Dimension1 >= settings.Dimension2 ? settings.Dimension1 : settings.Dimension2;
                SmallDimension = settings.Dimension1 >= settings.Dimension2 ? settings.Dimension2 : settings.Dimension1;
            }

            public Size(BitmapFactory.Options options)
            {
                LargeDimension = options.OutHeight >= options.OutWidth ? options.OutHeight : options.OutWidth;
                SmallDimension = options.OutHeight >= options.OutWidth ? options.OutWidth : options.OutHeight;
            }

            public Size(int smallDimension, int largeDimension)
            {
                SmallDimension = smallDimension;
                LargeDimension = largeDimension;
            }

            public int SmallDimension { get; private set; }
            public int LargeDimension { get; private set; }

            /// <summary>
            /// Returns how many times larger this size is than newSize, using the worse of the two
            /// sides, rounded up. For example, 2000x1000 against 800x400 gives max(2.5, 2.5) = 2.5,
            /// rounded up to 3.
            /// </summary>
            public int FindScale(Size newSize)
            {
                float value = (float)LargeDimension / newSize.LargeDimension;
                float scale = (float)SmallDimension / newSize.SmallDimension;
                return (int)Math.Ceiling((double)Math.Max(value, scale));
            }
        }

        /// <summary>
        /// Turns a percentage scale into an Android inSampleSize by rounding the needed reduction
        /// up to the next power of two.
        /// </summary>
        private static int CalculateInSampleSize(BitmapFactory.Options options, int scale)
        {
            // Scales outside 1 to 100 are treated as 100, i.e. no reduction.
            if (scale <= 0 || scale > 100)
            {
                scale = 100;
            }

            // The target keeps the image's aspect ratio at scale percent. Integer division
            // truncates, e.g. 1000x2000 at 40 gives 400x800.
            var expectedSize = new Size(Math.Min(options.OutHeight, options.OutWidth) * scale / 100, Math.Max(options.OutHeight, options.OutWidth) * scale / 100);
            var actualSize = new Size(options);
            int sample = actualSize.FindScale(expectedSize);
            // When more than one bit is set, sample is not a power of two and is doubled past its
            // highest bit. For example, 3 gives highest bit 2 and lowest bit 1, so the result is
            // 4, while 4 stays 4. The final Max keeps the result at least 1.
            int powerOf2 = Java.Lang.Integer.HighestOneBit(sample);
            if (Java.Lang.Integer.LowestOneBit(sample) < powerOf2)
            {
                powerOf2 <<= 1;
            }

            return Math.Max(powerOf2, 1);
        }

        /// <summary>
        /// Writes a text cell's value, alignment, typeface and color, and returns the displayed
        /// text, which is used to size the cell. Returns null when the view is not a TextView.
        /// </summary>
        private string SetCellTextValue(Cell cell, JObject obj, View control, ListTemplate template)
        {
            if (cell.CellType == CellType.Text && control is TextView textView)
            {
                // Dynamic-content templates allow wrapping onto several lines, while others stay
                // single-line.
                textView.SetSingleLine(!template.DynamicContent);
                // A DefaultValue wins over the record's property. A missing property value, or
                // neither source, yields empty text so recycled views are cleared.
                if (!string.IsNullOrEmpty(cell.DefaultValue))
                {
                    textView.Text = cell.DefaultValue;
                }
                else if (!string.IsNullOrEmpty(cell.ValueProperty))
                {
                    var value = obj.Value<object>(cell.ValueProperty);
                    if (value != null)
                    {
                        string strValue = value.ToString();
                        if (string.IsNullOrEmpty(cell.ValueFormat))
                        {
                            textView.Text = strValue;
                        }
                        else
                        {
                            // ValueFormat is a composite format string with the value's string
                            // form as argument 0.
                            textView.Text = string.Format(cell.ValueFormat, strValue);
                        }
                    }
                    else
                    {
                        textView.Text = string.Empty;
                    }
                }
                else
                {
                    textView.Text = string.Empty;
                }

                textView.Gravity = CalculateAlignment(cell.Alignment);
                textView.TextAlignment = CalculateTextAlignment(cell.Alignment);
                textView.Theme(cell.UseLightFont ? FontProvider.StandardTypeface : FontProvider.MediumTypeface);
                // The text color is set only when the template gives one for this cell and record.
                string foreColor = template.GetColor(cell, new JObjectConditionValueSelector(obj));
                if (!string.IsNullOrEmpty(foreColor))
                {
                    textView.SetTextColor(Color.ParseColor(foreColor));
                }

                return textView.Text;
            }

            return null;
        }

        /// <summary>
        /// Maps alignment to gravity. Unlisted values fall back to absolute Left, whereas
        /// CalculateTextAlignment falls back to ViewStart.
        /// </summary>
        private GravityFlags CalculateAlignment(CellTextAlignment cellAlignment)
        {
            switch (cellAlignment)
            {
                case CellTextAlignment.Start:
                    return GravityFlags.Start;
                case CellTextAlignment.Center:
                    return GravityFlags.CenterHorizontal;
                case CellTextAlignment.End:
                    return GravityFlags.End;
                default:
                    return GravityFlags.Left;
            }
        }

        /// <summary>
        /// Start shares the default branch, so any unlisted alignment also gives ViewStart.
        /// </summary>
        private TextAlignment CalculateTextAlignment(CellTextAlignment cellAlignment)
        {
            switch (cellAlignment)
            {
                case CellTextAlignment.Start:
                default:
                    return TextAlignment.ViewStart;
                case CellTextAlignment.Center:
                    return TextAlignment.Center;
                case CellTextAlignment.End:
                    return TextAlignment.ViewEnd;
            }
        }

        /// <summary>
        /// Outermost row container: it fills its parent, gets ConvertToPixels(10) of left and right
        /// padding with top and bottom unchanged, and is tagged with the template name.
        /// </summary>
        private LinearLayout CreateHorizontalContainer(ListTemplate template, Context context)
        {
            var root = new LinearLayout(context) { Orientation = Orientation.Horizontal, LayoutParameters = new AbsListView.LayoutParams(-1, -1), Tag = template.Name };
            int padding = context.ConvertToPixels(10);
            root.SetPadding(padding, root.PaddingTop, padding, root.PaddingBottom);
            return root;
        }

        /// <summary>
        /// Weight 1 lets the rows take the width left beside the delete button, which is added
        /// after this container.
        /// </summary>
        private LinearLayout CreateVerticalContainer(ListTemplate template, Context context)
        {
            var root = new LinearLayout(context) { Orientation = Orientation.Vertical, LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent, 1), Tag = template.Name };
            int padding = context.ConvertToPixels(5);
            root.SetPadding(0, padding, 0, padding);
            return root;
        }

        private LinearLayout CreateRowContainer(Context context)
        {
            return new LinearLayout(context) { Orientation = Orientation.Horizontal, LayoutParameters = new LinearLayout.LayoutParams(-1, -1) };
        }

        /// <summary>
        /// Creates one cell view and adds it to its row. A zero PercentageWidth means no view and a
        /// null slot in the cell map.
        /// </summary>
        private View CreateCellContainer(Cell cell, LinearLayout rowContainer)
        {
            // Text and image cells get width 0 with PercentageWidth as their weight, so the row is
            // split in proportion. For example, weights 30 and 70 give 30% and 70% of the row.
            if (cell.PercentageWidth == 0)
            {
                return null;
            }

            if (cell.CellType == CellType.Text)
            {
                if (cell.IsVector)
                {
                    // Vector icons get a fixed square size from the font size instead of a
                    // weighted share of the row.
                    var imageCtl = CreateOrUpdateVectorIcon(cell, rowContainer.Context);
                    rowContainer.AddView(imageCtl);
                    return imageCtl;
                }
                else
                {
                    var textCtl = new TextView(rowContainer.Context)
                    {
                        LayoutParameters = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.WrapContent, cell.PercentageWidth),
                        TextSize = FontProvider.GetAdjustedFontSize(cell.FontSize, cell.IsVector)
                    };

                    textCtl.TextAlignment = TextAlignment.ViewStart;
                    rowContainer.AddView(textCtl);
                    return textCtl;
                }
            }
            else
            {
                // Every non-text cell type becomes an image view that fills the row's height and
                // stretches its picture with FitXy.
                var imageView = new ImageView(rowContainer.Context)
                {
                    LayoutParameters = new LinearLayout.LayoutParams(0, LinearLayout.LayoutParams.MatchParent, cell.PercentageWidth),
                };

                imageView.SetScaleType(ImageView.ScaleType.FitXy);
                imageView.SetAdjustViewBounds(true);
                rowContainer.AddView(imageView);
                return imageView;
            }
        }

        /// <summary>
        /// Has two modes. With no view it creates an empty, unfocusable icon button whose id and
        /// tag come from the cell. With a view it draws the cell's glyph for the record into that
        /// existing button.
        /// </summary>
        private ImageView CreateOrUpdateVectorIcon(Cell cell, Context context, JObject obj = null, View view = null, ListTemplate template = null)
        {
            if (view == null)
            {
                int defaultSize = context.ConvertToPixels(cell.FontSize);
                // Creation and lookup in PopulateView must use this same rule, or the icon would
                // not be found when a row is filled.
                int controlId = !string.IsNullOrEmpty(cell.CellName) ? cell.CellName.GetHashCode() :
                    !string.IsNullOrEmpty(cell.ValueProperty) ? cell.ValueProperty.GetHashCode() : VectorIconId;
                var imageData = new ImageButton(context) { Id = controlId, Tag = controlId };
                imageData.LayoutParameters = new LinearLayout.LayoutParams(defaultSize, defaultSize)
                {
                    BottomMargin = 0,
                    TopMargin = 0,
                    LeftMargin = 0,
                    RightMargin = 0,
                    Gravity = GravityFlags.CenterVertical
                };

                imageData.Focusable = false;
                imageData.FocusableInTouchMode = false;
                imageData.SetPadding(0, 0, 0, 0);
                imageData.SetBackgroundColor(Color.Transparent);
                return imageData;
            }

            // A template color gives a custom normal color with the theme's pressed color.
            // Otherwise the foreground color is used for both states.
            var color = template?.GetColor(cell, new JObjectConditionValueSelector(obj));
            var builder = new GlyphiconDrawableBuilder(context, cell.VectorStyle, true);
            if (!string.IsNullOrEmpty(color))
            {
                builder.WithColors(Color.ParseColor(color), ThemeProvider.ButtonPressedColor);
            }
            else
            {
                builder.WithColors(ThemeProvider.Foreground, ThemeProvider.Foreground);
            }

            var imageView = (ImageView)(ImageButton)view;
            string text = cell.GetText(obj);
            // Solid style draws the whole text, while other styles use only its first character.
            // Empty text clears the icon.
            imageView.SetImageDrawable(!string.IsNullOrEmpty(text) ?
                cell.VectorStyle == VectorFontStyle.Solid ? builder.Button(text).Build() : builder.Button(text[0]).Build() : null);

            imageView.SetAdjustViewBounds(true);
            imageView.SetScaleType(ImageView.ScaleType.FitCenter);
            return imageView;
        }

        /// <summary>
        /// Builds the delete button with the fixed id that PopulateView searches for, sized
        /// ConvertToPixels(30) square and centered vertically.
        /// </summary>
        private ImageButton GetDeleteIcon(int viewRowToDeleteOnClick, Context context)
        {
            int defaultWidth = context.ConvertToPixels(30);
            var deleteIcon = new ImageButton(context) { Id = DeleteButtonImageId };
            deleteIcon.LayoutParameters = new LinearLayout.LayoutParams(defaultWidth, defaultWidth) { Gravity = GravityFlags.CenterVertical };
            deleteIcon.Focusable = false;
            deleteIcon.FocusableInTouchMode = false;
            deleteIcon.SetPadding(0, 0, 0, 0);
            deleteIcon.SetBackgroundColor(Color.Transparent);
            // Solid style draws the whole glyph text, while other styles draw only its first
            // character, matching vector cells.
            var drawable = _deleteIconFontStyle == VectorFontStyle.Solid ? new GlyphiconDrawableBuilder(context, _deleteIconFontStyle, true).Button(_deleteIconText).Build()
                : new GlyphiconDrawableBuilder(context, _deleteIconFontStyle, true).Button(_deleteIconText[0]).Build();
            deleteIcon.SetImageDrawable(drawable);
            deleteIcon.SetAdjustViewBounds(true);
            deleteIcon.SetScaleType(ImageView.ScaleType.FitCenter);
            // Tapping queues a delete-click action for the record at the row index given here.
            // Indexes that are no longer within Items are ignored.
            deleteIcon.SetOnClickListener(new OnClickDelegater(v =>
            {
                if (viewRowToDeleteOnClick < Items.Count)
                {
                    ThreadPool.QueueUserWorkItem(o => ViewModel?.ProcessEvent(new DynamicFormAction(ActionType.DeleteClick) { ActionSource = ActionSource.Automatic, Data = Items[viewRowToDeleteOnClick] }), null);
                }
            }));

            return deleteIcon;
        }
    }
}
