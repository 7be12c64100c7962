/*
 * Turns configured print-format steps into sequences of low-level print operations, reading data
 * from an EvaluationContext. Each IFormatOperation combines its own settings with context values
 * to emit PrintStringOperation, PrintBarcodeOperation, PrintWhitespaceOperation and similar
 * records. The fixed-content operations build and return a list immediately. The list-driven ones
 * are iterators, so they read the context only when they are enumerated, and again on every
 * enumeration. Several operations return null rather than an empty sequence when their property is
 * missing. Every iterator except FormattedColumnListPropertyOperation ends with a trailing null
 * element, so consumers must accept both.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Framework.Printing
{
    /// <summary>
    /// Copies the literal Text and layout flags unchanged into one print operation and never reads
    /// the context.
    /// </summary>
    public class FormatStringOperation : IFormatOperation
    {
        public string Text { get; set; }
 
        public float? FontSize { get; set; }

        public bool Center { get; set; }

        public bool Right { get; set; }

        public IEnumerable<IPrintOperation> GeneratePrintOperations(EvaluationContext context)
        {
            var list = new List<IPrintOperation>();
            list.Add(new PrintStringOperation { Text = Text, Center = Center, Right = Right, FontSize = FontSize });
            return list;
        }
    }

    public class FormatLocalisedStringOperation : IFormatOperation
    {
        public List<DynamicControlLabel> Labels { get; set; }

        public float? FontSize { get; set; }

        public bool Center { get; set; }

        public bool Right { get; set; }

        public IEnumerable<IPrintOperation> GeneratePrintOperations(EvaluationContext context)
        {
            var list = new List<IPrintOperation>();

            // The label is chosen when GeneratePrintOperations runs, so the text reflects
            // whichever label CurrentLabel picks at that moment.
            list.Add(new PrintStringOperation { Text = DynamicControlHelpers.CurrentLabel(Labels), Center = Center, Right = Right, FontSize = FontSize });

            return list;
        }
    }

    public class FormatGeneratedPropertyOperation : IFormatOperation
    {
        public IPropertyGenerator Generator { get; set; }

        public float? FontSize { get; set; }

        public bool Center { get; set; }

        public bool Right { get; set; }

        /// <summary>
        /// Passed through to the PrintStringOperation; this is the only format operation in this
        /// file that sets SameLine.
        /// </summary>
        public bool SameLine { get; set; }

        public IEnumerable<IPrintOperation> GeneratePrintOperations(EvaluationContext context)
        {
            // Null is passed as the item argument. The list variant below passes each list item
            // instead.
            var propValue = context.GetValue(Generator, null);

            if (propValue != null)
            {
                var list = new List<IPrintOperation>();
                list.Add(new PrintStringOperation { Text = propValue.ToString(), Center = Center, Right = Right, FontSize = FontSize, SameLine = SameLine });
                return list;
            }
            // A null generated value yields null, not an empty list.
            return null;
        }
    }

    /// <summary>
    /// Imagine the following data:
    /// "items" : [
    /// {
    /// --stuff---
    /// },
    /// {
    /// --stuff---
    /// }
    /// ]
    /// If we wanted to get a single property, such as item quantity, from each item, we can use this is format operation to simplify the process.
    /// The Path = quantity in this case, which would select the relevant token from each item.
    /// </summary>
    public class FormatListPropertyOperation : IFormatOperation
    {
        /// <summary>
        /// This must resolve through context.GetProperty to a JArray. Any other token type, or no
        /// value, counts as no list.
        /// </summary>
        public string ListProperty { get; set; }

        public string Path { get; set; }

        public float? FontSize { get; set; }

        public bool Center { get; set; }

        public bool Right { get; set; }

        public IEnumerable<IPrintOperation> GeneratePrintOperations(EvaluationContext context)
        {
            var list = context.GetProperty(ListProperty) as JArray;

            if (list != null)
            {
                foreach (var item in list)
                {
                    // Path is evaluated as a JSON path relative to each item: Path "quantity" on
                    // {"quantity": 3} prints "3". Items with no match produce nothing.
                    var token = item.SelectToken(Path);

                    if (token != null)
                    {
                        yield return new PrintStringOperation { Text = token.ToString(), Center = Center, Right = Right, FontSize = FontSize };
                    }
                }
            }

            // This null is yielded even when the list is missing, so the sequence always has at
            // least one element.
            yield return null;
        }
    }

    public class FormatBarcodeListOperation : IFormatOperation
    {
        public string ListProperty { get; set; }

        public string BarcodeProperty { get; set; }

        public string BarcodeLabelProperty { get; set; } // The barcode label inside the item (not PrintBarcode label)

        /// <summary>
        /// When null, no whitespace is added between barcode entries.
        /// </summary>
        public float? SeparatorSpace { get; set; }

        public int? PercentageWidth { get; set; }
        public int? MaxHeight { get; set; }

        public bool PrintBarcodeText { get; set; }
        public float? BarcodeFontSize { get; set; }

        public IEnumerable<IPrintOperation> GeneratePrintOperations(EvaluationContext context)
        {
            var list = context.GetProperty(ListProperty) as JArray;

            if (list != null)
            {
                foreach (var item in list)
                {
                    // Create barcode
                    var barcode = item[BarcodeProperty];

                    // An item without BarcodeProperty emits nothing at all, not even a separator.
                    // Each item that has one emits the barcode, then optional centred text, then
                    // optional whitespace, in that order.
                    if (barcode != null)
                    {
                        yield return new PrintBarcodeOperation { Barcode = barcode.ToString(), MaxHeight = MaxHeight, PercentageWidth = PercentageWidth };

                        // Create barcode text
                        if (PrintBarcodeText)
                        {
                            // When a label property is configured, text is printed only if the
                            // item has that property. Without one, the barcode value itself is
                            // printed under the barcode.
                            if (!string.IsNullOrEmpty(BarcodeLabelProperty))
                            {
                                var barcodeText = item[BarcodeLabelProperty];

                                if (barcodeText != null)
                                {
                                    yield return new PrintStringOperation { Center = true, Text = barcodeText.ToString(), FontSize = BarcodeFontSize };
                                }
                            }
                            else
                            {
                                yield return new PrintStringOperation { Center = true, Text = barcode.ToString(), FontSize = BarcodeFontSize };
                            }
                        }

                        // Create separator
                        if (SeparatorSpace != null)
                        {
                            yield return new PrintWhitespaceOperation { Height = SeparatorSpace.Value };
                        }
                    }
                }
            }

            yield return null;
        }
    }

    public class FormattedColumnListPropertyOperation : IFormatOperation
    {
        public string ListProperty { get; set; }

        public float? FontSize { get; set; }

		/// <summary>
		/// List of columns. The tuple is set as columnWidth, columnPropertyPath.
		/// </summary>
        public List<Tuple<int, string>> Columns { get; set; }

        public List<string> Headings { get; set; }
        public bool DisplaySeparatorUnderHeading { get; set; }

        public IEnumerable<IPrintOperation> GeneratePrintOperations(EvaluationContext context)
        {
            // Builds a composite format with one left-aligned field per column. Widths 10 and 5
            // give "{0,-10}{1,-5}", so each value is padded with spaces to its column width.
            string formatString = string.Empty;
            int index = 0;
            foreach (Tuple<int, string> c in Columns)
            {
                formatString += "{" + index + ",-" + c.Item1 + "}";
                index++;
            }

            // If ListProperty does not resolve to a JArray, no headings or rows are printed and
            // only the final whitespace is emitted.
            var list = context.GetProperty(ListProperty) as JArray;

            if (list != null)
            {
                // Headings are printed only when their count equals the column count; otherwise
                // they are skipped without error.
                if (Headings.Any() && Headings.Count == Columns.Count)
                {
                    var s = string.Format(formatString, Headings.ToArray());
                    yield return new PrintStringOperation { Text = s, FontSize = FontSize };
                }

                // The separator does not depend on whether headings printed. Its length is the sum
                // of the widths, so widths 10 and 5 give 15 '=' characters.
                if (DisplaySeparatorUnderHeading)
                {
                    int length = Columns.Sum(t => t.Item1);
                    yield return new PrintStringOperation { Text = "".PadRight(length,'='), FontSize = FontSize };
                }

                foreach (var item in list)
                {
                    var items = new List<object>();
                    foreach (var column in Columns)
                    {
                        // Column.Item2 is read as a direct key of the item. A missing or null
                        // value becomes an empty string.
                        string val = item.Value<string>(column.Item2) ?? string.Empty;
                        // Values are cut to one less than the width, which keeps at least one
                        // space before the next column. With width 5, "Widget" becomes "Widg" and
                        // pads to "Widg ".
                        if (val.Length >= (column.Item1 - 1))
                            val = val.Substring(0, column.Item1 - 1);

                        items.Add(val);
                    }

                    var line = string.Format(formatString, items.ToArray());
                    yield return new PrintStringOperation { Text = line, FontSize = FontSize };
                }
            }

            yield return new PrintWhitespaceOperation { Height = 1 }; // Required to offset the last format string print
        }
    }

	public class FormattedRowListPropertyOperation : IFormatOperation
	{
		public string ListProperty { get; set; }

		public float? FontSize { get; set; }

		/// <summary>
		/// 
		/// "test" : [
		///		{
		///			"test1" : "example one",
		///			"test2" : "example two"
		///		}
		/// ]
		/// 
		/// "Properties" : ["test1", "test2"]
		/// 
		/// Produces an output of:
		/// example one
		/// example two
		/// </summary>
		public List<string> Properties { get; set; }

		public IEnumerable<IPrintOperation> GeneratePrintOperations(EvaluationContext context)
		{
			var list = context.GetProperty(ListProperty) as JArray;

			if (list != null)
			{
				foreach (var item in list)
				{
					// Each property becomes its own line, and a missing one becomes an empty line,
					// so every item takes the same number of lines. Two properties and three items
					// give six string operations, then the trailing null.
					foreach (var p in Properties)
					{
						var val = item.Value<string>(p) ?? string.Empty;
						
						yield return new PrintStringOperation { Text = val, FontSize = FontSize };
					}
				}
			}

			yield return null; 
		}
	}

    /// <summary>
    /// Imagine the following data:
    /// "items" : [
    /// {
    /// --stuff---
    /// },
    /// {
    /// --stuff---
    /// }
    /// ]
    /// If we wanted to generate a single property, such as item quantity, from each item, we can use this format operation to simplify the process.
    /// </summary>
    public class FormatGeneratedListPropertyOperation : IFormatOperation
    {
        public string ListProperty { get; set; }

        public IPropertyGenerator Generator { get; set; }

        public float? FontSize { get; set; }

        public bool Center { get; set; }

        public IEnumerable<IPrintOperation> GeneratePrintOperations(EvaluationContext context)
        {
            var list = context.GetProperty(ListProperty) as JArray;

            if (list != null)
            {
                foreach (JToken item in list)
                {
                    // The current item is passed to GetValue, and items whose generated value is
                    // null print nothing.
                    var propValue = context.GetValue(Generator, item);

                    if (propValue != null)
                    {
                        yield return new PrintStringOperation { Text = propValue.ToString(), Center = Center, FontSize = FontSize };
                    }
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Always emits exactly one newline, passing FontSize on unchanged, including null.
    /// </summary>
    public class FormatNewlineOperation : IFormatOperation
    {
        public float? FontSize { get; set; }

        public IEnumerable<IPrintOperation> GeneratePrintOperations(EvaluationContext context)
        {
            var list = new List<IPrintOperation>();
            list.Add(new PrintNewLineOperation { FontSize = FontSize });
            return list;
        }
    }

    public class FormatWhitespaceOperation : IFormatOperation
    {
        /// <summary>
        /// Passed unchanged to PrintWhitespaceOperation, where 1 means one line down.
        /// </summary>
        public float Height { get; set; }

        public IEnumerable<IPrintOperation> GeneratePrintOperations(EvaluationContext context)
        {
            var list = new List<IPrintOperation>();
            list.Add(new PrintWhitespaceOperation { Height = Height });
            return list;
        }
    }

    public class FormatImageOperation : IFormatOperation
    {
        public string ResourceName { get; set; }
        public DynamicImageControl ImageConfig { get; set; }
        public int? MaxHeight { get; set; }

        /// <summary>
        /// Nothing is resolved here; the resource name and image configuration are handed on as
        /// given.
        /// </summary>
        public IEnumerable<IPrintOperation> GeneratePrintOperations(EvaluationContext context)
        {
            var list = new List<IPrintOperation>();
            list.Add(new PrintImageOperation { ResourceName = ResourceName, ImageConfig = ImageConfig, MaxHeight = MaxHeight});
            return list;
        }
    }

    public class FormatSignatureOperation : IFormatOperation
    {
        public string PropertyName { get; set; }
        
        public IEnumerable<IPrintOperation> GeneratePrintOperations(EvaluationContext context)
        {
            // The property's ToString form becomes SignaturePoints. A null property returns null
            // instead of a list.
            var propValue = context.GetProperty(PropertyName);

            if (propValue != null)
            {
                var list = new List<IPrintOperation>();
                list.Add(new PrintSignatureOperation { SignaturePoints = propValue.ToString() });
                return list;
            }
            return null;
        }
    }

    public class FormatBarcodeOperation : IFormatOperation
    {
        public string PropertyName { get; set; }

        public int? MaxHeight { get; set; }
        public int? PercentageWidth { get; set; }

        public IEnumerable<IPrintOperation> GeneratePrintOperations(EvaluationContext context)
        {
            // The barcode content is the property's ToString form. When the property is null, this
            // returns null, not an empty list.
            var propValue = context.GetProperty(PropertyName);

            if (propValue != null)
            {
                var list = new List<IPrintOperation>();
                list.Add(new PrintBarcodeOperation { Barcode = propValue.ToString(), MaxHeight = MaxHeight, PercentageWidth = PercentageWidth });
                return list;
            }
            return null;
        }
    }
}
