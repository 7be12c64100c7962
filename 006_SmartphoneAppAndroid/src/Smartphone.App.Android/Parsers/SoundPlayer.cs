/*
 * Plays short feedback sounds through one SoundPool, keyed by sound type. LoadSounds builds the
 * pool and loads each raw resource. ReleaseSounds frees the pool and forgets the loaded ids. Until
 * LoadSounds runs, PlaySound finds no id and only raises BeepOnRemoteDevice, which lets a listener
 * beep on another device.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Media;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Device.Sound;
using Smartphone.Core.Framework;
using System;
using Smartphone.Core.Device.Scanning;

namespace Smartphone.App.Android.Business.Providers
{
  public class SoundPlayer : ISoundManager
  {
    public event EventHandler<bool> BeepOnRemoteDevice;

    /// <summary>
    /// Maps each sound type to the id that SoundPool.Load returned; a type missing here is not
    /// played locally.
    /// </summary>
    private readonly Dictionary<SoundType, int> _soundPlayers = new Dictionary<SoundType, int>();

    private SoundPool _soundPool;

    public void PlaySound(SoundType type, bool playOnRemoteDevice = false, bool goodBeep = false)
    {
      if (_soundPlayers.TryGetValue(type, out var soundId))
      {
        // Full volume on both channels, priority 1, loop count 0 (play once) and normal rate 1.0.
        _soundPool.Play(soundId, 1.0f, 1.0f, 1, 0, 1.0f);
      }
      // The remote event fires even when no local sound was found for the type.
      if(playOnRemoteDevice)
      {
        BeepOnRemoteDevice?.Invoke(this, goodBeep);
      }
    }

    public void LoadSounds()
    {
      // API 21 and later build the pool with notification audio attributes; older versions use the
      // legacy constructor on the notification stream.
      if ((int)global::Android.OS.Build.VERSION.SdkInt >= 21)
      {
        var audioAttributes = new AudioAttributes.Builder()
            .SetUsage(AudioUsageKind.Notification)
            .SetContentType(AudioContentType.Sonification).Build();

        _soundPool = new SoundPool.Builder().SetAudioAttributes(audioAttributes).Build();
      }
      else
      {
        _soundPool = new SoundPool(1, global::Android.Media.Stream.Notification, 0);
      }

      // Each load needs a current activity; if none exists the type is skipped and stays silent
      // until sounds are loaded again.
      LoadSound(SoundType.Success, Resource.Raw.success);
      LoadSound(SoundType.Error, Resource.Raw.fail);
      LoadSound(SoundType.Tick, Resource.Raw.beep);
      LoadSound(SoundType.Information, Resource.Raw.info);
      LoadSound(SoundType.UnFormatted, Resource.Raw.scanned_barcode);
      LoadSound(SoundType.NoData, Resource.Raw.no_data);
      LoadSound(SoundType.NoDataFound, Resource.Raw.no_data_found);
      LoadSound(SoundType.Retry, Resource.Raw.retry);
      LoadSound(SoundType.Warning, Resource.Raw.warning);
      LoadSound(SoundType.Wait, Resource.Raw.wait);
      LoadSound(SoundType.Work, Resource.Raw.thank_you);
      LoadSound(SoundType.Looping, Resource.Raw.looping);
      LoadSound(SoundType.Notification, Resource.Raw.looking_up);
      LoadSound(SoundType.ErrorLooping, Resource.Raw.error_looping);
      LoadSound(SoundType.Email, Resource.Raw.email);
      LoadSound(SoundType.BarcodePartial, Resource.Raw.partial);
      LoadSound(SoundType.BarcodeFinal, Resource.Raw.barcode_final);
      LoadSound(SoundType.Scan, Resource.Raw.scanner);
    }

    public void ReleaseSounds()
    {
      // Clearing the ids together with the pool keeps PlaySound from using ids that belong to a
      // released pool.
      _soundPlayers?.Clear();
      _soundPool?.Release();
      _soundPool = null;
    }

    public void NotifyMessageBox(NotificationType type, SoundType? selectedSound, bool playOnRemoteDevice = false, bool goodBeep = false)
    {
      if (selectedSound != null)
      {
        PlaySound(selectedSound.Value, playOnRemoteDevice, goodBeep);
      }
      else
      {
        var configurationService = ServiceRegistry.RequestService<IConfigurationManager>();
        // With no explicit sound, the configured default for the notification type is played; a
        // type without a default plays nothing.
        if(configurationService?.DefaultMessageBoxSounds != null && configurationService.DefaultMessageBoxSounds.ContainsKey(type))
          PlaySound(configurationService.DefaultMessageBoxSounds[type], playOnRemoteDevice, goodBeep);
      }
    }

    private void LoadSound(SoundType type, int resourceId)
    {
      if (ApplicationState.Instance.CurrentActivity != null)
      {
        int soundId = _soundPool.Load(ApplicationState.Instance.CurrentActivity, resourceId, 1);
        // TryAdd keeps the first id stored for a type if LoadSounds runs again without
        // ReleaseSounds.
        _soundPlayers.TryAdd(type, soundId);
      }
    }
  }
}
