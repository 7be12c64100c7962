/*
 * Provides the abstract base that many generators here derive from, which requires only GetValue
 * over an evaluation context. It also provides an extension that evaluates any IPropertyGenerator
 * through the context and renders the result as text.
 */
using System;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.DAL;
using Smartphone.Core.Business.DataObjects;
using Smartphone.Core.Business.Configuration.Handlers.JsonHandlers;
using Smartphone.Core.SAL;
using Smartphone.Core.Business.Configuration.Handlers.DataAccess;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
	public abstract class PropertyGenerator : IPropertyGenerator
	{
		#region Abstract methods (to be implemented in subclasses)

		public abstract object GetValue(EvaluationContext context);

		#endregion
	}

	#region Extension methods

	public static class PropertyGeneratorHelpers
	{		
		public static string ValueAsString(this IPropertyGenerator generator, EvaluationContext context, EvaluationContextSource? source)
		{
			// Evaluation goes through the context rather than generator.GetValue directly. A null
			// result becomes an empty string, so callers cannot tell null from an empty value.
			object valueObj = context.GetValue(generator, null, source);

			if (valueObj == null)
			{
				return String.Empty;
			}

			return valueObj.ToString();
		}		
	}

	#endregion
}
