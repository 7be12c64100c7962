// Stand-in placeholders (Mono.Android): minimal declarations of other helpers' types that the android-libs stand-ins name; the fuller ones replace them at merge.
using System;
using Android.Runtime;

namespace Java.Lang
{
    public partial class Throwable : System.Exception, IJavaObject
    {
        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }

        public Throwable(Throwable cause) : base(cause?.Message, cause)
        {
        }

        public IntPtr Handle { get; protected set; }

        public void Dispose()
        {
        }
    }

    public partial class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }

        public Exception(Throwable cause) : base(cause)
        {
        }
    }
}

namespace Java.Lang
{
    public sealed partial class Class : Java.Lang.Object
    {
    }
}

namespace Java.Util
{
    public sealed partial class Locale : Java.Lang.Object
    {
    }

    public sealed partial class UUID : Java.Lang.Object
    {
    }
}

namespace Android.App
{
    public sealed partial class PendingIntent : Java.Lang.Object
    {
    }

    public partial class Fragment : Java.Lang.Object
    {
        public Android.OS.Bundle Arguments { get; set; }

        public virtual Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState) => null;
    }

    public partial class Notification : Java.Lang.Object
    {
        public partial class Builder : Java.Lang.Object
        {
            public Builder(Android.Content.Context context)
            {
            }

            public Builder SetContentTitle(string title) => this;

            public Builder SetContentText(string text) => this;

            public Builder SetContentIntent(PendingIntent intent) => this;

            public Builder SetGroup(string groupKey) => this;

            public Builder SetSmallIcon(int icon) => this;

            public Builder SetAutoCancel(bool autoCancel) => this;

            public Builder SetColor(int argb) => this;

            public Notification Build() => new Notification();
        }
    }
}

namespace Android.Content
{
    public partial class ContentResolver : Java.Lang.Object
    {
    }

    public partial class IntentFilter : Java.Lang.Object
    {
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }
}

namespace Android.Content.Res
{
    public partial class ColorStateList : Java.Lang.Object
    {
    }

    public sealed partial class Configuration : Java.Lang.Object
    {
    }
}

namespace Android.Util
{
    public partial class SparseArray : Java.Lang.Object
    {
        private readonly System.Collections.Generic.SortedList<int, Java.Lang.Object> _items = new System.Collections.Generic.SortedList<int, Java.Lang.Object>();

        public virtual void Append(int key, Java.Lang.Object value) => _items[key] = value;

        public virtual int Size() => _items.Count;

        public virtual Java.Lang.Object ValueAt(int index) => _items.Values[index];
    }
}

namespace Android.Views
{
    public partial class LayoutInflater : Java.Lang.Object
    {
    }

    public partial interface ISurfaceHolder : IJavaObject
    {
    }

    public sealed partial class MotionEvent : Java.Lang.Object
    {
    }

    public partial interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
    }
}
