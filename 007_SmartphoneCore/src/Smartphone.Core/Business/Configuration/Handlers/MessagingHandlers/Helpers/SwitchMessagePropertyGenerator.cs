using System.Xml.Serialization;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    /// <summary>
    /// A property generator using a switch statement value. Can use the Source Property From ActionData = True to get the value from the DynamicActionData, 
    /// </summary>
    public class SwitchMessagePropertyGenerator : SwitchPropertyGenerator, IMessagePropertyGenerator
    {
        /// <summary>
        /// This property is the only addition to the switch behaviour; it is what
        /// IMessagePropertyGenerator adds.
        /// </summary>
        public string MessagePropertyName
        {
            get;
            set;
        }
    }
}
