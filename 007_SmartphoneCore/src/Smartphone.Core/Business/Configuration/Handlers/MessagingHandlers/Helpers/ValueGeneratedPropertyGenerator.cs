/*
 * Delegates to the configured value generator through the context. It passes the current token as
 * the source when UseCurrentItem is set and a null source otherwise.
 */
using System;
using System.Xml.Serialization;
using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    public class ValueGeneratedPropertyGenerator : PropertyGenerator
    {
        public IValueGenerator Generator
        {
            get;
            set;
        }

        public bool UseCurrentItem
        {
            get;
            set;
        }

        public override object GetValue(EvaluationContext context)
        {
            return context.GetValue(this.Generator, source: UseCurrentItem ? EvaluationContextSource.CurrentToken : new Nullable<EvaluationContextSource>());
        }
    }
}
