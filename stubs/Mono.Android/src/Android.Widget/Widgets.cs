// Stand-in for the Android layout widgets (Mono.Android): LinearLayout, FrameLayout, RelativeLayout, GridLayout, ScrollView, the pickers; members the app and the bindings call only.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    /// <summary>Stacks its children along its orientation; weights share out what is left.</summary>
    public partial class LinearLayout : Android.Views.ViewGroup
    {
        public LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public LinearLayout(Android.Content.Context context) : base(context)
        {
        }

        public LinearLayout(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
        }

        public LinearLayout(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public LinearLayout(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr)
        {
        }

        public Orientation Orientation { get; set; } = Orientation.Horizontal;

        public GravityFlags Gravity { get; private set; } = GravityFlags.Start | GravityFlags.Top;

        public Drawable DividerDrawable { get; private set; }

        /// <summary>The total the children's weights are shares of (0: the sum of their weights).</summary>
        public float WeightSum { get; set; }

        public void SetGravity(GravityFlags gravity) => Gravity = gravity;

        public void SetHorizontalGravity(GravityFlags horizontalGravity) => Gravity = (Gravity & GravityFlags.FillVertical) | (horizontalGravity & ~GravityFlags.FillVertical);

        public void SetDividerDrawable(Drawable divider) => DividerDrawable = divider;

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => Orientation == Orientation.Vertical
            ? new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            : new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            bool vertical = Orientation == Orientation.Vertical;
            var children = Children.Where(c => c.Visibility != ViewStates.Gone).ToList();
            int along = 0;
            int across = 0;
            float weights = 0;
            foreach (var child in children)
            {
                MeasureChild(child, widthMeasureSpec, heightMeasureSpec);
                along += vertical ? child.MeasuredHeight + Margins(child).TopMargin + Margins(child).BottomMargin : child.MeasuredWidth + Margins(child).LeftMargin + Margins(child).RightMargin;
                across = Math.Max(across, vertical ? child.MeasuredWidth + Margins(child).LeftMargin + Margins(child).RightMargin : child.MeasuredHeight + Margins(child).TopMargin + Margins(child).BottomMargin);
                weights += (child.LayoutParameters as LayoutParams)?.Weight ?? 0;
            }
            int alongSpec = vertical ? heightMeasureSpec : widthMeasureSpec;
            int padding = vertical ? PaddingTop + PaddingBottom : PaddingLeft + PaddingRight;
            if (weights > 0 && MeasureSpec.GetMode(alongSpec) == MeasureSpecMode.Exactly)
            {
                int spare = MeasureSpec.GetSize(alongSpec) - padding - along;
                foreach (var child in children.Where(c => ((c.LayoutParameters as LayoutParams)?.Weight ?? 0) > 0))
                {
                    int share = Math.Max(0, (vertical ? child.MeasuredHeight : child.MeasuredWidth) + (int)(spare * ((LayoutParams)child.LayoutParameters).Weight / (WeightSum > 0 ? WeightSum : weights)));
                    var exact = MeasureSpec.MakeMeasureSpec(share, MeasureSpecMode.Exactly);
                    child.Measure(vertical ? MeasureSpec.MakeMeasureSpec(child.MeasuredWidth, MeasureSpecMode.Exactly) : exact, vertical ? exact : MeasureSpec.MakeMeasureSpec(child.MeasuredHeight, MeasureSpecMode.Exactly));
                }
                along = MeasureSpec.GetSize(alongSpec) - padding;
            }
            int width = (vertical ? across : along) + PaddingLeft + PaddingRight;
            int height = (vertical ? along : across) + PaddingTop + PaddingBottom;
            SetMeasuredDimension(ResolveSizeAndState(Math.Max(width, MinimumWidth), widthMeasureSpec, 0), ResolveSizeAndState(Math.Max(height, MinimumHeight), heightMeasureSpec, 0));
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            bool vertical = Orientation == Orientation.Vertical;
            int position = vertical ? PaddingTop : PaddingLeft;
            foreach (var child in Children.Where(c => c.Visibility != ViewStates.Gone))
            {
                var margins = Margins(child);
                if (vertical)
                {
                    int top = position + margins.TopMargin;
                    child.LayoutTo(PaddingLeft + margins.LeftMargin, top, PaddingLeft + margins.LeftMargin + child.MeasuredWidth, top + child.MeasuredHeight);
                    position = top + child.MeasuredHeight + margins.BottomMargin;
                }
                else
                {
                    int left = position + margins.LeftMargin;
                    child.LayoutTo(left, PaddingTop + margins.TopMargin, left + child.MeasuredWidth, PaddingTop + margins.TopMargin + child.MeasuredHeight);
                    position = left + child.MeasuredWidth + margins.RightMargin;
                }
            }
        }

        private static MarginLayoutParams Margins(View child) => child.LayoutParameters as MarginLayoutParams ?? new MarginLayoutParams(0, 0);

        public new partial class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, float weight) : base(width, height)
            {
                Weight = weight;
            }

            public float Weight { get; set; }

            public GravityFlags Gravity { get; set; } = (GravityFlags)(-1);
        }
    }

    /// <summary>Places its children over each other, at its top left.</summary>
    public partial class FrameLayout : Android.Views.ViewGroup
    {
        public FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public FrameLayout(Android.Content.Context context) : base(context)
        {
        }

        public FrameLayout(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
        }

        public FrameLayout(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

        public new partial class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    public enum LayoutRules
    {
        AlignParentTop = 10,
    }

    public partial class RelativeLayout : Android.Views.ViewGroup
    {
        public RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public RelativeLayout(Android.Content.Context context) : base(context)
        {
        }

        public new partial class LayoutParams : ViewGroup.MarginLayoutParams
        {
            private readonly Dictionary<LayoutRules, int> _rules = new Dictionary<LayoutRules, int>();

            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public void AddRule(LayoutRules verb) => _rules[verb] = -1;
        }
    }

    /// <summary>Places its children in a grid of RowCount × ColumnCount cells, in order or by their row/column specs.</summary>
    public partial class GridLayout : Android.Views.ViewGroup
    {
        public GridLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public GridLayout(Android.Content.Context context) : base(context)
        {
        }

        public const int Undefined = int.MinValue;

        public int ColumnCount { get; set; } = Undefined;

        public int RowCount { get; set; } = Undefined;

        public static Spec InvokeSpec(int start, int size) => new Spec(start, size, 0);

        public partial class Spec : Java.Lang.Object
        {
            internal Spec(int start, int size, float weight)
            {
                Start = start;
                Size = size;
                Weight = weight;
            }

            public int Start { get; }

            public int Size { get; }

            public float Weight { get; }
        }

        public new partial class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(Spec rowSpec, Spec columnSpec) : base(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
            {
                RowSpec = rowSpec;
                ColumnSpec = columnSpec;
            }

            public Spec RowSpec { get; set; }

            public Spec ColumnSpec { get; set; }
        }
    }

    /// <summary>A frame that scrolls its one child vertically.</summary>
    public partial class ScrollView : FrameLayout
    {
        public ScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ScrollView(Android.Content.Context context) : base(context)
        {
        }

        public ScrollView(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ScrollView(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public int ScrollX { get; private set; }

        public int ScrollY { get; private set; }

        public bool FillViewport { get; set; }

        public void ScrollTo(int x, int y)
        {
            ScrollX = x;
            ScrollY = y;
        }

        protected override void MeasureChild(View child, int parentWidthMeasureSpec, int parentHeightMeasureSpec)
        {
            base.MeasureChild(child, parentWidthMeasureSpec, MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
        }
    }

    /// <summary>Picks a date; the runner (or the app) sets it with UpdateDate.</summary>
    public partial class DatePicker : FrameLayout
    {
        public DatePicker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public DatePicker(Android.Content.Context context) : base(context)
        {
        }

        public bool CalendarViewShown { get; set; }

        public bool SpinnersShown { get; set; } = true;

        public int Year { get; private set; } = System.DateTime.Today.Year;

        /// <summary>The month, 0 to 11 as on Android.</summary>
        public int Month { get; private set; } = System.DateTime.Today.Month - 1;

        public int DayOfMonth { get; private set; } = System.DateTime.Today.Day;

        public System.DateTime DateTime
        {
            get => new System.DateTime(Year, Month + 1, DayOfMonth);
            set => UpdateDate(value.Year, value.Month - 1, value.Day);
        }

        public event EventHandler<DateChangedEventArgs> DateChanged;

        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            Year = year;
            Month = month;
            DayOfMonth = dayOfMonth;
            DateChanged?.Invoke(this, new DateChangedEventArgs(year, month, dayOfMonth));
        }

        public partial class DateChangedEventArgs : EventArgs
        {
            public DateChangedEventArgs(int year, int monthOfYear, int dayOfMonth)
            {
                Year = year;
                MonthOfYear = monthOfYear;
                DayOfMonth = dayOfMonth;
            }

            public int Year { get; }

            public int MonthOfYear { get; }

            public int DayOfMonth { get; }
        }
    }

    /// <summary>Picks a time of day.</summary>
    public partial class TimePicker : FrameLayout
    {
        public TimePicker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public TimePicker(Android.Content.Context context) : base(context)
        {
        }

        public int Hour { get; set; } = System.DateTime.Now.Hour;

        public int Minute { get; set; } = System.DateTime.Now.Minute;

        public Java.Lang.Integer CurrentHour
        {
            get => new Java.Lang.Integer(Hour);
            set => Hour = value.IntValue();
        }

        public Java.Lang.Integer CurrentMinute
        {
            get => new Java.Lang.Integer(Minute);
            set => Minute = value.IntValue();
        }

        public bool Is24HourView { get; private set; }

        public void SetIs24HourView(Java.Lang.Boolean is24HourView) => Is24HourView = is24HourView.BooleanValue();
    }

    /// <summary>Holds radio buttons; checking one unchecks the others.</summary>
    public partial class RadioGroup : LinearLayout
    {
        private bool _checking;

        public RadioGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Orientation = Orientation.Vertical;
        }

        public RadioGroup(Android.Content.Context context) : base(context)
        {
            Orientation = Orientation.Vertical;
        }

        public int CheckedRadioButtonId { get; private set; } = -1;

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public override void AddView(View child, int index, ViewGroup.LayoutParams @params)
        {
            base.AddView(child, index, @params);
            if (child is RadioButton button)
            {
                // as Android, a child without an id gets a generated one, by which Check finds it
                if (button.Id == NoId)
                {
                    button.Id = GenerateViewId();
                }
                button.CheckedChange += (sender, args) =>
                {
                    if (args.IsChecked && !_checking)
                    {
                        Check(button.Id);
                    }
                };
                if (button.Checked)
                {
                    Check(button.Id);
                }
            }
        }

        /// <summary>Checks the button with that id (-1 clears) and unchecks the others.</summary>
        public void Check(int id)
        {
            _checking = true;
            try
            {
                foreach (var button in Children.OfType<RadioButton>())
                {
                    button.Checked = button.Id == id && id != -1;
                }
            }
            finally
            {
                _checking = false;
            }
            if (CheckedRadioButtonId != id)
            {
                CheckedRadioButtonId = id;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(this, id));
            }
        }

        public partial class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(RadioGroup group, int checkedId)
            {
                Group = group;
                CheckedId = checkedId;
            }

            public RadioGroup Group { get; }

            public int CheckedId { get; }
        }
    }

    public partial class Space : Android.Views.View
    {
        public Space(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Space(Android.Content.Context context) : base(context)
        {
        }
    }
}
