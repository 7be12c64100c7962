// Stand-in for Android.Speech and Android.Speech.Tts (Mono.Android): the recognizer's result extra and a TextToSpeech that records what it said for the host runner.
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;

namespace Android.Speech
{
    public partial class RecognizerIntent : Java.Lang.Object
    {
        public const string ExtraResults = "android.speech.extra.RESULTS";
    }
}

namespace Android.Speech.Tts
{
    public enum OperationResult
    {
        Error = -1,
        Success = 0,
    }

    public enum QueueMode
    {
        Flush = 0,
    }

    public partial class TextToSpeech : Java.Lang.Object
    {
        public TextToSpeech(Context context, IOnInitListener listener)
        {
            // The engine reports ready after the constructor returns, as on a device: on the UI thread's queue when there is one.
            var ui = System.Threading.SynchronizationContext.Current;
            if (ui != null)
            {
                ui.Post(_ => listener?.OnInit(OperationResult.Success), null);
            }
            else
            {
                System.Threading.Tasks.Task.Delay(10).ContinueWith(_ => listener?.OnInit(OperationResult.Success));
            }
        }

        /// <summary>Host output: the phrases spoken, in order.</summary>
        public static IList<string> Spoken { get; } = new List<string>();

        public virtual Java.Util.Locale Language { get; private set; }

        public virtual int SetLanguage(Java.Util.Locale loc)
        {
            Language = loc;
            return 0;
        }

        public virtual OperationResult Speak(string text, QueueMode queueMode, IDictionary<string, string> @params)
        {
            lock (Spoken)
            {
                Spoken.Add(text);
            }

            return OperationResult.Success;
        }

        public partial interface IOnInitListener : IJavaObject
        {
            void OnInit(OperationResult status);
        }
    }
}
