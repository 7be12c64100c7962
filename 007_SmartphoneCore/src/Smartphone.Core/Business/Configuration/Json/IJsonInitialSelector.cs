/*
 * Selects a sequence of tokens from an initial JSON container using the context. The result has
 * the same type as the data that IJsonListOperation.Operate accepts, and Operate also takes the
 * same kind of initial container.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Json
{
    public interface IJsonInitialSelector : IProfileObject
    {
        IEnumerable<JToken> Select(JContainer initial, EvaluationContext context);
    }
}
