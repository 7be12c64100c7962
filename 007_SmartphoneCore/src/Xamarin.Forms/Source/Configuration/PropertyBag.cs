/*
 * Keeps the current values of form properties keyed by name and raises change events when they
 * change, alongside small event-argument types, process navigation records, integer and date
 * helpers and property metadata. Writes enter through UpdateBag. It can hold a write back while
 * the property is marked dirty or locked, expand "BBRES|" keys into rows of a JSON array, store
 * the value and raise OnPropertyChange only when the value differs. PreparePage and Populate seed
 * values from configured metadata and record each property's first value, which Clear and
 * ClearPage restore. GetPropertyAsync and UpdatePropertyAsync together form a per-property turn
 * queue for callers that read and then write back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Smartphone.Core.Framework.Tracing;


namespace Smartphone.Core.Business.Configuration
{
	public class PageChangeEventArgs : EventArgs
	{	
		public bool OnMoveNext { get; set; }
	}

	public class RequestDataUpdateEventArgs : EventArgs
	{
		public string PropertyName { get; set; }
	}

	public class PickerContentChangeEventArgs : EventArgs
	{
		public string PropertyName { get; set; }
		public string ControlName { get; set; }
	}
	
	public class ProcessAction
	{
		public ProcessAction(Actions.ProcessActionType actionType)
		{
			ActionType = actionType;
		}

		public Actions.ProcessActionType ActionType { get; set; }
		
	}
	
	public class ProcessConfigNavigation
	{
		public ProcessConfigNavigation()
		{
			NavigationInfo = new Dictionary<Actions.ProcessActionType, ProcessNavigationInfo>();
		}
		
		public Dictionary<Actions.ProcessActionType, ProcessNavigationInfo> NavigationInfo { get; set; }

		/// <summary>
		/// An existing ProcessCompleted entry keeps its Mode and CloseProcessId and only gets the
		/// new target and the temporary flag. A new entry uses Forget instead of the Remember
		/// default set by the ProcessNavigationInfo constructor.
		/// </summary>
		public void SetNextProcess(string form)
		{
			if (NavigationInfo.ContainsKey(Actions.ProcessActionType.ProcessCompleted))
			{
				NavigationInfo[Actions.ProcessActionType.ProcessCompleted].NextProcessConfigId = form;
				NavigationInfo[Actions.ProcessActionType.ProcessCompleted].IsTemporary = true;
			}
			else
			{
				var nextProcess = new ProcessNavigationInfo
				{
					NextProcessConfigId = form,
					Mode = ProcessNavigationMode.Forget,
					IsTemporary = true
				};
				NavigationInfo.Add(Actions.ProcessActionType.ProcessCompleted, nextProcess);
			}
		}
	}
	
	public class ProcessNavigationInfo
	{
		public ProcessNavigationInfo()
		{
			Mode = ProcessNavigationMode.Remember;
		}
		
		public string NextProcessConfigId { get; set; }
		public ProcessNavigationMode Mode { get; set; }
		public bool IsTemporary { get; set; }
		public string CloseProcessId { get; set; }
	}
	
	public class ProcessEventArgs : EventArgs
	{
		public ProcessEventType EventType { get; set; }

		public JObject Data { get; set; }
	}

	public class ProcessChangeEventArgs : EventArgs
	{
		public IProcess Process { get; set; }
	}
	
	public class PropertyBag : IConditionValueSelector
	{
		/// <summary>
		/// Guards the bag, the locked snapshots and the metadata. Because it is static, one lock is
		/// shared by every PropertyBag instance.
		/// </summary>
		private static readonly System.Object syncObject = new System.Object();
		/// <summary>
		/// Serializes the get/update turn queue kept in _lockedValues.
		/// </summary>
		private static readonly System.Object lockSyncObject = new object(); 
		private static readonly System.Object _dirtyLock = new System.Object();
		
		private Dictionary<string, object> _propertyBag;
		/// <summary>
		/// Holds the first value seen for each property in PreparePage or Populate; Clear and
		/// ClearPage restore values from here.
		/// </summary>
		private readonly Dictionary<string, object> _originalValues;
		/// <summary>
		/// While a key is present here, UpdateBag writes land in this dictionary instead of the
		/// bag; UnlockValue publishes the last one.
		/// </summary>
		private readonly Dictionary<string, object> _lockedObjects;
		/// <summary>
		/// Holds the snapshot that ResetPropertiesOnCancel pushes into a parent bag.
		/// </summary>
		private readonly Dictionary<string, object> _originalProcessValues;
        /// <summary>
        /// A null entry marks a property as transient or unknown to configuration; GetEntity leaves
        /// such properties out.
        /// </summary>
        private readonly Dictionary<string, PropertyMetadata> _metadata = new Dictionary<string, PropertyMetadata>();
		/// <summary>
		/// The presence of a key means a GetPropertyAsync caller holds that property's turn; the
		/// queue holds callers waiting for it.
		/// </summary>
		private readonly Dictionary<string, Queue<TaskCompletionSource<object>>> _lockedValues;
		private readonly Dictionary<string, bool> _dirtyProperties;
		private readonly Dictionary<string, object> _dirtyValues;
		/// <summary>
		/// Names starting with this prefix bypass dirty and lock handling and never raise change
		/// events.
		/// </summary>
		private readonly string _noNotifyPropertyNamePrefix;

		public PropertyBag()
		{
			_propertyBag = new Dictionary<string, object>();
			_originalValues = new Dictionary<string, object>();
			_originalProcessValues = new Dictionary<string, object>();
			_dirtyProperties = new Dictionary<string, bool>();
			_dirtyValues = new Dictionary<string, object>();
			_lockedValues = new Dictionary<string, Queue<TaskCompletionSource<object>>>();	
			_lockedObjects = new Dictionary<string, object>();
			var configMgr = ServiceRegistry.RequestService<IConfigurationManager>();
			var nonNotifyPrefix = configMgr?.PropertyOptions?.NoNotifyPrefix;
			// An empty prefix is turned into null because StartsWith("") is true for every string
			// and would silence all properties.
			_noNotifyPropertyNamePrefix = string.IsNullOrEmpty(nonNotifyPrefix) ? null : nonNotifyPrefix;
		}
		
		public event EventHandler<PropertyBagChangedEventArgs> OnPropertyChange;
		public event EventHandler<PropertyRowChangedEventArgs> OnListRowChange; 

		public enum PropertyBagUpdateType
		{
			Default,
			Force,
			Suppress,
			CoerceValue,
			RefreshFormUpdate,
			Filter,
			ProcessLevel,
			Unspecified = Default,
			Update = Default
		}
		
		/// <summary>
		/// Snapshots the current value, so the key must already exist or the dictionary indexer
		/// throws. Until unlock, UpdateBag only replaces this snapshot.
		/// </summary>
		public void LockValue(string value)
		{
			lock (syncObject)
			{	
				_lockedObjects[value] = _propertyBag[value];
			}
		}

		public void UnlockValue(string value)
		{
			object objValue;
			bool found;
			lock (syncObject)
			{	
				found = _lockedObjects.TryGetValue(value, out objValue);
				if (found)
				{
					_lockedObjects.Remove(value);
				}
			}
			if (found)
			{
				// Runs after the lock is released, so the last write made while locked goes
				// through the normal path and its change event fires outside the lock.
				UpdateBag(value, objValue);
			}
		}

		public Dictionary<string,object> GetProperties()
		{
			lock (syncObject)
			{
				// Copies the dictionary but not its values, so stored JTokens are shared with the
				// caller.
				return new Dictionary<string, object>(_propertyBag);
			}
		}

		/// <summary>
		/// Writes only properties whose metadata entry is non-null, converting each value with
		/// JToken.FromObject and keeping null as JSON null. For example, bag {A:1, B:2} with
		/// metadata {A: non-transient, B: null} yields {"A":1}. A non-null original is modified in
		/// place and returned.
		/// </summary>
		public JObject GetEntity(JObject original)
		{
			if (original == null)
			{
				var jo = new JObject();
				lock (syncObject)
				{
					var properties = _propertyBag
                        .Join(_metadata, p => p.Key, m => m.Key, (p, m) => new { p.Key, p.Value, Found = m.Value != null })
                        .Where(t => t.Found)
                        .ToList();
					foreach (var line in properties)
					{
						jo[line.Key] = line.Value == null ? null : JToken.FromObject(line.Value);
					}
				}
				return jo;
			}

			lock (syncObject)
			{
                var properties = _propertyBag.Join(_metadata, p => p.Key, m => m.Key, (p, m) => new {p.Key, p.Value, Found = m.Value != null})
					.Where(t => t.Found)
					.ToList();
				
				foreach (var line in properties)
				{
					original[line.Key] = line.Value == null ? null : JToken.FromObject(line.Value);
				}
			}

			return original;
		}

		/// <summary>
		/// With copy set, a JToken is deep-cloned so the caller can change it without altering the
		/// stored token; other values are returned as stored.
		/// </summary>
		public object GetProperty(string propertyName, bool copy = false)
		{
			var result = this[propertyName];
			if (copy && result is JToken token)
			{
				return token.DeepClone();
			}

			return result;
		}

		public object this[string name]
		{
			get
			{	
				lock (syncObject)
				{
					object value;
					_propertyBag.TryGetValue(name, out value);
					return value;
				}
			}

			// Writes straight into the bag: no dirty or lock checks and no change event.
			set
			{
				lock (syncObject)
				{
					_propertyBag[name] = value;
				}
			}
		}

		public object this[object[] pathParts]
		{
			get
			{
				// Only a path of exactly one string part is resolved; anything else gives null.
				if (pathParts == null || pathParts.Length != 1 || !(pathParts[0] is string key))
					return null;

				return this[key];
			}
		}

		/// <summary>
		/// While the flag is set, UpdateBag buffers each write in _dirtyValues instead of applying
		/// it.
		/// </summary>
		public void SetDirty(string propertyName)
		{
			lock(_dirtyLock)
			{
				_dirtyProperties[propertyName] = true;
			}
		}
		
		public void SetClean(string propertyName)
		{
			lock(_dirtyLock)
			{
				// Acts only when a buffered value exists. The flag and the buffer are removed
				// before UpdateBag runs, so the write is applied instead of being buffered again.
				if (_dirtyProperties.ContainsKey(propertyName) && _dirtyValues.TryGetValue(propertyName, out var objValue))
				{
					_dirtyValues.Remove(propertyName);
					_dirtyProperties.Remove(propertyName);
					UpdateBag(propertyName, objValue);
				}
			}
		}
		
		public bool TryGetValue(string key, out object value)
		{
			lock (syncObject)
			{
				return _propertyBag.TryGetValue(key, out value);
			}
		}
		
		/// <summary>
		/// The value goes through UpdateBag and may raise a change event. The cancel snapshot
		/// deep-clones JTokens so later edits to the stored token don't reach it.
		/// </summary>
		public void AddOriginalProperty(string property, object value, bool resetOnCancel)
		{			
			UpdateBag(property, value);
			if (resetOnCancel)
            {
                if (value is JToken jToken)
                {
                    var clone = jToken.DeepClone();
                    _originalProcessValues[property] = clone;
                }
                else
                {
                    _originalProcessValues[property] = value;
                }
            }
		}

		public bool Contains(string property)
		{
			lock (syncObject)
			{
				return _propertyBag.ContainsKey(property);
			}
		}

		/// <summary>
		/// Empties only the values; metadata, originals and dirty state stay, and no events are
		/// raised.
		/// </summary>
		public void ClearProperties()
		{
			lock (syncObject)
			{
				_propertyBag.Clear();
			}
		}

		public void UpdateBag(string property, object value, PropertyBagUpdateType updateType = PropertyBagUpdateType.Default)
		{
			UpdateBag(string.Empty, property, value, updateType);
		}

	    public void RemoveProperty(string property)
		{
			bool found;
            lock (syncObject)
            {
                found = _propertyBag.Remove(property);
            }

			// A change event with a null value is raised only if the key existed.
			if (found)
			{
				NotifyOfPropertyChange(string.Empty, property, null);
			}
		}

		/// <summary>
		/// Parts of the key are the "BBRES" marker, the array property, the id field and the id
		/// value; fewer than four parts throws. For example, "BBRES|Res|Id|7" with value 5 sets
		/// Value to 5 on the element of Res whose Id is "7", or appends {"Id":"7","Value":5}.
		/// </summary>
		private void UpdateDynamicProperty(string property, object value)
		{
			var dynamicPropertyParts = property.Split('|');
			var propertyName = dynamicPropertyParts[1];
			var propertyIdName = dynamicPropertyParts[2];
			var propertyId = dynamicPropertyParts[3];

			var jsonArray = this[propertyName] is JArray existingArray ? existingArray : new JArray();
			var entry = jsonArray.FirstOrDefault(a => a.Value<string>(propertyIdName) == propertyId);

			if (entry == null)
			{
				var jsonObject = new JObject
				{
					{ propertyIdName, propertyId },
					{ "Value", value == null ? JValue.CreateNull() : JToken.FromObject(value) }
				};
				jsonArray.Add(jsonObject);
			}
			else
			{
				entry["Value"] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
			}

			// Stored through the indexer, so the array property itself raises no change event.
			this[propertyName] = jsonArray;
		}
		
		public void UpdateBag(string controlName, string property, object value, PropertyBagUpdateType updateType = PropertyBagUpdateType.Default)
        {

			// Prefixed names skip dirty buffering, locking, the BBRES expansion and notification,
			// and are simply stored.
			var noNotify = property != null && _noNotifyPropertyNamePrefix != null && property.StartsWith(_noNotifyPropertyNamePrefix);
				
			object oldValue = null;
			
			if (!noNotify)
			{						
				lock (_dirtyLock)
				{
					// A dirty property keeps only the latest write until SetClean applies it; no
					// event is raised meanwhile.
					if (_dirtyProperties.TryGetValue(property, out var isDirty) && isDirty)
					{
						_dirtyValues[property] = value;
						return;
					}
				}
						
				lock (syncObject)
				{
					if (_lockedObjects.ContainsKey(property))
					{
						_lockedObjects[property] = value;
						return;
					}
					
					// The first write to an unknown key adds a null placeholder and looks up its
					// metadata, which decides whether GetEntity will include it.
					if (!_propertyBag.ContainsKey(property))
					{
						_propertyBag.Add(property, null);
						LoadMetadata(property, null);
					}
				}
	
				// Besides updating the array row, the raw "BBRES|" key is still stored as its own
				// property below.
				if (property.StartsWith("BBRES|"))
				{
					UpdateDynamicProperty(property, value);
				}
			}

            lock (syncObject)
            {
                if (!noNotify)
                {
                    // The old value is read under the same lock as the write, so the comparison
                    // matches the value actually replaced.
                    _propertyBag.TryGetValue(property, out oldValue);
                }
				_propertyBag[property] = value;
            }

			if (noNotify )
			{
				return;
			}
			// Suppress stores the value but raises no event.
			if (updateType == PropertyBagUpdateType.Suppress)
			{
				return;
			}

			// An event fires when the value changes between null and non-null or Equals reports a
			// difference, or when Force is given. For example, old "5" and new integer 5 are not
			// equal, so an event fires.
			if ((oldValue == null && value != null) || (oldValue != null && value == null) || (oldValue != null && !oldValue.Equals(value)) || updateType == PropertyBagUpdateType.Force)
			{
				NotifyOfPropertyChange(controlName, property, value);
			}
		}

		public void UpdateRow(string property, JObject item)
		{
			JArray propList = null;
			lock(syncObject)
			{
				if (_propertyBag.TryGetValue(property, out var obj))
				{ 
					propList = obj as JArray;
				}
			}
			
			// Only properties that currently hold a JArray raise the row event; the bag itself is
			// not changed.
			if (propList != null)
			{
				OnListRowChange?.Invoke(this, new PropertyRowChangedEventArgs(property, item));
			}
		}
		
		private void NotifyOfPropertyChange(string controlName, string property, object value)
		{
			// Checked again because RemoveProperty and NotifyPropertyChange reach this directly
			// without going through UpdateBag.
			if (property != null && _noNotifyPropertyNamePrefix != null && property.StartsWith(_noNotifyPropertyNamePrefix))
			{
				return;
			}

			OnPropertyChange?.Invoke(this, new PropertyBagChangedEventArgs(controlName, property, value));
		}

		/// <summary>
		/// Raises the event again with the current value; a missing key raises nothing.
		/// </summary>
		public void NotifyPropertyChange(string property)
		{
			bool found;
			object propertyValue;
			lock (syncObject)
			{
				found = _propertyBag.TryGetValue(property, out propertyValue);
			}
			if (found)
			{
				NotifyOfPropertyChange(string.Empty, property, propertyValue);
			}
		}

		/// <summary>
		/// Joins page controls to configured metadata by property name, so controls without
		/// matching metadata are skipped. Each value comes from its generator when there is one,
		/// otherwise from the converted initial value.
		/// </summary>
		public void PreparePage(DynamicPage page, EvaluationContext context)
		{
			var configMgr = ServiceRegistry.RequireService<IConfigurationManager>();

			var pageControls = page.Controls;
			var metadataProperties = configMgr != null ? configMgr.GetPropertyList() : null;

			if (metadataProperties == null)
			{
				metadataProperties = new List<PropertyMetadata>();
			}
			
			foreach (var member in pageControls.Join(metadataProperties, c => c.MetadataProperty, p => p.PropertyName, (c, p)=>p))
			{
				var propertyValue = member.ValueGenerator != null ? context.GetValue(member.ValueGenerator) : PropertyMetadataHelpers.ConvertValue(member, member.InitialValue);

				Tracing.Write(TraceLevel.Diagnostic, SourceOperation.PropertyInitialize, null, null,"Initalizing {0} to '{1}'", member.PropertyName, propertyValue);
				lock (syncObject)
				{
					// A new key is stored and recorded as original. An existing key is overwritten
					// only when a generator supplies the value.
					if (!_propertyBag.ContainsKey(member.PropertyName))
					{
						_propertyBag.Add(member.PropertyName, propertyValue);
						if (!_originalValues.ContainsKey(member.PropertyName))
						{
							_originalValues.Add(member.PropertyName, propertyValue);
						}
					}
					else // Value already exists and therefore not a part of the process or from a previous page process
						if (member.ValueGenerator != null)
						{
							_propertyBag[member.PropertyName] = propertyValue;
						}
						else
						{ 
							// Enables future pages to reset to just before starting a process page given there is a prior value in the entity or written to the page on load (E.G. From GoTo Parameters)
							if (!_originalValues.ContainsKey(member.PropertyName))
							{
								_originalValues.Add(member.PropertyName, _propertyBag[member.PropertyName]);
							}
						}
				}
				
				LoadMetadata(member.PropertyName, member);
			}
		}
        
		/// <summary>
		/// The first registration of a name wins. Transient metadata is stored as null, and when no
		/// metadata is passed it is looked up in configuration.
		/// </summary>
		private void LoadMetadata(string name, PropertyMetadata pm)
        {
            lock (syncObject)
            {
                if (pm != null)
                {
                    if (!_metadata.ContainsKey(name))
                    {
                        _metadata.Add(name, pm.IsTransient() ? null : pm);
                    }
                }
                else
                {
                    if (!_metadata.ContainsKey(name))
                    {
                        var metadataProperty = Configuration.FindProperty(name);
                        _metadata.Add(name, metadataProperty == null || metadataProperty.IsTransient() ? null : metadataProperty);
                    }
                }
            }
        }
		public void Populate(JObject obj, EvaluationContext context)
		{
			//values can be null if clear called.
			if (obj == null)
			{
				//just empty all the values we already have.
				lock (syncObject)
				{
					// Keys are kept and set to empty strings rather than removed; no events are
					// raised and originals stay.
					var keys = _propertyBag.Keys.ToList();
					foreach (var key in keys)
					{
						_propertyBag[key] = string.Empty;
					}
				}
			}
			else
			{
				foreach (var pair in obj.Properties().ToList())
				{
					// Only names known to configuration are loaded, and they are stored under the
					// metadata's PropertyName. Unlike PreparePage, existing values are always
					// overwritten.
					var property = Configuration.FindProperty(pair.Name);
					if (property != null)
					{
						var propertyValue = property.ValueGenerator != null ? context.GetValue(property.ValueGenerator) : PropertyMetadataHelpers.ConvertValue(property, pair.Value);
						
						lock (syncObject)
						{
							if (!_propertyBag.ContainsKey(property.PropertyName))
							{
								_propertyBag.Add(property.PropertyName, propertyValue);
								if (!_originalValues.ContainsKey(property.PropertyName))
								{
									_originalValues.Add(property.PropertyName, propertyValue);
								}
							}
							else
							{
								_propertyBag[property.PropertyName] = propertyValue;
							}
						}

						LoadMetadata(property.PropertyName, property);
					}
				}
			}
		}

		public void Clear()
		{
			lock (syncObject)
			{
				// Replaces the bag with a copy of the originals, so properties added since then
				// disappear. Because the originals are emptied next, a second Clear leaves an
				// empty bag: originals {A:1} and bag {A:9, B:2} give {A:1}, then {}.
				_propertyBag = _originalValues.ToDictionary(pb => pb.Key, pb => pb.Value);
			}
			_originalValues.Clear();
			lock (_dirtyLock)
			{
				_dirtyProperties.Clear();
				_dirtyValues.Clear();
			}
		}

		public void ResetPropertiesOnCancel(PropertyBag parentPropertyBag)
		{
			foreach (var property in _originalProcessValues)
			{
				// Suppress stores without events, but the parent's dirty and locked handling still
				// applies.
				parentPropertyBag.UpdateBag(property.Key, property.Value, PropertyBagUpdateType.Suppress); 
			}
		}
		
		public void ClearPage(DynamicPage currentPage)
		{
			// Submitted pages keep their values.
			if (currentPage.Submitted)
			{
				return;
			}
			
			foreach (var control in currentPage.Controls)
			{
				// Only bound input controls with a recorded original are reset; headings and
				// labels are skipped, and no events are raised.
				if (control.ControlType != DynamicControlType.Heading &&
					control.ControlType != DynamicControlType.Label &&
					!string.IsNullOrEmpty(control.MetadataProperty) &&
					_originalValues.TryGetValue(control.MetadataProperty, out var value)
				)
				{
					lock (syncObject)
					{
						this._propertyBag[control.MetadataProperty] = value;
					}
				}
			}
		}

		/// <summary>
		/// The first caller gets the current value at once and claims the property by creating an
		/// empty queue; later callers receive a pending task. For example, A gets the value, B
		/// waits, A's update completes B's task with A's value, and B's update finds the queue
		/// empty and releases the claim.
		/// </summary>
		public Task<object> GetPropertyAsync(string propertyName, string operation = null)
		{
			lock (lockSyncObject)
			{
				if (_lockedValues.TryGetValue(propertyName, out var promises))
				{
					var promise = new TaskCompletionSource<object>();
					promises.Enqueue(promise);
					return promise.Task;
				}
				
				_lockedValues[propertyName] = new Queue<TaskCompletionSource<object>>();
				return Task.FromResult(this[propertyName]);
			}
		}

		public void UpdatePropertyAsync(string propertyName, object value, string operation = null, PropertyBagUpdateType updateType = PropertyBagUpdateType.Default)
		{
			lock(lockSyncObject)
			{
				// The value is written even when no caller holds the property's turn.
				UpdateBag(propertyName, value);
				if (_lockedValues.TryGetValue(propertyName, out var promises))
				{
					TaskCompletionSource<object> promise = null;
					if (promises.Count > 0)
					{
						// have to use a completion source here because we already assumed
						// our turn in the promise chain by calling getProperty
						promise = promises.Dequeue();    
					}
					else
					{
						_lockedValues.Remove(propertyName);
					}

					if (promise != null)
					{
						promise.TrySetResult(value);
					}
				}
			}
		}
    }

	public static class PropertyBagExtensions
	{
		/// <summary>
		/// Parses the value's ToString as an integer; a missing or unparseable value gives null, so
		/// stored 3.5 gives null.
		/// </summary>
		public static int? GetAsInt(this PropertyBag pb, string property)
		{
			var val = pb[property];
			if (val != null && int.TryParse(val.ToString(), out var result))
				return result;

			return null;
		}
		
		public static int? GetAsInt(this EvaluationContext ec, string property, EvaluationContextSource? source = null)
		{
			var val = ec.GetProperty(property, source);
			if (val != null && int.TryParse(val.ToString(), out var result))
				return result;
			
			return null;
		}
	}
	
	public class PropertyBagChangedEventArgs : EventArgs
    { 
		public PropertyBagChangedEventArgs(string controlName, string name, object val = null)
        {
            ControlName = controlName;
            PropertyName = name;
            PropertyValue = val;
        }

        public string ControlName { get; set; }
        public string PropertyName { get; set; }
        public object PropertyValue { get; set; }
    }
        
    public class PropertyRowChangedEventArgs : EventArgs
    {
        public PropertyRowChangedEventArgs(string propertyName, JObject item)
        {
            PropertyName = propertyName;
            Item = item;
        }

        public string PropertyName { get; set; }
        public JObject Item { get; set; }
    }
    
	public static class TimeHelper
	{
		/// <summary>
		/// Tries the current culture, then the invariant culture; text with no offset is read as
		/// local. If both parses fail, the result is the default DateTime.
		/// </summary>
		public static DateTime GetDateTime(this object property)
		{
			if (property == null) return DateTime.MinValue;
			
			var date = property as string ?? property.ToString();
			if (!DateTime.TryParse(date, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal,
				out var result))
			{
				DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out result);
			}
			return result;
		}

		/// <summary>
		/// The string is read as local or as UTC depending on isLocal. Any result whose kind is not
		/// Local, including the default value left by a failed parse, is converted with
		/// ToLocalTime.
		/// </summary>
		public static DateTime GetConvertedDateTime(this object property, bool isLocal = false)
		{
			if (property == null) return DateTime.MinValue;
			
			var date = property as string ?? property.ToString();
			DateTime result;
			if (isLocal)
			{
				if (!DateTime.TryParse(date, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal,
					out result))
				{
					DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out result);
				}
			}
			else
			{
				if (!DateTime.TryParse(date, CultureInfo.CurrentCulture, DateTimeStyles.AssumeUniversal,
					out result))
				{
					DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out result);
				}
			}

			if (result.Kind != DateTimeKind.Local)
			{
				return result.ToLocalTime();
			}
			else
			{
				return result;
			}
		}
	}

	public class PropertyMetadata
    {
        public string PropertyName { get; set; }
        public MetadataType PropertyType { get; set; }
        public MetadataSubType SubType { get; set; }
        public object InitialValue { get; set; }
        public IValueGenerator ValueGenerator { get; set; }
        public Validators.IValidator Validator { get; set; }
        public bool IgnoreValidationOnSubmission { get; set; }
        public int? MaxLength { get; set; }
        public bool Transient { get; set; }
        public bool Persistent { get; set; }
        public bool NotifyPropertyChanged { get; set; }
        public bool Private { get; set; }

        /// <summary>
        /// Persistent overrides everything else. Otherwise a property is transient if it is flagged
        /// as such, is a list, object or calculated type, or has a value generator; PropertyBag
        /// stores null metadata for these, so GetEntity leaves them out.
        /// </summary>
        public bool IsTransient()
        {
            if (Persistent)
            {
                return false;
            }

            return Transient || PropertyType == MetadataType.List || PropertyType == MetadataType.Object || PropertyType == MetadataType.Calculated || ValueGenerator != null;
        }
    }
}
