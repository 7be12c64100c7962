/*
 * Splits a GS1 element string into application identifier (AI) fields, using a static table of
 * known AIs. ParseBarcode removes an optional symbology prefix. It then asks ParseNextAi, again
 * and again, for the first table entry whose code starts the remaining text, takes that entry's
 * value by fixed length or up to the next group separator, and moves past it. Values whose length
 * falls outside the entry's limits are dropped but still consumed, and parsing stops at the first
 * text no entry matches. Results are produced lazily, so nothing is parsed until the sequence is
 * enumerated.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Smartphone.Core.Framework.BarcodeParsing
{
    /// <summary>
    /// Has no instance fields: the definition table and the prefix pattern are static, so one
    /// instance can be shared.
    /// </summary>
    public class GS1BarcodeAIParser
    {   
        /// <summary>
        /// Character used to terminate variable length AI fields in a barcode
        /// </summary>
        private const char GroupSeparator = (char) 29;

        /// <summary>
        /// Character the indicates AIs that can use decimal notation.
        /// </summary>
        private const string DecimalAICharacter = "n";

        /// <summary>
        /// All known AI Definitions 
        /// </summary>
        private static AIDefinition[] definitons = {
            new AIDefinition("00", 18, 18, true),
            new AIDefinition("01", 14, 14, true),
            new AIDefinition("02", 14, 14, true),
            new AIDefinition("10", 0, 20, false),
            new AIDefinition("11", 6, 6, true),
            new AIDefinition("12", 6, 6, true),
            new AIDefinition("13", 6, 6, true),
            new AIDefinition("15", 6, 6, true),
            new AIDefinition("17", 6, 6, true),
            new AIDefinition("20", 2, 2, true),
            new AIDefinition("21", 0, 20, false),
            new AIDefinition("22", 0, 29, false),
            new AIDefinition("30", 0, 8, false),
            new AIDefinition("37", 0, 8, false),
            new AIDefinition("90", 0, 30, false),
            new AIDefinition("91", 0, 30, false),
            new AIDefinition("92", 0, 30, false),
            new AIDefinition("93", 0, 30, false),
            new AIDefinition("94", 0, 30, false),
            new AIDefinition("95", 0, 30, false),
            new AIDefinition("96", 0, 30, false),
            new AIDefinition("97", 0, 30, false),
            new AIDefinition("98", 0, 30, false),
            new AIDefinition("99", 0, 30, false),
            new AIDefinition("240", 0, 30, false),
            new AIDefinition("241", 0, 30, false),
            new AIDefinition("242", 0, 6, false),
            new AIDefinition("243", 0, 20, false),
            new AIDefinition("250", 0, 30, false),
            new AIDefinition("251", 0, 30, false),
            new AIDefinition("253", 13, 30, false),
            new AIDefinition("254", 0, 20, false),
            new AIDefinition("255", 13, 25, false),
            new AIDefinition("400", 0, 30, false),
            new AIDefinition("401", 0, 30, false),
            new AIDefinition("402", 17, 17, true),
            new AIDefinition("403", 0, 30, false),
            new AIDefinition("410", 13, 13, true),
            new AIDefinition("411", 13, 13, true),
            new AIDefinition("412", 13, 13, true),
            new AIDefinition("413", 13, 13, true),
            new AIDefinition("414", 13, 13, true),
            new AIDefinition("415", 13, 13, true),
            new AIDefinition("420", 0, 20, false),
            new AIDefinition("421", 3, 12, false),
            new AIDefinition("422", 3, 3, true),
            new AIDefinition("423", 3, 15, false),
            new AIDefinition("424", 3, 3, true),
            new AIDefinition("425", 3, 3, true),
            new AIDefinition("426", 3, 3, true),
            new AIDefinition("427", 0, 3, false),
            new AIDefinition("501", 6, 6, true),
            new AIDefinition("550", 0, 20, false),
            new AIDefinition("601", 13, 25, false),
            new AIDefinition("710", 0, 20, false),
            new AIDefinition("711", 0, 20, false),
            new AIDefinition("712", 0, 20, false),
            new AIDefinition("310n", 6, 6, true),
            new AIDefinition("311n", 6, 6, true),
            new AIDefinition("312n", 6, 6, true),
            new AIDefinition("313n", 6, 6, true),
            new AIDefinition("314n", 6, 6, true),
            new AIDefinition("315n", 6, 6, true),
            new AIDefinition("316n", 6, 6, true),
            new AIDefinition("320n", 6, 6, true),
            new AIDefinition("321n", 6, 6, true),
            new AIDefinition("322n", 6, 6, true),
            new AIDefinition("323n", 6, 6, true),
            new AIDefinition("324n", 6, 6, true),
            new AIDefinition("325n", 6, 6, true),
            new AIDefinition("326n", 6, 6, true),
            new AIDefinition("327n", 6, 6, true),
            new AIDefinition("328n", 6, 6, true),
            new AIDefinition("329n", 6, 6, true),
            new AIDefinition("330n", 6, 6, true),
            new AIDefinition("331n", 6, 6, true),
            new AIDefinition("332n", 6, 6, true),
            new AIDefinition("333n", 6, 6, true),
            new AIDefinition("334n", 6, 6, true),
            new AIDefinition("335n", 6, 6, true),
            new AIDefinition("336n", 6, 6, true),
            new AIDefinition("337n", 6, 6, true),
            new AIDefinition("340n", 6, 6, true),
            new AIDefinition("341n", 6, 6, true),
            new AIDefinition("342n", 6, 6, true),
            new AIDefinition("343n", 6, 6, true),
            new AIDefinition("344n", 6, 6, true),
            new AIDefinition("345n", 6, 6, true),
            new AIDefinition("346n", 6, 6, true),
            new AIDefinition("347n", 6, 6, true),
            new AIDefinition("348n", 6, 6, true),
            new AIDefinition("349n", 6, 6, true),
            new AIDefinition("350n", 6, 6, true),
            new AIDefinition("351n", 6, 6, true),
            new AIDefinition("352n", 6, 6, true),
            new AIDefinition("353n", 6, 6, true),
            new AIDefinition("354n", 6, 6, true),
            new AIDefinition("355n", 6, 6, true),
            new AIDefinition("356n", 6, 6, true),
            new AIDefinition("357n", 6, 6, true),
            new AIDefinition("360n", 6, 6, true),
            new AIDefinition("361n", 6, 6, true),
            new AIDefinition("362n", 6, 6, true),
            new AIDefinition("363n", 6, 6, true),
            new AIDefinition("364n", 6, 6, true),
            new AIDefinition("365n", 6, 6, true),
            new AIDefinition("366n", 6, 6, true),
            new AIDefinition("367n", 6, 6, true),
            new AIDefinition("368n", 6, 6, true),
            new AIDefinition("369n", 6, 6, true),
            new AIDefinition("390n", 0, 15, false),
            new AIDefinition("391n", 3, 18, false),
            new AIDefinition("392n", 0, 15, false),
            new AIDefinition("393n", 3, 18, false),
            new AIDefinition("5001", 6, 6, true),
            new AIDefinition("7001", 13, 13, true),
            new AIDefinition("7002", 0, 30, false),
            new AIDefinition("7003", 10, 10, true),
            new AIDefinition("7004", 0, 4, false),
            new AIDefinition("703n", 3, 30, false),
            new AIDefinition("8001", 14, 14, true),
            new AIDefinition("8002", 0, 20, false),
            new AIDefinition("8003", 14, 30, false),
            new AIDefinition("8004", 0, 30, false),
            new AIDefinition("8005", 6, 6, true),
            new AIDefinition("8006", 18, 18, true),
            new AIDefinition("8007", 0, 30, false),
            new AIDefinition("8008", 8, 12, false),
            new AIDefinition("8017", 18, 18, true),
            new AIDefinition("8018", 18, 18, true),
            new AIDefinition("8019", 0, 10, false),
            new AIDefinition("8020", 0, 25, false),
            new AIDefinition("8100", 6, 6, true),
            new AIDefinition("8101", 10, 10, true),
            new AIDefinition("8102", 2, 2, true),
        };

        /// <summary>
        /// Regex to match Barcode preambles
        /// </summary>
        private static readonly Regex _preamble = new Regex("^][a-z][0-9]", RegexOptions.IgnoreCase);

        /// <summary>
        /// Returns All parsed AIs
        /// </summary>
        /// <param name="barcode">Raw barcode</param>
        /// <returns></returns>
        public IEnumerable<ParsedAI> ParseBarcode(string barcode)
        {
            // Matches, ignoring case, a leading ']' followed by a letter and a digit, such as
            // ']C1'.
            var escapeValueMatch = _preamble.Match(barcode);
            if (escapeValueMatch.Success)
            {
                // Removes the three matched characters so that the first AI code starts at index
                // 0.
                barcode = barcode.Substring(escapeValueMatch.Value.Length);
            }

            // Each pass removes one field from the front of the string. The loop ends when the
            // text runs out or when no known AI starts it.
            while (true)
            {
                // Only one leading separator is removed per pass. A second separator in a row
                // matches no AI, so parsing ends there.
                if (barcode.Length > 0 && barcode[0] == GroupSeparator)
                {
                    barcode = barcode.Substring(1);
                }
                if (barcode.Length == 0)
                {
                    yield break;
                }
                var ai = ParseNextAi(barcode);
                // Parsing ends on text that no known AI code starts, or on a fixed-length field
                // that is cut short. Fields already yielded still stand.
                if (ai == null)
                {
                    yield break;
                }

                // A value shorter than the entry's minimum or longer than its maximum is not
                // yielded, but the next step still skips over it.
                if (ai.Value.IsValid())
                {
                    yield return ai.Value;
                }

                // Advances by the full table code plus the value. For an entry ending in 'n', the
                // code length counts that placeholder, so the digit in its place is consumed too.
                // For example, '3103000123' matches '310n', and 4 + 6 = 10 characters are removed.
                barcode = barcode.Substring(ai.Value.Definition.AI.Length + ai.Value.Value.Length);
                
            }
        }

        /// <summary>
        /// Returns the first entry, in table order, whose code prefix begins the text, with its
        /// value cut out. Returns null when no entry matches.
        /// </summary>
        private static ParsedAI? ParseNextAi(string barcode)
        {
            foreach (var def in definitons)
            {
                var aidef = def.AI;
                // A trailing 'n' is removed before comparing, so only the characters before it
                // must match and any character may follow.
                if (aidef.EndsWith(DecimalAICharacter, StringComparison.CurrentCultureIgnoreCase))
                {
                    aidef = aidef.Substring(0, aidef.Length - DecimalAICharacter.Length);
                }
                // The first matching entry wins. If one entry's code were a prefix of another's,
                // table order would decide which one applies.
                if (barcode.StartsWith(aidef))
                {
                    string value;
                    if (def.IsFixedLength)
                    {
                        // A fixed field needs the code length plus MaxLength characters; for '01'
                        // that is 2 + 14 = 16. With fewer, break leaves the loop and null is
                        // returned without trying later entries.
                        if (barcode.Length < def.MaxLength + def.AI.Length)
                        {
                            break;
                        }

                        // Takes exactly MaxLength characters after the code. Any text after them
                        // belongs to the next field, and no separator is needed.
                        value = barcode.Substring(def.AI.Length, def.MaxLength);
                    }
                    else
                    {
                        // A variable-length value ends at the first group separator in the
                        // remaining text, or at the end of the text when there is none.
                        var terminator = barcode.IndexOf(GroupSeparator);
                        if (terminator == -1)
                        {
                            // With no separator, the value runs to the end of the barcode, so this
                            // field must be the last one.
                            value = barcode.Substring(def.AI.Length);
                        }
                        else
                        {
                            // The separator is left in place and removed by the next pass of
                            // ParseBarcode. For example, '10ABC' followed by a separator puts the
                            // separator at index 5, so the value is the 3 characters starting at
                            // index 2.
                            value = barcode.Substring(def.AI.Length, terminator - def.AI.Length);
                        }
                    }
                    return new ParsedAI(def, value);
                }
            }

            return null;
        }
    }
}
