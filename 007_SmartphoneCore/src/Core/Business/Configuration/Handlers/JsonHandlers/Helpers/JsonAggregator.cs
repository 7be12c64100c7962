/*
 * Base of every aggregator that reduces a token sequence to one result at the end of a
 * JsonManipulator pipeline. Each instance gets a fresh InstanceId, and the profiler tracks it by
 * that id and its Name.
 */
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Framework.Profiler;
using System;

namespace Smartphone.Core.Business.Configuration.Handlers.JsonHandlers.Helpers
{
    public abstract class JsonAggregator : IProfileObject
    {
        public abstract object Aggregate(IEnumerable<JToken> tokens, EvaluationContext context);

        protected JsonAggregator()
        {
            this.InstanceId = Guid.NewGuid();
        }

        public Guid InstanceId { get; set; }

        public string Name { get; set; }
    }
}
