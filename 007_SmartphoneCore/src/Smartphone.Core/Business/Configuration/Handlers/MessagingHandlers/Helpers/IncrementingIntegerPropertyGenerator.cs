/*
 * Hands out consecutive integers held in the instance. The first call returns StartValue and each
 * later call returns one more, so the numbering lasts as long as the instance does.
 */
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
	public class IncrementingIntegerPropertyGenerator : PropertyGenerator
	{
		#region Public members
		public string PropertyName { get { return null; } }

		public int StartValue { get; set; }
		#endregion

		#region Private members
		/// <summary>
		/// This is null until the first call and is never reset, so changing StartValue afterwards
		/// has no effect.
		/// </summary>
		private int? current = null;		
		#endregion

		#region Public methods
		public override object GetValue(EvaluationContext context)
		{
			if (!current.HasValue)
			{
				current = StartValue;
			}
			else
			{				
				current = current + 1;
			}

			return current;
		}
		#endregion
	}
}
