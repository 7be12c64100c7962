/*
 * Renders a form picker as a labelled spinner inside a vertical container, bound both ways to one
 * property of the dynamic form's view model. Items come from the control's data source, with an
 * optional blank entry added. Selecting an item writes the resolved value into the property bag
 * and raises a ValueChanged action. Property bag changes move the selection through Update.
 * Validation results tint the spinner border and toggle an inline error label. The flags
 * _creatingView, _spinnerLoading and _initialItemSelected decide whether a selection counts as the
 * initial load and whether errors may be shown yet.
 */
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Widget;
using Orientation = Android.Widget.Orientation;
using Android.Views;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.UI.Adapters;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.Configuration.Validators;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Smartphone.Core.Business.Configuration.DataSources;
using Android.App;
using AndroidX.Core.Content;
using Exception = System.Exception;
using Android.Graphics;
using Smartphone.App.Android.Business.Controls.PelsaroControls;
using Smartphone.App.Android.UI.Widget;
using Smartphone.App.Android.Framework.Util;
using Smartphone.Core.Business.Configuration;
using Smartphone.App.Android.Framework.Builders;
using Android.Content;
using Java.Lang;

namespace Smartphone.App.Android.Business.Controls.LayoutControls
{
    /// <summary>
    /// Picker wrapper that also tracks and displays its validity through IErrorHighlighting.
    /// </summary>
    public class LayoutPicker : SimpleLayoutWrapper<LayoutPickerDefinition, LinearLayout>, IErrorHighlighting
    {
        /// <summary>
        /// True only while CreateView runs; it stops UpdateValidity from leaving the loading state
        /// during construction.
        /// </summary>
        private bool _creatingView;
        /// <summary>
        /// While set, selections are reported with ActionSource.Load and UpdateValidity shows no
        /// inline error.
        /// </summary>
        private bool _spinnerLoading;
        /// <summary>
        /// Set by the first handled selection; until then, a validity update outside view creation
        /// ends the loading state.
        /// </summary>
        private bool _initialItemSelected;
        private TextViewWithIcon _textBox;
        private CustomAppCompatSpinner _spinner;
        private TextView _error;
        private Context _context;

        /// <summary>
        /// Last validity value passed to UpdateValidity.
        /// </summary>
        public bool IsValid { get; private set; }

        /// <summary>
        /// Reads from the control definition; assignments are ignored.
        /// </summary>
        public PropertyMetadata Metadata { get => Control.Metadata; set { } }
        public bool DisplayInlineErrors { get; set; }

        public LayoutPicker(LayoutPickerDefinition control, GravityFlags parentGravity, int spacing) : base(control, parentGravity, spacing)
        {
        }
        /// <summary>
        /// Loads the list and builds the spinner, then selects the item for the current bag value
        /// before any selection handler is attached. Finally it wraps the label, the spinner and an
        /// optional error label in a vertical LinearLayout with margins.
        /// </summary>
        protected override LinearLayout CreateView(Context c)
        {
            var picker = Control;
            var viewModel = ViewModel;
            var metadata = picker.Metadata;

            _creatingView = true;
            _context = c;
            if (picker.DataSource == null)
            {
                // A missing data source is replaced by a StringListDataSource so the calls below
                // have a source to read.
                picker.DataSource = new StringListDataSource();
            }

            picker.DataSource.GetData();
            var configurationManager = ServiceRegistry.RequestService<IConfigurationManager>();
            DisplayInlineErrors = configurationManager != null && configurationManager.DisplayInlineErrors;
            
            if (picker.DefaultToBlank)
            {
                // Runs after GetData so the blank entry is added to the freshly loaded data.
                picker.DataSource.AddDefault();
            }

            var data = picker.DataSource.List?.ToList() ?? new List<object>();
            // Uses the control's font size when it is positive, otherwise the default size, in
            // both cases adjusted by FontProvider.
            SpinnerAdapter adapter = new SpinnerAdapter(c, data, FontProvider.GetAdjustedFontSize(picker?.FontSize != null && picker.FontSize > 0 ? picker.FontSize.Value : FontSizeHelper.GetDefaultFontSize()));
            _spinner = new CustomAppCompatSpinner(c)
            {
                Adapter = adapter,
                LayoutParameters = LayoutControlHelper.GetLayoutParams(picker.Constraints, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                Tag = ControlName,
                ContentDescription = ControlName
            };
            //Resolves resetting of values based in dependencies in an activity.
            //This is because of how OnItemSelected gets called multiple times if an item is deselected (i.e. default)
            _spinner.SetPopupBackgroundDrawable(new ColorDrawable(ThemeProvider.SeperatorColor));

            var value = viewModel.PropertyBag[picker.MetadataProperty];
            // Selects the item for the current bag value while no ItemSelected handler is attached
            // yet.
            Update(new PropertyBagChangedEventArgs(ControlName, picker.MetadataProperty, value), viewModel);
            // Set after that initial selection so the first selection OnSelected handles is
            // reported as a load rather than a user change.
            _spinnerLoading = true;
            _spinner.ItemSelected += OnSelected;
            // Each handler subscription is paired with a cleanup that unsubscribes it.
            AddCleanup(() => _spinner.ItemSelected -= OnSelected);
            _spinner.NothingSelected += OnNothingSelected;
            AddCleanup(() => _spinner.NothingSelected -= OnNothingSelected);

            //Picker Error
            ImageView errorImage = null;

            if (DisplayInlineErrors)
            {
                if (metadata?.Validator != null)
                {
                    // If the validator rejects an empty value, the indicator image is added beside
                    // the label. This check uses the configuration setting only, because
                    // SuppressInlineErrors is applied further down.
                    if (!metadata.Validator.Evaluate(string.Empty))
                    {
                        errorImage = UIHelper.CreateValidationIndicatorView(c, true);
                    }
                }
            }
            View labelGroup = ControlFactory.CreateLabledGroup(c, picker.Label, _spinner, errorImage);

            var pickerStateList = new ColorBuilder(ThemeProvider.HintTextColor).Build();
            _spinner.SetBackgroundResource(Resource.Drawable.PickerBorderScaleHeight38);
            _spinner.SupportBackgroundTintList = pickerStateList;

            // Runs while _creatingView and _spinnerLoading are both set, so UpdateValidity records
            // validity and clears the icon but shows no inline error at creation.
            Validate(value?.ToString());

            LinearLayout containerLayout = new LinearLayout(c)
            {
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                {
                    LeftMargin = c.ConvertToPixels(10),
                    TopMargin = c.ConvertToPixels(10),
                    RightMargin = c.ConvertToPixels(10),
                    BottomMargin = c.ConvertToPixels(10)
                },
                Orientation = Orientation.Vertical,
                Tag = ControlName,
                ContentDescription = ControlName
            };

            // Recomputed from configuration and then turned off when the control sets
            // SuppressInlineErrors to true. This value governs the error label and all later
            // validity updates.
            DisplayInlineErrors = configurationManager != null && configurationManager.DisplayInlineErrors;
            if (picker != null)
            {
                if (picker.SuppressInlineErrors != null)
                {
                    if ((bool)picker.SuppressInlineErrors)
                    {
                        DisplayInlineErrors = false;
                    }
                }
            }

            containerLayout.AddView(labelGroup);
            if (DisplayInlineErrors)
            {
                if (metadata?.Validator != null)
                {
                    // Hidden until SetError(true). Its text is the default error label unless the
                    // validator supplies its own message.
                    _error = new TextView(c)
                    {
                        LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                        Tag = (picker?.ControlName) + "Error",
                        ContentDescription = (picker?.ControlName) + "Error",
                        TextSize = FontProvider.GetAdjustedFontSize(14.5f),
                        Text = DynamicControlHelpers.CurrentLabel(AppMessages.DefaultErrorLabel)
                    };
                    _error.SetPadding(c.ConvertToPixels(15), c.ConvertToPixels(4), 0, 0);
                    _error.Theme(FontProvider.MediumTypeface);
                    _error.Gravity = GravityFlags.CenterVertical;
                    _error.SetTextColor(ThemeProvider.ValidationIndicatorColor);
                    _error.Visibility = ViewStates.Gone;

                    if (metadata.Validator is IMessageValidator msgValidator)
                    {
                        _error.Text = msgValidator.ErrorMessages.GetMessage()?.Message;
                    }
                    containerLayout.AddView(_error);
                }
            }
            _creatingView = false;
            return containerLayout;
        }

        /// <summary>
        /// Maps the adapter position to the data source value, writes it to the property bag and
        /// raises a ValueChanged action with this control as identifier. RefreshList also calls
        /// this directly with a built position.
        /// </summary>
        private void OnSelected(object sender, AdapterView.ItemSelectedEventArgs args)
        {
            RunEventHandlerSafely(() =>
            {
                _initialItemSelected = true;
                var picker = Control;
                var viewModel = ViewModel;

                if (picker == null || viewModel == null)
                {
                    return;
                }

                var adapter = _spinner?.Adapter as SpinnerAdapter;

                if (adapter == null || args == null)
                {
                    return;
                }

                // The adapter entry is the displayed item; GetValue turns it into the value stored
                // in the bag, and GetObject gives the object sent as the action's Data.
                var adapterSelectedItem = adapter[args.Position];
                var dataSourceItem = picker.DataSource.GetValue(adapterSelectedItem);

                viewModel.PropertyBag.UpdateBag(ControlName, picker.MetadataProperty, dataSourceItem);
                // The action is posted to the current activity's UI thread; with no current
                // activity the bag is updated but no action is raised.
                ApplicationState.Instance.CurrentActivity?.RunOnUiThread(() =>
                {
                    var control = Control;
                    var state = ViewModel;
                    if (control == null || state == null)
                    {
                        return;
                    }

                    state.ProcessEvent(new DynamicFormAction(ActionType.ValueChanged)
                    {
                        ActionSource = _spinnerLoading ? ActionSource.Load : ActionSource.ControlNear,
                        Data = adapterSelectedItem != null ? control.DataSource.GetObject(adapterSelectedItem) : null,
                        Identifier = ControlName
                    });
                });
                // Cleared after a selection has been handled, so later selections are reported as
                // ControlNear.
                _spinnerLoading = false;
            });
        }

        private void Validate(string value)
        {
            // A control without metadata or a validator counts as valid.
            bool pickerValid = Control?.Metadata?.Validator?.Evaluate(value) ?? true;
            UpdateValidity(new ControlValidityEventArgs() { IsValid = pickerValid });
        }

        /// <summary>
        /// This sets the background colours for the picker
        /// </summary>
        /// <param name="e"></param>
        public override void UpdateValidity(ControlValidityEventArgs e)
        {
            // Records validity on the control and the adapter, then decides what to show. An
            // invisible control gets no error. While loading, only the icon is reset. Otherwise,
            // when inline errors are enabled, the border tint and error label follow IsValid.
            var control = Control;
            IsValid = e.IsValid;

            if (!(_spinner.Adapter is SpinnerAdapter adapter))
            {
                return;
            }
            adapter.IsValid = e.IsValid;
            _textBox = _spinner.SelectedView as TextViewWithIcon;

            // An invisible control goes back to the loading state with no selection recorded, and
            // any error is hidden.
            if (control != null && control.Invisible)
            {
                _spinnerLoading = true;
                _initialItemSelected = false;
                SetError(false);
                return;
            }

            // Outside view creation, a validity update before any selection has been handled ends
            // the loading state, so errors can appear without a user selection.
            if (!_creatingView && _spinnerLoading && !_initialItemSelected)
            {
                _spinnerLoading = false;
            }

            if (_spinnerLoading)
            {
                if (_textBox != null)
                {
                    _textBox.Icon = null;
                }
            }
            else if (DisplayInlineErrors)
            {
                if (_textBox != null)
                {
                    _textBox.Icon = null;
                }
                SetError(!IsValid);
            }
        }

        /// <summary>
        /// Resolves the new value, with null treated as an empty string, by trying GetValue, then
        /// GetByValue, then GetByDescription on its text. It then selects the adapter entry that
        /// matches the result's text, and position 0 when nothing matches; e.g. an unknown value
        /// selects the first item.
        /// </summary>
        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
            RunEventHandlerSafely(() =>
            {
                var picker = Control;
                if (_spinner.Adapter is SpinnerAdapter adapter && picker != null)
                {
                    object selectionValue = e.PropertyValue ?? string.Empty;
                    int selectedItemIndex = -1;
                    object adapterCaseInsensitiveMatch = picker.DataSource.GetValue(selectionValue) ?? picker.DataSource.GetByValue(selectionValue) ?? picker.DataSource.GetByDescription(selectionValue.ToString());
                    if (adapterCaseInsensitiveMatch != null)
                    {
                        selectedItemIndex = adapter.IndexOf(adapterCaseInsensitiveMatch.ToString());
                    }

                    if (selectedItemIndex == -1)
                    {
                        selectedItemIndex = 0;
                    }

                    // SetSelection is called only on a change, so no extra ItemSelected is raised
                    // for the same position.
                    if (selectedItemIndex != _spinner.SelectedItemPosition)
                    {
                        _spinner.SetSelection(selectedItemIndex);
                    }
                }
                base.Update(e, viewModel);
            });
        }

        /// <summary>
        /// Shows an error by tinting the border with the validation colour and showing the error
        /// label; otherwise it restores the hint colour and hides the label. Without an error
        /// label, only the tint changes.
        /// </summary>
        public void SetError(bool showError)
        {
            ColorStateList pickerBorder;
            if (showError)
            {
                pickerBorder = new ColorBuilder(ThemeProvider.ValidationIndicatorColor).Build();
                if (_error != null)
                {
                    _error.Visibility = ViewStates.Visible;
                }
            }
            else
            {
                pickerBorder = new ColorBuilder(ThemeProvider.HintTextColor).Build();
                if (_error != null)
                {
                    _error.Visibility = ViewStates.Gone;
                }
            }
            _spinner.SupportBackgroundTintList = pickerBorder;
        }

        /// <summary>
        /// Reloads the data source, replaces the adapter's items and reselects the current bag
        /// value. It tries a direct IndexOf first, then the same data source lookups Update uses,
        /// and falls back to position 0.
        /// </summary>
        public void RefreshList()
        {
            var control = Control;
            if (control != null)
            {
                control.DataSource.GetData();
                if (control.DefaultToBlank)
                {
                    control.DataSource.AddDefault();
                }

                var data = control.DataSource.List?.ToList() ?? new List<object>();
                var adapter = _spinner.Adapter as SpinnerAdapter;
                adapter?.UpdateListData(data);


                int selectedPosition = -1;
                if (adapter != null && !string.IsNullOrEmpty(control.MetadataProperty))
                {
                    var value = ViewModel?.PropertyBag[control.MetadataProperty];
                    if (value != null)
                    {
                        selectedPosition = adapter.IndexOf(value);
                        if (selectedPosition == -1)
                        {
                            var match = control.DataSource.GetValue(value) ?? control.DataSource.GetByValue(value) ?? control.DataSource.GetByDescription(value.ToString());
                            if (match != null)
                            {
                                selectedPosition = adapter.IndexOf(match.ToString());
                            }
                        }
                    }
                }

                selectedPosition = selectedPosition != -1 ? selectedPosition : 0;

                _spinner.SetSelection(selectedPosition);

                // OnSelected is called directly so the bag and the ValueChanged action follow the
                // refreshed list, even if the spinner raises no event for an unchanged position.
                OnSelected(null, new AdapterView.ItemSelectedEventArgs(null, (View)null, selectedPosition, 0));
            }
        }

        public bool IsPendingError { get; set; }

        /// <summary>
        /// Clears the bound property in the bag when the spinner reports that nothing is selected.
        /// </summary>
        private void OnNothingSelected(object sender, AdapterView.NothingSelectedEventArgs args)
        {
            ViewModel.PropertyBag.UpdateBag(ControlName, Control.MetadataProperty, null);
        }
    }
}
