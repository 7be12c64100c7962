/*
 * Produces the current user's credential named by CredentialName by asking the registered server
 * API for it. When no server API is registered, the value is an empty string instead.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.SAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
	public class AuthValuePropertyGenerator : PropertyGenerator
	{
		public string CredentialName { get; set; }

		public override object GetValue(EvaluationContext context)
		{
			var serverApi = ServiceRegistry.RequestService<IServerApi>();
			if (serverApi != null)
			{
				return serverApi.GetUserCredential(this.CredentialName);
			}
			return string.Empty;
		}		
	}
}
