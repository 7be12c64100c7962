/*
 * Extension that writes a parameter dictionary into a RestRequest, routing each value by its
 * AuthFieldType into a header, a URL-escaped form field, a JSON body property or a substitution in
 * the URL.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Smartphone.Core.Framework.RestClient;
using Newtonsoft.Json;

using Newtonsoft.Json.Linq;

namespace Smartphone.Core.SAL
{
    public static class RequestHelpers
    {
        public static void BuildRequest(this RestRequest req, Dictionary<string, Tuple<AuthFieldType, object>> requestParams)
        {
            var o = new JObject();
            foreach (var curP in requestParams)
            {
                switch (curP.Value.Item1)
                {
                    case AuthFieldType.RequestHeader:
                        // Null values are skipped for headers rather than sent empty.
                        if (curP.Value.Item2 != null)
                            req.AddHeader(curP.Key, curP.Value.Item2.ToString());
                        break;

                    case AuthFieldType.XFormParameter:
                        // Form parameters apply only to an XFormRestRequest and are silently
                        // skipped on other request types; non-null values are URL-escaped before
                        // being added.
                        if (req is XFormRestRequest)
                            if (curP.Value.Item2 != null)
                            {
                                ((XFormRestRequest)req).AddParameter(curP.Key, Uri.EscapeDataString(curP.Value.Item2.ToString()));
                            }
                        break;

                    case AuthFieldType.Body:
                        // Unlike the other types, a null value is kept as a JSON null property,
                        // e.g. {"pin": null}.
                        o[curP.Key] = curP.Value.Item2 == null ? null : JToken.FromObject(curP.Value.Item2);
                        break;

                    case AuthFieldType.UrlParameter:
                        if (curP.Value.Item2 != null)
                            req.Url = req.Url.Replace(curP.Key, Uri.EscapeDataString(curP.Value.Item2.ToString()));
                        break;
                }
            }

            // Content is set only when at least one Body entry was added, including null-valued
            // ones, so requests without body parameters keep their existing content.
            if (o.HasValues)
            {
                req.Content = o.ToString();
            }
        }
    }
}
