/*
 * Defines operations that take a token sequence, the initial container and a context and return a
 * new sequence; each instance gets a new Guid as InstanceId when constructed, and the Guid stays
 * settable.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Json
{
    public interface IJsonListOperation : IProfileObject
    {
        /// <summary>
        /// Gets the original initial container along with the current data, so an operation can
        /// read values outside the list it transforms.
        /// </summary>
        IEnumerable<JToken> Operate(
            IEnumerable<JToken> data,
            JContainer initial,
            EvaluationContext context);
    }

    public abstract class JsonListOperation : IJsonListOperation
    {
        public string Name { get; set; }
        public Guid InstanceId { get; set; }

        public abstract IEnumerable<JToken> Operate(
            IEnumerable<JToken> data,
            JContainer initial,
            EvaluationContext context);

        protected JsonListOperation()
        {
            InstanceId = Guid.NewGuid();
        }
    }
}
