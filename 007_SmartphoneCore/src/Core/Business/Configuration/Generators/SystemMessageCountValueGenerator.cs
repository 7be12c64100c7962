/*
 * Returns the number of system messages from the configuration database, or 0 when no such
 * database service is registered.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Generators
{
    public class SystemMessageCountValueGenerator : ValueGenerator
    {
        public override object GetValue(EvaluationContext context)
        {
            var configDb = ServiceRegistry.RequestService<IConfigurationDatabase>();
            if (configDb != null)
            {
                return configDb.GetSystemMessageCount();
            }

            return 0;
        }
    }
}
