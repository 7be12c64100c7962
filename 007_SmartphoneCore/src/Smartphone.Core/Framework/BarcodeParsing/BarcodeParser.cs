using System;
using System.Collections.Generic;
using System.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Validators;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Framework.BarcodeParsing
{
    /// <summary>
    /// Parses Barcodes
    /// </summary>
    public static class BarcodeParser
    {
        /// <summary>
        /// GS1 parser
        /// </summary>
        private static GS1BarcodeAIParser GS1Parser = new GS1BarcodeAIParser();

        /// <summary>
        /// Result of the barcode parsing
        /// </summary>
        public class BarcodeParseResult
        {
            /// <summary>
            /// Return a successful string result
            /// </summary>
            /// <param name="barcode">The parsed barcode</param>
            /// <returns></returns>
            public static BarcodeParseResult Success(string barcode)
            {
                return new BarcodeParseResult() {Barcode = barcode};
            }
            
            /// <summary>
            /// Return a GS1 Success
            /// </summary>
            /// <param name="barcode">parsed barcode</param>
            /// <param name="parsedAIs">parsed AIs</param>
            /// <returns></returns>
            public static BarcodeParseResult Success(string barcode, Dictionary<string, string> parsedAIs)
            {
                return new BarcodeParseResult() { IsGS1 = true, Barcode = barcode, AIs = parsedAIs};
            }

            /// <summary>
            /// True if the barcode is GS1
            /// </summary>
            public bool IsGS1 { get; set; }

            /// <summary>
            /// Parsed Barcode
            /// </summary>
            public string Barcode { get; set; }

            /// <summary>
            /// Parsed GS1 AIs
            /// </summary>
            public Dictionary<string, string> AIs { get; set; }
        }
        
        /// <summary>
        /// Parse a barcode
        /// </summary>
        /// <param name="rawBarcode">the Raw barcode</param>
        /// <returns></returns>
        public static BarcodeParseResult Parse(string rawBarcode)
        {
            var eventProcessor = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
            // Options from the current page take priority. The configured defaults apply when
            // there is no form service, process or page, or when the page returns null.
            BarcodeParsingOptions parseOptions = eventProcessor?.CurrentProcess?.CurrentPage?.GetParsingOptions(EvaluationContext.Default())
                                                 ?? ServiceRegistry.RequireService<IConfigurationManager>().BarcodeParsingOptions;

            // Null options or disabled GS1 parsing fall through to the plain result below.
            if (parseOptions?.EnableGS1Parsing == true)
            {
                var ais = GS1Parser.ParseBarcode(rawBarcode).ToArray();
                // A GS1 result needs a configured BarcodeAI. Without one, the parsed AIs are
                // discarded.
                if (ais.Any() && !string.IsNullOrEmpty(parseOptions.BarcodeAI))
                {
                    // Find the barcode AI
                    var barcodeAI = ais.FirstOrDefault(ai => string.Equals(ai.Definition.AI, parseOptions.BarcodeAI, StringComparison.CurrentCultureIgnoreCase));
                    // ParsedAI is a struct, so a missing AI comes back as default with a null
                    // Value rather than null.
                    if (barcodeAI.Value != null)
                    {
                        // Validate any required AIs
                        if (parseOptions.RequiredAIs == null || parseOptions.RequiredAIs.All(aidef => ValidateAI(ais, aidef)))
                        {
                            // The result's Barcode is the configured AI's value, not the whole
                            // scan. A barcode that repeats an AI makes ToDictionary throw on the
                            // duplicate key.
                            return BarcodeParseResult.Success(barcodeAI.Value, ais.ToDictionary(a => a.Definition.AI, a => a.Value));
                        }
                    }
                }
            }
            // Every non-GS1 path returns the input with at most one trailing control character
            // removed.
            return BarcodeParseResult.Success(rawBarcode.TrimTrailingNonAscii());
        }
        
        /// <summary>
        /// Trim off trailing non-ascii... Mainly for Unitech T7000 which seems to send a single start-of-stream char (01h) before each barcode scan.
        /// </summary>
        /// <param name="value">the string to trim</param>
        /// <returns></returns>
        private static string TrimTrailingNonAscii(this string value)
        {
            // Only a single character is removed, e.g. "ABC\r\n" becomes "ABC\r". An empty string
            // is returned unchanged.
            if (value.Length > 0 && char.IsControl(value[value.Length-1]))
            {
                return value.Substring(0, value.Length-1);
            }

            return value;
        }

        /// <summary>
        /// Validate Required AIs
        /// </summary>
        /// <param name="suppliedAis"></param>
        /// <param name="requiredAI"></param>
        /// <returns></returns>
        private static bool ValidateAI(ParsedAI[] suppliedAis, Tuple<string, IValidator> requiredAI)
        {
            var scannedAI = suppliedAis.FirstOrDefault(sai => string.Equals(sai.Definition.AI, requiredAI.Item1, StringComparison.CurrentCultureIgnoreCase));
            // The first matching AI is used. A missing AI fails validation, and a null validator
            // means presence alone is enough.
            return scannedAI.Value != null && (requiredAI.Item2 == null  || requiredAI.Item2.Evaluate(scannedAI.Value));
        }
    }
}
