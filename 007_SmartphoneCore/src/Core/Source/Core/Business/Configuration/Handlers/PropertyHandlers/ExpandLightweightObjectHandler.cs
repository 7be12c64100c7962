/*
 * Replaces a compact record with its full form, which is stored as JSON text in the record's
 * BBRES_FullRecord field. The record is read from the bag or from the current item. The parsed
 * object is written to ResultProperty, or back over PropertyName, and can also become the action's
 * data. The handler always returns Continue.
 */
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
  public class ExpandLightweightObjectHandler : DynamicFormActionHandler
  {
    public string PropertyName { get; set; }
    public string ResultProperty { get; set; }
    public bool RetrievePropertiesFromCurrentItem { get; set; }
    public bool SetAsActionData { get; set; }

    public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
    {
      var source = context.GetSourceForItem(ContextSource, RetrievePropertiesFromCurrentItem);


      var item = context.GetProperty(PropertyName, source) as JObject;
      // If the property is not a JObject or lacks the field, nothing is changed.
      var fullJson = item?["BBRES_FullRecord"];
      if (fullJson != null)
      {
        // ToString gives the raw text for a string token and the JSON text for an object token, so
        // either form can be parsed.
        JObject obj = JObjectExtensions.ParseJsonIgnoreLineInfo(fullJson.ToString());
        if(obj != null)
        {
          if (SetAsActionData)
          {
            action.Data = obj;
          }

          if (!string.IsNullOrEmpty(ResultProperty))
          {
            context.UpdateBag(UpdateSource, ResultProperty, obj);
          }
          else
          {
            // The object is written through UpdateSource, which can differ from the source it was
            // read from.
            context.UpdateBag(UpdateSource, PropertyName, obj);
          }
        }
        
      }

      return Task.FromResult(new HandlerResult(HandlerResults.Continue));
    }
  }
}
