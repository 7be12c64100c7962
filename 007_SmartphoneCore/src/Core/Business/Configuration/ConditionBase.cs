/*
 * Serves as the base for single conditions. Evaluate fetches a value from an EvaluationContext and
 * hands it to the subclass's abstract Evaluate(ec, value). Before that, it picks the context
 * source and, when InnerPath is set, parses the property as JSON and reads the path from it.
 * Afterwards it applies NotCondition and stores the outcome in State. Dependency reporting relies
 * only on PropertyName, and subclasses can override it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Json;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration
{
    public abstract class ConditionBase : ICondition
    {
        #region ICondition Properties
        public string ConditionName { get; set; }
        public string PropertyName { get; set; }
        /// <summary>
        /// The result of the last evaluation is kept at runtime only and is excluded from XML
        /// serialization.
        /// </summary>
        [XmlIgnore]
        public bool State { get; set; }
        public bool NotCondition { get; set; }

        public string InnerPath { get; set; }
        public PropertyConditionSource ConditionSource { get; set; }
        /// <summary>
        /// When set, this takes precedence over ConditionSource; see GetEvaluationContextSource.
        /// </summary>
        public EvaluationContextSource? ContextSource { get; set; }
        public bool CloneConditionObject { get; set; }
        #endregion

        public enum PropertyConditionSource
        {
            Default,
            PropertyBag, //Forces the condition to evaluate based on the Property Bag
            CurrentToken, //The condition is evaluated based on the current token.
            ForceChildProcessBag,
            Sandbox
        }

        /// <summary>
        /// Built from InnerPath on first use and then reused. InnerPath should therefore be set
        /// before the first evaluation, because later changes do not rebuild the parsed path.
        /// </summary>
        private ParsedJPath _jPath;

        /// <summary>
        /// Maps the older ConditionSource onto the newer source type. For example, Sandbox and
        /// ForceChildProcessBag both become PropertyBag, CurrentToken maps to itself, and Default
        /// yields null, which is passed on to the context unchanged.
        /// </summary>
        private EvaluationContextSource? GetEvaluationContextSource()
        {
            //Does the condition specify the source
            if (ContextSource.HasValue)
            {
                return ContextSource.Value;
            }
            // if not look at the deprecated source
            switch (ConditionSource)
            {
                case PropertyConditionSource.CurrentToken:
                    return EvaluationContextSource.CurrentToken;
                case PropertyConditionSource.PropertyBag:
                case PropertyConditionSource.ForceChildProcessBag:
                case PropertyConditionSource.Sandbox:
                    return EvaluationContextSource.PropertyBag;
            }
            return null;
        }

        public virtual bool Evaluate(EvaluationContext evaluationContext)
        {
            object propertyValue = null;

            if (evaluationContext == null)
            {
                // A null context is replaced by the default context, so callers may pass null.
                evaluationContext = EvaluationContext.Default();
            }

            var evaluationContextSource = GetEvaluationContextSource();
            if (this.PropertyName != null) //if we have a property, get the correct type of object
            {
                //if we have an inner path, parse the object
                if (!string.IsNullOrEmpty(InnerPath))
                {
                    if (_jPath == null)
                    {
                        _jPath = new ParsedJPath(InnerPath);
                    }

                    // The extra true argument is passed only here, in the inner-path branch, when
                    // CloneConditionObject is set. The plain-property branch below always uses the
                    // two-argument call.
                    var property = CloneConditionObject ? 
                        evaluationContext.GetProperty(PropertyName, evaluationContextSource, true) : 
                        evaluationContext.GetProperty(PropertyName, evaluationContextSource);

                    var jobj = property as JObject;
                    // A value that is not a JObject is parsed only if it is a non-empty string or
                    // a non-null JValue. Other types, such as a JArray, leave jobj null. A parse
                    // failure is logged at debug level and also leaves jobj null, so the subclass
                    // receives null as the value instead of an exception.
                    if (jobj == null && property != null)
                    {
                        switch (property)
                        {
                            case string s when !string.IsNullOrEmpty(s):
                            case JValue v when v.Type != JTokenType.Null:
                                try
                                {
                                    var dataStr = property.ToString();
                                    if(!string.IsNullOrEmpty(dataStr))
                                        jobj = dataStr.ParseJsonIgnoreLineInfo();
                                }
                                catch (Exception ex)
                                {
                                    Serilog.Log.Debug(ex, "{PropertyName} value {Value} cannot be parsed as JObject", PropertyName, property);
                                }
                                break;
                        }
                    }
                    if (jobj != null)
                    {
                        propertyValue = _jPath.GetValue(jobj);
                    }
                }
                else
                {
                    propertyValue = evaluationContext.GetProperty(PropertyName, evaluationContextSource);
                }
            }
            else //Otherwise, just use what we have as the object
            {
                // With no PropertyName, the whole item from the chosen source becomes the value.
                propertyValue = evaluationContext.GetItem(evaluationContextSource);
            }

            // The subclass sees the raw resolved value, which may be null. Negation is applied
            // afterwards, so State always holds the final, possibly inverted, result.
            State = Evaluate(evaluationContext, propertyValue);
            if (NotCondition)
                State = !State;

            return State;
        }

        /// <summary>
        /// Returns the properties that this condition uses when evaluating the condition
        /// </summary>
        public virtual IEnumerable<string> GetDependencyProperties()
        {
            // Yields nothing when PropertyName is null or empty.
            if(!string.IsNullOrEmpty(PropertyName))
                yield return PropertyName;
        }


        public virtual bool IsDependantOn(string propertyName)
        {
            // An empty name on either side never matches. Otherwise the comparison ignores case
            // under the current culture.
            if(string.IsNullOrEmpty(propertyName) || string.IsNullOrEmpty(PropertyName))
            {
                return false;
            }
            return PropertyName.Equals(propertyName, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Defaults to false; subclasses that react to form state changes override this.
        /// </summary>
        public virtual bool IsDependantOnFormStateChange { get { return false; } }

        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();

            if (!string.IsNullOrEmpty(PropertyName))
                sb.AppendFormat("Condition type {0} on property {1}", GetType().Name, PropertyName);
            else
                sb.AppendFormat("Condition type {0}", GetType().Name);

            return sb.ToString();
        }

        public abstract bool Evaluate(EvaluationContext ec, object value);
    }
}
