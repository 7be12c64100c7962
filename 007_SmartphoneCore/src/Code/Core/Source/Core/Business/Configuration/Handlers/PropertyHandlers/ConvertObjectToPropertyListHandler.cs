/*
 * Turns the properties of one JSON object into an array of records, each holding Name and Value,
 * and stores that array in the property bag. Handle reads the object, optionally filters and
 * orders its properties by SelectProperties, and swaps names for current labels. It narrows object
 * or array values with a JSON path, and it can add extra fields copied from other properties of
 * the same object, each guarded by an optional condition. GetValue's result is used only to skip
 * properties. Handle always returns Continue.
 */
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.DynamicForms;
using System.Linq;
using System.Collections.Generic;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
  public class ConvertObjectToPropertyListHandler : DynamicFormActionHandler
  {
    public string PropertyName { get; set; }

    /// <summary>
    /// Use the DynamicFormAction.Data as the Source object
    /// </summary>
    public bool UseActionDataAsSource { get; set; }

    /// <summary>
    /// List of properties to transform
    /// </summary>
    public List<string> SelectProperties { get; set; }

    /// <summary>
    /// LabelStrings for the Property name - not the property value.
    /// </summary>
    public Dictionary<string, List<DynamicControlLabel>> LabelStrings { get; set; }

    /// <summary>
    /// CustomPaths for the Property value
    /// </summary>
    public Dictionary<string, string> CustomPaths { get; set; }

    /// <summary>
    /// The newly created object will be written back to the property bag
    /// </summary>
    public string ResultPropertyName { get; set; }

    /// <summary>
    /// Allow appending of extra properties
    /// </summary>
    public List<AppendProperty> AppendedProperties { get; set; }

    public class AppendProperty
    {
      public string DestinationProperty { get; set; }
      public ICondition Condition { get; set; }

      public string PropertyName { get; set; }
      public string SourceProperty { get; set; }
    }

    public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
    {
      // Action data is chosen only when the flag is set and the action carries a JObject;
      // otherwise the bag is used. A non-null ContextSource overrides either choice on the next
      // line.
      EvaluationContextSource source = (UseActionDataAsSource && action.Data != null && action.Data is JObject) ? EvaluationContextSource.ActionData : EvaluationContextSource.Bag;

      var obj = context.GetProperty(PropertyName, ContextSource ?? source) as JObject;
      if (obj != null)
      {
        IEnumerable<JProperty> properties;
        if (SelectProperties == null)
        {
          properties = obj.Children().OfType<JProperty>();
        }
        else
        {
          // The join keeps the order of SelectProperties and drops names the object lacks. A name
          // listed twice yields that property twice.
          properties = SelectProperties.Join(obj.Children().OfType<JProperty>(), sp => sp, o => o.Name, (s, j) => j);
        }

        JArray converted = new JArray();
        foreach (var jp in properties)
        {
          var value = GetValue(jp);
          // A JSON null converts to a null string here, so such properties produce no record.
          if (value == null) continue;

          var detail = new JObject();
          string name = jp.Name;
          if (LabelStrings != null && LabelStrings.ContainsKey(jp.Name))
          {
            // If the label resolves to null or empty, the raw property name is kept.
            name = DynamicControlHelpers.CurrentLabel(LabelStrings[jp.Name]);
            if (string.IsNullOrEmpty(name))
            {
              name = jp.Name;
            }
          }

          // Get custom value
          JToken value2 = jp.Value;
          if (CustomPaths != null && CustomPaths.ContainsKey(jp.Name))
          {
            // Paths apply only to object or array values; scalar values keep their own token. A
            // path that matches nothing leaves Value as null.
            if (jp.Value is JObject || jp.Value is JArray)
            {
              value2 = jp.Value.SelectToken(CustomPaths[jp.Name]);
            }
          }

          detail.Add("Name", name);
          detail.Add("Value", value2);

          if (AppendedProperties != null)
          {
            foreach (var appendProperty in AppendedProperties.Where(ap => ap.DestinationProperty == jp.Name))
            {
              if (appendProperty.Condition != null)
              {
                // The condition sees the record built so far, so it can test Name, Value and
                // fields appended earlier for the same property.
                if (!context.Evaluate(appendProperty.Condition, detail)) continue;
              }
              // The appended value is read from the whole source object, not from the current
              // property, and it reuses the value variable.
              value = obj[appendProperty.SourceProperty];
              if (value != null)
              {
                // JObject.Add throws if the record already has this name, for example "Name" or
                // "Value".
                detail.Add(appendProperty.PropertyName, JToken.FromObject(value));
              }
            }
          }

          converted.Add(detail);
        }

        // Without a result name nothing is written to the bag.
        if (! string.IsNullOrEmpty(ResultPropertyName))
        {
          context.UpdateBag(UpdateSource, ResultPropertyName, converted);
        }
      }

      return Task.FromResult(new HandlerResult(HandlerResults.Continue));
    }

    /// <summary>
    /// Arrays and objects come back as tokens, dates as DateTime.ToString() text, and everything
    /// else as a string; a JSON null gives null.
    /// </summary>
    private object GetValue(JProperty jp)
    {
      var v = jp.Value;

      object value;
      if (v.Type == JTokenType.Array)
      {
        value = v.Value<JArray>();
      }
      else if (v.Type == JTokenType.Object)
      {
        value = v.Value<JObject>();
      }
      else if (v.Type == JTokenType.Date)
      {
        value = v.Value<System.DateTime>().ToString();
      }
      else
      {
        value = v.Value<string>();
      }

      return value;
    }
  }
}
