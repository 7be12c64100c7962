using System.Threading.Tasks;
using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.ListHandlers
{
    /// <summary>
    /// A handler which applies a filter (evaluating children) to a list taken from the context.
    /// </summary>
    public class FilterListHandler : SharedActionHandler
    {
        /// <summary>
        /// Gets or sets the collection property.
        /// </summary>
        /// <value>The name of the collection property.</value>
        public string CollectionProperty
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the result property.
        /// </summary>
        /// <value>The name of the result property.</value>
        public string ResultProperty
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the condition.
        /// </summary>
        /// <value>The condition.</value>
        public ICondition Condition
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the source collection should be searched in the current child process (otherwise the root process context is used)
        /// </summary>
        /// <value><c>true</c> if [use child process]; otherwise, <c>false</c>.</value>
        public bool UseChildProcess
        {
            get;
            set;
        }

        protected override Task<bool> SharedHandlerImpl(EvaluationContext context)
        {
            // The collection is read from this resolved source. The result is also written here
            // when UpdateSource is null, so it lands beside the collection.
            var contextSource = context.GetSourceForProcess(this.ContextSource, !UseChildProcess);

            // A missing or non-array collection leaves the result property as it was.
            if(context.GetProperty(this.CollectionProperty, contextSource) is JArray collection)
            {
                // filter the collection
                var filteredCollection = new JArray(collection.Where(c => context.Evaluate(this.Condition, c)));
                // When nothing matches, an empty JArray is stored instead of removing the result,
                // so later steps always find an array after a successful read.
                context.UpdateBag(UpdateSource ?? contextSource, this.ResultProperty, filteredCollection, false);
            }

            return Task.FromResult(true);
        }
    }
}
