using System;
using Android.Runtime;
using Com.Evsanix.Datacapture.Core.Internal.Sdk.Time;
using Evsanix.DataCapture.Barcode.Additions;
using Evsanix.DataCapture.Barcode.Data;
using Evsanix.DataCapture.Barcode.Capture;
using Evsanix.DataCapture.Core.Additions;
using Evsanix.DataCapture.Core.Additions.Internal;
using Evsanix.DataCapture.Core.Common.Geometry;
using Evsanix.DataCapture.Core.Data;
using Java.Util;

// ReSharper disable once CheckNamespace
namespace Evsanix.DataCapture.Barcode.Capture
{
  public sealed partial class BarcodeCaptureSettings
  {
    /// <summary>
    /// A native Integer of -1 from the property lookup means the name is unknown. The getters below
    /// turn it into null, an exception or false.
    /// </summary>
    private static readonly int PropertyNotFound = -1;

    public static BarcodeCaptureSettings Create()
    {
      return new BarcodeCaptureSettings();
    }

    public TimeSpan CodeDuplicateFilter
    {
      // The native interval is read as seconds, so sub-second values survive. For example, 0.25 s
      // comes back as 250 ms.
      get => TimeSpan.FromSeconds(CodeDuplicateFilterInternal.AsSeconds());
      // TotalSeconds is narrowed to float before crossing to native code, so very long spans lose
      // precision.
      set => CodeDuplicateFilterInternal = TimeInterval.Seconds(Convert.ToSingle(value.TotalSeconds));
    }

    public static BarcodeCaptureSettings FromJson(string jsonData)
    {
      // Native parse errors surface as Java exceptions. They are rethrown as ArgumentException,
      // keeping the original as the inner exception.
      try
      {
        return FromJsonInternal(jsonData);
      }
      catch (Java.Lang.Exception exception)
      {
        throw new ArgumentException(exception.Message, exception);
      }
    }

    public void UpdateFromJson(string jsonData)
    {
      // Same Java-to-ArgumentException translation as FromJson.
      try
      {
        UpdateFromJsonInternal(jsonData);
      }
      catch (Java.Lang.Exception exception)
      {
        throw new ArgumentException(exception.Message, exception);
      }
    }

    /// <summary>
    /// Sets a given property so that it can be accessed from the dependencies.
    /// Properties to set are defined by the dependencies, which can expect certain properties to be set.
    /// </summary>
    /// <param name="name">Name of the property.</param>
    /// <param name="value">Value to set. Null values are not allowed.</param>
    public void SetProperty(string name, object value)
    {
      // Both checks run before conversion, so a null never reaches the native setter.
      name.RequireNotNull(nameof(name));
      value.RequireNotNull(nameof(value));
      var convertedValue = AndroidTypeConversion.ConvertToNative(value);
      SetPropertyInternal(name, convertedValue);
    }

    /// <summary>
    /// Gets a given property.
    /// Keys of properties to retrieve are defined by the dependencies.
    /// </summary>
    /// <param name="name">Name of the property to get.</param>
    /// <returns>An instance of the property object, or null if a property with the given <paramref name="name"/> is not found.</returns>
    public object GetProperty(string name)
    {
      name.RequireNotNull(nameof(name));
      var propertyObject = GetPropertyInternal(name);
      // Only the -1 sentinel maps to null. Any other value, including a real null, is returned
      // unchanged.
      if (!(propertyObject is Java.Lang.Integer intPropertyObject) || intPropertyObject.IntValue() != PropertyNotFound)
      {
          return propertyObject;
      }
      return null;
    }

    /// <summary>
    /// Gets the value of this property from serialized settings.
    /// </summary>
    /// <param name="name">The name describing this property.</param>
    /// <typeparam name="T">Expected type of the property.</typeparam>
    /// <exception cref="ArgumentException">If a property with the given <paramref name="name"/> is not found.</exception>
    /// <returns>
    /// The value of the property or an exception if property with the given name is not found
    /// or can not be converted to the given type.
    /// </returns>
    public T GetProperty<T>(string name)
    {
      var propertyObject = GetPropertyInternal(name);
      // A null result and the sentinel are both reported as missing. Nothing falls through to
      // conversion.
      if (propertyObject == null || (propertyObject is Java.Lang.Integer intPropertyObject && intPropertyObject.IntValue() == PropertyNotFound))
      {
          throw new ArgumentException("Property " + name + " not found.", nameof(name));
      }
      return AndroidTypeConversion.ConvertFromNative<T>(propertyObject);
    }

    public bool TryGetProperty<T>(string name, out T result)
    {
      result = default(T);
      var value = GetPropertyInternal(name);
      
      // Only the sentinel is rejected here. Every other value, null included, is left to
      // TryConvertFromNative, whose result also decides the return value.
      if (!(value is Java.Lang.Integer intValue) || intValue.IntValue() != PropertyNotFound)
      {
          return AndroidTypeConversion.TryConvertFromNative(value, out result);
      }
      return false;
    }
    
    /// <summary>
    /// Enable symbologies for the given composite types in the capture mode.
    /// </summary>
    public void EnableSymbologies(CompositeType compositeTypes)
    {
      // The flags value is turned into the native enum set, so several composite types can be
      // enabled in one call.
      this.EnableSymbologiesInternal(compositeTypes.GetEnumSet());
    }

    public CompositeType EnabledCompositeTypes
    {
        get => this.EnabledCompositeTypesInternal.GetCompositeType();
        set => this.EnabledCompositeTypesInternal = value.GetEnumSet();
    }
  }
}
