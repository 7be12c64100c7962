using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Conditions;
using Smartphone.Core.Business.DynamicForms;
using Xunit;

namespace Smartphone.Core.Tests.Forms
{
    [Collection("ServiceRegistry")]
    public class ConditionTests
    {
        static EvaluationContext Page()
        {
            var bag = new PropertyBag();
            bag.UpdateBag("Name", "Al");
            bag.UpdateBag("Qty", "8");
            bag.UpdateBag("Weight", "2.5");
            bag.UpdateBag("Email", "a@b.co");
            bag.UpdateBag("Empty", "");
            bag.UpdateBag("Limit", "8");
            bag.UpdateBag("Lines", new JArray(new JObject { ["Qty"] = 1 }, new JObject { ["Qty"] = 3 }));
            return EvaluationContext.FromBag(bag);
        }

        public static TheoryData<ICondition, bool> Conditions => new TheoryData<ICondition, bool>
        {
            // values compared with a constant
            { new EqualityCondition { PropertyName = "Name", ComparisonValue = "Al" }, true },
            { new NumericCompareCondition { PropertyName = "Qty", ComparisonValue = "5" }, true },
            { new NumericCompareCondition { PropertyName = "Qty", ComparisonValue = "5", IsLessThan = true }, false },
            { new RangeCondition { PropertyName = "Qty", LowValue = 1, HighValue = 8 }, true },
            { new RangeCondition { PropertyName = "Qty", LowValue = 1, HighValue = 8, Outside = true }, false },
            { new FloatRangeCondition { PropertyName = "Weight", LowValue = 0.5, HighValue = 2.4 }, false },
            { new RegexCondition { PropertyName = "Email", Regex = "^[^@ ]+@[^@ ]+\\.[a-z]+$" }, true },
            { new StringContainsCondition { PropertyName = "Email", ComparisonValue = "B.C" }, true },
            { new StringLengthCondition { PropertyName = "Name", LowValue = 3 }, false },
            // a value compared with another property
            { new EqualityCondition { PropertyName = "Qty", PropertyBagComparisonValue = "Limit" }, true },
            // presence and lists
            { new FieldHasDataCondition { PropertyName = "Name" }, true },
            { new FieldHasDataCondition { PropertyName = "Empty" }, false },
            { new ListItemCountCondition { PropertyName = "Lines", Count = 2 }, true },
            { new ListItemCountCondition { PropertyName = "Lines", Count = 1, Condition = new NumericCompareCondition { PropertyName = "Qty", ComparisonValue = "1" }, DoNotAllowEquality = true }, false },
            // groups and negation
            { new ConditionGroup { AppendType = ConditionAppendType.And, Conditions = new List<ICondition> { new FieldHasDataCondition { PropertyName = "Name" }, new FieldHasDataCondition { PropertyName = "Empty" } } }, false },
            { new ConditionGroup { AppendType = ConditionAppendType.Or, Conditions = new List<ICondition> { new FieldHasDataCondition { PropertyName = "Name" }, new FieldHasDataCondition { PropertyName = "Empty" } } }, true },
            { new FieldHasDataCondition { PropertyName = "Empty", NotCondition = true }, true },
        };

        [Theory]
        [MemberData(nameof(Conditions))]
        public void ConditionsReadThePagesValues(ICondition condition, bool expected)
        {
            Assert.Equal(expected, Page().Evaluate(condition));
        }
    }
}
