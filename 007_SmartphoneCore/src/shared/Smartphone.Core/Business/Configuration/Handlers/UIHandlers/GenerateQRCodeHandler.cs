/*
 * Builds text from the configured value generators, turns it into a QR code through the registered
 * generator and stores the image as a Base64 string in the result property. FreeText chooses
 * between plain concatenation and a JSON object keyed by each generator's name. The handler always
 * continues the chain, even when no QR generator is registered or it returns null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.BarcodeParsing;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
    public class GenerateQRCodeHandler : DynamicFormActionHandler
    {
        public List<Tuple<string, IPropertyGenerator>> Generators { get; set; }

        public bool FreeText { get; set; }

        public int Size { get; set; }

        public string ResultProperty { get; set; }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            string content;
            if (FreeText)
            {
                // Values are joined in list order with no separator and nulls are skipped, e.g.
                // values "AB", null and 12 give "AB12".
                var sb = new StringBuilder();
                foreach (var tuple in Generators)
                {
                    var info = context.GetValue(tuple.Item2);
                    if (info != null)
                    {
                        sb.Append(info.ToString());
                    }
                }

                content = sb.ToString();
            }
            else
            {
                // Null values leave their key out, e.g. ("id", "AB") and ("n", 12) give
                // {"id":"AB","n":12}; JObject.Add throws if two generators share a name.
                var jHandheld = new JObject();
                foreach (var tuple in Generators)
                {
                    var info = context.GetValue(tuple.Item2);
                    if (info != null)
                    {
                        jHandheld.Add(tuple.Item1, JToken.FromObject(info));
                    }
                }

                content = jHandheld.ToString();
            }

            var qr = ServiceRegistry.RequestService<IQRGenerator>();
            if (qr != null)
            {
                var res = qr.Generate(content, Size);
                if (res != null)
                {
                    context.UpdateBag(UpdateSource, ResultProperty, Convert.ToBase64String(res));
                }
            }

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
