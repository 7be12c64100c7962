/*
 * Builds one new JSON object per input token by evaluating each configured property generator
 * while that token is the context's current item, and returns all the objects in a new array. The
 * property setter is built from the creation options on the first call and cached.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.Json.ListOperations
{
	public class CreateObjectJsonListOperation : JsonListOperation
	{
		private JPropertySetter _setter;

		public CreateObjectJsonListOperation()
		{
			PropertyGenerators = new List<System.Tuple<string, IPropertyGenerator>>();
		}

		public List<System.Tuple<string, IPropertyGenerator>> PropertyGenerators { get; set; }

		public ObjectCreationOptions ObjectCreationOptions { get; set; }

		public override IEnumerable<JToken> Operate(IEnumerable<JToken> data, JContainer initial, EvaluationContext context)
		{
			// Once cached, later changes to ObjectCreationOptions do not affect the setter.
			JPropertySetter setter = _setter ?? (_setter = JPropertySetter.Create(ObjectCreationOptions));

			JArray newArray = new JArray();

			foreach (JToken token in data)
			{
				// The generators are evaluated inside this scope, so their values relate to this
				// token.
				using (context.WithCurrentItem(token))
				{
					JObject newToken = new JObject();

					foreach (System.Tuple<string, IPropertyGenerator> tuple in PropertyGenerators)
					{
						object value = context.GetValue(tuple.Item2);

						setter.SetProperty(newToken, tuple.Item1, value);
					}

					newArray.Add(newToken);
				}
			}

			return newArray;
		}
	}
}
