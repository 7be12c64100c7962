/*
 * Holds a text string for printed output and estimates the height it takes when word-wrapped to
 * DataDefinition.MaxWidth. Widths are measured with an Android Paint in the page's font and size.
 * Render only carries the font size forward. MeasureHeight does the layout work and returns a sum
 * of per-line glyph-bound heights.
 */
using Android.Graphics;
using Smartphone.App.Android.Business.Providers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Printing;
using System;

namespace Smartphone.App.Android.Business.Controls.Framework
{
    public class FlexiStringRenderer : IFlexiRenderer
    {
        /// <summary>
        /// Used when PageOptions.FontSize is null, both for rendering and for measuring.
        /// </summary>
        public const int DefaultFontSize = 14;

        private string _renderData;

        public FlexiStringRenderer(string data)
        {
            _renderData = data;
        }

        public void SetRenderString(string data)
        {
            _renderData = data;
        }

        public FlexiPrintData DataDefinition
        {
            get;
            set;
        }

        public virtual ControlRender Render(PageOptions pageOptions, IDynamicFormViewModelShared vm)
        {
            return new ControlRender((int)(pageOptions.FontSize ?? DefaultFontSize));
        }

        public double MeasureHeight(PageOptions pageOptions, IDynamicFormViewModelShared vm)
        {
            Rect bounds = new Rect();
            float textSize = pageOptions.FontSize ?? DefaultFontSize;
            var typeface = Typeface.Create(pageOptions.AndroidFont ?? "normal", TypefaceStyle.Normal);
            Paint textPaint = new Paint() { TextSize = textSize, Color = Color.Black };
            textPaint.SubpixelText = true;
            textPaint.SetTypeface(typeface);
            int maxWidth = DataDefinition.MaxWidth;

            string data = _renderData;

            if (data == null)
            {
                return 0;
            }

            double height = 0;
            float measure = textPaint.MeasureText(data.ToString());

            // Text that fits on one line is measured whole. Only text wider than MaxWidth is split
            // on CRLF and word-wrapped paragraph by paragraph.
            if (measure > maxWidth)
            {
                foreach (string text in data.Split(new string[] { "\r\n" }, StringSplitOptions.None))
                {
                    string value = text.TrimEnd(' ');
                    measure = textPaint.MeasureText(value);

                    int index = 0;
                    // Greedy wrap: take words up to each space while the prefix stays within
                    // MaxWidth, add that line's height, and continue with the rest. When the
                    // remaining text has no space left, the loop ends and that text is counted
                    // whole as one line, however wide.
                    while (measure > maxWidth && value.Length > 0 && index != -1)
                    {
                        index = value.IndexOf(" ");

                        if (index != -1)
                        {
                            string line = value.Substring(0, index);
                            float firstMeasure = textPaint.MeasureText(line);

                            // Example: "aa bb cc" measures 120 against a MaxWidth of 100, and "aa
                            // bb" measures 80. The loop grows "aa" to "aa bb", rejects "aa bb cc",
                            // and resets index to 5, so the remainder is "cc". A first word wider
                            // than MaxWidth skips this loop and becomes a line of its own.
                            while (firstMeasure < maxWidth && index != -1)
                            {
                                int previousIndex = index;
                                index = value.IndexOf(" ", index + 1);

                                if (index == -1)
                                {
                                    index = value.Length;
                                }

                                string newLine = value.Substring(0, index);
                                float newMeasure = textPaint.MeasureText(newLine);

                                if (newMeasure > maxWidth)
                                {
                                    index = previousIndex;
                                    break;
                                }
                                else
                                {
                                    line = newLine;
                                    firstMeasure = newMeasure;
                                }

                                if (line.Length == value.Length)
                                {
                                    break;
                                }
                            }

                            textPaint.GetTextBounds(line, 0, line.Length, bounds);
                            // GetTextBounds returns tight glyph bounds, so a line's height depends
                            // on the letters in it. Wrapped lines add only that height. The last
                            // line of each paragraph and an unwrapped string add 5 more.
                            height += bounds.Height();

                            value = value.Substring(index).TrimStart(' ');
                            measure = textPaint.MeasureText(value);
                        }
                    }

                    value = value.Trim(' ');

                    // String.Empty is returned when two spaces are input in the payment reference.
                    if (!string.IsNullOrEmpty(value))
                    {
                        textPaint.GetTextBounds(value, 0, value.Length, bounds);
                        height += bounds.Height() + 5;
                    }
                }
            }
            else
            {
                textPaint.GetTextBounds(data, 0, data.Length, bounds);
                height += bounds.Height() + 5;
            }

            return height;
        }
    }
}
