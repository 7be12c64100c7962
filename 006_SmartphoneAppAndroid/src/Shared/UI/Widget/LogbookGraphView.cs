/*
 * Draws a grid of four status rows by 24 hour columns, plots the status changes on it as a stepped
 * red line, and shows per-status totals at the right. SetData parses a JSON array of changes,
 * derives phases and totals from it, and asks for a redraw. OnDraw lays out the grid and stores
 * each phase's Start and End x positions. Touch handling depends on those positions: a tap selects
 * the phase under the finger, and a horizontal swipe steps to the next or previous phase. Each new
 * selection shades the phase and may raise PhaseChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Newtonsoft.Json.Linq;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device.Gps;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.UI.Widget
{
    public class LogbookGraphView : View
    {
        public event EventHandler PhaseChanged;
        private readonly string _propertyName;

        /// <summary>
        /// Holds the changes from the last SetData, sorted by ChangeTime. While it is null, OnDraw
        /// only clears the background.
        /// </summary>
        List<StateChange> _states;

        /// <summary>
        /// Phases in drawing order. Their Start and End are filled in only by OnDraw, so hit tests
        /// rely on a finished draw.
        /// </summary>
        List<PhaseInfo> _phases;
        List<TotalTime> _totals;
        private PhaseInfo _selectedPhase;

        /// <summary>
        /// The Down position, compared on Up to tell a swipe from a tap.
        /// </summary>
        private float _downXPos;
        private float _downYPos;

        public LogbookGraphView(Context context, string propertyName) : base(context)
        {
            _totals = new List<TotalTime>();
            FocusableInTouchMode = true;
            _propertyName = propertyName;
            SetBackgroundColor(Color.White);
        }

        Color BorderColor => ThemeProvider.SeperatorColor;

        protected override void OnDraw(Canvas canvas)
        {
            var borderPaint = new Paint()
            {
                AntiAlias = true,
                StrokeWidth = 4,
                Color = BorderColor
            };

            var lightPaint = new Paint()
            {
                Color = BorderColor,
                StrokeWidth = 1,
            };

            var textPaint = new Paint()
            {
                Color = ThemeProvider.Foreground,
                StrokeWidth = 3,
                FakeBoldText = true,
                TextSize = 22,
            };

            borderPaint.SetStyle(Paint.Style.Stroke);

            canvas.DrawColor(Color.White);

            if (_states == null)
                return;

            // The plot area leaves 80 px at the left for status labels, 30 at the top for hour
            // labels, and space at the right for totals.
            var rect = new Rect(80, 30, canvas.Width - 35, canvas.Height - 25);

            if (borderPaint != null)
            {
                int rowHeight = rect.Height() / 4;
                var hours = new List<string>()
                {
                    "M", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11",
                    "N", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11",
                    "M"
                };

                var points = new List<float> { rect.Left };
                // Integer division, so the grid shrinks to a whole number of columns. For example,
                // a 500 px wide area gives hourSpace 20 and Right = Left + 480.
                var hourSpace = rect.Width() / (hours.Count - 1);
                rect.Right = rect.Left + (hourSpace * (hours.Count - 1));

                canvas.DrawRect(
                    rect.Left,
                    rect.Top,
                    rect.Right - borderPaint.StrokeWidth + 1,
                    rect.Bottom - borderPaint.StrokeWidth - 1,
                    borderPaint);

                var left = rect.Left + hourSpace;
                // Draws the 23 inner hour lines. points collects the x of all 25 lines, which is
                // one per label.
                for (var i = 0; i < (hours.Count - 2); i++)
                {
                    points.Add(left);
                    canvas.DrawLine(
                        left,
                        rect.Top,
                        left,
                        rect.Bottom - borderPaint.StrokeWidth,
                        lightPaint);
                    left += hourSpace;
                }

                points.Add(rect.Right);

                var states = new List<string>() { "OFF", "SB", "D", "ON" };
                // Join keeps the order of the states list and produces rows only for statuses that
                // have a total. A total of 27 h 5 min prints as 27:05.
                var totals = states.Join(_totals, s => s, t => t.State, (s, t) => new { Status = s, Total = t });

                float top = rect.Top;
                foreach (var item in totals)
                {
                    canvas.DrawText(item.Status, 15, top + 20, textPaint);
                    canvas.DrawText($"{(int)item.Total.Total.TotalHours:00}:{item.Total.Total.Minutes:00}", rect.Right + 5, top + 20, textPaint);
                    canvas.DrawLine(
                        rect.Left,
                        top + rowHeight,
                        rect.Right,
                        top + rowHeight,
                        lightPaint);

                    top += rowHeight;
                }

                for (int h = 0; h < points.Count; h++)
                    canvas.DrawText(hours[h], points[h] - 10, rect.Top - 5, textPaint);

                if (_phases == null || !_phases.Any() || states == null)
                    return;

                lightPaint.Color = Color.Red;
                lightPaint.StrokeWidth = 1;

                var position = states.IndexOf(_phases.First().State) + 1;
                // Finds the middle of the status's row. With index 2, rowHeight 50 and Top 30:
                // position 3 gives 30 + 150 - 50 + 25 = 155.
                var y = rect.Top + (position * rowHeight) - rowHeight + (rowHeight / 2);
                float xPath = rect.Left;
                // Start and End are stored on each phase so ProcessTap can find the phase under a
                // tap.
                _phases[0].Start = xPath;

                xPath += GetHourLength(_phases[0].Length.TotalMinutes, hourSpace);

                var path = new Path();
                path.MoveTo(rect.Left, y);
                path.LineTo(xPath, y);
                _phases[0].End = xPath;

                foreach (var phase in _phases.Skip(1))
                {
                    position = states.IndexOf(phase.State) + 1;
                    y = rect.Top + (position * rowHeight) - rowHeight + (rowHeight / 2);

                    path.LineTo(xPath, y);
                    phase.Start = xPath;
                    // A later phase with zero length runs to the right edge of the grid.
                    if (phase.Length == TimeSpan.Zero)
                        xPath = rect.Right;
                    else
                        xPath += (float)GetHourLength(phase.Length.TotalMinutes, hourSpace);

                    path.LineTo(xPath, y);
                    phase.End = xPath;
                }

                lightPaint.SetStyle(Paint.Style.Stroke);
                canvas.DrawPath(path, lightPaint);

                if (_selectedPhase != null)
                {
                    var selectedRectPaint = new Paint() { Color = Color.Green, Alpha = 64 };
                    selectedRectPaint.Alpha = 64;
                    canvas.DrawRect(_selectedPhase.Start, rect.Top, _selectedPhase.End, rect.Bottom - borderPaint.StrokeWidth, selectedRectPaint);
                }
            }
        }

        /// <summary>
        /// Converts minutes to pixels as whole hours plus whole quarter hours, dropping leftover
        /// minutes. For example, 135 minutes with horizontalSpace 40 gives 80 + 40 * 1 / 4 = 90.
        /// </summary>
        private float GetHourLength(double elapsedMinutes, int horizontalSpace)
        {
            var remainMins = elapsedMinutes % 60;
            var hours = (elapsedMinutes - remainMins) / 60;

            var size = (int)(remainMins / 15);

            return (float)hours * horizontalSpace + ((horizontalSpace * size) / 4);
        }

        /// <summary>
        /// Clears the old data and selection. If the string form of data parses as a JSON array, it
        /// builds changes from each element's "id", "status" and "dateTime" (converted to local
        /// time), sorts them, and derives phases and totals. Invalidate runs in every case, so null
        /// data redraws a blank background.
        /// </summary>
        public void SetData(object data)
        {
            _states = null;
            _phases = null;
            _selectedPhase = null;

            if (data != null)
            {
                var loaded = data.ToString().DeserializeJsonString<JArray>();
                if (loaded != null)
                {
                    _states = loaded.Select(s =>
                          new StateChange
                          {
                              Id = s["id"].ToString(),
                              State = s["status"].ToString(),
                              ChangeTime = s.Value<DateTime>("dateTime").ToLocalTime()
                          }).OrderBy(s => s.ChangeTime).ToList();

                    var phases = _states.GetPhases();
                    _totals = phases.GetTotals();
                    _phases = phases.Select(p => new PhaseInfo(p)).ToList();
                    _selectedPhase = null;
                }
            }

            Invalidate();
        }

        /// <summary>
        /// Returning true on Down keeps the rest of the gesture coming here. On Up, moving more
        /// than 50 px right selects the next phase and moving more than 50 px left selects the
        /// previous one. A shorter movement counts as a tap.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            var x = e.GetX();
            var y = e.GetY();

            if (e.Action == MotionEventActions.Down)
            {
                _downXPos = x;
                _downYPos = y;
                return true;
            }

            if (e.Action == MotionEventActions.Up)
            {
                float xDiff = x - _downXPos;

                if (xDiff > 50)
                    SwitchPhase(1);
                else if (xDiff < -50)
                    SwitchPhase(-1);
                else
                    ProcessTap(x, y);
            }

            return true;
        }


        /// <summary>
        /// Selects the first phase whose drawn Start..End span contains x; y is not used. A tap
        /// outside every span keeps the current selection.
        /// </summary>
        private void ProcessTap(float x, float y)
        {
            if (_phases != null)
            {
                var selectedPhase =
                    _phases.FirstOrDefault(p => p.Start <= x && p.End >= x);

                if (selectedPhase != null)
                {
                    _selectedPhase = selectedPhase;
                    Invalidate();
                    UpdateSelectedPhase();
                }
            }
        }

        /// <summary>
        /// Raises PhaseChanged only when the selected phase's Id matches one of the loaded changes.
        /// </summary>
        private void UpdateSelectedPhase()
        {
            if (_states.FirstOrDefault(s => s.Id == _selectedPhase.Id) == null)
                return;

            PhaseChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Needs a selected phase. Returns the JSON entry in this view's view-model property whose
        /// "id" matches that phase. Returns null when the property is not a JSON array.
        /// </summary>
        public JToken GetSelectedPhase(DynamicFormViewModelShared viewModel)
        {
            var state = _states.FirstOrDefault(s => s.Id == _selectedPhase.Id);

            if (viewModel.PropertyBag[_propertyName] is JArray recordStatusArray)
                return recordStatusArray.FirstOrDefault(s => s["id"].ToString() == state.Id);
            return null;
        }

        /// <summary>
        /// Steps the selection within _phases and ignores steps past either end. Nothing moves
        /// until a tap has selected a phase.
        /// </summary>
        private void SwitchPhase(int movement)
        {
            if (_states == null || !_states.Any())
                return;

            if (_selectedPhase != null)
            {
                var currentPhase = _phases.FirstOrDefault(fp => fp.Id == _selectedPhase.Id);
                var position = _phases.IndexOf(currentPhase);

                if (position == 0 && movement < 0)
                    return;

                if (position >= _phases.Count - 1 && movement > 0)
                    return;

                position = position + movement;

                _selectedPhase = _phases[position];
                Invalidate();
                UpdateSelectedPhase();
            }
        }
    }

    /// <summary>
    /// Id, State and Length come from a LogbookPhase. Start and End are the phase's pixel range,
    /// set during drawing.
    /// </summary>
    public class PhaseInfo
    {
        public string Id { get; set; }
        public string State { get; set; }
        public TimeSpan Length { get; set; }

        public float Start { get; set; }
        public float End { get; set; }

        public PhaseInfo(LogbookPhase lp)
        {
            Id = lp.Id;
            State = lp.State;
            Length = lp.Length;
        }

        public PhaseInfo()
        {
        }
    }
}
