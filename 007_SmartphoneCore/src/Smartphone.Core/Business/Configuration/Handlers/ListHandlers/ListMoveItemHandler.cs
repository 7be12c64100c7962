using System.Linq;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;
using Newtonsoft.Json.Linq;

namespace Smartphone.Core.Business.Configuration.Handlers.ListHandlers
{
    /// <summary>
    /// Moves the first item that matches FindItemCondition. ReplaceAfterItem, ReplaceBeforeItem and
    /// IndexAdjustment are checked in that order, and only the first one configured applies.
    /// </summary>
    public class ListMoveItemHandler : DynamicFormActionHandler
    {
        /// <summary>
        /// Gets or sets the list property.
        /// </summary>
        /// <value>The name of the list property.</value>
        public string ListPropertyName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the find item condition.
        /// </summary>
        /// <value>The find item condition.</value>
        public ICondition FindItemCondition
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the replace after item.  This will cause the item in the list which is being processed to be moved to the position after this item if found
        /// </summary>
        /// <value>The replace after item.</value>
        public ICondition ReplaceAfterItem
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the replace before item.  This will cause the item in the list which is being processed to be moved to the position before this item if found
        /// </summary>
        /// <value>The replace before item.</value>
        public ICondition ReplaceBeforeItem
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the index adjustment - this has the task shift the current item position in the list in the direction
        /// and number of spaces indicated.
        /// </summary>
        /// <value>The index adjustment.</value>
        public int IndexAdjustment
        {
            get;
            set;
        }

        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            if(context.GetProperty(this.ListPropertyName, ContextSource) is JArray listProperty)
            {
                // get the item to move
                var itemToMove = listProperty.FirstOrDefault(item => context.Evaluate(FindItemCondition, item));

                if(itemToMove != null)
                {
                    var originalIndex = listProperty.IndexOf(itemToMove);
                    if(ReplaceAfterItem != null)
                    {
                        // replace the item found using the list
                        var replacementItem = listProperty.FirstOrDefault(item => context.Evaluate(ReplaceAfterItem, item));
                        // Skipping when the target is the item itself matters: after removal,
                        // IndexOf would not find the target and would return -1.
                        if(replacementItem != null && !ReferenceEquals(replacementItem, itemToMove))
                        {
                            // Removing first shifts later items down, so the target's index is
                            // looked up again. Example: in A,B,C,D, moving A after C removes A to
                            // give B,C,D, finds C at 1 and inserts at 2, giving B,C,A,D.
                            listProperty.RemoveAt(originalIndex);

                            //find it again
                            var newIndex = listProperty.IndexOf(replacementItem);

                            listProperty.Insert(newIndex + 1, itemToMove);
                        }
                    }
                    else if(ReplaceBeforeItem != null)
                    {
                        // replace the item found using the list
                        var replacementItem = listProperty.FirstOrDefault(item => context.Evaluate(ReplaceBeforeItem, item));
                        if(replacementItem != null && !ReferenceEquals(replacementItem, itemToMove))
                        {
                            listProperty.RemoveAt(originalIndex);

                            //find it again
                            var newIndex = listProperty.IndexOf(replacementItem);

                            // Inserting at the target's current index places the item directly
                            // before it.
                            listProperty.Insert(newIndex, itemToMove);
                        }
                    }
                    else if(this.IndexAdjustment != 0)
                    {
                        //move the adjustment on the current index (either adding or subtracting from current index)
                        var newIndex = originalIndex;

                        // A negative adjustment on the first item leaves it in place. Otherwise
                        // the result is clamped at 0; for example, index 1 with -3 gives 0.
                        if(IndexAdjustment < 0 && originalIndex > 0)
                        {
                            newIndex = newIndex + IndexAdjustment;                            
                            if(newIndex < 0)
                            {
                                newIndex = 0;
                            }
                        }
                        else if(IndexAdjustment > 0)
                        {
                            newIndex = newIndex + IndexAdjustment;
                            // The < 0 check catches int overflow from a very large adjustment.
                            // Overshooting clamps to Count - 1; for example, in 4 items, index 2
                            // with +5 gives 3.
                            if(newIndex < 0 || newIndex >= listProperty.Count)
                            {
                                newIndex = listProperty.Count - 1;
                            }
                        }

                        // newIndex lies between 0 and Count - 1, and Insert accepts Count - 1 on
                        // the shortened list. Example: A,B,C,D with index 0 and +1 gives B,A,C,D.
                        listProperty.RemoveAt(originalIndex);
                        listProperty.Insert(newIndex, itemToMove);
                    }
                }
            }
            
            // continue processing
            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
