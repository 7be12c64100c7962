/*
 * Deletes one keychain entry. Its name is either the application id followed by "Password" or the
 * value of KeyGenerator. Nothing is deleted when no keychain provider is registered or when the
 * name comes out null or empty. The handler always returns true.
 */
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    public class DeleteKeychainValueHandler : SharedActionHandler
  {
    public bool UseAppNameAsKey { get; set; }
    public IPropertyGenerator KeyGenerator {get; set; }

    protected async override Task<bool> SharedHandlerImpl(EvaluationContext context)
    {
      var keychainProvider = ServiceRegistry.RequestService<IKeychainProvider>();
      if(keychainProvider != null)
      {
        string name = null;
        if(UseAppNameAsKey)
        {
          var generator = new DefaultValuePropertyGenerator() { ValueType = DefaultValueType.ApplicationId };
          object val = context.GetValue(generator);
          // For example, an id value of abc gives the key abcPassword.
          name = $"{val}Password";
        }
        else
        {
          var val = context.GetValue(KeyGenerator);
          if(val != null)
          {
            // A null generator value leaves name null, so the delete below is skipped.
            name = val.ToString();
          }
        }

        if(!string.IsNullOrEmpty(name))
        {
          keychainProvider.DeleteKeychainValue(name);
        }
      }

      return true;
    }
  }
}
