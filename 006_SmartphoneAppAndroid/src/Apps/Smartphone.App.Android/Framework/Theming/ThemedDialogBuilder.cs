/*
 * Builds themed, untitled Android dialogs. The outer builder owns one Dialog, and the nested
 * progress and alert builders inflate their layouts, theme them and hand the root view back
 * through SetView. Callers chain setters on a nested builder and then call Display. Display shows
 * the dialog only while the context is a MainActivity that isn't finishing. Alert button clicks
 * dismiss and dispose the dialog before running the caller's action, while Cancel tears the dialog
 * down without any click.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using Android.Content.Res;
using Smartphone.App.Android.Framework.Graphics;
using Smartphone.App.Android.Framework.Util;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.App.Android.UI.Activities;

namespace Smartphone.App.Android.Framework.Theming
{
    public class ThemedDialogBuilder
    {
        private const int OPTION_ICON_WIDTH  = 90;
        private const int OPTION_ICON_HEIGHT = 90;

        /// <summary>
        /// One Dialog per builder, created in the constructor. Dismiss and Cancel both dispose it,
        /// and nothing creates a new one.
        /// </summary>
        private Dialog   _dialog;
        private Context  _context;
        private bool     _isPicker;

        /// <summary>
        /// The dialog has no title bar and ignores touches outside it. isPicker is passed on to the
        /// nested builders and also turns off the width setting in SetView.
        /// </summary>
        public ThemedDialogBuilder(Context context, bool isPicker = false)
        {
            _isPicker = isPicker;
            _dialog = new Dialog(context);
            _dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            _dialog.SetCanceledOnTouchOutside(false);
            _context = context;
        }

        public ProgressDialogBuilder Progress (string message)
        {
            return (new ProgressDialogBuilder(context:_context, builder:this)).SetMessage(message);
        }

        public AlertDialogBuilder Alert (string title, string message, bool disableBackButton = false)
        {
            return new AlertDialogBuilder(_context, this, _isPicker, disableBackButton)
                                          .SetTitle(title).SetMessage(message);
        }

        public AlertDialogBuilder Alert (View custom)
        {
            return new AlertDialogBuilder(_context, this, _isPicker, false).SetView(custom);
        }

        /// <summary>
        /// Installs a key listener that swallows Back, so Back no longer cancels the dialog.
        /// AlertDialogBuilder calls this when disableBackButton is true.
        /// </summary>
        public void SetOnLeyListner()
        {
            _dialog.SetOnKeyListener(new DialogInterfaceOnKeyListener());
        }

        public void Cancel()
        {
            _dialog?.Cancel();
            _dialog?.Dispose();
        }

        public Dialog Display(Action dismissedAction = null)
        {
            if (dismissedAction != null)
            {
                // The handler is declared before it is assigned so the lambda can unsubscribe
                // itself when the sender is the Dialog. The first dismissal removes it, so later
                // dismissals don't run dismissedAction again.
                EventHandler handler = null;

                handler = new EventHandler((sender, args) =>
                {
                    var dialog = sender as Dialog;
                    if (dialog != null)
                    {
                        dialog.DismissEvent -= handler;
                    }
                    dismissedAction();
                });
                
                _dialog.DismissEvent += handler;
            }

            // When the context isn't a MainActivity, or the activity is finishing, the dialog is
            // never shown and dismissedAction runs at once. The unshown Dialog is still returned.
            var mainActivity = _context as MainActivity;
            if (mainActivity != null && !mainActivity.IsFinishing)
            {
                _dialog.Show();
            }
            else
            {
                dismissedAction?.Invoke();
            }

            return _dialog;
        }

        protected void SetView(View view)
        {
            _dialog.SetContentView(view);
            // Portrait is the default when no current activity is known. Unless the dialog is a
            // picker or the activity requests Landscape, the window width comes from
            // GetDispayWidth with a 0.97 scale and the height wraps the content. Other
            // orientations, such as sensor-based ones, count as non-Landscape here.
            ScreenOrientation currentOrientation = ScreenOrientation.Portrait;
            if (Business.ApplicationState.Instance.CurrentActivity != null)
                currentOrientation = Business.ApplicationState.Instance.CurrentActivity.RequestedOrientation;
            if (!_isPicker && currentOrientation != ScreenOrientation.Landscape)
            {
                Window window = _dialog.Window;
                window.SetLayout(_context.GetDispayWidth(scale: 0.97f), ViewGroup.LayoutParams.WrapContent);             
            }
        }

        protected void Dismiss()
        {
            // Disposes the dialog right after dismissing it; alert button handlers call this.
            _dialog.Dismiss();
            _dialog.Dispose();
        }

        /// <summary>
        /// Holds only a message and a spinner, and nothing in it dismisses the dialog. It ends
        /// through Cancel or through the Dialog that Display returns.
        /// </summary>
        public class ProgressDialogBuilder
        {
            private readonly ThemedDialogBuilder _builder;
            private readonly TextView _message;

            public ProgressDialogBuilder(Context context, ThemedDialogBuilder builder)
            {
                _builder = builder;

                var root = LayoutInflater.From(context).Inflate(Resource.Layout.progress_dialog, null);
                root.Background = new ColorDrawable(ThemeProvider.Background);

                _message = root.FindViewById<TextView>(Resource.Id.dialogMessage);
                _message.Theme();

                var spinner = root.FindViewById<ProgressBar>(Resource.Id.dialogSpinner);
                // Mutate gives this spinner its own drawable state, so the highlight tint doesn't
                // carry over to other views sharing the same drawable.
                spinner.IndeterminateDrawable.Mutate().SetColorFilter(ThemeProvider.Highlight, PorterDuff.Mode.SrcAtop);

                _builder.SetView(root);
            }

            public ProgressDialogBuilder SetMessage(string message)
            {
                _message.Text = message;
                return this;
            }

            public void Cancel()
            {
                _builder.Cancel();
                _message.Dispose();
            }

            public Dialog Display(Action dismissedAction = null)
            {
                return _builder.Display(dismissedAction);
            }
        }

        public class AlertDialogBuilder
        {
            private readonly ThemedDialogBuilder _builder;
            private readonly View _topPanel;
            private readonly ScrollView _middlePanel;
            private readonly View _bottomPanel;
            private readonly TextView _header;
            private readonly ImageView _headerIcon;
            private readonly TextView _message;
            private readonly Button _positiveButton;
            private readonly Button _negativeButton;

            private bool _isPicker;

            /// <summary>
            /// Inflates the alert layout and paints the top panel, bottom panel and buttons white
            /// over the theme background. In picker mode it strips the message padding and makes
            /// the middle panel fill its parent with no padding.
            /// </summary>
            public AlertDialogBuilder(Context context, ThemedDialogBuilder builder, bool isPicker, bool disableBackButton = false)
            {
                _builder = builder;
                _isPicker = isPicker;
                if (disableBackButton) _builder.SetOnLeyListner();
                var root = LayoutInflater.From(context).Inflate(Resource.Layout.alert_dialog, null);
                root.Background = new ColorDrawable(ThemeProvider.Background);

                _topPanel = root.FindViewById(Resource.Id.dialogTopPanel);
                _topPanel.Background = new ColorDrawable(Color.White);

                _middlePanel = root.FindViewById<ScrollView>(Resource.Id.dialogMiddlePanel);
                
                _header = root.FindViewById<TextView>(Resource.Id.dialogHeader);
                _header.Theme(FontProvider.SemiBoldTypeface, ThemeProvider.Foreground);

                _headerIcon = root.FindViewById<ImageView>(Resource.Id.dialogHeaderIcon);

                _message = root.FindViewById<TextView>(Resource.Id.dialogMessage);
                _message.SetTextColor(ThemeProvider.TextFieldIconColor);
                _message.Theme(FontProvider.MediumTypeface);
                
                _bottomPanel = root.FindViewById(Resource.Id.dialogBottomPanel);
                _bottomPanel.Background = new ColorDrawable(Color.White);

                _positiveButton = root.FindViewById<Button>(Resource.Id.dialogPositiveButton);
                _positiveButton.Theme(FontProvider.SemiBoldTypeface, backgroundColor: Color.White);

                _negativeButton = root.FindViewById<Button>(Resource.Id.dialogNegativeButton);
                _negativeButton.Theme(FontProvider.SemiBoldTypeface, backgroundColor: Color.White);

                if (isPicker)
                {
                    root.FindViewById<LinearLayout>(Resource.Id.messageLayout).SetPadding(0, 0, 0, 0);
                    _middlePanel.LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
                    _middlePanel.SetPadding(0, 0, 0, 0);
                }

                _builder.SetView(root);
            }

            public AlertDialogBuilder SetView(View v)
            {
                // Clears the middle panel first, so each call replaces its content instead of
                // stacking views.
                _middlePanel.RemoveAllViews();
                _middlePanel.AddView(v);
                return this;
            }

            public AlertDialogBuilder SetMessage(string message)
            {
                _message.Text = message;
                return this;
            }

            public AlertDialogBuilder SetTitle(string title)
            {
                _header.Text = title;
                return this;
            }

            public AlertDialogBuilder SetTitleIcon(VectorTitle title)
            {
                Color color = ThemeProvider.Foreground;
                // A non-empty Color string is parsed with Color.ParseColor, which throws on a
                // format it doesn't recognise; otherwise the theme foreground is used. Only the
                // first character of VectorIcon is drawn, in the given Font.
                if (!string.IsNullOrEmpty(title.Color))
                {
                    color = Color.ParseColor(title.Color);
                }

                _headerIcon.Visibility = ViewStates.Visible;
                _headerIcon.SetImageDrawable(new TextDrawable(title.VectorIcon[0], color, title.Font));
               
                return this;
            }

            public AlertDialogBuilder SetPositiveButton(string buttonText, Action click = null, bool useCaps = true)
            {
                _positiveButton.Text = buttonText;
                // Each call adds another click handler rather than replacing the earlier one.
                // Every handler dismisses the dialog and runs its own action.
                _positiveButton.Click += CreateEventHandler(click);
                _positiveButton.SetAllCaps(useCaps);
                return this;
            }

            public AlertDialogBuilder SetNegativeButton(string buttonText, Action click = null, bool useCaps = true)
            {
                _negativeButton.Text = buttonText;
                _negativeButton.Click += CreateEventHandler(click);
                _negativeButton.SetAllCaps(useCaps);
                return this;
            }

            public Dialog Display(Action dismissedAction)
            {
                // Empty buttons become Invisible, which hides them but keeps their space in the
                // layout. An empty title makes the whole top panel Gone, which removes its space.
                if (string.IsNullOrEmpty(_positiveButton.Text))
                {
                    _positiveButton.Visibility = ViewStates.Invisible;
                }

                if (string.IsNullOrEmpty(_negativeButton.Text))
                {
                    _negativeButton.Visibility = ViewStates.Invisible;
                }

                if (string.IsNullOrEmpty(_header.Text))
                {
                    _topPanel.Visibility = ViewStates.Gone;
                }

                return _builder.Display(dismissedAction);
            }

            public void Cancel()
            {
                _builder.Cancel();
                Dispose();
            }

            /// <summary>
            /// Disposes only the view wrappers held in fields. The dialog itself is disposed
            /// through Dismiss or the outer Cancel.
            /// </summary>
            public void Dispose()
            {
                _topPanel.Dispose();
                _middlePanel.Dispose();
                _bottomPanel.Dispose();
                _header.Dispose();
                _headerIcon.Dispose();
                _message.Dispose();
                _positiveButton.Dispose();
                _negativeButton.Dispose();
            }

            private EventHandler CreateEventHandler(Action clickAction)
            {
                EventHandler handler = null;

                handler = new EventHandler((sender, args) =>
                {
                    // The dialog is dismissed and disposed first. Then the handler detaches itself
                    // from the clicked button and the caller's action runs. The views are disposed
                    // only after that, so the action can still read them.
                    _builder.Dismiss();

                    var button = sender as Button;

                    if (button != null)
                    {
                        button.Click -= handler;
                    }

                    clickAction?.Invoke();
                    Dispose();
                });

                return handler;
            }
        }

        /// <summary>
        /// Consumes the Back key by returning true, so Back doesn't cancel the dialog. Every other
        /// key returns false and keeps its default handling.
        /// </summary>
        private class DialogInterfaceOnKeyListener : Java.Lang.Object, IDialogInterfaceOnKeyListener
        {
            public bool OnKey(IDialogInterface dialog, [GeneratedEnum] Keycode keyCode, KeyEvent e)
            {
                if (keyCode == Keycode.Back)
                    return true;

                return false;
            }
        }
    }
}
