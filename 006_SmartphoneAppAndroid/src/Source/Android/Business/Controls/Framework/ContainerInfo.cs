/*
 * Pairs a container view with an optional visibility condition and spacing, and shows or collapses
 * that view when the condition is evaluated against a property bag.
 */
using Android.Views;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;

namespace Smartphone.App.Android.Business.Controls.Framework
{
    public class ContainerInfo
    {
        public ICondition VisibilityCondition
        {
            get;
            set;
        }

        public View Stack
        {
            get;
            set;
        }

        public int Spacing
        {
            get;
            set;
        }

        public void SetContainerVisibilityState(IConditionValueSelector propertyBag)
        {
            if (Stack == null)
            {
                return;
            }

            EvaluationContext context = EvaluationContext.FromSelector(propertyBag);
            // A missing condition counts as visible; a false result sets the view to Gone, so it
            // takes no layout space.
            bool newVisibilityState = VisibilityCondition == null || context.Evaluate(VisibilityCondition, source: null);
            Stack.Visibility = newVisibilityState ? ViewStates.Visible : ViewStates.Gone;
            Stack.Invalidate();
        }
    }
}
