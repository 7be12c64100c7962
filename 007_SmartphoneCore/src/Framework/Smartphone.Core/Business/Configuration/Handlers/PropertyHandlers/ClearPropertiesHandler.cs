using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
	/// <summary>
	/// This Handler iterates through a list of property paths to remove them (to clear anything else the process has set)
	/// </summary>
	public class ClearPropertiesHandler : SharedActionHandler
	{
		public List<String> Properties { get; set; }

		protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
		{
			// Properties has no default value, so it must be set before this runs; each entry is
			// removed from UpdateSource.
			foreach(var prop in Properties)
			{
				context.RemoveProperty(UpdateSource, prop);
			}

			return Task.FromResult(true);
		}
	}
}
