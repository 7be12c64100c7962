/*
 * String extensions that fill URL tokens and message placeholders from an evaluation context or
 * from action data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
	public static class MessageHelpers
	{
		public static string ReplaceUrlTokens(this string url, List<Tuple<string, bool, IPropertyGenerator>> tokens, EvaluationContext context, bool overwrite = false, bool useQueryEscaping = true)
		{
			foreach (var token in tokens)
			{
				// Each tuple holds the literal token, a flag choosing the remote store over the
				// default source, and the generator that produces the value. For example, token
				// "{name}" with value "a b" becomes "a%20b" under query escaping.
				object value = context.GetValue(token.Item3, source: token.Item2 ? EvaluationContextSource.RemoteStore : EvaluationContextSource.Default);
				if (value != null)
				{
					url = url.Replace(token.Item1, useQueryEscaping ? System.Uri.EscapeDataString(value.ToString()) : value.ToString());
				}
				else if (overwrite)
				{
					url = url.Replace(token.Item1, string.Empty);
				}
			}

			return url;
		}

		public static string FormatMessage(this string s, object data)
		{
			if (data != null)
			{
				string dataStr = data as string;
				if (dataStr != null)
					return string.Format(s, dataStr);

				List<string> fragments = data as List<string>;
				// Each list element fills one numbered placeholder. Data of any other type leaves
				// s unformatted.
				if (fragments != null)
					return string.Format(s, fragments.Cast<object>().ToArray());
			}

			return s;
		}

		public static string FormatParameterMessage(this string s, List<string> parameters, EvaluationContext context, EvaluationContextSource? source = null)
		{
			string fallback = s;

			if (parameters != null)
			{
				List<object> sourceParams = new List<object>();
				foreach (string param in parameters)
				{
					object value = context.GetProperty(param, source);
					if (value == null)
					{
						// A missing property still takes its slot as an empty string, so later
						// placeholders keep their positions.
						value = string.Empty; //Fallback
					}
					PropertyMetadata metadata = Configuration.FindProperty(param);
					if (metadata != null)
					{
						if (value != null)
						{
							sourceParams.Add(PropertyMetadataHelpers.FormatValue(metadata, value));
						}
					}
					else
					{
						sourceParams.Add(value.ToString());
					}
				}

				return string.Format(s, sourceParams.ToArray());
			}

			return fallback;
		}
	}
}
