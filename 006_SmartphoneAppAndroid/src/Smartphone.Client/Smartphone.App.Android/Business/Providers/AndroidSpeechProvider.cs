/*
 * Connects speech input and output to Android. Recording launches the platform speech recognizer
 * on the UI thread and returns a task that stays pending until SetRecordResult is called with the
 * recognized text. Speaking creates the TextToSpeech engine lazily on the first call. That engine
 * is only usable after its asynchronous OnInit callback, so the first phrase is held in a field
 * and spoken from there, while later calls speak at once.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Speech.Tts;
using Android.Util;
using Java.Lang;
using Java.Util;
using Smartphone.Core.Framework;
using JavaObject = Java.Lang.Object;

namespace Smartphone.App.Android.Business.Providers
{
    public class AndroidSpeechProvider : JavaObject, ISpeechProvider, TextToSpeech.IOnInitListener
    {
        #region Private Fields

        /// <summary>
        /// Replaced on every RecordSpeech call, so SetRecordResult completes the most recent
        /// request.
        /// </summary>
        private TaskCompletionSource<string> _recordTaskCompletionSource;
        private TextToSpeech _textToSpeech;
        private string _phrase;

        #endregion

        #region ISpeechProvider implementation

        public Task<string> RecordSpeech(int timeout)
        {
            _recordTaskCompletionSource = new TaskCompletionSource<string>();
            var context = ApplicationState.Instance.CurrentActivity;
            // Activities must be started on the UI thread, and the task is returned before the
            // intent has even launched.
            context.RunOnUiThread(() =>
            {
                Intent intent = new Intent("android.speech.action.RECOGNIZE_SPEECH");
                intent.PutExtra("android.speech.extra.LANGUAGE_MODEL", "free_form");
                intent.PutExtra("android.speech.extra.PROMPT", "Speak now");
                intent.PutExtra("android.speech.extras.SPEECH_INPUT_COMPLETE_SILENCE_LENGTH_MILLIS", 1500);
                intent.PutExtra("android.speech.extras.SPEECH_INPUT_POSSIBLY_COMPLETE_SILENCE_LENGTH_MILLIS", 1500);
                intent.PutExtra("android.speech.extras.SPEECH_INPUT_MINIMUM_LENGTH_MILLIS", 15000);
                intent.PutExtra("android.speech.extra.MAX_RESULTS", 1);
                intent.PutExtra("android.speech.extra.LANGUAGE", Locale.Default);
                context.StartActivityForResult(intent, 2);
            });
            return _recordTaskCompletionSource.Task;
        }

        public void SetRecordResult(string result)
        {
            // Requires a prior RecordSpeech; a second call for the same request throws, because a
            // task can be completed only once.
            _recordTaskCompletionSource.SetResult(result);
        }

        public Task<bool> Speak(string s)
        {
            try
            {
                // The first phrase waits for OnInit, and Flush drops anything still being spoken.
                if (_textToSpeech == null)
                {
                    _textToSpeech = new TextToSpeech(ApplicationState.Instance.CurrentActivity.ApplicationContext, this);
                    _phrase = s;
                }
                else
                {
                    _textToSpeech.Speak(s, QueueMode.Flush, null);
                }
            }
            catch
            {

            }
            // Reports true even when an exception was swallowed, and does not wait for speech to
            // finish.
            return Task.FromResult(true);
        }

        #endregion

        /// <summary>
        /// Hides the inherited Dispose and releases the speech engine before the Java peer.
        /// </summary>
        public new void Dispose()
        {
            _textToSpeech?.Dispose();
            base.Dispose();
        }

        public void OnInit(OperationResult status)
        {
            if (status == OperationResult.Error)
            {
                _textToSpeech.SetLanguage(Locale.Default);
            }
            if (status == OperationResult.Success)
            {
                _textToSpeech.SetLanguage(Locale.Default);
                try
                {
                    _textToSpeech.Speak(_phrase, QueueMode.Flush, null);
                    _phrase = null;
                }
                catch (System.Exception)
                {
                }
             }
        }
    }


}
