/*
 * Builds and drives a text-entry control for a dynamic form. CreateView reads the control's
 * configuration and the view model's property bag, then builds an EditTextWithIcon. It may wrap
 * that box in a TextInputLayout for a floating hint and places it in a horizontal row beside an
 * optional label, glyph, image or validation indicator. Typing is debounced in OnTextChanged,
 * written back to the property bag and followed by a Save action, while Update pushes bag changes
 * into the box under _isUpdating so they are not saved again. Validity lives in IsValid and shows
 * either as an inline error on the TextInputLayout or as a drawable icon, and the focus flags
 * together with IsPendingError hold errors back until the user has left the field. Each event
 * handler subscribed in CreateView is paired with an AddCleanup call that unsubscribes it.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using Java.Lang.Reflect;
using Newtonsoft.Json.Linq;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Framework.Builders;
using Smartphone.App.Android.Framework.Graphics;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.App.Android.UI.Activities;
using Smartphone.App.Android.UI.Widget;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using static Smartphone.Core.Business.Configuration.PropertyBag;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Exception = System.Exception;
using String = System.String;
using TextView = Android.Widget.TextView;

namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
    public class PelsaroEditText : SimpleControlWrapper<DynamicControl, global::Android.Views.View>, IErrorHighlighting
    {
        /// <summary>
        /// Starts true and is cleared by the first text change OnTextChanged sees, or at the end of
        /// CreateView when the box is empty. While it is true, text changes are not saved, and
        /// UpdateValidity defers errors when an input layout exists.
        /// </summary>
        private bool _isLoading = true;
        /// <summary>
        /// True only around the programmatic text write in Update, so OnTextChanged returns before
        /// scheduling a save for that write.
        /// </summary>
        private bool _isUpdating;
        /// <summary>
        /// Set when the control is a DynamicTextBoxWithButton; UpdateValidity then keeps
        /// ValidDrawable (the button icon) even when the value is invalid.
        /// </summary>
        private bool _textBoxWithButton;
        private bool _readOnly;
        /// <summary>
        /// Set after every focus change, whether focus was gained or lost; it stays false until the
        /// user has touched the field at least once.
        /// </summary>
        private bool _hasFocused;
        /// <summary>
        /// Set the first time the box loses focus. Together with _hasFocused, it tells
        /// UpdateValidity whether the user is still in the middle of a first edit.
        /// </summary>
        private bool _hasUnfocused;
        private EditTextWithIcon _textBox;
        private TextInputLayout _inputLayout;
        /// <summary>
        /// Input-type flags collected while CreateView runs and applied only at its end, and only
        /// when at least one flag was added; otherwise the ClassText set in the initializer stays.
        /// </summary>
        private InputTypes _inputTypes;
        /// <summary>
        /// Debounce token: each text change cancels the previous pending save and creates a new
        /// source for its own delay.
        /// </summary>
        private CancellationTokenSource _tokenSource;
        /// <summary>
        /// Created only when inline errors are on, the mandatory indicator is not suppressed, and
        /// the field is forced mandatory or has a validator; it starts hidden and UpdateValidity
        /// toggles it.
        /// </summary>
        private ImageView _validationIndicatorView;
        /// <summary>
        /// Theme text colour normally and button colour when focused; reassigned whenever an error
        /// is cleared or focus returns, so the underline recovers its normal tint.
        /// </summary>
        private global::Android.Content.Res.ColorStateList _underlinecolors;
        protected bool ForceMandatory => (Control as DynamicTextControl)?.ForceMandatoryIndicator ?? false;
        public bool IsValid { get; private set; }
        /// <summary>
        /// Assigned only for a text box with a button, where it holds the button icon; for other
        /// controls it stays null, so icon mode removes the icon when the value is valid.
        /// </summary>
        public global::Android.Graphics.Drawables.Drawable ValidDrawable { get; private set; }
        /// <summary>
        /// Error glyph shown in icon mode (no input layout) when the value is invalid.
        /// </summary>
        public global::Android.Graphics.Drawables.Drawable InvalidDrawable { get; private set; }
        public bool IsMultiLines { get; set; }
        /// <summary>
        /// The setter discards its value; the metadata always comes from the wrapped control.
        /// </summary>
        public PropertyMetadata Metadata { get { return Control.Metadata; } set { } }
        public bool DisplayInlineErrors { get; set; }
        /// <summary>
        /// True while an invalid state is being held back instead of displayed; OnFocusChange
        /// clears it when the user leaves the field.
        /// </summary>
        public bool IsPendingError { get; set; }
        /// <summary>
        /// Forwards to the inner text box, so it can only be used after CreateView has run.
        /// </summary>
        public global::Android.Views.InputMethods.ImeAction ImeOptions { get { return _textBox.ImeOptions; } set { _textBox.ImeOptions = value; } }
        /// <summary>
        /// A new control counts as valid until CreateView evaluates the validator.
        /// </summary>
        public PelsaroEditText(DynamicControl control) : base(control)
        {
            IsValid = true;
        }

        /// <summary>
        /// The read-only flag is only stored here; CreateView applies it when it builds the text
        /// box.
        /// </summary>
        public PelsaroEditText(DynamicControl control, bool isMultiLines = false, bool readOnly = false) : this(control)
        {
            IsMultiLines = isMultiLines;
            _readOnly = readOnly;
        }
        /// <summary>
        /// Available only after CreateView has created the text box.
        /// </summary>
        public string Text => _textBox.Text;
        /// <summary>
        /// Builds the view in a fixed order. It creates the text box, decides whether a hint layout
        /// is used, collects input filters and input-type flags, and assembles the row. It then
        /// applies the filters, handlers, stored value and flags, and finally runs a first
        /// UpdateValidity. When a setting is not configured on the control, the context must be a
        /// MainActivity, because the hint and auto-complete defaults are read from it.
        /// </summary>
        protected override View CreateView(Context c)
        {
            var control = Control;
            var viewModel = ViewModel;
            var metadata = control?.Metadata;
            var dynamicTextBox = control as DynamicTextControl;
            var dynamicTextBoxWithButton = control as DynamicTextBoxWithButton;
            var dynamicTextView = control as DynamicTextViewControl;
            // The configuration manager may be absent; every use below guards with a null check or
            // ?., falling back to false or no value.
            var configurationManager = ServiceRegistry.RequestService<IConfigurationManager>();
            var hideShareContext = configurationManager?.HideShareContextMenu == true;

            this._underlinecolors = new ColorBuilder(ThemeProvider.MessageBoxTextColor).WhenFocused(ThemeProvider.ButtonColor).Build();

            // A right-to-left resource flag switches gravity to right; otherwise the text is
            // centred vertically.
            var isRighttoLeft = c.Resources.GetBoolean(Resource.Boolean.IsRightToLeft);
            // The initial text uses "as string", so a stored non-string value gives null here; the
            // TryGetValue block further down reads the value again and converts JToken and other
            // types.
            _textBox = new EditTextWithIcon(c)
            {
                Gravity = isRighttoLeft ? GravityFlags.Right : GravityFlags.CenterVertical,
                Text = ((viewModel?.PropertyBag == null || control == null) ? string.Empty : viewModel.PropertyBag[control.MetadataProperty] as string),
                 TextSize = dynamicTextBox != null && dynamicTextBox.FontSize > 0 
                    ? FontProvider.GetAdjustedFontSize(dynamicTextBox.FontSize, false) 
                    : FontProvider.GetAdjustedFontSize(FontSizeHelper.GetDefaultFontSize(), false),
                Tag = control?.ControlName ?? string.Empty,
                Hint = control?.Label ?? string.Empty,
                ContentDescription = control?.ControlName ?? string.Empty,
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                InputType = InputTypes.ClassText,
                TextDirection = TextDirection.Locale
            };

            // The custom action-mode callback that removes the copy, paste and share entries is
            // installed only when the configuration asks for it and the API level is 23 or higher.
            if (hideShareContext && (int)global::Android.OS.Build.VERSION.SdkInt >= 23)
            {
                //Disable defaut copy, paste, and share options in edit text.
                _textBox.CustomSelectionActionModeCallback = new CustomContextMenuCallBack();               
            }

            // Next moves the keyboard to the following field. The no-extract-UI flag stops the
            // keyboard from opening the full-screen editor in landscape.
            _textBox.ImeOptions = global::Android.Views.InputMethods.ImeAction.ImeFlagNoExtractUi | global::Android.Views.InputMethods.ImeAction.Next;
            _textBox.SetHintTextColor(ThemeProvider.HintTextColor);
            _textBox.Theme();
            // The box grows from one up to ten lines and wraps text instead of scrolling sideways;
            // single-line mode is applied further down when the control is not multi-line.
            _textBox.SetMinLines(1);
            _textBox.SetMaxLines(10);
            _textBox.SetHorizontallyScrolling(false);
            if (_readOnly) SetReadOnly(_textBox, true);
            _textBox.TextAlignment = dynamicTextBox != null && dynamicTextBox.Center ? TextAlignment.Center : TextAlignment.ViewStart;
            // Inline errors follow the global setting, and a control can only turn them off: a
            // SuppressInlineErrors value of false or null leaves the global value in place.
            DisplayInlineErrors = configurationManager != null && configurationManager.DisplayInlineErrors;

            if (dynamicTextBox != null && dynamicTextBox.SuppressInlineErrors.HasValue)
            {
                if (dynamicTextBox.SuppressInlineErrors.Value == true)
                {
                    DisplayInlineErrors = false;
                }
            }

            // The hint setting is taken from the first of these sources that has a value: the text
            // control, then the text box with button, then the activity's default.
            bool displayHintText;
            bool suppressAutoComplete = false;

            if (dynamicTextBox != null && dynamicTextBox.DisplayHintText != null)
            {
                displayHintText = dynamicTextBox.DisplayHintText.Value;
            }
            else if (dynamicTextBoxWithButton != null && dynamicTextBoxWithButton.DisplayHintText != null)
            {
                displayHintText = dynamicTextBoxWithButton.DisplayHintText.Value;
            }
            else
            {
                displayHintText = ((MainActivity) c).DisplayHintText;
            }

            // A TextInputLayout, which gives a floating hint and an inline error line, is created
            // only when hints are displayed; a null _inputLayout selects icon-based error display
            // everywhere else.
            if (displayHintText)
            {
                _inputLayout = new TextInputLayout(c)
                {
                    LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                    Orientation = Orientation.Vertical
                };
            }

            // Filters are collected in one list and set once further down, because SetFilters
            // replaces the whole filter array instead of appending to it.
            var filters = new List<IInputFilter>();

            if (metadata != null)
            {
                // Int and Long switch the keyboard to numbers and DateTime switches it to dates;
                // String and Double keep the text class, and any other subtype adds no flag.
                switch (metadata.SubType)
                {
                    case MetadataSubType.String:
                        this._inputTypes |= InputTypes.ClassText;
                        break;
                    case MetadataSubType.Double:
                        this._inputTypes |= InputTypes.ClassText;
                        break;
                    case MetadataSubType.DateTime:
                        this._inputTypes |= InputTypes.ClassDatetime | InputTypes.DatetimeVariationNormal;
                        break;
                    case MetadataSubType.Int:
                        this._inputTypes |= InputTypes.ClassNumber;
                        break;
                    case MetadataSubType.Long:
                        this._inputTypes |= InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
                        break;
                }

                // Auto-complete suppression uses the same order of sources as the hint setting,
                // but it is worked out only when metadata exists; otherwise it stays false.
                if (dynamicTextBox != null && dynamicTextBox.SuppressAutoComplete != null)
                {
                    suppressAutoComplete = dynamicTextBox.SuppressAutoComplete.Value;
                }
                else if (dynamicTextBoxWithButton != null && dynamicTextBoxWithButton.SuppressAutoComplete != null)
                {
                    suppressAutoComplete = dynamicTextBoxWithButton.SuppressAutoComplete.Value;
                }
                else
                {
                    suppressAutoComplete = ((MainActivity) c).SuppressAutoComplete;
                }

                // MaxLength caps the number of characters the box accepts; with no value there is
                // no length limit.
                if (metadata.MaxLength.HasValue)
                {
                    filters.Add(new InputFilterLengthFilter((int) metadata.MaxLength));
                }

                // The indicator is not created when the text control sets
                // SuppressMandatoryIndicator to true, even with inline errors on.
                bool suppressInlineErrors = (dynamicTextBox != null && dynamicTextBox.SuppressMandatoryIndicator == true);

                if (DisplayInlineErrors && suppressInlineErrors == false)
                {
                    if (ForceMandatory || metadata.Validator != null)
                    {
                        _validationIndicatorView = UIHelper.CreateValidationIndicatorView(c, false);
                        _validationIndicatorView.Visibility = ViewStates.Gone;
                    }
                }
            }

            // Multi-line controls get the multi-line flag and keep the 1–10 line range; all others
            // are forced to a single line.
            if (IsMultiLines)
            {
                this._inputTypes |= InputTypes.TextFlagMultiLine;
            }
            else
            {
                _textBox.SetSingleLine(true);
            }

            // The row that CreateView returns; its children are added from left to right by the
            // branches below.
            var layout = new LinearLayout(c)
            {
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
                Orientation = Orientation.Horizontal
            };

            // Text controls may add an all-caps filter and a regex filter, and then choose one
            // layout: label beside the box, vector glyph, image, or the box alone.
            if (dynamicTextBox != null)
            {
                if (dynamicTextBox.DefaultToUpperCase)
                {
                    filters.Add(new global::Android.Text.InputFilterAllCaps());
                }

                // The control's own regex wins; the global regex is used only when the control has
                // none and does not set AllowAllInput.
                if (!string.IsNullOrEmpty(dynamicTextBox.AllowableCharacterRegex))
                {
                    SetRegexFiltering(filters, dynamicTextBox.AllowableCharacterRegex);
                }
                else if (dynamicTextBox.AllowAllInput == false && !string.IsNullOrEmpty(configurationManager?.AllowableCharacterRegex))
                {
                    SetRegexFiltering(filters, configurationManager?.AllowableCharacterRegex);
                }

                if (dynamicTextBox.DisplayLabelBeside)
                {
                    // The hint is cleared because the label is shown as a separate TextView beside
                    // the box.
                    _textBox.Hint = String.Empty;

                    var labelText = new TextView(c)
                    {
                        LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
                        {
                            TopMargin = c.ConvertToPixels(4F),
                            RightMargin = c.ConvertToPixels(5F)
                        },
                        TextSize = FontProvider.GetAdjustedFontSize(FontSizeHelper.GetDefaultFontSize(), false),
                        Ellipsize = TextUtils.TruncateAt.End,
                        Text = control?.Label
                    };

                    labelText.Theme(
                        dynamicTextBox.DisplayLabelInBold
                            ? FontProvider.BoldTypeface
                            : dynamicTextBox.DisplayLabelInMedium ? FontProvider.MediumTypeface : FontProvider.StandardTypeface);
                    labelText.SetPadding(0, c.ConvertToPixels(20F), 0, 0);
                    labelText.SetSingleLine(true);
                    // The label is held to one line, ends in an ellipsis, and takes at most 66% of
                    // the display width.
                    labelText.SetMaxWidth(c.GetDispayWidth(0.66F));

                    // AddTextInputLayout adds the validation indicator to the row before the label
                    // is added, so the order in the row is indicator, label, input layout.
                    if (_inputLayout != null)
                    {
                        AddTextInputLayout(layout, _validationIndicatorView);
                        layout.AddView(labelText);
                        layout.AddView(_inputLayout);
                    }
                    else
                    {
                        layout.AddView(labelText);
                        layout.AddView(_textBox);
                    }
                }
                else if (dynamicTextBox.VectorImage)
                {
                    var glyphIcon = new TextView(c)
                    {
                        LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent)
                        {
                            TopMargin = c.ConvertToPixels(10F),
                            RightMargin = c.ConvertToPixels(5F)
                        }
                    };

                    glyphIcon.SetTypeface(FontProvider.GetVectorFont(dynamicTextBox.VectorStyle), TypefaceStyle.Normal);
                    glyphIcon.Text = dynamicTextBox.VectorText;
                    glyphIcon.SetTextColor(ThemeProvider.TextFieldIconColor);

                    if (_inputLayout != null)
                    {
                        AddTextInputLayout(layout, _validationIndicatorView);

                        // The glyph gets extra top padding only when the validation indicator is
                        // in the same row.
                        if (_validationIndicatorView != null)
                        {
                            glyphIcon.SetPadding(0, c.ConvertToPixels(16F), 0, 0);
                        }

                        layout.AddView(glyphIcon);
                        layout.AddView(_inputLayout);
                    }
                    else
                    {
                        layout.AddView(glyphIcon);
                        layout.AddView(_textBox);
                    }
                }
                else if (!string.IsNullOrEmpty(dynamicTextBox.ImageName))
                {
                    // CreateImage returns null when no drawable could be built for the control.
                    var textIcon = CreateImage(dynamicTextBox, c);

                    if (textIcon != null)
                    {
                        if (_inputLayout != null)
                        {
                            AddTextInputLayout(layout, _validationIndicatorView);
                            layout.AddView(textIcon);
                            layout.AddView(_inputLayout);
                        }
                        else
                        {
                            layout.AddView(textIcon);
                            layout.AddView(_textBox);
                        }
                    }
                }
                else if (_inputLayout != null)
                {
                    AddTextInputLayout(layout, _validationIndicatorView);
                    layout.AddView(_inputLayout);
                }
                else
                {
                    layout.AddView(_textBox);
                }
            }
            else
            {
                // Other control types: a text-view control may still add all-caps and regex
                // filters, following the same order of sources as above, and then the box is
                // placed alone.
                if (dynamicTextView != null)
                {
                    if (dynamicTextView.DefaultToUpperCase)
                    {
                        filters.Add(new global::Android.Text.InputFilterAllCaps());
                    }

                    if (!string.IsNullOrEmpty(dynamicTextView.AllowableCharacterRegex))
                    {
                        SetRegexFiltering(filters, dynamicTextView.AllowableCharacterRegex);
                    }
                    else if (dynamicTextView.AllowAllInput == false && !string.IsNullOrEmpty(configurationManager?.AllowableCharacterRegex))
                    {
                        SetRegexFiltering(filters, configurationManager?.AllowableCharacterRegex);
                    }
                }

                if (_inputLayout != null)
                {
                    AddTextInputLayout(layout, _validationIndicatorView);
                    layout.AddView(_inputLayout);
                }
                else
                {
                    layout.AddView(_textBox);
                }
            }

            // Runs after the row is built and adds to the same filter list. Its read-only setting
            // overrides the constructor's readOnly in both directions.
            if (dynamicTextBoxWithButton != null)
            {
                _textBoxWithButton = true;

                if (dynamicTextBoxWithButton.DefaultToUpperCase)
                {
                    filters.Add(new global::Android.Text.InputFilterAllCaps());
                }

                if (!string.IsNullOrEmpty(dynamicTextBoxWithButton.AllowableCharacterRegex))
                {
                    SetRegexFiltering(filters, dynamicTextBoxWithButton.AllowableCharacterRegex);
                }
                else if (dynamicTextBoxWithButton.AllowAllInput == false && !string.IsNullOrEmpty(configurationManager?.AllowableCharacterRegex))
                {
                    SetRegexFiltering(filters, configurationManager?.AllowableCharacterRegex);
                }

                SetReadOnly(_textBox, dynamicTextBoxWithButton.ReadOnly);

                global::Android.Graphics.Drawables.Drawable icon = null;

                // A vector icon is drawn from the first character of VectorText; otherwise a named
                // image is loaded, from isolated storage when configured.
                if (dynamicTextBoxWithButton.VectorImage && !String.IsNullOrEmpty(dynamicTextBoxWithButton.VectorText))
                {
                    var iconBuilder = new GlyphiconDrawableBuilder(c, dynamicTextBoxWithButton.VectorStyle, true);
                    icon = iconBuilder.Button(dynamicTextBoxWithButton.VectorText[0]).Build();
                }
                else
                {
                    icon = GetImage(c, dynamicTextBoxWithButton.ImageName, dynamicTextBoxWithButton.SourceImageFromIsolatedStorage);
                }

                if (icon != null)
                {
                    ValidDrawable = icon;
                    // The icon is as wide as its intrinsic width and as tall as one text line;
                    // OnIconTouch uses its bounds to detect taps on it.
                    ValidDrawable.SetBounds(0, 0, ValidDrawable.IntrinsicWidth, _textBox.LineHeight);
                    _textBox.Icon = ValidDrawable;
                    _textBox.Touch += this.OnIconTouch;
                    this.AddCleanup(() => { this._textBox.Touch -= this.OnIconTouch; });
                }
            }

            // Filters run in the order they were added, for example length limit, then all-caps,
            // then regex.
            _textBox.SetFilters(filters.ToArray());
            // Each handler is subscribed together with a cleanup that unsubscribes it, so the box
            // does not keep calling into this object after cleanup.
            _textBox.TextChanged += this.OnTextChanged;
            this.AddCleanup(() => { this._textBox.TextChanged -= this.OnTextChanged; });
            
            _textBox.EditorAction += this.OnKeyPressed;
            this.AddCleanup(() => { this._textBox.EditorAction -= this.OnKeyPressed; });

            _textBox.FocusChange += this.OnFocusChange;
            this.AddCleanup(() => { this._textBox.FocusChange -= this.OnFocusChange; });

            // The value is read again here and assigned after the TextChanged handler is attached.
            // A change raised by this assignment arrives while _isLoading is true, so it moves the
            // caret to the end and is not saved.
            object value = null;

            if (viewModel?.PropertyBag != null && control != null && viewModel.PropertyBag.TryGetValue(control.MetadataProperty, out value))
            {
                String text = value as String;

                if (string.IsNullOrEmpty(text))
                {
                    // A value that is an empty string or not a string is converted: a JToken
                    // through Value<string>(), and anything else through ToString().
                    if (value is Newtonsoft.Json.Linq.JToken jtoken)
                    {
                        text = jtoken.Value<string>();
                    }
                    else if (value != null)
                    {
                        text = value.ToString();
                    }
                }

                _textBox.Text = text ?? String.Empty;

                _textBox.SetTypeface(string.IsNullOrEmpty(text) ? FontProvider.StandardTypeface : FontProvider.MediumTypeface, TypefaceStyle.Normal);
            }

            // The multi-line error glyph is sized to one text line.
            if (IsMultiLines)
            {
                InvalidDrawable = new TextDrawable('\uF071', ThemeProvider.ErrorHighlight, null, VectorFontStyle.Solid, _textBox.LineHeight);
            }
            else
            {
                InvalidDrawable = new TextDrawable('\uF071', ThemeProvider.ErrorHighlight, VectorFontStyle.Solid);
            }

            // Validity is checked against the stored value, which is still null when the property
            // is missing from the bag.
            if (metadata?.Validator != null)
            {
                IsValid = metadata.Validator.Evaluate(value);
            }
            // Secure fields hide their input: numeric subtypes use the number-password variation
            // and all others use the text-password variation.
            if (dynamicTextBox != null && dynamicTextBox.Secure == true)
            {
                if (metadata != null)
                {
                    if (metadata.SubType == MetadataSubType.Int || metadata.SubType == MetadataSubType.Long)
                    {
                        _inputTypes |= InputTypes.NumberVariationPassword;
                    }
                    else
                    {
                        _inputTypes |= InputTypes.TextVariationPassword;
                    }
                }
                else
                {
                    _inputTypes |= InputTypes.TextVariationPassword;
                }
            }

            // When auto-complete is suppressed, email or secure fields get the no-suggestions
            // flag. All other fields get the visible-password variation flag instead.
            if (suppressAutoComplete)
            {
                if (_inputTypes.HasFlag(InputTypes.TextVariationEmailAddress) || (dynamicTextBox != null && dynamicTextBox.Secure))
                {
                    _inputTypes |= InputTypes.TextFlagNoSuggestions;
                }
                else
                {
                    _inputTypes |= InputTypes.TextVariationVisiblePassword;
                }
            }

            // Example: an Int subtype marked Secure ends up as ClassNumber |
            // NumberVariationPassword. When no flag was added, the ClassText from the initializer
            // stays.
            if (_inputTypes > 0)
            {
                _textBox.InputType = _inputTypes;
            }

            _textBox.SetTypeface(FontProvider.StandardTypeface, TypefaceStyle.Normal);

            // Both colouring steps use reflection where needed and swallow their own exceptions,
            // so a failure leaves the platform's default colours.
            SetTextInputLayoutFields();
            ChangeCursorColor();

            _textBox.SupportBackgroundTintList = _underlinecolors;

            // ForceDisplay is true only in icon mode, so an invalid value there shows its glyph at
            // once; with an input layout the error is deferred while loading.
            UpdateValidity(new ControlValidityEventArgs { IsValid = IsValid, ForceDisplay = _inputLayout == null });

            // With no text, the next change will come from the user, so loading ends here so that
            // this change is saved instead of treated as loading.
            if (string.IsNullOrEmpty(_textBox.Text))
            {
                this._isLoading = false;
            }

            return layout;
        }

        /// <summary>
        /// Puts the text box inside the input layout and adds the indicator to the row; the caller
        /// adds the input layout afterwards, so the indicator comes before it.
        /// </summary>
        private void AddTextInputLayout(LinearLayout layout, ImageView validationIndicatorView)
        {
            _inputLayout.AddView(_textBox);

            if (validationIndicatorView != null)
            {
                layout.AddView(validationIndicatorView);
            }
        }

        /// <summary>
        /// Sets TextInputLayout hint, error, box-stroke and focused text colours, writing the
        /// private defaultHintTextColor and focusedTextColor fields through reflection. It is
        /// called from CreateView, from SetError and when focus returns with a pending error, and
        /// does nothing when no input layout exists. Any exception is ignored, so missing fields
        /// leave the defaults.
        /// </summary>
        private void SetTextInputLayoutFields()
        {
            try
            {
                var hintColor = new ColorBuilder(ThemeProvider.HintTextColor)
                    .WhenFocused(ThemeProvider.HintTextColor)
                    .Build();

                if (_inputLayout != null)
                {
                    var textInputLayout = Java.Lang.Class.FromType(typeof(TextInputLayout));
                    var field = textInputLayout.GetDeclaredField("defaultHintTextColor");

                    // Equivalent to setting the text input layout's defaultHintTextColor property.
                    field.Accessible = true;
                    field.Set(_inputLayout, hintColor);
             
                    _inputLayout.SetErrorTextColor(new ColorBuilder(ThemeProvider.ValidationIndicatorColor).WhenFocused(ThemeProvider.Foreground).Build());
                    _inputLayout.BoxStrokeWidth = 30;
                    _inputLayout.BoxStrokeWidthFocused = 30;
                    _inputLayout.SetHintTextAppearance(Resource.Style.TextInputLayout);

                    var focusField = textInputLayout.GetDeclaredField("focusedTextColor");

                    focusField.Accessible = true;
                    focusField.Set(_inputLayout, new ColorBuilder(ThemeProvider.TextUnderlineColor).WhenFocused(ThemeProvider.Foreground).Build());
                }
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Tints the caret with the foreground colour. On API 29 and above it uses the public
        /// cursor drawable. Below that it reads TextView's private cursor resource, loads and tints
        /// that drawable, and stores it twice in the editor's private mCursorDrawable array. All
        /// exceptions are ignored.
        /// </summary>
        private void ChangeCursorColor()
        {
            try
            {
                if ((int)global::Android.OS.Build.VERSION.SdkInt >= 29)
                {
                    var drawable = _textBox.TextCursorDrawable;

                    if (global::Android.Graphics.BlendMode.SrcIn != null && drawable != null)
                    {
                        drawable.SetColorFilter(new global::Android.Graphics.BlendModeColorFilter(ThemeProvider.Foreground, global::Android.Graphics.BlendMode.SrcIn));
                    }                  
                }
                else
                {
                    var textViewClass = Java.Lang.Class.FromType(typeof(TextView));
                    var fld1 = textViewClass.GetDeclaredField("mCursorDrawableRes");

                    fld1.Accessible = true;

                    int drawableResId = fld1.GetInt(_textBox);

                    Field editorField = textViewClass.GetDeclaredField("mEditor");

                    editorField.Accessible = true;

                    Java.Lang.Object editor = editorField.Get(_textBox);

                    var drawable = AndroidX.Core.Content.ContextCompat.GetDrawable(_textBox.Context, drawableResId);
                    drawable.SetColorFilter(ThemeProvider.Foreground, global::Android.Graphics.PorterDuff.Mode.SrcIn);
                    global::Android.Graphics.Drawables.Drawable[] drawables = { drawable, drawable };

                    var cursorDrawableField = editor.Class.GetDeclaredField("mCursorDrawable");
                    cursorDrawableField.Accessible = true;
                    cursorDrawableField.Set(editor, drawables);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Updates IsValid, then the indicator, then the error display. With an input layout,
        /// errors are deferred and marked pending while loading, when the value is invalid before
        /// any focus and ForceDisplay is false, or while focus is held for the first time with an
        /// error already pending.
        /// </summary>
        public override void UpdateValidity(ControlValidityEventArgs e)
        {
            IsValid = e.IsValid;

            // The indicator depends on whether the validator accepts an empty string, not on the
            // current text. It is shown for forced-mandatory fields or when an empty value fails,
            // and hidden again once an empty value passes.
            if (_validationIndicatorView != null && (ForceMandatory || (_validationIndicatorView.Visibility == ViewStates.Gone && Metadata.Validator.Evaluate(string.Empty) == false)))
            {
                _validationIndicatorView.Visibility = ViewStates.Visible;
            }
            else if (_validationIndicatorView != null && _validationIndicatorView.Visibility == ViewStates.Visible && Metadata.Validator.Evaluate(string.Empty) == true)
            {

                _validationIndicatorView.Visibility = ViewStates.Gone;
            }

            if (_inputLayout != null)
            {
                // Example: the user focuses the box and types an invalid value while an error is
                // pending; the error stays pending until focus leaves, when OnFocusChange clears
                // IsPendingError and calls again with ForceDisplay set.
                if (_isLoading || (!e.IsValid && !_hasFocused && !e.ForceDisplay) || (_hasFocused && !_hasUnfocused && !e.IsValid && IsPendingError))
                {
                    IsPendingError = true;
                    return;
                }
            }
            
            // A field that has never been focused drops its pending flag once validity is applied
            // here.
            if (!_hasFocused && IsPendingError)
            {
                IsPendingError = false;
            }

            // With an input layout, the inline error is shown only when inline errors are on.
            // Without one, validity is shown through the icon, and a null ValidDrawable removes
            // it.
            if (DisplayInlineErrors && _inputLayout != null) 
            {
                SetError(!IsValid);
            }
            else if (_inputLayout == null)
            {
                _textBox.Icon = e.IsValid || _textBoxWithButton ? ValidDrawable : InvalidDrawable;
            }
        }

        /// <summary>
        /// Copies a property-bag change into the box. Label controls get formatted text, and any
        /// other control gets the value's string form, with null becoming an empty string. The
        /// write is skipped when the text is already equal, which keeps the caret still.
        /// _isUpdating is set around it so OnTextChanged does not save it back.
        /// </summary>
        public override void Update(PropertyBagChangedEventArgs e, DynamicFormViewModelShared viewModel)
        {
            RunEventHandlerSafely(() =>
            {
                var property = Configuration.FindProperty(e.PropertyName);
                var control = Control;

                if (property != null && control != null)
                {
                    if (control.ControlType == DynamicControlType.PelsaroLabel)
                    {
                        this._textBox.Text = PelsaroLabel.FormatLabelText(control, property, viewModel.PropertyBag);
                        return;
                    }

                    string text = (e.PropertyValue ?? String.Empty).ToString();

                    if (this._textBox.Text != text)
                    {
                        this._isUpdating = true;
                        this._textBox.Text = text;
                        this._isUpdating = false;
                    }
                }
            });
        }

        /// <summary>
        /// Every regex filter also turns off keyboard suggestions for the field.
        /// </summary>
        private void SetRegexFiltering(List<IInputFilter> filters, string allowableCharacterRegex)
        {
            _inputTypes |= InputTypes.TextFlagNoSuggestions;
            filters.Add(new RegexFilter(allowableCharacterRegex));
        }

        /// <summary>
        /// Handles the keyboard's Next, Done or unspecified action. Handled stays false so the
        /// default action still runs. A valid stored value, or a control that sets
        /// SubmitInvalidData, queues a DefaultFocus action and may take focus back. An invalid
        /// stored value on a control that does not set SubmitInvalidData clears focus instead,
        /// which runs OnFocusChange and shows the error.
        /// </summary>
        private void OnKeyPressed(object sender, TextView.EditorActionEventArgs args)
        {
            RunEventHandlerSafely(() =>
            {
                args.Handled = false;

                var control = Control;
                var viewModel = ViewModel;

                if (control == null || viewModel?.CurrentProcess == null)
                {
                    return;
                }

                var metadata = control.Metadata;
                var dynamicTextBox = control as DynamicTextControl;

                // The validator checks the value stored in the property bag, which OnTextChanged
                // writes only after its 100 ms delay.
                if ((metadata?.Validator == null || metadata.Validator.Evaluate(viewModel.PropertyBag[control.MetadataProperty]))
                    || (dynamicTextBox != null && dynamicTextBox.SubmitInvalidData))
                {
                    if (args.ActionId == global::Android.Views.InputMethods.ImeAction.Next || args.ActionId == global::Android.Views.InputMethods.ImeAction.Done ||
                        args.ActionId == global::Android.Views.InputMethods.ImeAction.Unspecified)
                    {
                        // Control and ViewModel are read again inside the queued work item, and
                        // the action is processed only if both are still set when it runs.
                        ThreadPool.QueueUserWorkItem(_ =>
                        {                            
                            var c = Control;
                            var vm = ViewModel;

                            if (c != null && vm != null)
                            {
                                DynamicFormAction action = new DynamicFormAction(ActionType.DefaultFocus)
                                {
                                    ActionSource = ActionSource.UserInterface,
                                    Identifier = c.ControlName
                                };

                                vm.ProcessEvent(action);
                            }
                        });
                        
                        // Focus is requested back only when the control is marked as having
                        // default focus and the box is not disposed.
                        if (!_textBox.IsDisposed && control.HasDefaultFocus)
                        {
                            _textBox.RequestFocus();
                        }
                    }
                }
                else if (metadata?.Validator != null && dynamicTextBox != null && dynamicTextBox.SubmitInvalidData == false)
                {
                    if (args.ActionId == global::Android.Views.InputMethods.ImeAction.Next || args.ActionId == global::Android.Views.InputMethods.ImeAction.Done ||
                        args.ActionId == global::Android.Views.InputMethods.ImeAction.Unspecified)
                    {
                        _textBox.ClearFocus();
                    }                   
                }           
            });
        }

        /// <summary>
        /// Debounces typing. Each change cancels the previous delay, and only a delay that runs its
        /// full 100 ms writes the current text to the bag and raises a Save action. Example: typing
        /// "abc" quickly cancels the delays started by "a" and "b", so one save of "abc" follows
        /// about 100 ms after the last key.
        /// </summary>
        private void OnTextChanged(object sender, global::Android.Text.TextChangedEventArgs args)
        {
            if (this._textBox.IsDisposed)
            {
                return;
            }

            _tokenSource?.Cancel();
            _tokenSource = new CancellationTokenSource();           
   
            // Programmatic and loading changes only move the caret to the end and end loading;
            // they never reach the save path.
            if (_isUpdating || _isLoading)
            {
                if (!string.IsNullOrEmpty(_textBox?.Text))
                {
                    _textBox.SetSelection(_textBox.Text.Length);
                }

                _isLoading = false;
                return;
            }

            this._textBox.SetTypeface(string.IsNullOrEmpty(_textBox?.Text) ? FontProvider.StandardTypeface : FontProvider.MediumTypeface, TypefaceStyle.Normal);

            Task.Delay(100, _tokenSource.Token)
                .ContinueWith((t) =>
                {                   
                    if (!t.IsCanceled)
                    {
                        RunEventHandlerSafely(() =>
                        {
                            var control = Control;
                            var viewModel = ViewModel;

                            if (control == null || viewModel == null)
                            {
                                return;
                            }

                            if (viewModel.PropertyBag != null)
                            {
                                // The text is read when the delay ends, not when the change
                                // happened, so it includes every keystroke made during the delay.
                                viewModel.PropertyBag.UpdateBag(control.ControlName, control.MetadataProperty, _textBox.Text,
                                    PropertyBagUpdateType.Unspecified);

                                var action = new DynamicFormAction()
                                {
                                    ActionSource = ActionSource.UserInterface,
                                    ActionType = ActionType.Save,
                                    Identifier = control.ControlName
                                };

                                viewModel.ProcessEvent(action);
                            }
                        });
                    }
                });
            
        }

        /// <summary>
        /// Losing focus clears any pending error, records the first blur, and reapplies validity
        /// with ForceDisplay so a held-back error appears. Gaining focus with a pending error on
        /// API 24 and above restores the underline tint if no error is shown, and reapplies the
        /// layout colours. _hasFocused is set last, so the UpdateValidity call inside still sees
        /// the earlier value.
        /// </summary>
        private void OnFocusChange(object sender, View.FocusChangeEventArgs focusChangeEventArgs)
        {
            RunEventHandlerSafely(() =>
            {
                if (_textBox.HasFocus == false)
                {
                    if (IsPendingError)
                    {
                        IsPendingError = false;
                    }

                    if (_hasUnfocused == false)
                    {
                        _hasUnfocused = true;
                    }

                    this.UpdateValidity(new ControlValidityEventArgs() { IsValid = IsValid, ForceDisplay = true });
                }
                else
                {
                    if (IsPendingError && (int)global::Android.OS.Build.VERSION.SdkInt >= 24)
                    {
                        if (_inputLayout != null && _inputLayout.ErrorEnabled == false)
                        {
                            _textBox.SupportBackgroundTintList = _underlinecolors;
                        }

                        SetTextInputLayoutFields();
                    }
                }

                _hasFocused = true;
            });
        }

        /// <summary>
        /// Builds the icon placed left of the text box: a glyph from the first character of
        /// VectorText, or a named image. Returns null when no drawable is produced, so the caller
        /// adds nothing.
        /// </summary>
        private ImageView CreateImage(DynamicTextControl dynamicTextBox, Context c)
        {
            global::Android.Graphics.Drawables.Drawable icon = null;

            if (dynamicTextBox.VectorImage)
            {
                var iconBuilder = new GlyphiconDrawableBuilder(c, dynamicTextBox.VectorStyle, true);
                icon = iconBuilder.Button(dynamicTextBox.VectorText[0]).Build();
            }
            else
            {
                icon = GetImage(c, dynamicTextBox.ImageName, dynamicTextBox.SourceImageFromIsolatedStorage);
            }

            if (icon != null)
            {
                var textIcon = new ImageView(c)
                {
                    LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent)
                    {
                        TopMargin = c.ConvertToPixels(4F),
                        RightMargin = c.ConvertToPixels(5F)
                    }
                };

                textIcon.SetImageDrawable(icon);
                textIcon.SetPadding(0, c.ConvertToPixels(10F), 0, 0);
                textIcon.SetScaleType(ImageView.ScaleType.FitXy);
                textIcon.SetAdjustViewBounds(true);

                return textIcon;
            }

            return null;
        }

        /// <summary>
        /// Changes focus, click, long-click and cursor visibility together, so passing false
        /// restores full editing.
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
        /// Returns the inner text box, since the outer row cannot take keyboard focus itself.
        /// </summary>
        public View GetFocusableView()
        {
            return this._textBox;
        }

        /// <summary>
        /// Needs an input layout. Showing an error enables it, reapplies the layout colours and
        /// takes the message from ErrorHelpers. Clearing an error restores the underline tint and
        /// removes the message.
        /// </summary>
        public void SetError(bool showError)
        {
            if (showError)
            {
                _inputLayout.ErrorEnabled = true;
                SetTextInputLayoutFields();
                _inputLayout.Error = ErrorHelpers.GetErrorMessage(this);
            }
            else
            {
                _textBox.SupportBackgroundTintList = _underlinecolors;
                _inputLayout.ErrorEnabled = false;
                _inputLayout.Error = null;
            }
        }

        /// <summary>
        /// Raises ControlButtonPress when a touch ends on the right-hand compound drawable. Handled
        /// stays false so normal editing still gets the touch. Nothing is raised while the value is
        /// invalid or for events other than Up.
        /// </summary>
        private void OnIconTouch(object sender, View.TouchEventArgs args)
        {
            args.Handled = false;

            if (IsValid == false || args.Event.Action != MotionEventActions.Up)
            {
                return;
            }

            RunEventHandlerSafely(() =>
            {
var icons = _textBox.GetCompoundDrawables();

                // Index 2 is the right drawable. Example: with Right at 1000 and an icon 64 wide,
                // a release at RawX 936 or more counts as a tap on the icon.
                if (ViewModel != null && icons.Length > 2 && icons[2] != null && args.Event.RawX >= (_textBox.Right - icons[2].Bounds.Width()))
                {
                    ThreadPool.QueueUserWorkItem(o =>
                    {
                        this.ViewModel?.ProcessEvent(new DynamicFormAction
                        {
                            ActionSource = ActionSource.UserInterface,
                            ActionType = ActionType.ControlButtonPress,
                            Identifier = this.ControlName
                        });
                    });
                    
                }
            });
        }
    }
}
