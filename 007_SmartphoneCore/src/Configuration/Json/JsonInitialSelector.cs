/*
 * Defines selectors that turn the initial JSON container into a sequence of tokens, given an
 * evaluation context; subclasses supply Select.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Json
{
    public interface IJsonInitialSelector : IProfileObject
    {
        IEnumerable<JToken> Select(
            JContainer initial,
            EvaluationContext context);
    }

    public abstract class JsonInitialSelector : IJsonInitialSelector
    {
        protected JsonInitialSelector()
        {
            // Each instance gets a fresh identifier when constructed, which the setter can replace
            // afterwards.
            InstanceId = Guid.NewGuid();
        }
        public string Name { get; set; }
        public Guid InstanceId { get; set; }

        public abstract IEnumerable<JToken> Select(JContainer initial, EvaluationContext context);
    }

}
