/*
 * Combines child conditions with And or Or, stops as soon as the result is decided, and optionally
 * inverts it. Each child is evaluated through the context rather than called directly. Dependency
 * properties are the union of all children's properties. They are built once, cached, and checked
 * without regard to case.
 */
using System.Collections.Generic;
using System.Linq;

using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration
{ 
    public class ConditionGroup : ICondition
    {
        public ConditionGroup()
        {
            //Must be a list to handle XML Serialization
            Conditions = new List<ICondition>();
        }

        public List<ICondition> Conditions { get; set; }
        public string ConditionName { get; set; }
        public ConditionAppendType AppendType { get; set; }
        public bool State { get; private set; }
        public bool NotCondition
        {
            get;
            set;
        }

        private HashSet<string> _dependencyProperties;

        /// <summary>
        /// A null or empty Conditions list returns true straight away. In that case NotCondition is
        /// not applied and State is left unchanged.
        /// </summary>
        public bool Evaluate(EvaluationContext context)
        {
            if (Conditions == null || Conditions.Count == 0)
            {
                return true;
            }

            // Align with final boolean value based on append type
            bool finalCondition = AppendType == ConditionAppendType.And;

            foreach (var c in Conditions)
            {
                // Goes through the context's Evaluate instead of calling c.Evaluate itself.
                var evaluation = context.Evaluate(c);

                switch(AppendType)
                {
                    case ConditionAppendType.And:
                        finalCondition = evaluation && finalCondition;
                    break;
                    case ConditionAppendType.Or:
                        finalCondition = evaluation || finalCondition;
                    break;
                }


                //short circuit based on type of condition and evaluation
                if(finalCondition && AppendType == ConditionAppendType.Or)
                {
                    break;
                }
                else if (!finalCondition && AppendType == ConditionAppendType.And)
                {
                    break;
                }
            }

            if (NotCondition)
                finalCondition = !finalCondition;

            State = finalCondition;
            return State;
        }

        public IEnumerable<string> GetDependencyProperties()
        {
            // The set is built on the first call and cached. Conditions added or removed later are
            // not reflected.
            return _dependencyProperties ?? (_dependencyProperties = BuildDependencyProperties());
        }

        public bool IsDependantOn(string propertyName)
        {
            if (Conditions == null || Conditions.Count == 0 )
            {
                return false;
            }
            // A null name gives false. Matching ignores case through the set's comparer, and it
            // shares the same cache as GetDependencyProperties.
            return propertyName != null ? (_dependencyProperties ?? (_dependencyProperties = BuildDependencyProperties())).Contains(propertyName) : false;
        }

        public bool IsDependantOnFormStateChange { get { return Conditions.Where(c => c != null).Any(c => c.IsDependantOnFormStateChange); } }

        public override string ToString()
        {
            return $"Group of {Conditions.Count} conditions: {string.Join(", ", Conditions.Select(c => c.ToString()))}";
        }

        private HashSet<string> BuildDependencyProperties()
        {
            var props = new HashSet<string>(System.StringComparer.CurrentCultureIgnoreCase);
            // Each child contributes its own dependency names, so nested groups contribute the
            // union of their children's names.
            Conditions?.ForEach(c => props.UnionWith(c.GetDependencyProperties()));
            return props;
        }
    }
}
