/*
 * Builds a JSON message body from configured generators, then either queues it for later delivery
 * or posts it and waits for the reply. BuildMessage resolves the data source, builds the body, and
 * turns clean-up data and custom headers into strings. It sends only when Url is set. The body
 * and, when requested, the server response are written into the context bag through UpdateSource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.SAL;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    public class MessageBuilder
    {
        public MessageBuilder()
        {
            // Post is the default; a configured MessageType replaces it after construction.
            MessageType = CommsMessageType.Post;
        }
        
        public List<IMessagePropertyGenerator> HeaderProperties                  { get; set; }
        public List<IObjectBuilder>            Objects                           { get; set; }
        public string                          Url                               { get; set; }

        public PoisonMessageHandlingOptions PoisonMessageHandling { get; set; }
        public CommsMessageType             MessageType           { get; set; }
        public bool                         RequiresWifi          { get; set; }
        public bool                         AwaitSubmission       { get; set; }
        public bool                         RetrievePropertiesFromCurrentItem { get; set; }
        public string                       EnvironmentName       { get; set; }
        public byte                         Version               { get; set; }
        public string                       CleanupId             { get; set; }
		/// <summary>
		/// Each tuple holds the output key, a flag to read from the current token instead of the
		/// message source, and the value generator.
		/// </summary>
		public List<Tuple<string, bool, IPropertyGenerator>> CleanUpDataGenerators  { get; set; }
		public List<string>                                  ContentTypes  { get; set; }
        public string                                        ResponseProperty { get; set; }
		/// <summary>
		/// Each tuple holds the header name, the value generator, and a flag to read from the
		/// current token.
		/// </summary>
		public List<Tuple<string, IPropertyGenerator, bool>> CustomHeaders  { get; set; }
		public EvaluationContextSource?                      UpdateSource   { get; set; }

		public async Task<JObject> BuildMessage(
			EvaluationContext               context,
			EvaluationContextSource?        source = null,
			string                        messageName = null,
			string                        resultProperty = null)
		{
			// The header properties, clean-up data and custom headers all use this source, but
			// each object builder resolves its own.
			var usedSource = context.GetSourceForItem(source, RetrievePropertiesFromCurrentItem);

			JObject data = new JObject();
			JToken jsonBody;

			// A single unnamed header property supplies the whole body, which may then be a bare
			// value or array. In this branch no Objects are added and nothing is stored under
			// resultProperty.
			if (HeaderProperties != null
                && HeaderProperties.Count == 1
                && string.IsNullOrEmpty(HeaderProperties[0].MessagePropertyName))
			{
                var value = context.GetValue(HeaderProperties[0], source: usedSource);
                jsonBody = value is JToken ? value as JToken : value == null ? null : JToken.FromObject(value);
            }
            else
            {
                if (HeaderProperties != null)
                {
                    foreach (var headerProperty in HeaderProperties)
                    {
                        var value = context.GetValue(headerProperty, source: usedSource);
                        // JObject.Add throws on a repeated name, so each header property and
                        // builder needs a distinct MessagePropertyName.
                        data.Add(headerProperty.MessagePropertyName, value != null ? JToken.FromObject(value) : null);
                    }
                }

                if (Objects != null)
                {
                    foreach (var builder in Objects)
                    {
                        var builderSource = context.GetSourceForItem(source, builder.RetrievePropertiesFromCurrentItem);

                        var entity = context.GetValue(builder, source: builderSource);

                        data.Add(builder.MessagePropertyName, entity);
                    }
                }

	            jsonBody = data;

	            // A messageName wraps the body: for example, "order" gives {"order": {...}}. That
	            // wrapped form is what goes under resultProperty; without a messageName the bare
	            // data is stored.
	            if (!string.IsNullOrEmpty(messageName))
	            {
		            var child = new JObject();
		            child.Add(messageName, data);
		            if (!string.IsNullOrEmpty(resultProperty))
		            {
			            context.UpdateBag(UpdateSource, resultProperty, child);
		            }
		            jsonBody = child;
	            }
	            else if (!string.IsNullOrEmpty(resultProperty))
	            {
		            context.UpdateBag(UpdateSource, resultProperty, data);
	            }
            }

			string cleanupDataString = null;
            // Clean-up values that evaluate to null are left out, and the collected object is
            // passed on as text.
            if (CleanUpDataGenerators != null && CleanUpDataGenerators.Any())
            {
	            JObject cleanUpData = new JObject();
	            foreach (var cleanupDataPair in CleanUpDataGenerators)
	            {
		            var data2 = context.GetValue(cleanupDataPair.Item3, null,
			            cleanupDataPair.Item2 ? EvaluationContextSource.CurrentToken : usedSource);
		            if (data2 != null)
		            {
			            cleanUpData[cleanupDataPair.Item1] = JToken.FromObject(data2);
		            }
	            }

	            cleanupDataString = cleanUpData.ToString();
            }

			string customHeaders = null;
            if (CustomHeaders  != null)
            {
	            // A header whose value is null is dropped; the rest are kept as name and ToString
	            // text pairs and serialized as one JSON string.
	            var headers = new List<Tuple<string, string>>();
	            foreach (var headerPair in CustomHeaders)
	            {
		            var header = context.GetValue(headerPair.Item2, null,
			            headerPair.Item3 ? EvaluationContextSource.CurrentToken : usedSource);
		            if (header != null)
		            {
			            headers.Add(new Tuple<string, string>(headerPair.Item1, header.ToString()));
		            }
	            }

	            customHeaders = JsonConvert.SerializeObject(headers, Formatting.None);
            }

            // Without a Url the message is only built and returned, and resultProperty still
            // receives it.
            if (!string.IsNullOrEmpty(Url))
            {
                var serverApi = ServiceRegistry.RequestService<IServerApi>();

                if (!AwaitSubmission)
                {
                    // A queued message carries the body as text (empty when the body is null),
                    // only the first content type, and the clean-up data.
                    var message = new CommsMessage
                    {
                        Uri                  = Url,
                        JsonBody             = jsonBody == null ? string.Empty : jsonBody.ToString(),
                        Version              = Version,
                        MessageType          = MessageType,
                        PoisonMessageHandling = PoisonMessageHandling,
                        EnvironmentName      = EnvironmentName,
                        RequiresWifi         = RequiresWifi,
                        CleanupId            = CleanupId,
                        CleanupData          = cleanupDataString,
                        ContentType          = ContentTypes != null && ContentTypes.Count > 0 ? ContentTypes.First() : string.Empty,
                        CustomHeaders        = customHeaders
                    };

                    serverApi.EnqueueMessage(message);
                }
                else
                {
                    var result = await serverApi.PostData(jsonBody, Url, PoisonMessageHandling, EnvironmentName,
	                    Version, false, MessageType, null, ContentTypes, customHeaders);

                    // A failed post returns an object whose only entry is the status code under
                    // BBRES_EXCEPTION, and ResponseProperty is left untouched.
                    if (!result.IsSuccess())
                    {
	                    return new JObject { { "BBRES_EXCEPTION", result.StatusCode.ToString() } };
                    }

					// An empty response leaves ResponseProperty unchanged; any other response is
					// parsed as JSON before it is stored.
					if (!string.IsNullOrEmpty(ResponseProperty) && !string.IsNullOrEmpty(result.Content))
					{
						context.UpdateBag(UpdateSource, ResponseProperty, result.Content.ParseJTokenIgnoreLineInfo());
					}
                }
            }

            // A bare value or array from the single-property case comes back as null here, even
            // though it was sent.
            return jsonBody as JObject;
        }
    }
}
