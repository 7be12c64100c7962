// Stand-in for the Android text and button widgets (Mono.Android): TextView, EditText, Button, the compound buttons; members the app and the bindings call only.
using System;
using System.Linq;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    /// <summary>
    /// Shows text. Text keeps what is set (through the input filters), fires TextChanged, and EditorAction on the IME action
    /// (<see cref="OnEditorAction"/>). Size and colour are kept in <see cref="Paint"/>, with which the text is drawn.
    /// </summary>
    public partial class TextView : Android.Views.View
    {
        private string _text = string.Empty;

        private IOnEditorActionListener _editorActionListener;

        public TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Init();
        }

        public TextView(Android.Content.Context context) : base(context)
        {
            Init();
        }

        public TextView(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public TextView(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init();
        }

        private void Init()
        {
            Paint = new TextPaint(PaintFlags.AntiAlias) { TextSize = 14 * Resources.DisplayMetrics.ScaledDensity, Color = Color.Black };
        }

        public TextPaint Paint { get; private set; }

        public virtual string Text
        {
            get => _text;
            set => SetText(value ?? string.Empty);
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => new SpannableString(_text);
            set => SetText(value?.ToString() ?? string.Empty);
        }

        public string Hint { get; set; }

        public GravityFlags Gravity { get; set; } = GravityFlags.Top | GravityFlags.Start;

        /// <summary>The text size in pixels; set in scaled pixels (sp), as on Android.</summary>
        public float TextSize
        {
            get => Paint.TextSize;
            set => SetTextSize(ComplexUnitType.Sp, value);
        }

        public ColorStateList TextColors { get; private set; }

        public ColorStateList HintTextColors { get; private set; }

        public int HighlightColor { get; private set; }

        public TextUtils.TruncateAt Ellipsize { get; set; }

        public bool SingleLine { get; private set; }

        public bool AllCaps { get; private set; }

        public bool CursorVisible { get; private set; } = true;

        public bool HorizontallyScrolling { get; private set; }

        public int MaxLines { get; private set; } = int.MaxValue;

        public int MinLines { get; private set; }

        public int MaxWidth { get; private set; } = int.MaxValue;

        public int LineHeight => (int)Math.Round(Paint.FontSpacing);

        public InputTypes InputType { get; set; } = InputTypes.ClassText;

        public ImeAction ImeOptions { get; set; } = ImeAction.Unspecified;

        public IInputFilter[] Filters { get; private set; } = new IInputFilter[0];

        public int SelectionStart { get; private set; }

        public int SelectionEnd { get; private set; }

        public Drawable TextCursorDrawable { get; set; }

        public ActionMode.ICallback CustomSelectionActionModeCallback { get; set; }

        /// <summary>Left, top, right, bottom (start/end as left/right).</summary>
        private readonly Drawable[] _compoundDrawables = new Drawable[4];

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;

        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        public event EventHandler<EditorActionEventArgs> EditorAction;

        /// <summary>Sets the text as typed: through the input filters, then TextChanged with the new text (the same text too, as on Android).</summary>
        public void SetText(string text)
        {
            var value = ApplyFilters(text);
            var old = _text;
            BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(old, 0, old.Length, value.Length));
            _text = value;
            SelectionStart = SelectionEnd = Math.Min(SelectionEnd, value.Length);
            OnTextChanged(value, 0, old.Length, value.Length);
            TextChanged?.Invoke(this, new TextChangedEventArgs(value, 0, old.Length, value.Length));
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(new SpannableStringBuilder(value)));
            RequestLayout();
        }

        protected virtual void OnTextChanged(string text, int start, int lengthBefore, int lengthAfter)
        {
        }

        private string ApplyFilters(string text)
        {
            foreach (var filter in Filters)
            {
                var source = new SpannableString(text);
                var result = filter.FilterFormatted(source, 0, text.Length, new SpannableString(string.Empty), 0, 0);
                if (result != null)
                {
                    text = result.ToString();
                }
            }
            return text;
        }

        public void SetFilters(IInputFilter[] filters) => Filters = filters ?? new IInputFilter[0];

        public void SetSelection(int index) => SetSelection(index, index);

        public void SetSelection(int start, int stop)
        {
            if (start < 0 || stop > _text.Length)
            {
                throw new IndexOutOfRangeException($"setSpan ({start} ... {stop}) ends beyond length {_text.Length}");
            }
            SelectionStart = start;
            SelectionEnd = stop;
        }

        public void SetTextSize(ComplexUnitType unit, float size)
        {
            Paint.TextSize = TypedValue.ApplyDimension(unit, size, Resources.DisplayMetrics);
            RequestLayout();
        }

        public void SetTextColor(Color color)
        {
            TextColors = ColorStateList.ValueOf(color);
            Paint.Color = color;
        }

        public void SetTextColor(ColorStateList colors)
        {
            TextColors = colors;
            Paint.Color = new Color(colors.GetColorForState(GetDrawableState(), colors.DefaultColor));
        }

        public void SetHintTextColor(Color color) => HintTextColors = ColorStateList.ValueOf(color);

        public void SetHighlightColor(Color color) => HighlightColor = color.ToArgb();

        public void SetTypeface(Typeface tf, TypefaceStyle style) => Paint.SetTypeface(Typeface.Create(tf, style));

        public void SetSingleLine() => SetSingleLine(true);

        public void SetSingleLine(bool singleLine)
        {
            SingleLine = singleLine;
            MaxLines = singleLine ? 1 : int.MaxValue;
        }

        public void SetAllCaps(bool allCaps) => AllCaps = allCaps;

        public void SetCursorVisible(bool visible) => CursorVisible = visible;

        public void SetHorizontallyScrolling(bool whether) => HorizontallyScrolling = whether;

        public void SetMaxLines(int maxLines) => MaxLines = maxLines;

        public void SetMinLines(int minLines) => MinLines = minLines;

        public void SetMaxWidth(int maxPixels) => MaxWidth = maxPixels;

        public void SetHeight(int pixels)
        {
            SetMinimumHeight(pixels);
        }

        public Drawable[] GetCompoundDrawables() => (Drawable[])_compoundDrawables.Clone();

        public void SetCompoundDrawables(Drawable left, Drawable top, Drawable right, Drawable bottom)
        {
            _compoundDrawables[0] = left;
            _compoundDrawables[1] = top;
            _compoundDrawables[2] = right;
            _compoundDrawables[3] = bottom;
        }

        public void SetCompoundDrawablesRelative(Drawable start, Drawable top, Drawable end, Drawable bottom) => SetCompoundDrawables(start, top, end, bottom);

        public void SetOnEditorActionListener(IOnEditorActionListener l) => _editorActionListener = l;

        /// <summary>The IME's action key (Done, Next...): the listener and the EditorAction event; true when handled.</summary>
        public virtual bool OnEditorAction(ImeAction actionCode)
        {
            if (_editorActionListener != null && _editorActionListener.OnEditorAction(this, actionCode, null))
            {
                return true;
            }
            if (EditorAction != null)
            {
                var args = new EditorActionEventArgs(false, actionCode, null);
                EditorAction(this, args);
                return args.Handled;
            }
            return false;
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var lines = (AllCaps ? _text.ToUpperInvariant() : _text).Split('\n');
            float textWidth = lines.Max(line => Paint.MeasureText(line));
            int lineCount = Math.Max(MinLines, Math.Min(MaxLines, lines.Length));
            int width = (int)Math.Ceiling(Math.Min(textWidth, MaxWidth)) + PaddingLeft + PaddingRight;
            int height = (int)Math.Ceiling(Math.Max(1, lineCount) * Paint.FontSpacing) + PaddingTop + PaddingBottom;
            SetMeasuredDimension(ResolveSizeAndState(Math.Max(width, MinimumWidth), widthMeasureSpec, 0),
                ResolveSizeAndState(Math.Max(height, MinimumHeight), heightMeasureSpec, 0));
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            float y = PaddingTop - Paint.Ascent();
            foreach (var line in (AllCaps ? _text.ToUpperInvariant() : _text).Split('\n'))
            {
                canvas.DrawText(line, PaddingLeft, y, Paint);
                y += Paint.FontSpacing;
            }
        }

        protected override void DrawableStateChanged()
        {
            base.DrawableStateChanged();
            if (TextColors != null && Paint != null)
            {
                Paint.Color = new Color(TextColors.GetColorForState(GetDrawableState(), TextColors.DefaultColor));
            }
        }

        public partial interface IOnEditorActionListener : IJavaObject
        {
            bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e);
        }

        public partial class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e)
            {
                Handled = handled;
                ActionId = actionId;
                Event = e;
            }

            public bool Handled { get; set; }

            public ImeAction ActionId { get; }

            public KeyEvent Event { get; }
        }
    }

    /// <summary>A text field: focusable, and typing replaces its text.</summary>
    public partial class EditText : TextView
    {
        public EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Focusable = true;
            FocusableInTouchMode = true;
        }

        public EditText(Android.Content.Context context) : base(context)
        {
            Focusable = true;
            FocusableInTouchMode = true;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Up && Enabled)
            {
                RequestFocus();
            }
            return base.OnTouchEvent(e) || Enabled;
        }
    }

    public partial class Button : TextView
    {
        public Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Clickable = true;
        }

        public Button(Android.Content.Context context) : base(context)
        {
            Clickable = true;
        }

        public Button(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
            Clickable = true;
        }
    }

    public partial interface ICheckable : IJavaObject
    {
        bool Checked { get; set; }
    }

    /// <summary>A two-state button: a click toggles Checked, which fires CheckedChange.</summary>
    public abstract partial class CompoundButton : Button, ICheckable
    {
        private bool _checked;

        protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected CompoundButton(Android.Content.Context context) : base(context)
        {
        }

        public virtual bool Checked
        {
            get => _checked;
            set
            {
                if (_checked != value)
                {
                    _checked = value;
                    RefreshDrawableState();
                    CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                }
            }
        }

        public ColorStateList ButtonTintList { get; set; }

        public Drawable ButtonDrawable { get; private set; }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual void Toggle() => Checked = !Checked;

        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }

        public void SetButtonDrawable(Drawable drawable) => ButtonDrawable = drawable;

        public partial class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public partial class CheckBox : CompoundButton
    {
        public CheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public CheckBox(Android.Content.Context context) : base(context)
        {
        }
    }

    /// <summary>A radio button: a click checks it (it does not uncheck itself).</summary>
    public partial class RadioButton : CompoundButton
    {
        public RadioButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public RadioButton(Android.Content.Context context) : base(context)
        {
        }

        public override void Toggle()
        {
            if (!Checked)
            {
                base.Toggle();
            }
        }
    }

    public partial class ToggleButton : CompoundButton
    {
        public ToggleButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ToggleButton(Android.Content.Context context) : base(context)
        {
        }
    }
}
