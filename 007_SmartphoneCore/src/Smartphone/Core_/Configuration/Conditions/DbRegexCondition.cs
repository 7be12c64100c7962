using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Business.Configuration.Validators;

namespace Smartphone.Core.Business.Configuration.Conditions
{
	public class DbRegexCondition : ConditionBase
	{
		public DbRegexValidator Validator { get; set; }
		public ICondition MatchCondition { get; set; }

		/// <summary>
		/// Evaluates the value against the regex and sees if it matches, and then evaluates the matching condition if it successfully matches the record.
		/// </summary>
		public override bool Evaluate(EvaluationContext context, object value)
		{
			if (Validator.Evaluate(value))
			{
				// A regex match alone is not enough, because a matched record must also exist.
				if (Validator.MatchedRecord != null)
				{
					// With no MatchCondition, any matched record gives true.
					if (MatchCondition == null)
						return true;

					// The matched record, not the original value, is passed to MatchCondition.
					if (context.Evaluate(MatchCondition, Validator.MatchedRecord))
					{
						return true;
					}
				}
			}

			return false;
		}
	
		public override string ToString()
		{
			return string.Format("DbRegexCondition checking {0} based on condition {1}", Validator.TableName, this.Validator.Condition);
		}
	}
}
