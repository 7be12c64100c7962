using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Json.ListOperations
{
	/// <summary>
	/// Moves tokens selected by each path into the object at NewParentPath on the same item,
	/// removing them from their old place. Items are changed in place.
	/// </summary>
	public class MovePropertiesListOperation : JsonListOperation
	{
		/// <summary>
		/// Paths which should be moved as JSON-Paths relative to the data list elements
		/// </summary>
		public List<string> PathsToMove { get; set; }

		/// <summary>
		/// Path for the new parent object or array relative to the data list elements
		/// </summary>
		public string NewParentPath { get; set; }

		/// <summary>
		/// Performs this operation
		/// </summary>
		/// <param name="data">The data matched from select token</param>
		/// <param name="initial">The container above or at the select token (e.g. selecting children of an array returns this array)</param>
		/// <param name="context">Context for evaluation (e.g. language)</param>
		public override IEnumerable<JToken> Operate(IEnumerable<JToken> data, JContainer initial, EvaluationContext context)
		{
			var dataList = data?.ToList();

			if (dataList != null)
			{
				foreach (var item in dataList)
				{
					var parent = item.SelectToken(this.NewParentPath);
					// Items without the target parent are left unchanged.
					if (parent != null)
					{
						foreach (var movedItem in this.PathsToMove)
						{
							List<JToken> movedToken = item.SelectTokens(movedItem)?.ToList();
							if (movedToken != null && movedToken.Any())
							{
								// Only the first match decides whether the move is treated as a
								// property or as an array.
								if (!(movedToken.First().Parent is JArray))
								{
									// Moved object is not embedded in an array, e.g. result.Value
									if (movedToken.First().Parent is JProperty prop)
									{
										string propName = prop.Name;
										// Json.NET stores a copy of a token that already has a
										// parent, so the original property is removed afterwards.
										parent[propName] = movedToken.First();
										movedToken.First().Parent.Remove();
									}
								}
								else
								{
									// Parent is an array -> move fully and add as e.g. parent.Results
									if (movedToken.First().Parent.Parent is JProperty prop)
									{
										string propName = prop.Name;
										// The matched elements are copied into a new array named
										// after the property that held the old array. That whole
										// property is then removed, so any unmatched elements of
										// the old array are dropped as well.
										parent[propName] = new JArray(movedToken);
										movedToken.First().Parent.Parent.Remove();
									}
								}
							}
						}
					}

				}
			}

			return dataList;
		}
	}
}
