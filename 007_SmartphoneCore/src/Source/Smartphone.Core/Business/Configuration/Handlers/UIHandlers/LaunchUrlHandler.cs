/*
 * Builds a URL either from a context property or from the configured pattern, fills its tokens
 * through ReplaceUrlTokens, and asks the registered form navigator to display it. The handler
 * always lets the action chain continue, whether or not a URL was shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
	public class LaunchUrlHandler : DynamicFormActionHandler
	{
		public string UrlPattern { get; set; }
		public List<Tuple<string, bool, IPropertyGenerator>> UrlTokens { get; set; }
		public string UrlProperty { get; set; }

		public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
		{
			string url = string.Empty;

			// When UrlProperty is set, UrlPattern is ignored. If the property is missing, the URL
			// stays empty, token replacement yields an empty string, and nothing is displayed.
			if (!string.IsNullOrEmpty(UrlProperty))
			{
				object urlProp = context.GetProperty(UrlProperty, ContextSource ?? EvaluationContextSource.Default);
				if (urlProp != null)
					url = urlProp.ToString();

				if (UrlTokens != null && UrlTokens.Any())
					url = url.ReplaceUrlTokens(UrlTokens, context);
			}
			else
			{
				url = (UrlTokens != null && UrlTokens.Any()) ? UrlPattern.ReplaceUrlTokens(UrlTokens, context) : UrlPattern;
			}

			if (!string.IsNullOrEmpty(url))
			{
				IFormNavigator navigator = ServiceRegistry.RequestService<IFormNavigator>();
				if (navigator != null)
					navigator.DisplayUrl(url);
			}

			return Task.FromResult(new HandlerResult(HandlerResults.Continue));
		}
	}
}
