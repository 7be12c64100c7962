/*
 * An Android input filter that removes typed or pasted characters not allowed by a whitelist
 * pattern. The constructor turns the first character class into a negated one. FilterFormatted
 * tests each character of the incoming range against it one at a time.
 */
using System.Text.RegularExpressions;
using Android.Runtime;
using Android.Text;

namespace Smartphone.App.Android.Business.Controls.PelsaroControls
{
    public class RegexFilter : Java.Lang.Object, IInputFilter
    {
        public Regex DisabledCharacters { get; set; }

        public RegexFilter(string pattern)
        {
            // this hack converts a [whitelist] regex into a [^blacklist] regex
            var openingBracketPosition = pattern.IndexOf("[");
            // Example: "[0-9]" becomes "[^0-9]", which matches any non-digit. Without a "[",
            // IndexOf returns -1 and "^" is inserted at position 0 instead.
            var notPattern = pattern.Insert(openingBracketPosition + 1, "^");

            DisabledCharacters = new Regex(notPattern);
        }

        public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            // various method to remove disabled characters depending on source type
            var spannableSource = source as SpannableStringBuilder;
            if (spannableSource != null)
            {
                // context: SpannableStringBuilder -> https://developer.android.com/reference/android/text/SpannableStringBuilder
                for (var i = end - 1; i >= start; i--)
                {
                    var currentChar = source.CharAt(i);

                    if (DisabledCharacters.IsMatch(currentChar.ToString()))
                    {
                        spannableSource.Delete(i, i + 1);
                    }
                }
                return source;
            }
            else
            {
                // context: StringBuilder -> https://developer.android.com/reference/java/lang/StringBuilder
                var filteredStringBuilder = new Java.Lang.StringBuilder();
                // The kept characters are copied in order; for example, "a1b" with "[0-9]" yields
                // "1". A non-null result always replaces the inserted range, even when nothing was
                // removed.
                for (var i = start; i < end; i++)
                {
                    var currentChar = source.CharAt(i);

                    if (!DisabledCharacters.IsMatch(currentChar.ToString()))
                    {
                        filteredStringBuilder.Append(currentChar.ToString());
                    }
                }
                return new Java.Lang.String(filteredStringBuilder.ToString() ?? string.Empty);
            }
        }
    }
}
