/*
 * Reads a JSON file through the registered storage provider. It returns either the whole parsed
 * token or, when PropertyName is set, that top-level property as a string. An empty file, a
 * missing property, or text that fails to parse or index all yield null.
 */
using System;
using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Handlers.DataAccess;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
	public class IsolatedStoragePropertyGenerator : PropertyGenerator
	{
		public string StorageFileName { get; set; }		
		public bool CommonFile { get; set; }
		public string PropertyName { get; set; }

		public override object GetValue(EvaluationContext context)
		{
		    var storageProvider = ServiceRegistry.RequireService<IStorageProvider>();

            string text = storageProvider.ReadFile(StorageFileName.GetUniqueFileName(CommonFile));

			if (string.IsNullOrEmpty(text))
			{
				return null;
			}

			try
			{
				JToken parsed = JToken.Parse(text);
				if (parsed != null)
				{
					if (!string.IsNullOrEmpty(PropertyName))
					{
						// Indexing by name works on an object. On an array or plain value it
						// throws, and the catch below turns that into null.
						var prop = parsed[PropertyName];
						if (prop != null)
						{
							// A string property gives its text without quotes, while a nested
							// object or array gives its indented JSON.
							return prop.ToString();
						}
					}
					else
					{
						return parsed;
					}
				}
			}
			// ReSharper disable once EmptyGeneralCatchClause
			catch (Exception)
			{
			}

			return null;
		}
	}
}
