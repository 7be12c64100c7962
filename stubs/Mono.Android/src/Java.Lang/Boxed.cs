// Stand-in for Java's boxed primitives and strings (Mono.Android): java.lang.Boolean, Byte, Short, Integer, Long, Float, String, StringBuilder.
using System;
using Android.Runtime;

namespace Java.Lang
{
    [Register("java/lang/Number", DoNotGenerateAcw = true)]
    public abstract partial class Number : Object
    {
        protected Number()
        {
        }

        protected Number(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected abstract IConvertible Value { get; }

        /// <summary>Java narrows as a cast does: a long keeps its low 32 bits, a floating value is cut to its whole part and held in range.</summary>
        public int IntValue() => Value is double || Value is float ? (int)System.Math.Clamp(System.Math.Truncate(Value.ToDouble(null)), int.MinValue, int.MaxValue) : unchecked((int)Value.ToInt64(null));

        public long LongValue() => Value.ToInt64(null);

        public short ShortValue() => Value.ToInt16(null);

        public float FloatValue() => Value.ToSingle(null);

        public override bool Equals(object obj) => obj is Number other && other.GetType() == GetType() && Equals(other.Value, Value);

        public override int GetHashCode() => Value.GetHashCode();

        public override string ToString() => Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    [Register("java/lang/Boolean", DoNotGenerateAcw = true)]
    public sealed partial class Boolean : Object
    {
        readonly bool value;

        public Boolean(bool value)
        {
            this.value = value;
        }

        public bool BooleanValue() => value;

        public override bool Equals(object obj) => obj is Boolean other && other.value == value;

        public override int GetHashCode() => value.GetHashCode();

        public override string ToString() => value ? "true" : "false";
    }

    [Register("java/lang/Byte", DoNotGenerateAcw = true)]
    public sealed partial class Byte : Number
    {
        readonly sbyte value;

        public Byte(sbyte value)
        {
            this.value = value;
        }

        protected override IConvertible Value => value;

        /// <summary>The class of the primitive type byte.</summary>
        public static Class Type => Class.FromType(typeof(byte));
    }

    [Register("java/lang/Short", DoNotGenerateAcw = true)]
    public sealed partial class Short : Number
    {
        readonly short value;

        public Short(short value)
        {
            this.value = value;
        }

        protected override IConvertible Value => value;
    }

    [Register("java/lang/Integer", DoNotGenerateAcw = true)]
    public sealed partial class Integer : Number
    {
        readonly int value;

        public Integer(int value)
        {
            this.value = value;
        }

        protected override IConvertible Value => value;

        public static int ParseInt(string s) =>
            int.TryParse(s, System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out var result)
                ? result
                : throw new NumberFormatException($"For input string: \"{s}\"");

        public static int HighestOneBit(int i) => i == 0 ? 0 : (int)(0x80000000u >> System.Numerics.BitOperations.LeadingZeroCount((uint)i));

        public static int LowestOneBit(int i) => i & -i;
    }

    [Register("java/lang/Long", DoNotGenerateAcw = true)]
    public sealed partial class Long : Number
    {
        readonly long value;

        public Long(long value)
        {
            this.value = value;
        }

        protected override IConvertible Value => value;

        public static long ParseLong(string s) =>
            long.TryParse(s, System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out var result)
                ? result
                : throw new NumberFormatException($"For input string: \"{s}\"");
    }

    [Register("java/lang/Float", DoNotGenerateAcw = true)]
    public sealed partial class Float : Number
    {
        readonly float value;

        public Float(float value)
        {
            this.value = value;
        }

        protected override IConvertible Value => value;
    }

    [Register("java/lang/String", DoNotGenerateAcw = true)]
    public sealed partial class String : Object, ICharSequence
    {
        readonly string value;

        public String(string value)
        {
            this.value = value ?? throw new NullPointerException();
        }

        public char CharAt(int index) => value[index];

        public int Length() => value.Length;

        public byte[] GetBytes(Java.Nio.Charset.Charset charset) => charset.Encoding.GetBytes(value);

        public override bool Equals(object obj) => obj is String other && other.value == value;

        public override int GetHashCode() => value.GetHashCode();

        public override string ToString() => value;

        public static explicit operator String(string value) => value == null ? null : new String(value);
    }

    [Register("java/lang/StringBuilder", DoNotGenerateAcw = true)]
    public sealed partial class StringBuilder : Object, ICharSequence
    {
        readonly System.Text.StringBuilder value = new System.Text.StringBuilder();

        public StringBuilder()
        {
        }

        public StringBuilder Append(string s)
        {
            value.Append(s ?? "null");
            return this;
        }

        public char CharAt(int index) => value[index];

        public int Length() => value.Length;

        public override string ToString() => value.ToString();
    }
}
