/*
 * Checks whether a storage file exists under the name that
 * IsolatedStorageHelpers.GetUniqueFileName builds from StorageFileName and CommonFile. It is false
 * when no storage provider is registered.
 */
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Handlers.DataAccess;
using Smartphone.Core.Framework;
using Smartphone.Core.DAL;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class IsolatedStorageFileExistsCondition : ConditionBase
	{
		public bool CommonFile { get; set; }
		public string StorageFileName { get; set; }

		public override bool Evaluate(EvaluationContext context, object value)
		{
			IStorageProvider storage = ServiceRegistry.RequestService<IStorageProvider>();
			return storage != null && storage.FileExists(IsolatedStorageHelpers.GetUniqueFileName(StorageFileName, CommonFile), false, true);
		}
	}
}
