
/*
 * Gives each helper instance its own new PropertyBag, which outside callers can read but not
 * replace.
 */
namespace Smartphone.Core.Business.Configuration
{
    public class GlobalTaskHelper : IGlobalTaskHelper
    {
        public GlobalTaskHelper()
        {
            this.PropertyBag = new PropertyBag();
        }

        public PropertyBag PropertyBag { get; private set; }
    }
}
