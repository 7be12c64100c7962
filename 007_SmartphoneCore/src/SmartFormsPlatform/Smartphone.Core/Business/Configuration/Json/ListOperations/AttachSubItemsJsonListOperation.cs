using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Json.ListOperations
{
	/// <summary>
	/// For each data item, attaches the entries of the context collection whose
	/// ParentIdPropertyOnChild equals the item's ParentIdProperty, stored under
	/// DestinationProperty. Items are changed in place and the same sequence is returned.
	/// </summary>
	public class AttachSubItemsJsonListOperation : JsonListOperation
	{
		/// <summary>
		/// ChildCollection
		/// </summary>
		public string ChildCollection { get; set; }

		/// <summary>
		/// ParentIdProperty
		/// </summary>
		public string ParentIdProperty { get; set; }

		/// <summary>
		/// ParentIdPropertyOnChild
		/// </summary>
		public string ParentIdPropertyOnChild { get; set; }

		/// <summary>
		/// DestinationProperty
		/// </summary>
		public string DestinationProperty { get; set; }

		/// <summary>
		/// Performs this operation
		/// </summary>
		/// <param name="data">The data matched from select token</param>
		/// <param name="initial">The container above or at the select token (e.g. selecting children of an array returns this array)</param>
		/// <param name="context">Context for evaluation (e.g. language)</param>
		public override IEnumerable<JToken> Operate(IEnumerable<JToken> data, JContainer initial, EvaluationContext context)
		{
			var childCollection = context.GetProperty(ChildCollection) as JArray;

			foreach (var item in data)
			{
				// Ids are compared as strings. Items without the parent id property are left
				// untouched.
				var id = item[ParentIdProperty]?.ToString();

				if (id != null)
				{
					// Json.NET copies tokens that already have a parent, so the context collection
					// keeps its entries.
					var childArray = new JArray(childCollection.Where(s => s.Value<string>(ParentIdPropertyOnChild) == id));

					item[this.DestinationProperty] = childArray;
				}
			}

			return data;
		}
	}
}
