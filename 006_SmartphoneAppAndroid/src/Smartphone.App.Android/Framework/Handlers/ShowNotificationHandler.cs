/*
 * Runs on the given looper and turns each queued NotificationDetails into a themed alert dialog
 * when a NotificationType is set, or into a custom toast otherwise. Dialog answers are reported
 * through the notification's TaskCompletionSource; toasts report nothing. Both paths depend on
 * ApplicationState for visibility and the current activity, and toasts are spaced out using the
 * shared timestamps in ToastHelper. Messages whose Obj is not a NotificationDetails are ignored.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Smartphone.App.Android.Business;
using Smartphone.App.Android.Business.Tasks.Model;
using Smartphone.App.Android.Framework.Builders;
using Smartphone.App.Android.Framework.Graphics;
using Smartphone.App.Android.Framework.Theming;
using Smartphone.App.Android.Framework.Util;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Framework;
using AlertDialog = Android.App.AlertDialog;
using Object = Java.Lang.Object;

namespace Smartphone.App.Android.Framework.Handlers
{
    public class ShowNotificationHandler : Handler
    {
        /// <summary>
        /// False when no ApplicationState instance exists, so both the dialog and toast paths treat
        /// that as hidden.
        /// </summary>
        private bool IsVisible => ApplicationState.Instance != null && ApplicationState.Instance.IsVisible;

        public ShowNotificationHandler(Looper looper)
            : base(looper)
        {
        }

        public override void HandleMessage(Message msg)
        {
            NotificationDetails notification = msg.Obj as NotificationDetails;

            if (notification != null)
            {
                // With a NotificationType, the app gets one 100 ms retry to become visible. If it
                // is still hidden, the task is completed with Ok so an awaiting caller is not left
                // waiting. A toast without a type is dropped while the app is hidden.
                if (notification.NotificationType.HasValue)
                {
                    if (IsVisible)
                    {
                        ShowDialog(notification);
                    }
                    else
                    {
                        PostDelayed(new Java.Lang.Runnable(() =>
                        {
                            if (IsVisible)
                            {
                                ShowDialog(notification);
                            }
                            else
                            {
                                notification.TaskCompletionSource.TrySetResult(NotificationResult.Ok);
                            }
                        }), 100);
                    }
                }
                else if (IsVisible)
                {
                    // Ticks / 10000 converts .NET ticks to milliseconds, the unit of both
                    // ToastHelper fields.
                    long timeElapsed = DateTime.Now.Ticks / 10000 - ToastHelper.LastToastShowTime;
                    // Above API 25, a toast arriving within ToastDuration of the last recorded one
                    // is delayed by the remainder. The record is moved to that future show time so
                    // later toasts queue behind it. Example with 4000 ms: last at 10000 and now
                    // 11500 gives a 2500 ms delay and a record of 14000. Another toast at 12000
                    // sees elapsed -2000 and waits 6000 ms, until 18000.
                    if ((int)Build.VERSION.SdkInt > 25 && timeElapsed < ToastHelper.ToastDuration)
                    {
                        long delay = (ToastHelper.ToastDuration - timeElapsed);
                        ToastHelper.LastToastShowTime = (DateTime.Now.Ticks / 10000) + delay;
                        PostDelayed(new Java.Lang.Runnable(() =>
                        {
                            ShowToast(notification);
                        }), delay);
                    }
                    else
                    {
                        // At API 25 or below no spacing is applied, but the time is still recorded
                        // for later calls.
                        ShowToast(notification);
                        ToastHelper.LastToastShowTime = (DateTime.Now.Ticks / 10000);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the toast view from the notification_toast layout, styles its icon and message
        /// with theme colors, creates the Toast according to the API level, and positions it near
        /// the bottom.
        /// </summary>
        private static void ShowToast(NotificationDetails notification)
        {
            // Without a current activity there is nothing to create the toast with, so it is
            // skipped silently.
            if (ApplicationState.Instance?.CurrentActivity == null)
            {
                return;
            }

            Toast toast;
            using (var toastRoot = global::Android.App.Application.Context.GetSystemService(Context.LayoutInflaterService).JavaCast<LayoutInflater>().Inflate(Resource.Layout.notification_toast, null))
            {
                using (var imageView = toastRoot.FindViewById<ImageView>(Resource.Id.imageNotification))
                {
                    // A single-color ColorBuilder yields one entry with an empty state set, so the
                    // icon background shows the highlight color in every state.
                    imageView.Background = new ColorBuilder(ThemeProvider.NotificationToastHighlightColor).BuildDrawable();

                    imageView.SetImageDrawable(new TextDrawable('\uE88F', Color.White, vectorStyle: VectorFontStyle.Light));
                }

                using (var messageView = toastRoot.FindViewById<TextView>(Resource.Id.textMessage))
                {
                    messageView.Text = notification.Msg.Message;
                    messageView.SetTextColor(ThemeProvider.NotificationToastTextColor);
                    messageView.TextSize = FontProvider.GetAdjustedFontSize(FontSizeHelper.GetDefaultNotificationFontSize());

                    GradientDrawable drawable = new GradientDrawable();
                    drawable.SetColor((int)ThemeProvider.NotificationToastBackgroundColor);
                    // The 3 px border uses the same highlight color as the icon background,
                    // framing the message.
                    drawable.SetStroke(3, ThemeProvider.NotificationToastHighlightColor);
                    messageView.Background = drawable;

                    messageView.Theme(FontProvider.StandardTypeface);
                }

                if ((int)Build.VERSION.SdkInt >= 25)
                {
                    if (Build.VERSION.SdkInt == BuildVersionCodes.NMr1)
                    {
                        toast = SafeToast.MakeToast(ApplicationState.Instance.CurrentActivity, null, ToastLength.Long);
                    }
                    else
                    {
                        toast = Toast.MakeText(ApplicationState.Instance.CurrentActivity, (string)null, ToastLength.Long);
                    }

                    toast.View = toastRoot;
                }
                else
                {
                    toast = new Toast(ApplicationState.Instance.CurrentActivity)
                    {
                        Duration = ToastLength.Long,
                        View = toastRoot
                    };
                }
            }

            // Each offset below is 10% of a screen dimension: on a 1080 x 1920 display, 108 comes
            // from the width and 192 from the height.
            int width = global::Android.App.Application.Context.Resources.DisplayMetrics.WidthPixels;
            int height = global::Android.App.Application.Context.Resources.DisplayMetrics.HeightPixels;

            var yOffset = (int)(width * 0.1); // pixels from left side
            var xOffset = (int)(height * 0.1); // pixels from bottom

            toast.SetGravity(GravityFlags.Bottom | GravityFlags.FillHorizontal, yOffset, xOffset);

            // The activity is checked again because it may have finished or been destroyed while
            // the view was built; in that case the toast is not shown.
            if (ApplicationState.Instance?.CurrentActivity != null
                && !ApplicationState.Instance.CurrentActivity.IsFinishing
                && !ApplicationState.Instance.CurrentActivity.IsDestroyed)
            {
                toast.Show();
            }
        }

        /// <summary>
        /// Builds a themed alert from the message caption and text, maps the buttons for each
        /// NotificationType to Ok or Cancel results, and displays it.
        /// </summary>
        private void ShowDialog(NotificationDetails notification)
        {
            if (!notification.NotificationType.HasValue)
            {
                return;
            }

            ThemedDialogBuilder.AlertDialogBuilder alertBuilder = new ThemedDialogBuilder(ApplicationState.Instance.CurrentActivity)
                .Alert(notification.Msg.Caption, notification.Msg.Message, notification.DisableBackButton);

            if (notification.TitleIcon != null)
            {
                alertBuilder.SetTitleIcon(notification.TitleIcon);
            }

            NotificationType notificationType = notification.NotificationType.Value;
            TaskCompletionSource<NotificationResult> tcs = notification.TaskCompletionSource;

            // In every two-button case the positive button carries the Cancel result and the
            // negative button the Ok result. For example, YesNo puts No on the positive button and
            // Yes on the negative one.
            switch (notificationType)
            {
                case NotificationType.Ok:
                    // ReSharper disable once AccessToModifiedClosure

                    alertBuilder.SetNegativeButton(DynamicControlHelpers.CurrentLabel(SystemMessages.OKLabel), () =>
                    {
                        tcs.TrySetResult(NotificationResult.Ok);
                    });
                    break;
                case NotificationType.OkCancel:
                    // ReSharper disable AccessToModifiedClosure
                    alertBuilder.SetPositiveButton(DynamicControlHelpers.CurrentLabel(SystemMessages.CancelLabel), () =>
                    {
                        tcs.TrySetResult(NotificationResult.Cancel);
                    });

                    alertBuilder.SetNegativeButton(DynamicControlHelpers.CurrentLabel(SystemMessages.OKLabel), () =>
                    {
                        tcs.TrySetResult(NotificationResult.Ok);
                    });
                    // ReSharper restore AccessToModifiedClosure
                    break;
                case NotificationType.YesNo:
                    // ReSharper disable AccessToModifiedClosure
                    alertBuilder.SetPositiveButton(DynamicControlHelpers.CurrentLabel(SystemMessages.NoLabel), () =>
                        {
                            tcs.TrySetResult(NotificationResult.Cancel);
                        });

                    alertBuilder.SetNegativeButton(DynamicControlHelpers.CurrentLabel(SystemMessages.YesLabel), () =>
                    {
                        tcs.TrySetResult(NotificationResult.Ok);
                    });
                    // ReSharper restore AccessToModifiedClosure
                    break;
                case NotificationType.Custom:
                    // ReSharper disable AccessToModifiedClosure
                    alertBuilder.SetPositiveButton(notification.CancelButtonText, () =>
                    {
                        tcs.TrySetResult(NotificationResult.Cancel);
                    }, false);

                    alertBuilder.SetNegativeButton(notification.OkButtonText, () =>
                    {
                        tcs.TrySetResult(NotificationResult.Ok);
                    }, false);
                    // ReSharper restore AccessToModifiedClosure
                    break;
            }

            // The Display callback reports Ok for an Ok-only dialog and Cancel for every other
            // type. TrySetResult keeps only the first result, so a result already set by a button
            // click stays.
            alertBuilder.Display(() =>
                tcs.TrySetResult(notificationType == NotificationType.Ok ? NotificationResult.Ok : NotificationResult.Cancel)
            );
        }
    }
}
