// Stand-in for Android.Util (Mono.Android): IAttributeSet, DisplayMetrics, TypedValue, Log, SparseArray, StateSet; members the app and the bindings call only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Util
{
    /// <summary>The attributes of a view element in a layout file.</summary>
    public partial interface IAttributeSet : Android.Runtime.IJavaObject
    {
    }

    /// <summary>The screen: a 1080×1920 phone at 480 dpi (density 3); the runner may change it.</summary>
    public partial class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; } = 1080;

        public int HeightPixels { get; set; } = 1920;

        public float Density { get; set; } = 3f;

        public float ScaledDensity { get; set; } = 3f;

        public int DensityDpi { get; set; } = 480;

        public float Xdpi { get; set; } = 480f;

        public float Ydpi { get; set; } = 480f;

        internal void SetTo(DisplayMetrics other)
        {
            WidthPixels = other.WidthPixels;
            HeightPixels = other.HeightPixels;
            Density = other.Density;
            ScaledDensity = other.ScaledDensity;
            DensityDpi = other.DensityDpi;
            Xdpi = other.Xdpi;
            Ydpi = other.Ydpi;
        }
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
        Pt = 3,
        In = 4,
        Mm = 5,
    }

    /// <summary>A resolved attribute value; dimensions in Android's complex encoding (value &lt;&lt; 8 | unit).</summary>
    public partial class TypedValue : Java.Lang.Object
    {
        public const int TypeDimension = 5;

        public int Type { get; set; }

        public int Data { get; set; }

        internal static int Dimension(int value, ComplexUnitType unit) => (value << 8) | (int)unit;

        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Dip:
                    return value * metrics.Density;
                case ComplexUnitType.Sp:
                    return value * metrics.ScaledDensity;
                case ComplexUnitType.Pt:
                    return value * metrics.Xdpi / 72f;
                case ComplexUnitType.In:
                    return value * metrics.Xdpi;
                case ComplexUnitType.Mm:
                    return value * metrics.Xdpi / 25.4f;
                default:
                    return value;
            }
        }

        public static int ComplexToDimensionPixelSize(int data, DisplayMetrics metrics)
        {
            float pixels = ApplyDimension((ComplexUnitType)(data & 0xf), data >> 8, metrics);
            int size = (int)(pixels >= 0 ? pixels + 0.5f : pixels - 0.5f);
            return size != 0 ? size : pixels == 0 ? 0 : pixels > 0 ? 1 : -1;
        }
    }

    /// <summary>Android's log: written to standard error, one line a message.</summary>
    public static partial class Log
    {
        public static int Debug(string tag, string msg) => Write("D", tag, msg);

        public static int Info(string tag, string msg) => Write("I", tag, msg);

        public static int Error(string tag, string msg) => Write("E", tag, msg);

        public static int Error(string tag, string msg, Exception tr) => Write("E", tag, msg + System.Environment.NewLine + tr);

        public static int Debug(string tag, string format, params object[] args) => Write("D", tag, string.Format(format, args));

        private static int Write(string level, string tag, string msg)
        {
            Console.Error.WriteLine($"{level}/{tag}: {msg}");
            return 0;
        }
    }

    /// <summary>Int keys to values, in key order.</summary>
    public partial class SparseArray : Java.Lang.Object
    {
        private readonly SortedList<int, Java.Lang.Object> _items = new SortedList<int, Java.Lang.Object>();

        public SparseArray()
        {
        }

        public void Put(int key, Java.Lang.Object value) => _items[key] = value;

        public int Size() => _items.Count;

        public Java.Lang.Object ValueAt(int index) => _items.Values[index];
    }

    public static partial class StateSet
    {
        /// <summary>True when every state of the spec holds in the set (a negative entry: must not hold).</summary>
        public static bool StateSetMatches(int[] stateSpec, int[] stateSet)
        {
            if (stateSpec == null || stateSpec.Length == 0)
            {
                return true;
            }
            var set = stateSet ?? new int[0];
            return stateSpec.All(state => state >= 0 ? set.Contains(state) : !set.Contains(-state));
        }
    }
}
