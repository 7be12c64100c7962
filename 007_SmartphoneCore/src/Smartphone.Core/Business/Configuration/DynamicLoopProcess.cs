using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.Handlers;

namespace Smartphone.Core.Business.Configuration
{
    /// <summary>
    /// A LoopProcess is intended to aid users in entering array/list data, tailored specifically to items
    /// from within a larger object. Rather than showing a paged process for each and every item in the list
    /// (which can be tiresome with 50+ items), the items can be looped over.
    ///
    /// This LoopProcess takes an object, and takes the collection named by CollectionPropertyName
    /// out of it, enumerating over its items (can be customized with the DataLoadCondition property).
    ///
    /// The object being passed in is placed in the GlobalTask under the name passed with the EntityName property.
    ///
    /// An option exists to indicate what happens to items which are complete after looping.
    /// </summary>
    public class DynamicLoopProcess : DynamicProcess
    {
        /// <summary>
        /// Names the collection property read from the passed-in object; its items are what the
        /// loop walks over.
        /// </summary>
        public string CollectionPropertyName { get; set; }
        public string EntityName { get; set; }
        /// <summary>
        /// Decides what happens to items that are complete after looping: true takes them out of
        /// the loop.
        /// </summary>
        public bool RemoveFromLoopOnCompletion { get; set; }
        public ICondition DataLoadCondition { get; set; } // optional condition

        public List<IProcessActionHandler> OuterHandlers { get; set; }
    }
}
