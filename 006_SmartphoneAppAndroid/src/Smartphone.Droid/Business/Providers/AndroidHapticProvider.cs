/*
 * Drives the device vibrator for simple, double and patterned haptic feedback. PlayDoubleHaptic
 * turns a style into two equal pulses and hands them to PlayComplexHaptic. PlayComplexHaptic
 * converts seconds to milliseconds and builds an on/off pattern with CreatePattern.
 * PlaySimpleHaptic vibrates once, using millisecond lengths from GetVibrationDuration.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Smartphone.Core.Framework;

namespace Smartphone.App.Android.Business.Providers
{
    public class AndroidHapticProvider : IHapticProvider
    {
        public void PlayDoubleHaptic(HapticFeedbackStyle style)
        {
            // Durations here are in seconds: Light is 0.2, Medium is 0.3, and Heavy or any other
            // style is 0.5.
            var vibrationDuration = 0.5f;
            switch (style)
            {
                case HapticFeedbackStyle.Medium:
                    vibrationDuration = 0.3f;
                    break;
                case HapticFeedbackStyle.Light:
                    vibrationDuration = 0.2f;
                    break;
                case HapticFeedbackStyle.Heavy:
                    vibrationDuration = 0.5f;
                    break;
            }

            // Each pulse is followed by a 0.1 s pause.
            var details = new AndroidHapticDetail[]
            {
                new AndroidHapticDetail() {Duration = vibrationDuration, SleepTimeInBetween = 0.1},
                new AndroidHapticDetail() {Duration = vibrationDuration, SleepTimeInBetween = 0.1}
            }.ToList();

            PlayComplexHaptic(details);
        }

        public void PlaySimpleHaptic(HapticFeedbackStyle style)
        {
            var vibrator = (Vibrator)Application.Context.GetSystemService(Context.VibratorService);

            if (vibrator == null)
            {
                return;
            }

            //Only if version is 8.0 and above
            if ((int)Build.VERSION.SdkInt >= 26)
            {
                // Amplitude -1 selects the device's default strength; the length comes from
                // GetVibrationDuration in milliseconds.
                vibrator.Vibrate(VibrationEffect.CreateOneShot(GetVibrationDuration(style), -1));
            }
            else
            {
                vibrator.Vibrate(GetVibrationDuration(style));
            }
        }

        /// <summary>
        /// Does nothing: detail lists in the iOS format are ignored on this platform.
        /// </summary>
        public void PlayComplexHaptic(List<iOSHapticDetail> details)
        {
        }

        public void PlayComplexHaptic(List<AndroidHapticDetail> details)
        {
            var durations = details.Select(r => (long)(r.Duration * 1000)).ToArray(); // expects milli
            var sleeps = details.Select(r => (long)(r.SleepTimeInBetween * 1000)).ToArray(); // expects milli
            var vibrator = (Vibrator)Application.Context.GetSystemService(Context.VibratorService);

            if (vibrator == null)
            {
                return;
            }

            // Repeat index -1 plays the pattern once without looping.
            vibrator.Vibrate(CreatePattern(durations, sleeps), -1);
        }

        /// <summary>
        /// The pattern starts with a 0 ms delay, then alternates vibrate and pause for each entry.
        /// For example, durations [300,300] and sleeps [100,100] give [0,300,100,300,100]. sleeps
        /// must be at least as long as durations.
        /// </summary>
        public long[] CreatePattern(long[] durations, long[] sleeps)
        {
            var list = new List<long>();
            list.Add(0);
            for (var i = 0; i < durations.Length; i++)
            {
                list.Add(durations[i]);
                list.Add(sleeps[i]);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Values are in milliseconds: Light is 200, Medium 300, Heavy 600, and any other style
        /// 100.
        /// </summary>
        private long GetVibrationDuration(HapticFeedbackStyle style)
        {
            switch (style)
            {
                case HapticFeedbackStyle.Light:
                    return 200;
                case HapticFeedbackStyle.Medium:
                    return 300;
                case HapticFeedbackStyle.Heavy:
                    return 600;
                default:
                    return 100;
            }
        }
    }
}
