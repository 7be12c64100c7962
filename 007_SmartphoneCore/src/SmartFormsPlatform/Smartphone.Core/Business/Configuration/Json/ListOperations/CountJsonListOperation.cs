using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Json.ListOperations
{
	public class CountJsonListOperation : JsonListOperation
	{
		/// <summary>
		/// Performs this operation
		/// </summary>
		/// <param name="data">The data matched from select token</param>
		/// <param name="initial">The container above or at the select token (e.g. selecting children of an array returns this array)</param>
		/// <param name="context">Context for evaluation (e.g. language)</param>
		public override IEnumerable<JToken> Operate(IEnumerable<JToken> data, JContainer initial, EvaluationContext context)
		{
			// Yields one integer token holding the number of matched items, 0 for an empty match,
			// never the items themselves.
			return new List<JToken>() { data.Count() };
		}
	}
}
