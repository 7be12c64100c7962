/*
 * Sorts a JArray of objects by a list of sort fields, using only fields whose condition is absent
 * or evaluates true in the given context. The first active field sets the primary order, and each
 * later field breaks ties in list order. Values are converted per field before comparison.
 * Natural-string fields use a NaturalSortComparer; other fields use the default comparer.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business;
using Smartphone.Core.Business.Configuration;
using Smartphone.Core.Business.Configuration.Controls;
using System;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using Smartphone.Core.Business.DynamicForms;

namespace Smartphone.Core.DAL
{
    public static class DbHelpers
    {
        public static JArray Sort(this JArray array, List<DynamicListSort> sort, EvaluationContext context)
        {
            if (sort == null || !sort.Any())
            {
                return array;
            }
            // Fields whose condition is false are removed before ordering, so if none remain the
            // input array comes back unchanged.
            var sortFields = sort.Where(sf=> sf.Condition == null || context.Evaluate(sf.Condition)).ToList();
            DynamicListSort sortField = sortFields.FirstOrDefault();
            if (sortField == null)
                return array;
            var items = array.Values<JObject>();
            // Passing a null comparer to OrderBy makes it compare the converted values with
            // Comparer<object>.Default.
            IComparer<object> comparer = null;
            if (sortField.Type == SortFieldType.NaturalString)
            {
                comparer = new NaturalSortComparer(true);
            }
            var sortedItems = sortField.Ascending
                ? items.OrderBy(t => DynamicControlHelpers.ConvertSort(sortField.GetValue(t), sortField),comparer)
                : items.OrderByDescending(t => DynamicControlHelpers.ConvertSort(sortField.GetValue(t), sortField),comparer);
            foreach (DynamicListSort sortF in sortFields.Skip(1))
            {
                IComparer<object> c = null;
                if (sortF.Type == SortFieldType.NaturalString)
                {
                    c = new NaturalSortComparer(true);
                }
                sortedItems = sortF.Ascending ? sortedItems.ThenBy(t => DynamicControlHelpers.ConvertSort(sortF.GetValue(t),sortF),c) : sortedItems.ThenByDescending(t => DynamicControlHelpers.ConvertSort(sortF.GetValue(t),sortF),c);
            }
            // The LINQ ordering is deferred, so the sort actually runs here, when the new JArray
            // enumerates it.
            return new JArray(sortedItems);
        }
    }
}
