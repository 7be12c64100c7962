// Stand-in for the framework's Android.Manifest and Android.Resource constants (Mono.Android); the names the app uses only.
namespace Android
{
    public partial class Manifest
    {
        public partial class Permission
        {
            public const string AccessBackgroundLocation = "android.permission.ACCESS_BACKGROUND_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string ActivityRecognition = "android.permission.ACTIVITY_RECOGNITION";
            public const string Camera = "android.permission.CAMERA";
            public const string ReadCalendar = "android.permission.READ_CALENDAR";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string WriteCalendar = "android.permission.WRITE_CALENDAR";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    /// <summary>The framework's resource ids.</summary>
    public partial class Resource
    {
        public partial class Id
        {
            /// <summary>The frame that holds an activity's content view.</summary>
            public const int Content = 16908290;
        }

        public partial class Attribute
        {
            public const int StateActivated = 16843518;
            public const int StateChecked = 16842912;
            public const int StateEnabled = 16842910;
            public const int StateFocused = 16842908;
            public const int StatePressed = 16842919;
            public const int StateSelected = 16842913;
            public const int StateWindowFocused = 16842909;
        }
    }
}
