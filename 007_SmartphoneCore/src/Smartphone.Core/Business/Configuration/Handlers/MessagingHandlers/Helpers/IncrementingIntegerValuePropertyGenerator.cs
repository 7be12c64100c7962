/*
 * Derives the next integer from a stored property instead of instance state. It reads PropertyName
 * and returns its integer value plus one. It returns StartValue when the property is missing or
 * not an integer.
 */
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
	public class IncrementingIntegerValuePropertyGenerator : PropertyGenerator
	{
		#region Public members
		public string PropertyName { get; set; }
		public bool UseCurrentItem { get; set; }
		public int StartValue { get; set; }
		#endregion

		#region Public methods
		public override object GetValue(EvaluationContext context)
		{
			var source = context.GetSourceForItem(null, UseCurrentItem);
			var current = context.GetProperty(PropertyName, source);

			if (current == null)
			{
				return StartValue;
			}

			int val = 0;

			// For example, "41" gives 42, while "4.5" fails int.TryParse and gives StartValue.
			// int.MaxValue plus one wraps to int.MinValue in an unchecked context.
			if (int.TryParse(current.ToString(), out val))
			{
				return val + 1;
			}

			return StartValue;			
		}
		#endregion
	}
}
