/*
 * Builds the visible menu for a page by joining global options with the page's own options and
 * keeping only those whose condition passes. Static options are passed through unchanged. Each
 * dynamic option is expanded into one option per row read from the database. The evaluation
 * context and the database service are fetched lazily and only once per call.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Framework;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Handlers;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.DAL;

namespace Smartphone.Core.Business.DynamicForms
{
    /// <summary>
    /// Provides a set of helpful extension methods for retrieving menu items.
    /// </summary>
    public static class MenuExtensions
    {
        /// <summary>
        /// Returns a set of evaluated menu items for a specified page.
        /// </summary>
        /// <param name="page">The dynamic page to extract menu items from.</param>
        /// <param name="globalItems">(Optional) A set of menu items defined globally.</param>
        /// <returns>The evaluated menu items.</returns>
        public static IEnumerable<DynamicMenuOption> PrepareMenu(
            this DynamicPage page,
            IEnumerable<DynamicMenuOption> globalItems = null)
        {
            List<DynamicMenuOption> items = new List<DynamicMenuOption>();
            if (globalItems != null)
            {
                // Null entries are removed. Global options come first, then the page's options,
                // and this order is kept in the result.
                items.AddRange(globalItems.Where(mo => mo != null));
            }

            if (page?.MenuOptions != null)
            {
                items.AddRange(page.MenuOptions.Where(mo => mo != null));
            }

            // Returning early here avoids creating an evaluation context when there is nothing to
            // show.
            if (items.Count == 0)
            {
                return items;
            }

            // Both are left null until an option first needs them, then reused for the rest of the
            // loop through the ??= style assignments below.
            EvaluationContext context = null;
            IDatabase database = null;
            List<DynamicMenuOption> result = new List<DynamicMenuOption>();
            foreach (var mo in items
                .Where(o => o.Condition == null || (context = context 
                    ?? EvaluationContext.Default()).Evaluate(o.Condition)))
            {
                // An option with no condition, or whose condition passed, is kept as it is if it
                // is not dynamic.
                if (!mo.IsDynamic)
                {
                    result.Add(mo);
                }
                else if ((database = database 
                    ?? ServiceRegistry.RequestService<IDatabase>()) != null)
                {
                    // Each row in DynamicEntityName becomes a separate option. It shares the
                    // parent OptionId, carries the row as CustomData, and gets a "*" label taken
                    // from DynamicDescriptionProperty. If no IDatabase is registered, the dynamic
                    // option is left out.
                    result.AddRange(database
                        .GetAllJson(mo.DynamicEntityName, mo.DynamicDataCondition, mo.DynamicDataSorts, 0, null, null)
                        .Select(item => new DynamicMenuOption {OptionId = mo.OptionId, CustomData = item,
                            Labels = {new DynamicControlLabel
                            {
                                LCID = "*", 
                                LabelText = item.Value<string>(mo.DynamicDescriptionProperty)
                            }}}));
                }
            }

            return result;

        }
    }
}
