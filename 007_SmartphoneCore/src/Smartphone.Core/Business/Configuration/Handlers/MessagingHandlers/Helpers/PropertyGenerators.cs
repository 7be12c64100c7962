/*
 * Produces message values: a random integer, a random string, a SHA-256 hex digest of a context
 * property, and a substring of a context property. The digest and substring generators read their
 * input from the current item or the default source, chosen by a flag. The only shared state is
 * the static Random used for integers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
	public class RandomNumberPropertyGenerator : PropertyGenerator
	{
		public int      MinValue         { get; set; }

		public int      MaxValue         { get; set; }

		/// <summary>
		/// One static instance serves every instance of this generator. Random.Next excludes the
		/// upper bound, so MinValue 1 and MaxValue 6 give 1 to 5. Equal bounds return MinValue, and
		/// a MinValue above MaxValue throws.
		/// </summary>
		private static Random _generator = new Random();

		public override object GetValue(EvaluationContext context)
		{
			return _generator.Next(MinValue, MaxValue);
		}
	}

	public class RandomStringPropertyGenerator : PropertyGenerator
	{
		public int                  Length      { get; set; }
		public bool                 AlphaOnly   { get; set; }
		public List<IValueTransform> Transforms { get; set; }

		public override object GetValue(EvaluationContext context)
		{
			string value = string.Empty;

			if (!AlphaOnly)
			{
				// GUIDs without dashes, 32 hex characters each, are appended until Length is
				// reached and then cut to exactly Length. For example, Length 40 takes two GUIDs
				// (64 characters) trimmed to 40; a Length of 0 or less gives an empty string.
				while (value.Length < Length)
				{
					string part = Guid.NewGuid().ToString();
					part = part.Replace("-", string.Empty);
					value += part;

					if (value.Length > Length)
					{
						value = value.Substring(0, Length);
					}
				}
			}
			else
			{
				var src = "abcdefghijklmnopqrstuvwxyz";

				var random = new Random();
				value = new string(Enumerable.Repeat(src, Length)
					.Select(s => s[random.Next(s.Length)]).ToArray());
			}

			if (Transforms != null && Transforms.Any())
			{
				value = Transforms.Aggregate(value,
					(current, t) => t.Transform(current));
			}

			return value;
		}
	}

	public class SHA256PropertyGenerator : PropertyGenerator
	{
		public string PropertyName { get; set; }
		public bool   RetrievePropertyFromCurrentItem { get; set; }

		public override object GetValue(EvaluationContext context)
		{
			var source   = context.GetSourceForItem(null, RetrievePropertyFromCurrentItem);
			var value    = context.GetProperty(PropertyName, source);

			if (value != null)
			{
				string input = value.ToString();

				var sb = new StringBuilder();

				using (SHA256 sha256Hash = SHA256.Create())
				{
					Encoding textEncoding = Encoding.UTF8;
					
					// Hashes the UTF-8 bytes of the value's text and writes each byte as two
					// lowercase hex digits, 64 characters in all; a missing property gives an
					// empty string.
					byte[] data = sha256Hash.ComputeHash(textEncoding.GetBytes(input));

					foreach (var b in data)
					{
						sb.Append(b.ToString("x2"));
					}
				}

				return sb.ToString();
			}

			return string.Empty;
		}
	}

	public class SubStringPropertyGenerator : PropertyGenerator
	{
		public string PropertyName               { get; set; }
		public bool   UseCurrentItem             { get; set; }
		public int    StartPosition              { get; set; }
		public string StartPositionProperty      { get; set; }
		public int    SubStringLength            { get; set; }
		public string LengthProperty             { get; set; }

		public override object GetValue(EvaluationContext context)
		{
			var source = context.GetSourceForItem(null, UseCurrentItem);
			var value = context.GetProperty(PropertyName, source);

			if (value != null)
			{
				var str           = value.ToString();
				var startPosition = StartPosition;
				var subStrLength  = SubStringLength;

				if (!string.IsNullOrEmpty(StartPositionProperty))
				{
					var startPos = context.GetAsInt(StartPositionProperty);
					if (startPos != null)
					{
						startPosition = startPos.Value;
					}
				}

				if (!string.IsNullOrEmpty(LengthProperty))
				{
					var length = context.GetAsInt(LengthProperty);
					if (length != null)
					{
						subStrLength = length.Value;
					}
				}

				// The property lookups replace the fixed start and length only when they resolve
				// to integers. A range past the end returns null: for example, start 3 and length
				// 5 on a six-character string.
				if (startPosition + subStrLength <= str.Length)
				{
					return str.Substring(startPosition, subStrLength);
				}
			}

			return null;
		}
	}
}
