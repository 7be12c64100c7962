using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.Business.Configuration.Handlers.ListHandlers
{
    public class ListRenumberFieldHandler : DynamicFormActionHandler
    {
        public string ListPropertyName { get; set; }
        public string RenumberFieldName { get; set; }

        public int? StartPosition { get; set; }

        /// <summary>
        /// This is useful when the starting position must be selected by the user - first we display a list with the starting position for the user to pick
        /// and the we use this list to set the actual 
        /// </summary>
        public string StartPositionProperty { get; set; }

        public int ManualAdjustment { get; set; }

        /// <summary>
        /// Writes consecutive integers into RenumberFieldName on every row, in list order.
        /// </summary>
        public override Task<HandlerResult> Handle(DynamicFormAction action, EvaluationContext context)
        {
            var parentList = context.GetProperty(ListPropertyName, ContextSource) as JArray;

            if (parentList != null)
            {
                // StartPosition takes precedence over StartPositionProperty. A missing or
                // unparsable property value keeps the default of 1.
                int pos = 1; // default to 1

                // if StartPosition is supplied, take it otherwise look at the [StartPositionProperty]
                if (StartPosition != null)
                {
                    pos = StartPosition.Value;
                }
                else if(!string.IsNullOrEmpty(StartPositionProperty))
                {
                    var startPosition = context.GetProperty(StartPositionProperty, ContextSource);
                    if (startPosition != null && (int.TryParse(startPosition.ToString(), out int value)))
                    {
                        pos = value;
                    }
                }

                // The adjustment is applied after the start is chosen. For example, start 5 with
                // adjustment -1 numbers three rows as 4, 5, 6.
                pos += ManualAdjustment;

                foreach (var row in parentList)
                {
                    row[RenumberFieldName] = pos++;
                }
            }

            context.UpdateBag(UpdateSource, ListPropertyName, parentList, false);

            return Task.FromResult(new HandlerResult(HandlerResults.Continue));
        }
    }
}
