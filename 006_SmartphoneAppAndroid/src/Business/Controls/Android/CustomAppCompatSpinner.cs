/*
 * Stops the spinner's popup from opening twice on rapid repeated clicks by ignoring any click
 * within one second of the last accepted one.
 */
using System;

using Android.Content;
using Android.Util;

using AndroidX.AppCompat.Widget;

namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
    public class CustomAppCompatSpinner: AppCompatSpinner
    {
        DateTime _currentTime;

        public CustomAppCompatSpinner(Context context)
            : base(context)
        {
        }

        public override bool PerformClick()
        {
            var flag = false;

            try
            {
                // Clicks within one second of the last accepted click are swallowed and reported
                // as handled; the first click passes because _currentTime starts at
                // DateTime.MinValue.
                if (DateTime.Now < _currentTime + new TimeSpan(0, 0, 0, 1))
                {
                    return true;
                }

                flag = base.PerformClick();
                // The timestamp is only set after base.PerformClick returns; if it throws, the
                // next click is accepted.
                _currentTime = DateTime.Now;
            }
            catch (Java.Lang.Exception ex)
            {
                Log.Debug("fluid", ex.Message);
            }

            return flag;
        }
    }
}
