// Stand-in for Android.Views.InputMethods (Mono.Android): the soft keyboard, shown or hidden (the runner may print it).
using System;

namespace Android.Views.InputMethods
{
    [Flags]
    public enum ImeAction
    {
        Unspecified = 0,
        ImeNull = 0,
        Next = 5,
        Done = 6,
        ImeFlagNoExtractUi = 268435456,
    }

    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
    }

    [Flags]
    public enum ShowFlags
    {
        Forced = 2,
    }

    public partial class InputMethodManager : Java.Lang.Object
    {
        internal InputMethodManager()
        {
        }

        /// <summary>True while the soft keyboard is up.</summary>
        public bool IsSoftInputShown { get; private set; }

        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags)
        {
            bool wasShown = IsSoftInputShown;
            IsSoftInputShown = false;
            return wasShown;
        }

        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) => IsSoftInputShown = !IsSoftInputShown;
    }
}
