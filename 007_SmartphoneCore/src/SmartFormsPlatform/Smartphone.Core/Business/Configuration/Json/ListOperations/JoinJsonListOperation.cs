using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Json.ListOperations
{
	/// <summary>
	/// Joins data items with a context collection on key values compared as strings, producing new
	/// merged objects. The source items are never modified.
	/// </summary>
	public class JoinJsonListOperation : JsonListOperation
	{
		public JoinJsonListOperation()
		{
			OverallSelectionTokens = new List<string>();
			SecondCollectionFieldTranslations = new Dictionary<string, string>();
		}

		/// <summary>
		/// Gets or sets the name of the second collection.
		/// </summary>
		/// <value>The name of the second collection.</value>
		public string SecondCollectionName { get; set; }

		/// <summary>
		/// Name of the property which should be used for join/relation
		/// </summary>
		public string JoinPropertyPath { get; set; }

		/// <summary>
		/// Determines if an outer join should be performed
		/// </summary>
		public bool OuterJoin { get; set; }

		/// <summary>
		/// Determines if objects on which the join did not succeed should be returned
		/// </summary>
		public bool ReturnOuterItems { get; set; }

		/// <summary>
		/// Name of the VariableName property of the second object
		/// </summary>
		public string SecondCollectionJoinPropertyPath { get; set; }

		/// <summary>
		/// Gets or sets the second collection field translations, stored in a dictionary of item token->translated token
		/// </summary>
		public Dictionary<string, string> SecondCollectionFieldTranslations { get; set; }

		public List<string> OverallSelectionTokens { get; set; }

		private class ObjectCreator
		{
			private readonly HashSet<string> _overallSelectionTokens;
			private readonly Dictionary<string, string> _secondCollectionFieldTranslations;
			private readonly bool _returnOuterItems;

			public ObjectCreator(List<string> overallSelectionTokens, Dictionary<string, string> secondCollectionFieldTranslations, bool returnOuterItems)
			{
				// An empty list or dictionary is stored as null, meaning all properties are copied
				// and none are renamed.
				this._overallSelectionTokens = overallSelectionTokens.Count > 0 ? new HashSet<string>(overallSelectionTokens) : null;
				this._secondCollectionFieldTranslations = secondCollectionFieldTranslations.Count > 0 ? secondCollectionFieldTranslations : null;
				this._returnOuterItems = returnOuterItems;
			}

			public JObject CreateObject(JToken first, JToken second)
			{
				var result = new JObject();

				if (first != null)
				{
					ExpandProperties(result, first, this._overallSelectionTokens);
				}

				// The second item's properties are written after the first's, so on a name clash
				// the second wins. The selection filter matches names before translation.
				if (second != null)
				{
					ExpandProperties(result, second, this._overallSelectionTokens, this._secondCollectionFieldTranslations);
				}
				else if (this._returnOuterItems)
				{
					// This marker lets the outer-join branch pick out unmatched items. It only
					// appears when OuterJoin is set, because an inner join never passes a null
					// second.
					result["BBRES_OUTER"] = "true";
				}

				return result;
			}

			private static void ExpandProperties(
				JObject obj,
				JToken source,
				ISet<string> allProperties,
				IDictionary<string, string> map = null)
			{
				foreach (var child in source.Children().OfType<JProperty>())
				{
					var name = child.Name;
					if (allProperties == null || allProperties.Contains(name))
					{
						if (map != null && map.TryGetValue(name, out var newName))
						{
							name = newName;
						}

						// Values are deep-cloned so the results share no tokens with either
						// source.
						obj[name] = child.Value.DeepClone();
					}
				}
			}
		}

		/// <summary>
		/// Performs this operation
		/// </summary>
		/// <param name="data">The data matched from select token</param>
		/// <param name="initial">The container above or at the select token (e.g. selecting children of an array returns this array)</param>
		/// <param name="context">Context for evaluation (e.g. language)</param>
		public override IEnumerable<JToken> Operate(IEnumerable<JToken> data, JContainer initial, EvaluationContext context)
		{
			// If the second collection is missing or not an array, the data passes through
			// unjoined.
			if (!(context.GetProperty(this.SecondCollectionName) is JArray secondCollection))
			{
				return data;
			}

			var creator = new ObjectCreator(this.OverallSelectionTokens, this.SecondCollectionFieldTranslations, this.ReturnOuterItems);

			if (!this.OuterJoin)
			{
				// In the inner join, items without a match are dropped and an item matching n
				// entries yields n objects. Items with a null key never match.
				return data.Join(
					secondCollection,
					f => f.Value<string>(this.JoinPropertyPath),
					s => s.Value<string>(this.SecondCollectionJoinPropertyPath),
					creator.CreateObject);
			}

			// In the left outer join, DefaultIfEmpty yields null for an unmatched item, so it
			// appears once with only its own properties. Example: items with 2, 0 and 1 matches
			// give 2 + 1 + 1 = 4 objects.
			var results = data
				.GroupJoin(
					secondCollection,
					f => f.Value<string>(this.JoinPropertyPath),
					s => s.Value<string>(this.SecondCollectionJoinPropertyPath),
					(f, s) => new { First = f, Second = s })
				.SelectMany(
					fs => fs.Second.DefaultIfEmpty(),
					(fs, s) => creator.CreateObject(fs.First, s))
				.ToList();

			// With ReturnOuterItems, only unmatched items are returned, and they still carry the
			// marker.
			if (this.ReturnOuterItems)
			{
				return results.Where(r => r.Value<string>("BBRES_OUTER") == "true");
			}

			return results;
		}
	}
}
