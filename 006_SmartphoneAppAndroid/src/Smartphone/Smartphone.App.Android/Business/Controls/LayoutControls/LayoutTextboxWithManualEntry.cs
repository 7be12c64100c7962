/*
 * Builds and runs a text-entry field for a dynamic form. CreateView builds an EditTextWithIcon,
 * sometimes wrapped in a Material TextInputLayout beside a validation indicator, and sets its
 * input type, filters and colors from the control definition, its metadata and the configuration
 * manager. Typed text goes through OnTextChanged, which waits 100 ms for typing to pause, then
 * writes the value into the view model's property bag and raises a TextChanged action. The editor
 * action key raises a BarcodeSwept action on a thread-pool thread. Values pushed from the bag
 * arrive through Update. UpdateValidity and OnFocusChange share the _isLoading, _hasFocused,
 * _hasUnfocused and IsPendingError flags to hold errors back until the user has used the field.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidX.Core.Content;
using AndroidX.AppCompat.Widget;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Business.Controls.PelsaroControls;
using Smartphone.App.Android.Framework.Builders;
using Smartphone.App.Android.Framework.Graphics;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.UI.Activities;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Java.Lang.Reflect;
using Java.Lang;
using Exception = System.Exception;
using Class = Java.Lang.Class;
using Integer = Java.Lang.Integer;
using Math = System.Math;
using Object = Java.Lang.Object;
using String = Java.Lang.String;
using Orientation = Android.Widget.Orientation;
using Newtonsoft.Json.Linq;
using ThreadPool = System.Threading.ThreadPool;
using WaitCallback = System.Threading.WaitCallback;
using Google.Android.Material.TextField;
using Android.OS;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System.Threading;

namespace Smartphone.App.Android.Business.Controls.LayoutControls
{
    public class LayoutTextbox : 
        SimpleLayoutWrapper<LayoutTextboxDefinition, View>, IErrorHighlighting
    {
        /// <summary>
        /// Set only around the assignment in Update, so OnTextChanged can tell a pushed value from
        /// typing and does not write it back to the property bag.
        /// </summary>
        private bool _isUpdating;
        /// <summary>
        /// When true, UpdateValidity shows ValidDrawable whatever the validity.
        /// </summary>
        private bool _textBoxWithButton;

        /// <summary>
        /// _hasFocused becomes true after the first focus change, and _hasUnfocused after the first
        /// loss of focus; together they decide whether an error may be shown yet.
        /// </summary>
        private bool _hasFocused;
        private bool _hasUnfocused;

        /// <summary>
        /// Created in CreateView; Text, ImeOptions and GetFocusableView all read it, so they need
        /// CreateView to have run first.
        /// </summary>
        private EditTextWithIcon _textBox;

        /// <summary>
        /// Non-null only when the hosting MainActivity has DisplayHintText set. A null value
        /// switches error display from TextInputLayout errors to the icon on the text box.
        /// </summary>
        private TextInputLayout _inputLayout;

        /// <summary>
        /// Starts as zero and gathers flags during CreateView; it is applied to the text box only
        /// if it ends up non-zero.
        /// </summary>
        private InputTypes _inputTypes;

        /// <summary>
        /// Holds the token of the pending delayed write; each text change cancels it and replaces
        /// it.
        /// </summary>
        private CancellationTokenSource _tokenSource;

        /// <summary>
        /// Created only when inline errors are on and the metadata has a validator; otherwise it
        /// stays null and UpdateValidity skips it.
        /// </summary>
        private ImageView _validationIndicatorView;

        public bool IsValid { get; private set; }

        /// <summary>
        /// Nothing in this class assigns it, so it stays null and valid fields show no icon.
        /// </summary>
        public Drawable ValidDrawable { get; private set; }

        public Drawable InvalidDrawable { get; private set; }

        public bool IsMultiLines { get; set; }

        /// <summary>
        /// Reads come straight from the control definition; the setter discards any value.
        /// </summary>
        public PropertyMetadata Metadata
        {
            get { return Control.Metadata; }
            set { }
        }

        public bool DisplayInlineErrors { get; set; }

        /// <summary>
        /// Set when UpdateValidity holds an error back; cleared on loss of focus, or in
        /// UpdateValidity before the first focus.
        /// </summary>
        public bool IsPendingError { get; set; }

        /// <summary>
        /// True until the first text change after loading. That first change comes from the initial
        /// text and must not be written back as user input.
        /// </summary>
        private bool _isLoading = true;

        /// <summary>
        /// Starts valid, so the first UpdateValidity call in CreateView shows no error unless the
        /// validator rejects the initial value.
        /// </summary>
        public LayoutTextbox(LayoutTextboxDefinition control, GravityFlags parentGravity, int spacing) : base(control, parentGravity, spacing, false)
        {
            IsValid = true;
        }


        /// <summary>
        /// IsMultiLines must be set before CreateView runs: it picks single-line mode, the
        /// multi-line input flag and how the error glyph is sized.
        /// </summary>
        public LayoutTextbox(LayoutTextboxDefinition control, bool isMultiLines) : this(control, GravityFlags.NoGravity, 0)
        {
            IsMultiLines = isMultiLines;
        }

        public string Text
        {
            get { return _textBox.Text; }
        }

        public ImeAction ImeOptions 
        {
            get { return _textBox.ImeOptions; }
            set { _textBox.ImeOptions = value; }
        }

        /// <summary>
        /// Builds the view tree. The result is a horizontal wrapper holding either the bare text
        /// box, or a TextInputLayout (holding the text box) after an optional validation indicator.
        /// </summary>
        protected override View CreateView(Context c)
        {
            var control = Control;
            var vm = ViewModel;

            var metadata = control?.Metadata;

            // Width defaults to match-parent and height to wrap-content unless the control's
            // Constraints give other values.
            var parms = LayoutControlHelper.GetLayoutParams(Control.Constraints, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            //Assign some margins
            var buffer = c.ConvertToPixels(5);
            parms.SetMargins(buffer, buffer, buffer, buffer);
            // Horizontal, so the validation indicator and the input area sit side by side.
            LinearLayout wrapper = new LinearLayout(c) { LayoutParameters = parms ,Orientation=Orientation.Horizontal};

            bool showShareIcon = false;
            var configManager = ServiceRegistry.RequestService<IConfigurationManager>();
            if (configManager != null)
            {
                var useCustomMenu = configManager.HideShareContextMenu;
                // A true HideShareContextMenu turns on the custom selection callback below.
                showShareIcon = configManager.HideShareContextMenu;
            }

            // Hint color normally and button color when focused; later used as the underline tint.
            ColorStateList hintTextColor = new ColorBuilder(ThemeProvider.HintTextColor)
                    .WhenFocused(ThemeProvider.ButtonColor)
                    .Build();

            // The isRTL resource picks right gravity; otherwise the text is centered vertically.
            bool alignRight = c.Resources.GetBoolean(Resource.Boolean.isRTL);

            // Only a string value from the bag is used here. Other value types give null, and they
            // are read again further down with JToken and ToString handling.
            this._textBox = new EditTextWithIcon(c)
            {
                Gravity = alignRight ? GravityFlags.Right :  GravityFlags.CenterVertical,
                Text = vm?.PropertyBag != null && control != null ? vm.PropertyBag[control.MetadataProperty] as string : string.Empty,
                TextSize = control?.FontSize > 0 ? FontProvider.GetAdjustedFontSize(control.FontSize.GetValueOrDefault()) : FontProvider.GetAdjustedFontSize(FontSizeHelper.GetDefaultFontSize(), false),
                Tag = control?.ControlName ?? string.Empty,
                Hint = control?.Label ?? string.Empty,
                ContentDescription = control?.ControlName ?? string.Empty,
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                InputType = InputTypes.ClassText,
                TextDirection = TextDirection.Locale
            };

#pragma warning disable
            // The custom selection callback is only attached on API 23 or later.
            if (showShareIcon && (int)Build.VERSION.SdkInt >= 23)
                _textBox.CustomSelectionActionModeCallback = new CustomContextMenuCallBack();
#pragma warning restore

            // Next moves focus to the following field. NoExtractUi stops the keyboard from opening
            // its full-screen editor in landscape.
            _textBox.ImeOptions = ImeAction.Next | ImeAction.ImeFlagNoExtractUi;

            _textBox.SetHintTextColor(ThemeProvider.HintTextColor);
            _textBox.Theme();

            // Allows one to ten visible lines, with wrapping instead of horizontal scrolling.
            _textBox.SetMinLines(1);
            _textBox.SetMaxLines(10);

            _textBox.SetHorizontallyScrolling(false);

            // Inline errors stay on unless SuppressInlineErrors is explicitly true; a null value
            // leaves them on.
            DisplayInlineErrors = true;
            if (control != null)
            {
                if (control.SuppressInlineErrors != null)
                {
                    if (control.SuppressInlineErrors.Value)
                        DisplayInlineErrors = false;
                }
            }

            bool useBackingSuppressAutoCompleteValue = false;

            // The context must be a MainActivity; any other context makes this cast throw.
            var mActivity = (MainActivity) c;

            if (mActivity.DisplayHintText)
            {
                _inputLayout = new TextInputLayout(c)
                {
                    LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                    Orientation = Orientation.Vertical
                };
            }

            var filters = new List<IInputFilter>();
            if (metadata != null)
            {
                // Maps the subtype to input flags. Data adds the email-address variation and
                // Numeric uses the number class. Subtypes not listed add nothing.
                switch (metadata.SubType)
                {
                    case MetadataSubType.Default:
                        _inputTypes |= InputTypes.ClassText;
                        break;
                    case MetadataSubType.Alpha:
                        _inputTypes |= InputTypes.ClassText;
                        break;
                    case MetadataSubType.Data:
                        _inputTypes |= InputTypes.ClassText | InputTypes.TextVariationEmailAddress;
                        break;
                    case MetadataSubType.Numeric:
                        _inputTypes |= InputTypes.ClassNumber;
                        break;
                    case MetadataSubType.AlphaNumeric:
                        _inputTypes |= InputTypes.ClassText;
                        break;
                }

                // A non-null SuppressAutoComplete on the control overrides the activity's setting;
                // this only happens when metadata exists.
                useBackingSuppressAutoCompleteValue = control?.SuppressAutoComplete ?? mActivity.SuppressAutoComplete;

                var maxLength = metadata.MaxLength;
                // For example, a MaxLength of 20 rejects a 21st character.
                if (maxLength != null)
                    filters.Add(new InputFilterLengthFilter((int) maxLength));

                if (DisplayInlineErrors)
                {
                    if (metadata?.Validator != null)
                    {
                        _validationIndicatorView = UIHelper.CreateValidationIndicatorView(c, false);
                        _validationIndicatorView.Visibility = ViewStates.Gone;
                    }
                }
            }

            if (IsMultiLines)
                _inputTypes |= InputTypes.TextFlagMultiLine;
            else
            {
                _textBox.SetSingleLine(true);
            }

#pragma warning disable
            // Filters run in the order they are added: length, upper-case, then regex. A regex on
            // the control wins. Otherwise the configuration's regex applies unless the control has
            // AllowAllInput.
            if (control != null)
            {
                if (control.DefaultToUpperCase)
                    filters.Add(new InputFilterAllCaps());

                if (!string.IsNullOrEmpty(control.AllowableCharacterRegex))
                {
                    SetRegexFiltering(filters, control.AllowableCharacterRegex);
                }
                else if (!control.AllowAllInput)
                {
                    var regex = configManager?.AllowableCharacterRegex;
                    if (!string.IsNullOrEmpty(regex))
                    {
                        SetRegexFiltering(filters, regex);
                    }
                }
#pragma warning restore

                // The indicator is added to the wrapper before the input layout, so it sits on the
                // leading side. Without an input layout the indicator is never added.
                if (_inputLayout != null)
                {
                    AddTextInputLayout(wrapper, _validationIndicatorView);
                    wrapper.AddView(_inputLayout);
                }
                else
                    wrapper.AddView(_textBox);
            }
            else
            {
                if (_inputLayout != null)
                {
                    AddTextInputLayout(wrapper, _validationIndicatorView);
                    wrapper.AddView(_inputLayout);
                }
                else
                    wrapper.AddView(_textBox);
            }


            // All filters are set in one call, because SetFilters replaces any filters already
            // present.
            _textBox.SetFilters(filters.ToArray());

            // Each subscription is paired with a cleanup that detaches it.
            _textBox.TextChanged += OnTextChanged;
            AddCleanup(() => _textBox.TextChanged -= OnTextChanged);

            _textBox.EditorAction += OnKeyPressed;
            AddCleanup(() => _textBox.EditorAction -= OnKeyPressed);

            _textBox.FocusChange += OnFocusChange;
            AddCleanup(() => _textBox.FocusChange -= OnFocusChange);

            // Ensure the text box contains any previously swept barcode information.
            object objectValue = null;
            // objectValue stays null when the key is missing, and that null is what the validator
            // sees below.
            if (vm?.PropertyBag != null && control != null && vm.PropertyBag.TryGetValue(control.MetadataProperty, out objectValue))
            {
                string textBoxText = objectValue as string;

                // Non-string values are converted: a JToken through Value<string>, anything else
                // through ToString. For example, an integer 42 becomes "42".
                if (string.IsNullOrEmpty(textBoxText))
                {
                    JToken token = objectValue as JToken;
                    if (token != null)
                        textBoxText = token.Value<string>();
                    else if (objectValue != null)
                        textBoxText = objectValue.ToString();
                }

                _textBox.Text = textBoxText ?? string.Empty;
            }

            if (IsMultiLines)
            {
                // Multi-line fields size the glyph to one line of text so it does not stretch over
                // the whole box.
                InvalidDrawable = new TextDrawable(Convert.ToChar(0xF071), ThemeProvider.ErrorHighlight, fixedHeight: _textBox.LineHeight);
            }
            else
            {
                InvalidDrawable = new TextDrawable(Convert.ToChar(0xF071), ThemeProvider.ErrorHighlight, typeface: null);
            }

            // The validator checks the raw bag value, not the converted text.
            if (metadata?.Validator != null)
                IsValid = metadata.Validator.Evaluate(objectValue);

            // Secure numeric fields get the number-password variation. Other secure fields have
            // their variation bits cleared and set to text password; for example, the email
            // variation from the Data subtype is replaced.
            if (control.Secure)
            {
                //disables access to soft keyboard suggestions
                if (metadata != null)
                {
                    if (metadata.SubType == MetadataSubType.Numeric)
                    {
                        _inputTypes |= InputTypes.NumberVariationPassword;
                    }
                    else
                    {
                        _inputTypes = (_inputTypes & ~InputTypes.MaskVariation) | InputTypes.ClassText | InputTypes.TextVariationPassword;
                    }
                }
                else
                    _inputTypes |= InputTypes.TextVariationPassword;
            }

            // Email and secure fields add the no-suggestions flag. Other fields add the
            // visible-password variation bits instead.
            if (useBackingSuppressAutoCompleteValue)
            {
                if (_inputTypes.HasFlag(InputTypes.TextVariationEmailAddress) || control.Secure)
                    _inputTypes = _inputTypes | InputTypes.TextFlagNoSuggestions;
                else
                    _inputTypes = _inputTypes | InputTypes.TextVariationVisiblePassword;
            }

            // When no flags were gathered, the ClassText type set at construction stays.
            if ((int)_inputTypes > 0)
                _textBox.InputType = _inputTypes;

            _textBox.SetTypeface(FontProvider.StandardTypeface, TypefaceStyle.Normal);

            SetTextInputLayoutFields(hintTextColor);

            ChangeCursorColor();

            _textBox.SupportBackgroundTintList = hintTextColor;

            // With an input layout, _isLoading is still true here, so any error is only marked
            // pending. Without one, ForceDisplay lets the icon show at once.
            UpdateValidity(new ControlValidityEventArgs
            {
                IsValid = IsValid,
                ForceDisplay = _inputLayout == null
            });

            // A text is guaranteed to register a text change event if it has a value.
            if (string.IsNullOrEmpty(_textBox.Text))
            {
                // Clears the flag now because no load event will come to clear it in
                // OnTextChanged.
                _isLoading = false;
            }

            return wrapper;
        }

        /// <summary>
        /// Puts the text box inside the input layout; the layout itself is added to the wrapper by
        /// the caller afterwards.
        /// </summary>
        private void AddTextInputLayout(LinearLayout layout, ImageView validationIndicatorView)
        {
            _inputLayout.AddView(_textBox);
            if (validationIndicatorView != null)
                layout.AddView(validationIndicatorView);
        }

        /// <summary>
        /// Uses reflection to set the private defaultHintTextColor and focusedTextColor fields of
        /// TextInputLayout, along with the public error color and hint style. Any exception is
        /// swallowed, so a missing field leaves the default colors in place.
        /// </summary>
        private void SetTextInputLayoutFields(ColorStateList colors)
        {
            try
            {
                if (_inputLayout != null)
                {
                    //set the hint text color
                    var mClass = Java.Lang.Class.FromType(typeof(TextInputLayout));
                    Field mField = mClass.GetDeclaredField("defaultHintTextColor");
                    mField.Accessible = true;
                    mField.Set(_inputLayout,
                        new ColorBuilder(ThemeProvider.HintTextColor)
                            .WhenFocused(ThemeProvider.HintTextColor)
                            .Build());

                    //set error text color to foreground
                    _inputLayout.SetErrorTextColor(new ColorBuilder(ThemeProvider.ValidationIndicatorColor)
                        .WhenFocused(ThemeProvider.Foreground)
                        .Build());

                    _inputLayout.SetHintTextAppearance(Resource.Style.HintTextLabel);

                    //set active underline color to foreground
                    Field mfield = mClass.GetDeclaredField("focusedTextColor");
                    mfield.Accessible = true;
                    mfield.Set(_inputLayout, new ColorBuilder(ThemeProvider.TextUnderlineColor)
                        .WhenFocused(ThemeProvider.Foreground)
                        .Build());
                }
            }
            catch (Exception ex)
            {
                //Ignore.
            }
        }

        /// <summary>
        /// On API 29 and later, tints the cursor drawable directly. Below that, it reads the cursor
        /// resource id and the Editor object through reflection and stores a tinted drawable pair
        /// in the editor's mCursorDrawable field. Failures are ignored.
        /// </summary>
        private void ChangeCursorColor()
        {
            try
            {
                if ((int)Build.VERSION.SdkInt >= 29) 
                {
                    // for api level 29 and above
                    var drawable = _textBox.TextCursorDrawable;

                    if (BlendMode.SrcIn != null && drawable != null)
                    {
                        drawable.SetColorFilter(new BlendModeColorFilter(ThemeProvider.Foreground,BlendMode.SrcIn));   
                    }
                }          
                else // for  below api level 29
                {
                    var mCursorDrawableResField = Class.FromType(typeof(TextView)).GetDeclaredField("mCursorDrawableRes");
                    mCursorDrawableResField.Accessible = true;
                    var mCursorDrawableRes = mCursorDrawableResField.GetInt(_textBox);

                    var mEditorField = Class.FromType(typeof(TextView)).GetDeclaredField("mEditor");
                    mEditorField.Accessible = true;
                    var editor = mEditorField.Get(_textBox);

                    var drawable = ContextCompat.GetDrawable(_textBox.Context, mCursorDrawableRes);
                    drawable.SetColorFilter(ThemeProvider.Foreground, PorterDuff.Mode.SrcIn);
                    var drawables = new Drawable[] { drawable, drawable };

                    var mDrawableForCursorField = editor.Class.GetDeclaredField("mCursorDrawable");
                    mDrawableForCursorField.Accessible = true;
                    mDrawableForCursorField.Set(editor, drawables);
                }
            }
            catch (Exception ex)
            {
                // Ignore
            }
        }
        
        /// <summary>
        /// Indicator visibility follows whether the validator rejects an empty string, not
        /// e.IsValid. A required field therefore keeps its indicator shown even after a valid value
        /// is typed.
        /// </summary>
        public override void UpdateValidity(ControlValidityEventArgs e)
        {
            IsValid = e.IsValid;
            if (_validationIndicatorView != null && _validationIndicatorView.Visibility == ViewStates.Gone && !Metadata.Validator.Evaluate(string.Empty))
            {
                _validationIndicatorView.Visibility = ViewStates.Visible;
            }
            else if (_validationIndicatorView != null && _validationIndicatorView.Visibility == ViewStates.Visible && Metadata.Validator.Evaluate(string.Empty))
            {
                _validationIndicatorView.Visibility = ViewStates.Gone;
            }

            if (_inputLayout != null)
            {
                //Suspend showing errors until control has focus or replace button pressed
                if (_isLoading || (!e.IsValid && !_hasFocused && !e.ForceDisplay) || (_hasFocused && !_hasUnfocused && !e.IsValid && IsPendingError))
                {
                    IsPendingError = true;
                    return;
                }
            }

            // Reached before first focus only through ForceDisplay or a valid result, so any
            // pending error is settled here.
            if (!_hasFocused)
            {
                if (IsPendingError)
                    IsPendingError = false;
            }

            if (DisplayInlineErrors && _inputLayout != null)
            {
                SetError(!IsValid);
            }
            else if (_inputLayout == null)
            {
                // Icon mode: the invalid glyph is shown only when invalid and _textBoxWithButton
                // is false.
                _textBox.Icon = e.IsValid || _textBoxWithButton ? ValidDrawable : InvalidDrawable;
            }
        }

        /// <summary>
        /// Assigns only when the text differs, which avoids extra TextChanged events. _isUpdating
        /// is set around the assignment so the handler treats the change as pushed, not typed.
        /// </summary>
        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
            RunEventHandlerSafely(() =>
            {
                if (Control != null)
                {
                    string value = (e.PropertyValue ?? string.Empty).ToString();
                    if (_textBox.Text != value)
                    {
                        _isUpdating = true;
                        _textBox.Text = value;
                        _isUpdating = false;
                    }
                }
            });
        }

        /// <summary>
        /// Adds the regex filter and also turns off keyboard suggestions.
        /// </summary>
        private void SetRegexFiltering(List<IInputFilter> filters, string allowableCharacterRegex)
        {
            _inputTypes |= InputTypes.TextFlagNoSuggestions;
            filters.Add(new RegexFilter(allowableCharacterRegex));
        }

        /// <summary>
        /// This event will fire when enter key is pressed
        /// </summary>
        private void OnKeyPressed(object sender, TextView.EditorActionEventArgs args)
        {
            RunEventHandlerSafely(() =>
            {
                args.Handled = false;

                var control = Control;
                var vm = ViewModel;

                if (control == null || vm?.CurrentProcess == null)
                    return;

                var metadata = control.Metadata;
                var layout = control;

                // Validates the bag value, not the text box. The bag is written 100 ms after
                // typing stops, so it can lag the visible text. An invalid value still passes when
                // SubmitInvalidData is set.
                if (metadata?.Validator == null || metadata.Validator.Evaluate(vm.PropertyBag[control.MetadataProperty]) ||
                    layout != null && layout.SubmitInvalidData)
                {
                    // ImeNull is the action reported for a hardware Enter key.
                    if (args.ActionId == ImeAction.Done || args.ActionId == ImeAction.Next || args.ActionId == ImeAction.ImeNull)
                    {
                        // Control and ViewModel are read again inside the work item because they
                        // may have changed by the time it runs.
                        ThreadPool.QueueUserWorkItem(_ =>
                        {
                            var ctrl = Control;
                            var mdl = ViewModel;
                            
                            if (ctrl != null && mdl != null)
                                mdl.ProcessEvent(new DynamicFormAction(ActionType.BarcodeSwept)
                                {
                                    ActionSource = ActionSource.Textbox,
                                    Identifier = ctrl.ControlName
                                });
                        });

                        // Focus is requested again only for controls marked HasDefaultFocus, and
                        // only while the text box is not disposed.
                        if (!_textBox.IsDisposed)
                        {
                            if (control.HasDefaultFocus)
                                _textBox.RequestFocus();
                        }
                    }
                }
                else if (metadata?.Validator != null && layout != null && !layout.SubmitInvalidData)
                {
                    if (args.ActionId == ImeAction.Done || args.ActionId == ImeAction.Next || args.ActionId == ImeAction.ImeNull)
                    {
                        // remove focus if keyboard is hidden
                        _textBox.ClearFocus();
                    }
                }
            });
        }

        /// <summary>
        /// The write waits 100 ms for typing to pause. Typing "abc" quickly cancels the waits
        /// started by "a" and "b", so only "abc" reaches the bag, 100 ms after the last key.
        /// </summary>
        private void OnTextChanged(object sender, global::Android.Text.TextChangedEventArgs args)
        {
            if (_textBox.IsDisposed)
                return;

            // Clear the existing task if the user has resumed typing within experation period.

            _tokenSource?.Cancel();

            // The old token is cancelled even for loading or pushed changes, so a pushed value
            // also drops a pending write of typed text.
            _tokenSource = new CancellationTokenSource();

            if (_isUpdating || _isLoading)
            {
                // If the text box is loading, move the cursor to the end of the text.
                if (!string.IsNullOrEmpty(_textBox?.Text))
                    _textBox.SetSelection(_textBox.Text.Length);
                // The first change after loading ends the loading phase; from then on, changes
                // count as user input unless _isUpdating is set.
                _isLoading = false;

                // Suppress action execution while the values are being set via the PropertyBag
                return;
            }

            Task.Delay(100, _tokenSource.Token).ContinueWith(t =>
            {
                if (!t.IsCanceled)
                {
                    RunEventHandlerSafely(() =>
                    {
                        var control = Control;
                        var vm = ViewModel;
                        if (control == null || vm == null)
                            return;

                        if (vm.PropertyBag != null)
                        {
                            // Reads the text box when the delay ends, not when the event fired, so
                            // the latest text is written.
                            vm.PropertyBag.UpdateBag(control.ControlName, control.MetadataProperty, _textBox.Text);
                            vm.ProcessEvent(new DynamicFormAction
                            {
                                ActionSource = ActionSource.Textbox,
                                ActionType = ActionType.TextChanged,
                                Identifier = control.ControlName
                            });
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Losing focus clears any pending error, records the first loss of focus and forces the
        /// current validity to show. Regaining focus with a pending error on API 24 or later puts
        /// the normal tint colors back.
        /// </summary>
        private void OnFocusChange(object sender, View.FocusChangeEventArgs focusChangeEventArgs)
        {
            RunEventHandlerSafely(() =>
            {
                if (!_textBox.HasFocus) // lost focus
                {
                    if (IsPendingError)
                        IsPendingError = false;

                    if (!_hasUnfocused)
                        _hasUnfocused = true;

                    UpdateValidity(new ControlValidityEventArgs { IsValid = IsValid, ForceDisplay = true });
                }
                else
                {
                    if (IsPendingError && (int)Build.VERSION.SdkInt >= 24)
                    {
                        ColorStateList hintTextColor = new ColorBuilder(ThemeProvider.HintTextColor)
                            .WhenFocused(ThemeProvider.ButtonColor)
                            .Build();

                        if (_inputLayout != null && !_inputLayout.ErrorEnabled)
                        {
                            _textBox.SupportBackgroundTintList = hintTextColor;
                        }

                        SetTextInputLayoutFields(hintTextColor);
                    }
                }

                // Set after both branches. The first focus gain therefore runs with _hasFocused
                // still false, and every later call sees it as true.
                _hasFocused = true;
            });
        }

        /// <summary>
        /// Vector images use only the first character of VectorText as the glyph. Returns null when
        /// no drawable could be made.
        /// </summary>
        private ImageView CreateImage(DynamicTextControl dynamicTextBox, Context c)
        {
            Drawable buttonImage = null;

            if (dynamicTextBox.VectorImage)
            {
                var builder = new GlyphiconDrawableBuilder(c, dynamicTextBox.VectorStyle, true);
                buttonImage = builder.Button(dynamicTextBox.VectorText[0])
                .Build();
            }
            else
                buttonImage = GetImage(c, dynamicTextBox.ImageName, dynamicTextBox.SourceImageFromIsolatedStorage);

            if (buttonImage != null)
            {
                ImageView imageView = new ImageView(c);
                imageView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent)
                {
                    TopMargin = c.ConvertToPixels(4), RightMargin = c.ConvertToPixels(5)
                };
                imageView.SetImageDrawable(buttonImage);
                imageView.SetPadding(0, c.ConvertToPixels(10), 0, 0);
                imageView.SetScaleType(ImageView.ScaleType.FitXy);
                imageView.SetAdjustViewBounds(true);

                return imageView;
            }

            return null;
        }

        /// <summary>
        /// Toggles focus, click, long-click and cursor visibility together, so a read-only view
        /// cannot be focused into or selected.
        /// </summary>
        private static void SetReadOnly(TextView view, bool readOnly)
        {
            view.Focusable = !readOnly;
            view.FocusableInTouchMode = !readOnly;
            view.Clickable = !readOnly;
            view.LongClickable = !readOnly;
            view.SetCursorVisible(!readOnly);
        }

        /// <summary>
        /// Returns the inner text box; this is null before CreateView.
        /// </summary>
        public View GetFocusableView()
        {
            return _textBox;
        }

        /// <summary>
        /// Needs _inputLayout to be non-null; UpdateValidity only calls it in that case. Clearing
        /// the error puts back the hint and button underline tint, which the error state may have
        /// changed.
        /// </summary>
        public void SetError(bool showError)
        {
            ColorStateList hintTextColor = new ColorBuilder(ThemeProvider.HintTextColor)
                .WhenFocused(ThemeProvider.Foreground)
                .Build();

            if (showError)
            {
                _inputLayout.ErrorEnabled = true;
                SetTextInputLayoutFields(hintTextColor);
                _inputLayout.Error = ErrorHelpers.GetErrorMessage(this);
            }
            else
            {
                _textBox.SupportBackgroundTintList =
                new ColorBuilder(ThemeProvider.HintTextColor)
                   .WhenFocused(ThemeProvider.ButtonColor)
                       .Build();

                _inputLayout.ErrorEnabled = false;
                _inputLayout.Error = null;
            }
        }
    }
}
