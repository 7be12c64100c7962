// Stand-in for Android.Text (Mono.Android): spannable strings, input filters, input types, text events, TextPaint, StaticLayout; members the app calls only.
using System;
using System.Collections.Generic;
using System.Text;
using Android.Graphics;
using Android.Runtime;

namespace Android.Text
{
    public partial interface ISpanned : Java.Lang.ICharSequence
    {
    }

    public partial interface ISpannable : ISpanned
    {
    }

    public partial interface IEditable : ISpannable
    {
    }

    [Flags]
    public enum SpanTypes
    {
        ExclusiveExclusive = 33,
    }

    /// <summary>A span set on a range of text.</summary>
    public sealed class Span
    {
        internal Span(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            What = what;
            Start = start;
            End = end;
            Flags = flags;
        }

        public Java.Lang.Object What { get; }

        public int Start { get; }

        public int End { get; }

        public SpanTypes Flags { get; }
    }

    /// <summary>Text with spans (styles) on ranges; the text is fixed.</summary>
    public partial class SpannableString : Java.Lang.Object, ISpannable
    {
        private readonly string _text;

        private readonly List<Span> _spans = new List<Span>();

        public SpannableString(string source)
        {
            _text = source ?? string.Empty;
        }

        public char CharAt(int index) => _text[index];

        public int Length() => _text.Length;

        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) => _spans.Add(new Span(what, start, end, flags));

        public override string ToString() => _text;
    }

    /// <summary>Editable text with spans: what a text field holds while it is typed into.</summary>
    public partial class SpannableStringBuilder : Java.Lang.Object, IEditable
    {
        private readonly StringBuilder _text;

        public SpannableStringBuilder(string text)
        {
            _text = new StringBuilder(text ?? string.Empty);
        }

        public char CharAt(int index) => _text[index];

        public int Length() => _text.Length;

        public SpannableStringBuilder Delete(int start, int end)
        {
            _text.Remove(start, end - start);
            return this;
        }

        public override string ToString() => _text.ToString();
    }

    public partial interface IInputFilter : IJavaObject
    {
        Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    /// <summary>Upper-cases what is typed.</summary>
    public partial class InputFilterAllCaps : Java.Lang.Object, IInputFilter
    {
        public InputFilterAllCaps()
        {
        }

        public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            var text = source.ToString().Substring(start, end - start);
            var upper = text.ToUpperInvariant();
            return upper == text ? null : new SpannableString(upper);
        }
    }

    /// <summary>Keeps the text to at most Max characters.</summary>
    public partial class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        public InputFilterLengthFilter(int max)
        {
            Max = max;
        }

        public int Max { get; }

        public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            int keep = Max - (dest.Length() - (dend - dstart));
            if (keep <= 0)
            {
                return new SpannableString(string.Empty);
            }
            if (keep >= end - start)
            {
                return null;
            }
            return new SpannableString(source.ToString().Substring(start, keep));
        }
    }

    [Flags]
    public enum InputTypes
    {
        ClassText = 1,
        ClassNumber = 2,
        ClassDatetime = 4,
        DatetimeVariationNormal = 0,
        MaskVariation = 4080,
        NumberFlagDecimal = 8192,
        NumberVariationPassword = 16,
        TextVariationEmailAddress = 32,
        TextVariationPassword = 128,
        TextVariationVisiblePassword = 144,
        TextFlagMultiLine = 131072,
        TextFlagNoSuggestions = 524288,
    }

    public partial class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int beforeCount, int afterCount)
        {
            Text = text;
            Start = start;
            BeforeCount = beforeCount;
            AfterCount = afterCount;
        }

        public IEnumerable<char> Text { get; }

        public int Start { get; }

        public int BeforeCount { get; }

        public int AfterCount { get; }
    }

    public partial class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable)
        {
            Editable = editable;
        }

        public IEditable Editable { get; }
    }

    /// <summary>A paint for text, with the font's metrics.</summary>
    public partial class TextPaint : Paint
    {
        public TextPaint()
        {
        }

        public TextPaint(PaintFlags flags) : base(flags)
        {
        }
    }

    public static partial class TextUtils
    {
        public enum TruncateAt
        {
            End = 2,
        }
    }

    /// <summary>Lines of text laid out within a width.</summary>
    public abstract partial class Layout : Java.Lang.Object
    {
        private readonly List<string> _lines;

        protected Layout(string text, TextPaint paint, int width, Alignment align, float spacingMult, float spacingAdd)
        {
            Text = text ?? string.Empty;
            Paint = paint;
            Width = width;
            Align = align;
            SpacingMultiplier = spacingMult;
            SpacingAdd = spacingAdd;
            _lines = Wrap(Text, paint, width);
        }

        public string Text { get; }

        public TextPaint Paint { get; }

        public int Width { get; }

        public Alignment Align { get; }

        public float SpacingMultiplier { get; }

        public float SpacingAdd { get; }

        public int LineCount => _lines.Count;

        private float LineHeight => Paint.FontSpacing * SpacingMultiplier + SpacingAdd;

        public int Height => (int)Math.Ceiling(LineCount * LineHeight);

        /// <summary>Draws the lines from the canvas origin, each aligned within Width.</summary>
        public void Draw(Canvas canvas)
        {
            var align = Paint.TextAlign;
            Paint.TextAlign = Android.Graphics.Paint.Align.Left;
            try
            {
                float baseline = -Paint.Ascent();
                foreach (var line in _lines)
                {
                    float lineWidth = Paint.MeasureText(line);
                    float x = Align == Alignment.AlignCenter ? (Width - lineWidth) / 2 : Align == Alignment.AlignOpposite ? Width - lineWidth : 0;
                    canvas.DrawText(line, x, baseline, Paint);
                    baseline += LineHeight;
                }
            }
            finally
            {
                Paint.TextAlign = align;
            }
        }

        private static List<string> Wrap(string text, Paint paint, int width)
        {
            var lines = new List<string>();
            foreach (var paragraph in text.Split('\n'))
            {
                var line = string.Empty;
                foreach (var word in paragraph.Split(' '))
                {
                    var candidate = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && paint.MeasureText(candidate) > width)
                    {
                        lines.Add(line);
                        line = word;
                    }
                    else
                    {
                        line = candidate;
                    }
                    while (line.Length > 1 && paint.MeasureText(line) > width)
                    {
                        int fit = line.Length - 1;
                        while (fit > 1 && paint.MeasureText(line.Substring(0, fit)) > width)
                        {
                            fit--;
                        }
                        lines.Add(line.Substring(0, fit));
                        line = line.Substring(fit);
                    }
                }
                lines.Add(line);
            }
            return lines;
        }

        public enum Alignment
        {
            AlignOpposite = 1,
            AlignCenter = 2,
        }
    }

    public partial class StaticLayout : Layout
    {
        public StaticLayout(string source, TextPaint paint, int width, Alignment align, float spacingmult, float spacingadd, bool includepad)
            : base(source, paint, width, align, spacingmult, spacingadd)
        {
        }
    }
}
