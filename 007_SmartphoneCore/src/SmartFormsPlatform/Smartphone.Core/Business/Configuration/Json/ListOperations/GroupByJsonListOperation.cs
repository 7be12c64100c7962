using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Json.ListOperations
{
	public class GroupByJsonListOperation : JsonListOperation
	{
		/// <summary>
		/// Gets or sets the group operation field path.
		/// </summary>
		/// <value>The group operation field path.</value>
		public string GroupFieldPath { get; set; }

		/// <summary>
		/// Gets or sets the name of the group field, i.e. the property name for the group result
		/// </summary>
		public string GroupFieldName { get; set; }

		/// <summary>
		/// Gets or sets the name of the group field.
		/// </summary>
		/// <value>The name of the group field.</value>
		public string GroupResultFieldName { get; set; }

		private ParsedJPath _jPath;

		public override IEnumerable<JToken> Operate(IEnumerable<JToken> data, JContainer initial, EvaluationContext context)
		{
			// The path is parsed on first use and cached, so later changes to GroupFieldPath have
			// no effect on this instance.
			if (_jPath == null)
			{
				_jPath = new ParsedJPath(GroupFieldPath);
			}

			// Each group becomes one object, with its key under GroupFieldName and its items under
			// GroupResultFieldName, or "Data" if that is unset. Groups appear in the order of
			// their first item.
			return data
				.GroupBy(d => _jPath.GetValue(d) as JToken)
				.Select(g => new JObject
				{
					{ this.GroupFieldName, g.Key },
					{ this.GroupResultFieldName ?? "Data", new JArray(g) }
				}).ToList();
		}
	}
}
