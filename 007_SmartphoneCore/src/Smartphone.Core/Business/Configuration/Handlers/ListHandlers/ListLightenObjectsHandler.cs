using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.ListHandlers
{
    /// <summary>
    /// This handler uses a set of keys to keep from the top level of an object and removes the remainder.  Used to lighten
    /// objects.  Task keeps list of lighter objects in the result property.
    /// </summary>
    public class ListLightenObjectsHandler : SharedActionHandler
    {
        /// <summary>
        /// Gets or sets the [source property].
        /// </summary>
        /// <value>The source property.</value>
        public string SourceProperty
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the result property.
        /// </summary>
        /// <value>The result property.</value>
        public string ResultProperty
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the light properties (not nested).
        /// </summary>
        /// <value>The light properties.</value>
        public List<string> LightProperties
        {
            get;
            set;
        }
        
        /// <summary>
        /// When creating a lightened object, store the full object using this key 
        /// </summary>
        /// <value>The full property.</value>
        public string FullProperty
        {
            get;
            set;
        }

        /// <summary>
        /// If true, objects which are lightened will be created instead of disposing of all but light properties on the existing object
        /// </summary>
        /// <value><c>true</c> if [create new objects]; otherwise, <c>false</c>.</value>
        public bool CreateNewObjects
        {
            get;
            set;
        }

        /// <summary>
        /// In either mode, FullProperty receives the whole original item as a JSON string, so the
        /// full data can be recovered from the light copy.
        /// </summary>
        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            if(context.GetProperty(this.SourceProperty, ContextSource) is JArray source)
            {
                // This mode leaves the source array untouched. Light properties missing from an
                // item are simply left out.
                if(CreateNewObjects)
                {
                    // create a new collection of new objects, which each contain the stringified source json for the 'full' version
                    var jArray = new JArray();

                    foreach(var item in source)
                    {
                        var jObj =  new JObject();

                        foreach(var p in this.LightProperties)
                        {
                            if(item[p] != null)
                            {
                                jObj[p] = item[p];
                            }
                        }

                        jObj[this.FullProperty] = item.SerializeToJsonString();
                        jArray.Add(jObj);
                    }

                    context.UpdateBag(UpdateSource, ResultProperty, jArray, false);
                }
                else
                {
                    // remove all the properties from the object except those we want to keep
                    var propertiesToKeep =LightProperties.ToDictionary(l => l, l => l);

                    foreach (var item in source)
                    {
                        var itemObj = item as JObject;
                        // The full JSON is captured before pruning, so it holds every original
                        // property.
                        var itemJsonString = item.SerializeToJsonString();
                        
                        // ToList snapshots the properties so they can be removed while iterating.
                        // Each item must be a JObject for the cast and the removal to work.
                        foreach (var prop in item.Children().Cast<JProperty>().ToList())
                        {
                            if(! propertiesToKeep.ContainsKey(prop.Name))
                            {
                                itemObj.Remove(prop.Name);
                            }
                        }

                        // FullProperty is added after pruning, so it survives even when it is not
                        // listed in LightProperties.
                        item[this.FullProperty] = itemJsonString;
                    }

                    // The stored array is the same source array, now modified.
                    context.UpdateBag(UpdateSource, ResultProperty, source, false);
                }
            }

            return Task.FromResult<bool>(true);
        }
    }
}
