using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Smartphone.App.Android.Business.Controls.Framework;
using Smartphone.App.Android.Business.Controls.LayoutControls;
using Smartphone.App.Android.Business.Controls.PelsaroControls;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.App.Android.UI.Activities
{
    /// <summary>
    /// Holds the panels of the main activity that every page is laid into (top, middle, list and bottom),
    /// and looks after the focus of the page's controls and the soft keyboard.
    /// </summary>
    public class PanelManager
    {
        private readonly MainActivity _activity;
        private readonly ScrollView _scrollView;
        private readonly LinearLayout[] _panels;
        private readonly Dictionary<LinearLayout, LinearLayout.LayoutParams> _originalLayoutParams = new Dictionary<LinearLayout, LinearLayout.LayoutParams>();
        private readonly Dictionary<LinearLayout, GravityFlags> _originalGravity = new Dictionary<LinearLayout, GravityFlags>();
        private readonly Dictionary<LinearLayout, float> _originalWeightSum = new Dictionary<LinearLayout, float>();

        private string _lastFocus;

        public PanelManager(MainActivity activity)
        {
            _activity = activity;
            _scrollView = activity.FindViewById<ScrollView>(Resource.Id.main_layout_scroll);

            var top = activity.FindViewById<LinearLayout>(Resource.Id.top_layout);
            var middle = activity.FindViewById<LinearLayout>(Resource.Id.middle_layout);
            var list = activity.FindViewById<LinearLayout>(Resource.Id.list_layout);
            var bottom = activity.FindViewById<LinearLayout>(Resource.Id.bottom_layout);

            TopLayout = top;
            MiddleLayout = middle;
            ListLayout = list;
            BottomLayout = bottom;
            _panels = new[] { top, middle, list, bottom };

            // Stack pages lay their outer stack panel straight into a panel and change its layout params and gravity,
            // (and the weight sum), so keep what the layout gave each panel
            foreach (var panel in _panels)
            {
                _originalLayoutParams[panel] = CopyLayoutParams(panel.LayoutParameters);
                _originalGravity[panel] = panel.Gravity;
                _originalWeightSum[panel] = panel.WeightSum;
            }

            RestoreOriginalLayoutParams();
        }

        public ViewGroup TopLayout { get; }

        public ViewGroup MiddleLayout { get; }

        public ViewGroup ListLayout { get; }

        public ViewGroup BottomLayout { get; }

        /// <summary>
        /// Adds a row of the page to the panel of its location
        /// </summary>
        public void AddView(PanelLocation location, View view)
        {
            var panel = GetPanel(location);

            // Cached views may still hang off the panel of the previous page
            (view.Parent as ViewGroup)?.RemoveView(view);
            panel.AddView(view);
        }

        /// <summary>
        /// Removes the views of the previous page and shows every panel again
        /// </summary>
        public void ClearViews()
        {
            foreach (var panel in _panels)
            {
                panel.RemoveAllViews();
                panel.Visibility = ViewStates.Visible;
            }

            _scrollView.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Gives each panel back the layout params, gravity and weight sum it had in the layout
        /// </summary>
        public void RestoreOriginalLayoutParams()
        {
            foreach (var panel in _panels)
            {
                panel.LayoutParameters = CopyLayoutParams(_originalLayoutParams[panel]);
                panel.SetGravity(_originalGravity[panel]);
                panel.WeightSum = _originalWeightSum[panel];
            }

            _scrollView.FillViewport = false;
        }

        /// <summary>
        /// Hides the panels that hold nothing, so that the others can take their room
        /// </summary>
        public void SetPanelVisibilityForNoChild()
        {
            foreach (var panel in _panels)
            {
                panel.Visibility = panel.ChildCount > 0 ? ViewStates.Visible : ViewStates.Gone;
            }

            _scrollView.Visibility = MiddleLayout.Visibility;
        }

        /// <summary>
        /// Lets the middle panel scroll its content, or makes it fill the screen (for a full screen signature)
        /// </summary>
        public void SetScrollViewLayoutParams(bool scrollable)
        {
            MiddleLayout.LayoutParameters.Height = scrollable ? ViewGroup.LayoutParams.WrapContent : ViewGroup.LayoutParams.MatchParent;
            _scrollView.FillViewport = !scrollable;
            MiddleLayout.RequestLayout();
        }

        /// <summary>
        /// Hides the soft keyboard
        /// </summary>
        public void HideSip()
        {
            var inputMethodManager = (InputMethodManager)_activity.GetSystemService(Context.InputMethodService);
            var windowToken = (_activity.CurrentFocus ?? _activity.Window.DecorView).WindowToken;
            if (inputMethodManager != null && windowToken != null)
            {
                inputMethodManager.HideSoftInputFromWindow(windowToken, HideSoftInputFlags.None);
            }
        }

        /// <summary>
        /// Remembers the control that has the focus, to give it back once the page is laid out again
        /// </summary>
        public void SaveFocus()
        {
            _lastFocus = null;
            for (var view = _activity.CurrentFocus; view != null; view = view.Parent as View)
            {
                if (!string.IsNullOrEmpty(view.ContentDescription))
                {
                    _lastFocus = view.ContentDescription;
                    break;
                }
            }
        }

        /// <summary>
        /// Forgets the saved focus (a new page gets its default focus)
        /// </summary>
        public void ClearLastFocus()
        {
            _lastFocus = null;
        }

        /// <summary>
        /// Takes the focus off the control that has it
        /// </summary>
        public void ClearFocus()
        {
            _activity.CurrentFocus?.ClearFocus();
        }

        /// <summary>
        /// Gives the focus back to the saved control, or the page's default focus when none was saved
        /// </summary>
        public void RestoreFocus(DynamicFormViewModelShared vm, IEnumerable<IWrapper> controls)
        {
            SetDefaultFocus(vm, controls, _lastFocus);
        }

        /// <summary>
        /// Focuses the named control, or when no name is given the control the page focuses by default:
        /// the first control marked as having the default focus, else (FirstEmptyTextBox pages) the first empty text box
        /// </summary>
        public void SetDefaultFocus(DynamicFormViewModelShared vm, IEnumerable<IWrapper> controls, string controlName)
        {
            var wrappers = controls.Where(c => c != null).ToList();
            var page = vm?.CurrentProcess?.CurrentPage;

            if (string.IsNullOrEmpty(controlName) && page != null)
            {
                var pageControls = page.PageLayout != null ? page.PageLayout.GetControlSet() : page.Controls.Cast<IValueControl>().ToList();
                controlName = pageControls.FirstOrDefault(c => c != null && c.HasDefaultFocus && wrappers.Any(w => w.HasControl(c.ControlName)))?.ControlName;

                if (controlName == null && page.FocusType == FocusType.FirstEmptyTextBox)
                {
                    controlName = wrappers.FirstOrDefault(w =>
                        w is PelsaroEditText editText && string.IsNullOrEmpty(editText.Text) && IsFocusable(editText.GetFocusableView()) ||
                        w is LayoutTextbox textbox && string.IsNullOrEmpty(textbox.Text) && IsFocusable(textbox.GetFocusableView()))?.ControlName;
                }
            }

            if (string.IsNullOrEmpty(controlName))
            {
                return;
            }

            var wrapper = wrappers.FirstOrDefault(w => w.HasControl(controlName));
            var view = wrapper is PelsaroEditText pelsaroEditText ? pelsaroEditText.GetFocusableView()
                : wrapper is LayoutTextbox layoutTextbox ? layoutTextbox.GetFocusableView()
                : FindViewByContentDescription(controlName);

            if (IsFocusable(view))
            {
                view.RequestFocus();
            }
        }

        /// <summary>
        /// Turns the page's next button (the control named DynamicPage.NEXT_BUTTON) on or off
        /// </summary>
        public void SetNextButtonEnabled(bool enabled)
        {
            var nextButton = FindViewByTag<View>(DynamicPage.NEXT_BUTTON);
            if (nextButton != null)
            {
                SetEnabled(nextButton, enabled);
            }
        }

        /// <summary>
        /// Finds the view of the page of the given type whose tag is the given one
        /// </summary>
        public T FindViewByTag<T>(string tag) where T : View
        {
            return _panels.Select(panel => FindView<T>(panel, view => tag == view.Tag?.ToString())).FirstOrDefault(view => view != null);
        }

        private View FindViewByContentDescription(string controlName)
        {
            return _panels.Select(panel => FindView<View>(panel, view => view.ContentDescription == controlName)).FirstOrDefault(view => view != null);
        }

        private LinearLayout GetPanel(PanelLocation location)
        {
            switch (location)
            {
                case PanelLocation.Top:
                    return (LinearLayout)TopLayout;

                case PanelLocation.Bottom:
                    return (LinearLayout)BottomLayout;

                default:
                    return (LinearLayout)MiddleLayout;
            }
        }

        private static T FindView<T>(View view, Func<View, bool> match) where T : View
        {
            if (view is T found && match(view))
            {
                return found;
            }

            if (view is ViewGroup group)
            {
                for (var i = 0; i < group.ChildCount; i++)
                {
                    var child = FindView<T>(group.GetChildAt(i), match);
                    if (child != null)
                    {
                        return child;
                    }
                }
            }

            return null;
        }

        private static bool IsFocusable(View view)
        {
            return view != null && view.Enabled && view.IsShown;
        }

        private static void SetEnabled(View view, bool enabled)
        {
            view.Enabled = enabled;
            if (view is ViewGroup group)
            {
                for (var i = 0; i < group.ChildCount; i++)
                {
                    SetEnabled(group.GetChildAt(i), enabled);
                }
            }
        }

        private static LinearLayout.LayoutParams CopyLayoutParams(ViewGroup.LayoutParams source)
        {
            var copy = new LinearLayout.LayoutParams(source.Width, source.Height);
            if (source is ViewGroup.MarginLayoutParams margins)
            {
                copy.SetMargins(margins.LeftMargin, margins.TopMargin, margins.RightMargin, margins.BottomMargin);
            }

            if (source is LinearLayout.LayoutParams linear)
            {
                copy.Weight = linear.Weight;
                copy.Gravity = linear.Gravity;
            }

            return copy;
        }
    }
}
