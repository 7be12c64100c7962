using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using System.Threading.Tasks;
using System.Collections.Generic;
using System;
using Smartphone.Core.Business.Configuration.Json;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using System.IO;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers
{
  /// <summary>
  /// Builds a JObject from a base object plus copied and generated properties. It is stored under
  /// DestinationObjectName, optionally wrapped in a one-item array.
  /// </summary>
  public class CreateSubObjectHandler : SharedActionHandler
  {
    public CreateSubObjectHandler()
    {
      SourceProperties = new List<Tuple<string, string>>();
      PropertyGenerators = new List<Tuple<string, IPropertyGenerator>>();
      ObjectGenerators = new List<Tuple<string, List<Tuple<string, IPropertyGenerator>>>>();
    }

    /// <summary>
    /// The property name in the category bucket containing the source object
    /// </summary>
    public string SourceObjectName {get; set;}

    /// <summary>
    /// If No Source Object Name is specified then this flag will indicate whether to use the current item as the source object
    /// </summary>
    public bool UseCurrentItemAsSourceObject { get; set; }

    /// <summary>
    /// The property name in the category bucket that will houhold the created object
    /// </summary>
    public string DestinationObjectName { get; set; }
    
    /// <summary>
    /// Properties to copy from the source to the destination.
    /// The 1st value of the tuple is the source property name
    /// The 2nd value of the tuple is the destination property name
    /// </summary>
    public List<Tuple<string, string>> SourceProperties { get; set; }

    /// <summary>
    /// Properties using the property generator as value using the provided key
    /// </summary>
    public List<Tuple<string, IPropertyGenerator>> PropertyGenerators { get; set; }

    /// <summary>
    /// Object generators taking a List of IPropertyGenerators sets. The key wil be used to set the object with the property set as the value.
    /// This allows you to create nested objects
    /// </summary>
    public List<Tuple<string, List<Tuple<string, IPropertyGenerator>>>> ObjectGenerators { get; set; }
    
    /// <summary>
    /// If true then the property bag properties defined as source will be removed.
    /// </summary>
    public bool ClearSourceProperties { get; set; }

    /// <summary>
    /// If true then and the property exists in the destination then it will be updated rather than overwritten
    /// </summary>
    public bool UpdateIfExists { get; set; }

    /// <summary>
    /// Create the object as an array with a single item rather than a raw object.
    /// </summary>
    public bool GenerateAsArray { get; set; }

    /// <summary>
    /// Create the object using async methods
    /// </summary>
    public bool Async { get; set; }

    /// <summary>
    /// Indicate how to handle string conversion. These are options to direct the object creation handler that sets property values.
    /// E.g. the JPropertySetter
    /// </summary>
    public ObjectCreationOptions ObjectCreationOptions { get; set; }

    private JPropertySetter _setter;

    protected async override Task<bool> SharedHandlerImpl(EvaluationContext context)
    {
      // Checked first, so nothing is read from or removed from the bag when the destination is
      // missing.
      if (string.IsNullOrEmpty(DestinationObjectName))
      {
        throw new InvalidDataException("DestinationObjectName cannot be null");
      }

      // The setter is created once per handler instance, so ObjectCreationOptions is read only on
      // the first run.
      var setter = _setter ?? (_setter = JPropertySetter.Create(ObjectCreationOptions));

      JObject jo = null;
      var config = ServiceRegistry.RequestService<IConfigurationManager>();
      // Either flag switches every read and write below to the async calls.
      bool async = Async || config.UseAsyncHandlers;
      if (UpdateIfExists)
      {
        // The existing destination is not cloned here, unlike the source objects below. If it is
        // not a JObject, the source object is used instead.
        jo = async ? await context.GetPropertyAsync(DestinationObjectName, ContextSource) as JObject : context.GetProperty(DestinationObjectName, ContextSource) as JObject;
      }

      if (jo == null)
      {
        // Get / Create the destination object to write into.
        if (!string.IsNullOrEmpty(SourceObjectName))
        {
          jo = async ? await context.GetPropertyAsync(SourceObjectName, ContextSource) as JObject : context.GetProperty(SourceObjectName, ContextSource) as JObject;

          // Clone it to avoid destroying the source object
          if (jo != null)
          {
            jo = ((JToken)jo).DeepClone() as JObject;
          }
        }
        else if (UseCurrentItemAsSourceObject)
        {
          // The current item takes precedence over action data. A non-object item leaves jo null.
          var currentItem = context.CurrentItem ?? context.ActionData;
          if (currentItem != null)
          {
            // Clone it to avoid destroying the source object
            jo = ((JToken)currentItem).DeepClone() as JObject;
          }
        }
      }

      if (jo == null)
      {
        jo = new JObject();
      }


      // Steps run in order: source properties, then generators, then nested objects.
      foreach (var prop in SourceProperties)
      {
        var val = async ? await context.GetPropertyAsync(prop.Item1, ContextSource) : context.GetProperty(prop.Item1, ContextSource);
        setter.SetProperty(jo, prop.Item2, val);

        // Remove from the propb bag.
        if (ClearSourceProperties)
        {
          // Each source is removed right after it is copied, so a later tuple naming the same
          // source reads it after removal.
          context.RemoveProperty(ContextSource, prop.Item1);
        }
      }

      foreach (var newProp in PropertyGenerators)
      {
        var val = context.GetValue(newProp.Item2);
        setter.SetProperty(jo, newProp.Item1, val);
      }

      foreach (var sn in ObjectGenerators)
      {
        // A null property list is skipped, but an empty list still produces an empty nested
        // object.
        if (sn.Item2 != null)
        {
          JObject so = new JObject();
          foreach (var o in sn.Item2)
          {
            var val = context.GetValue(o.Item2);
            setter.SetProperty(so, o.Item1, val);
          }
          // The indexer replaces any property of the same name set earlier.
          jo[sn.Item1] = so;
        }
      }

      if (GenerateAsArray)
      {
        // Example: the result is [ {...} ] rather than {...}.
        var arr = new JArray() { jo };
        if (async)
        {
          context.UpdatePropertyAsync(UpdateSource, DestinationObjectName, arr);
        }
        else
        {
          context.UpdateBag(UpdateSource, DestinationObjectName, arr);
        }
      }
      else
      {

        if (async)
        {
          context.UpdatePropertyAsync(UpdateSource, DestinationObjectName, jo);
        }
        else
        {
          context.UpdateBag(UpdateSource, DestinationObjectName, jo);
        }
      }

      // Returns true on every path past the destination check.
      return true;
    }
  }
}
