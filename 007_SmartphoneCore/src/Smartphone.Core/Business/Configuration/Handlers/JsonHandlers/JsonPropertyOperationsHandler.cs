/*
 * Reads a property as a JSON object, parsing its text when it is not already one, and pulls
 * several values out of it. Each value is stored in the bag under its own name. The handler
 * returns false only when no object can be obtained.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Json;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.JsonHandlers
{
    public class JsonPropertyOperationsHandler : SharedActionHandler
    {
        public JsonPropertyOperationsHandler()
        {
            this.PropertyOperations = new List<Tuple<string, IJsonPropertyOperation>>();
        }

        public string PropertyName { get; set; }

        /// <summary>
        /// Item1 names the bag property that receives the value; Item2 computes that value from the
        /// object.
        /// </summary>
        public List<Tuple<string, IJsonPropertyOperation>> PropertyOperations { get; set; }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            var source = context.GetProperty(this.PropertyName, ContextSource);
            var jObject = source as JObject;
            if (jObject == null)
            {
                try
                {
                    // A null source also throws inside this try, so it ends in the false branch
                    // below, the same as text that cannot be parsed.
                    jObject = source.ToString().ParseJsonIgnoreLineInfo();
                }
                catch (Exception)
                {
                    // ignore - not a JObject - will fall through.
                }
            }

            if (jObject == null)
            {
                return Task.FromResult(false);
            }

            foreach (var operation in PropertyOperations)
            {
                var operationResult = operation.Item2.GetProperty(jObject, context);
                // A null result writes nothing, which leaves any earlier value under that name in
                // place.
                if (operationResult != null)
                {
                    context.UpdateBag(UpdateSource, operation.Item1, operationResult, false, false);
                }
            }

            return Task.FromResult(true);
        }
    }
}
