/*
 * Decides whether a value counts as filled in by checking its runtime type in a fixed order.
 * Strings and scalar JSON tokens must be non-empty, or non-whitespace when WhiteSpacesIsNoData is
 * set. JSON arrays need at least one element, and JSON objects, dates and booleans always count.
 * Guids, the listed integer types and double must be non-zero, while null and any other type count
 * as no data.
 */
using System;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class FieldHasDataCondition : ConditionBase
	{
		public bool WhiteSpacesIsNoData { get; set; }
		
		public override bool Evaluate(EvaluationContext context, object value)
		{
			return GetResult(value);
		}

		private bool GetResult(object value)
		{
			if (value == null)
				return false;

			if (value is string)
			{
				if (WhiteSpacesIsNoData)
					return !string.IsNullOrWhiteSpace((string)value);
				else
					return !string.IsNullOrEmpty((string)value);
			}

			// JArray must be tested before the general JToken branch, because it is also a JToken.
			if (value is JArray)
			{
				return (value as JArray).Count > 0;
			}

			if (value is JToken)
			{
				if (value is JObject)
					return true;

				if (WhiteSpacesIsNoData)
					return !string.IsNullOrWhiteSpace(((JToken)value).Value<string>());
				else
					return !string.IsNullOrEmpty(((JToken)value).Value<string>());
			}

			if (value is DateTime)
				return true;

			if (value is DateTimeOffset)
				return true;
			
			if (value is Guid)
				return (Guid)value != Guid.Empty;

			if (value is Int32)
				return (Int32)value != 0;

			if (value is Byte)
				return (Byte)value != 0;
			
			if (value is Int16)
				return (Int16)value != 0;

			if (value is Int64)
				return (Int64)value != 0;

			if (value is Double)
				return (Double)value != 0;

			// A boolean counts as data even when it is false.
			if (value is Boolean)
				return true;

			return false;
		}

		public override string ToString()
		{
			return string.Format("FieldHasDataCondition evaluating {0}", PropertyName);
		}
	}
}
