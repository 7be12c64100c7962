using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Util;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
    /// <summary>
    /// Handler which sets a property on a given property bag to a fixed value.
    /// </summary>
    public class SetHardcodedPropertyHandler : SharedActionHandler
    {
        /// <summary>
        /// Gets or sets the name of the property to be set.
        /// </summary>
        /// <value>The name of the property.</value>
        public string PropertyName { get; set; }

        /// <summary>
        /// Gets or sets the value to set the property to.
        /// </summary>
        /// <value>The value.</value>
        public object Value { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether the property should be set on the parent process or not. Default false.
        /// </summary>
        /// <value><c>true</c> if [set on parent process]; otherwise, <c>false</c>.</value>
        public bool SetOnParentProcess { get; set; }
        /// <summary>
        /// Takes precedence over SetOnParentProcess and ContextSource when set.
        /// </summary>
        public bool SetOnCurrentItem { get; set; }
        
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            if (SetOnCurrentItem)
            {
                // Value is written as-is, including null.
                context.UpdateBag(EvaluationContextSource.CurrentToken, PropertyName, Value, false, false);
            }
            else
            {
                // The target bag is derived from ContextSource and SetOnParentProcess together.
                var source = context.GetSourceForProcess(ContextSource, SetOnParentProcess);
                context.UpdateBag(source, PropertyName, Value, false, false);
            }
            return Task.FromResult(true);
        }
    }
}
