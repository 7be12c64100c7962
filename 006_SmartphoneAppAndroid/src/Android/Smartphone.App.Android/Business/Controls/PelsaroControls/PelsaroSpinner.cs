/*
 * Wraps a DynamicPickerControl in an Android spinner that lists its data source, keeps the chosen
 * item in step with the view model's property bag and shows validation state. CreateView builds
 * the adapter and restores the bag value through Update before any selection handler is attached,
 * then wires the handlers and adds an optional error label. Each selection writes the mapped value
 * into the bag and queues a Select action on the thread pool. OnSelected and UpdateValidity share
 * the three flags below, which keep error styling hidden while the list is loading or the control
 * is hidden.
 */
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Orientation = Android.Widget.Orientation;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Framework.Builders;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.UI.Adapters;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using static Smartphone.Core.Business.Configuration.PropertyBag;
using Smartphone.Core.Business.Configuration.Validators;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
    public class PelsaroSpinner : SimpleControlWrapper<DynamicPickerControl, LinearLayout>, IErrorHighlighting
    {
        /// <summary>
        /// True only for the span of CreateView, so that UpdateValidity does not end the loading
        /// phase while the view is still being built.
        /// </summary>
        private bool _creatingView = false;
        /// <summary>
        /// While true, the next selection is reported as ActionSource.System and error styling is
        /// held back; OnSelected clears it after one selection, and UpdateValidity sets it again
        /// when the control is invisible.
        /// </summary>
        private bool _spinnerLoading = false;
        /// <summary>
        /// Set by every OnSelected call and cleared when the control becomes invisible;
        /// UpdateValidity uses it to tell "still loading, no selection yet" apart from "selection
        /// in progress".
        /// </summary>
        private bool _initialItemSelected = false;
        private CustomAppCompatSpinner _spinner;
        private TextViewWithIcon _textBox;
        private TextView _error;

        public bool IsValid { get; private set; }

        public PropertyMetadata Metadata
        {
            get => Control.Metadata;
            // The setter ignores the value, so Metadata always reflects the wrapped control.
            set { }
        }

        public bool DisplayInlineErrors { get; set; }

        public PelsaroSpinner(DynamicPickerControl control) : base(control)
        {
        }

        protected override LinearLayout CreateView(global::Android.Content.Context c)
        {
            var control = Control;
            var viewModel = ViewModel;
            var metadata = control.Metadata;

            _creatingView = true;

            // The data source is loaded first, so the blank default and the adapter list below see
            // the current items.
            control.DataSource.GetData();

            var confMan = ServiceRegistry.RequestService<IConfigurationManager>();
            DisplayInlineErrors = confMan != null && confMan.DisplayInlineErrors;

            if (control.DefaultToBlank)
            {
                control.DataSource.AddDefault();
            }

            var data = control.DataSource?.List?.ToList() ?? new List<object>();

            // A FontSize of zero or less, or a null control, falls back to the default size; both
            // paths pass through the same adjustment.
            var adapterFontSize = control?.FontSize > 0 ? FontProvider.GetAdjustedFontSize(control.FontSize) : FontProvider.GetAdjustedFontSize(FontSizeHelper.GetDefaultFontSize());

            var adapter = new SpinnerAdapter(c, data, adapterFontSize);

            _spinner = new CustomAppCompatSpinner(c)
            {
                Adapter = adapter,
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                Tag = ControlName,
                ContentDescription = ControlName
            };

            _spinner.SetPopupBackgroundDrawable(new ColorDrawable(ThemeProvider.SeperatorColor));

            var initialState = viewModel.PropertyBag[control.MetadataProperty];
            // Runs before ItemSelected is subscribed, so the initial SetSelection raises no Select
            // action from here; whatever selection the spinner later reports is handled while
            // _spinnerLoading is true.
            Update(new PropertyBagChangedEventArgs(ControlName, control.MetadataProperty, initialState), viewModel);

            _spinnerLoading = true;

            _spinner.ItemSelected += OnSelected;
            AddCleanup(() => _spinner.ItemSelected -= OnSelected);

            void nothingHandler(object sender, AdapterView.NothingSelectedEventArgs args)
            {
                // With nothing selected, the bag value is coerced to null rather than left at the
                // previous item.
                ViewModel.PropertyBag.UpdateBag(ControlName, Control.MetadataProperty, null, PropertyBagUpdateType.CoerceValue);
            }

            _spinner.NothingSelected += nothingHandler;
            AddCleanup(() => _spinner.NothingSelected -= nothingHandler);

            ImageView alertIcon = null;
            if (DisplayInlineErrors)
            {
                // The alert icon appears only when the validator rejects an empty string, marking
                // the field as required up front.
                if (metadata?.Validator != null && !metadata.Validator.Evaluate(string.Empty))
                {
                    alertIcon = UIHelper.CreateValidationIndicatorView(c, true);
                }
            }

            var view = ControlFactory.CreateLabledGroup(c, control.Label, _spinner, alertIcon, labelFirst: false);
            var drawable = new ColorBuilder(ThemeProvider.HintTextColor).Build();
            _spinner.SetBackgroundResource(Resource.Drawable.spinner_material);
            _spinner.SupportBackgroundTintList = drawable;

            // Called while _creatingView and not yet _spinnerLoading is set; _error does not exist
            // yet, so no error label can be shown here.
            Validate(initialState?.ToString());

            var layout = new LinearLayout(c)
            {
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                Orientation = Orientation.Vertical,
                Tag = ControlName,
                ContentDescription = ControlName
            };

            // Recomputed here so that the control-level SuppressInlineErrors override decides
            // whether the error label is created; the alert icon above was decided before this
            // override.
            DisplayInlineErrors = confMan != null && confMan.DisplayInlineErrors;

            if (control != null)
            {
                if (control.SuppressInlineErrors.HasValue)
                {
                    if (control.SuppressInlineErrors.Value)
                    {
                        DisplayInlineErrors = false;
                    }
                }
            }

            layout.AddView(view);

            if (DisplayInlineErrors)
            {
                if (metadata?.Validator != null)
                {
                    _error = new TextView(c)
                    {
                        LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                        Tag = control?.ControlName + "Error",
                        ContentDescription = control?.ControlName + "Error",
                        TextSize = FontProvider.GetAdjustedFontSize(14.5f),
                        Text = AppMessages.DefaultErrorLabel.CurrentLabel()
                    };

                    _error.SetPadding(c.ConvertToPixels(15), c.ConvertToPixels(4), 0, 0);

                    _error.Theme(FontProvider.MediumTypeface);
                    _error.Gravity = GravityFlags.CenterVertical;
                    _error.SetTextColor(ThemeProvider.ValidationIndicatorColor);
                    // The label starts hidden; SetError toggles its visibility.
                    _error.Visibility = ViewStates.Gone;

                    var validator = metadata.Validator as IMessageValidator;
                    if (validator != null)
                    {
                        // Validators that carry their own messages replace the generic default
                        // label text.
                        _error.Text = validator.ErrorMessages.GetMessage().Message;
                    }

                    layout.AddView(_error);
                }
            }

            _creatingView = false;

            return layout;
        }

        private void OnSelected(object sender, AdapterView.ItemSelectedEventArgs args)
        {
            // Also called directly by RefreshList with a null sender and synthetic args, so all
            // state comes from fields and args.Position.
            RunEventHandlerSafely(() =>
            {
                _initialItemSelected = true;
                var innerControl = Control;
                var innerViewModel = ViewModel;

                if (innerControl == null || innerViewModel == null)
                {
                    return;
                }

                var innerAdapter = _spinner?.Adapter as SpinnerAdapter;
                if (innerAdapter == null || args == null)
                {
                    return;
                }

                var adapterSelectedItem = innerAdapter[args.Position];

                var selectedValue = innerControl.DataSource.GetValue(adapterSelectedItem);
                // The adapter item is mapped back to the stored value before writing, so the bag
                // holds the data-source value and not the display item.
                innerViewModel.PropertyBag.UpdateBag(ControlName, innerControl.MetadataProperty, selectedValue, PropertyBagUpdateType.CoerceValue);

                // Captured before _spinnerLoading is cleared at the end of this handler, so the
                // queued action keeps the source of this selection.
                var actionSource = _spinnerLoading ? ActionSource.System : ActionSource.User;
                ThreadPool.QueueUserWorkItem(obj =>
                {
                    // Control and ViewModel are read again on the worker thread, so a wrapper torn
                    // down in the meantime skips the action.
                    var queuedControl = Control;
                    var queuedViewModel = ViewModel;
                    if (queuedControl == null || queuedViewModel == null)
                    {
                        return;
                    }

                    var action = new DynamicFormAction(ActionType.Select)
                    {
                        ActionSource = actionSource,
                        Data = queuedControl.DataSource.GetObject(adapterSelectedItem),
                        Identifier = ControlName
                    };

                    queuedViewModel.ProcessEvent(action);
                });

                _spinnerLoading = false;
            });
        }

        private void Validate(string value)
        {
            // With no control, metadata or validator, the value counts as valid.
            var isValid = Control?.Metadata?.Validator?.Evaluate(value) ?? true;
            UpdateValidity(new ControlValidityEventArgs() { IsValid = isValid });
        }

        public override void UpdateValidity(ControlValidityEventArgs e)
        {
            var control = Control;
            IsValid = e.IsValid;

            if (!(_spinner.Adapter is SpinnerAdapter adapter))
            {
                return;
            }

            adapter.IsValid = e.IsValid;

            // The selected row view is looked up on each call because the spinner recreates it
            // when the selection or list changes.
            _textBox = _spinner.SelectedView as TextViewWithIcon;

            if (control != null && control.Invisible)
            {
                // Hiding the control resets it to the loading state, so the next selection after
                // it becomes visible counts as System and shows no error until then.
                _spinnerLoading = true;
                _initialItemSelected = false;
                SetError(false);
                return;
            }

            // Outside view creation, a loading state with no selection yet ends here, so
            // validation errors can show even if the spinner never raises ItemSelected; during an
            // in-progress selection (_initialItemSelected true) loading is kept.
            if (!_creatingView && (_spinnerLoading && !_initialItemSelected))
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
            else
            {
                // With inline errors off, neither the tint nor the icon changes outside the
                // loading phase.
                if (DisplayInlineErrors)
                {
                    if (_textBox != null)
                    {
                        _textBox.Icon = null;
                    }

                    SetError(!IsValid);
                }
            }
        }

        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
            RunEventHandlerSafely(() =>
            {
                var control = Control;
                if (_spinner.Adapter is SpinnerAdapter adapter && control != null)
                {
                    // A null value is looked up as an empty string, matching a blank default entry
                    // if one was added.
                    var initialValue = e.PropertyValue ?? string.Empty;

                    var adapterPosition = -1;
                    // Tries three lookups in turn, by value, by stored value and by description
                    // text; the adapter is then searched for the string form of the first hit,
                    // e.g. a description "Red" resolving to "R" selects the row whose text is "R".
                    var adapterIndex = control.DataSource.GetValue(initialValue) ?? control.DataSource.GetByValue(initialValue) ?? control.DataSource.GetByDescription(initialValue.ToString());
                    if (adapterIndex != null)
                    {
                        adapterPosition = adapter.IndexOf(adapterIndex.ToString());
                    }

                    if (adapterPosition == -1)
                    {
                        // Any value not found in the list selects the first row.
                        adapterPosition = 0;
                    }

                    // Selection is changed only when it differs, so an update that matches the
                    // current row raises no new ItemSelected.
                    if (adapterPosition != _spinner.SelectedItemPosition)
                    {
                        _spinner.SetSelection(adapterPosition);
                    }
                }

                base.Update(e, viewModel);
            });
        }

        /// <summary>
        /// Switches the underline tint between the validation colour and the hint colour; _error is
        /// null when inline errors are off or there is no validator, and then only the tint
        /// changes.
        /// </summary>
        public void SetError(bool showError)
        {
            ColorStateList drawable;
            if (showError)
            {
                drawable = new ColorBuilder(ThemeProvider.ValidationIndicatorColor).Build();
                if (_error != null)
                {
                    _error.Visibility = ViewStates.Visible;
                }
            }
            else
            {
                drawable = new ColorBuilder(ThemeProvider.HintTextColor).Build();
                if (_error != null)
                {
                    _error.Visibility = ViewStates.Gone;
                }
            }

            _spinner.SupportBackgroundTintList = drawable;
        }

        /// <summary>
        /// Reloads the data source into the existing adapter and reselects the current bag value,
        /// first by its exact text and then through the data source lookups, defaulting to row 0.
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

                var adapterPosition = -1;
                if (adapter != null && !string.IsNullOrEmpty(control.MetadataProperty))
                {
                    var term = ViewModel?.PropertyBag[control.MetadataProperty];
                    if (term != null)
                    {
                        adapterPosition = adapter.IndexOf(term);
                        if (adapterPosition == -1)
                        {
                            var match = control.DataSource.GetValue(term) ?? control.DataSource.GetByValue(term) ?? control.DataSource.GetByDescription(term.ToString());
                            if (match != null)
                            {
                                adapterPosition = adapter.IndexOf(match.ToString());
                            }
                        }
                    }
                }

                adapterPosition = adapterPosition != -1 ? adapterPosition : 0;

                _spinner.SetSelection(adapterPosition);
                // Calls the handler directly so the bag and a Select action are refreshed even
                // when the position is unchanged and the spinner raises no event for it.
                OnSelected(null, new AdapterView.ItemSelectedEventArgs(null, null, adapterPosition, 0));
            }
        }

        public bool IsPendingError { get; set; }
    }
}
