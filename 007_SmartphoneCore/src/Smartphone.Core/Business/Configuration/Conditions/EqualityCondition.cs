/*
 * Compares the passed value's text with the comparison value from the context, using a mode chosen
 * once from the Transforms list and then cached on the instance. A null or empty list means exact
 * ordinal equality. A list made only of lower-case or upper-case transforms means current-culture
 * case-insensitive equality. Any other list runs every transform over both sides before comparing
 * them.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Smartphone.Core.Business.Configuration.ValueTransforms;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class EqualityCondition : ValueConditionBase
	{
		public EqualityCondition()
		{
			// The default is a single lower-casing transform, so an unconfigured condition
			// compares case-insensitively.
			Transforms = new System.Collections.Generic.List<IValueTransform>()
			{
				new ToLowerTransform()
			};
		}

		/// <summary>
		/// With Replace, a deserialized Transforms list overwrites this default instead of being
		/// added to it.
		/// </summary>
		[JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
		public System.Collections.Generic.List<IValueTransform> Transforms { get; set; }

		private enum CompareType
		{
			NotSet,
			Exact,
			CaseInsensitive,
			Transformed
		}

		/// <summary>
		/// This is set by the first Evaluate call, and later changes to Transforms do not alter it.
		/// </summary>
		CompareType _compareType = CompareType.NotSet;

		public override bool Evaluate(EvaluationContext context, object value)
		{
			string comparison = GetComparisonValue(context);

			// A null value becomes an empty string before comparing.
			string passedValue = value == null ? string.Empty : value.ToString();
			var compareType = _compareType;
			if (_compareType == CompareType.NotSet)
			{
				compareType = _compareType = DetectCompareType();
			}
			switch (compareType)
			{
				case CompareType.Exact:
					return string.Equals(passedValue, comparison);
				case CompareType.CaseInsensitive:
					return string.Equals(passedValue, comparison, StringComparison.CurrentCultureIgnoreCase);
				case CompareType.Transformed:
					string x = ApplyAllTransforms(passedValue);
					string y = ApplyAllTransforms(comparison);
					return x.Equals(y);
				default:
					return false;
			}
		}
		
		CompareType DetectCompareType()
		{
			if (this.Transforms == null || this.Transforms.Count == 0)
				return CompareType.Exact;

			// For example, a list of ToLower then ToUpper still maps to CaseInsensitive, because
			// every item only changes case.
			if (this.Transforms.All(t => t is ToLowerTransform || t is ToUpperTransform))
				return CompareType.CaseInsensitive;
			
			return CompareType.Transformed;
		}

		/// <summary>
		/// Transforms run in list order, each taking the previous output as its input.
		/// </summary>
		string ApplyAllTransforms(string value)
		{
			string result = value;

			if (this.Transforms != null)
			{
				foreach (var transform in this.Transforms)
				{
					result = transform.Transform(result);
				}
			}

			return result;
		}
	}
}
