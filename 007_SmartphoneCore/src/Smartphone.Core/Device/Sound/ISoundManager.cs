using System;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Device.Sound
{
    /// <summary>
    /// Values are implicit and positional, so the index comments below only hold while nothing is
    /// inserted above them. New sounds belong after AXResBarcodeFailure.
    /// </summary>
    public enum SoundType
    {
        //android has a runtime issue with numbering
        Beep, //0
        Warning,
        Error,
        Alert,
        ScanSuccess, //4
        ScanFailure,
        Bell,
        Siren,
        ScanSuccess2, //8
        LongBeep,
        DoubleBeep,
        Synth,
        Pop,
        Horn,
        Fax,
        Tech,
        Telemetry,
        Correct,
        Success,
        Information,
        UnFormatted,
        NoData,
        NoDataFound,
        Retry,
        Wait,
        Work,
        Looping,
        Notification,
        ErrorLooping,
        Email,
        BarcodePartial,
        BarcodeFinal,
        Scan,
        Confirmation,
        AXResBarcodeSuccess,
        AXResBarcodeFailure,
        /// <summary>
        /// Tick is an alias with Beep's value 0, not a new sound. Converting 0 back to a name may
        /// yield either Beep or Tick.
        /// </summary>
        Tick = Beep
    }

    public interface ISoundManager
    {
        /// <summary>
        /// Returns the value true if the sound was played on a remote device.
        /// returns the value false if the sound was played locally because the remote device was not connected.
        /// </summary>
        event EventHandler<bool> BeepOnRemoteDevice;

        /// <summary>
        /// Try to play the given sound on a remote device, if the remote device is not connected then play the sound locally.
        /// The attempt to play the remote sound and local sound is independent of each other.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="playOnRemoteDevice">if set to true play sound on remote device.</param>
        /// <param name="goodBeep">if set to <c>true</c> [good beep].</param>
        void PlaySound(SoundType type, bool playOnRemoteDevice = false, bool goodBeep = false);

        /// <summary>
        /// Init the audio clips, this is called at app launch to make sure the clips are always ready to be played.
        /// Sound could be streamed on a scanner and there is delay between the time the clip is being recorded and played.
        /// </summary>
        void LoadSounds();

        /// <summary>
        /// Release the audio clip resources.
        /// </summary>
        void ReleaseSounds();

        /// <summary>
        /// Play a sound related to a notification.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="selectedSound"></param>
        /// <param name="playOnRemoteDevice">if set to true play sound on remote device.</param>
        /// <param name="goodBeep">if set to true, and the lists of good beeps is not empty, a random good beep will be played. This overrides all alert type sounds</param>
        void NotifyMessageBox(NotificationType type, SoundType? selectedSound, bool playOnRemoteDevice = false, bool goodBeep = false);
    }
}
