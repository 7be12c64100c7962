/*
 * Turns a flat set of JSON list items into the rows a list control shows. Items are filtered and
 * sorted, optionally grouped by a property, and given a synthesized header object before each
 * group; any active filter is applied last. There are two parallel paths, one for
 * DynamicListControl and one for LayoutListDefinition, and the layout path reuses the control's
 * grouping and sorting settings through config.ControlDefinition. GetHeader marks headers with
 * "HeaderRow" set to "true", and GetTemplate reads that marker to choose header or row templates.
 * ConvertSort turns raw field values into comparable sort keys, and CurrentLabel and
 * CurrentMessage pick localized text by locale id, falling back to "*".
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.LayoutControls;
using Smartphone.Core.Business.Configuration.Templating;
using Smartphone.Core.Business.DynamicForms;
using System;
using System.Collections.Generic;
using System.Linq;
using Smartphone.Core.DAL;

namespace Smartphone.Core.Business.Configuration
{
    /// <summary>
    /// Holds no state of its own: the display-list and label methods create their own
    /// EvaluationContext, while GetHeader and GetSortedList use the one they are given.
    /// </summary>
    public static class DynamicControlHelpers
    {
        /// <summary>
        /// Order in GroupHeaders or RowTemplates is priority order: the first template that fits
        /// the current orientation (or is Agnostic or Both) and whose Condition is null or true for
        /// this item wins. The result is null when nothing matches.
        /// </summary>
        public static ListTemplate GetTemplate(this DynamicListControl dlc, JToken item)
        {
            var ec = EvaluationContext.FromItem(item);
            // Headers built by GetHeader carry "HeaderRow" = "true", so a case-insensitive match
            // on "True" sends them to GroupHeaders and every other item to RowTemplates.
            var isHeaderRow = item.Value<string>("HeaderRow");
            var orientation = Device.Orientation.Current;
            var result = (!string.IsNullOrEmpty(isHeaderRow) && isHeaderRow.Equals(bool.TrueString, StringComparison.InvariantCultureIgnoreCase) ? dlc.GroupHeaders : dlc.RowTemplates)
                .Where(h => h.OrientationMode == OrientationMode.Agnostic || h.OrientationMode == OrientationMode.Both || h.OrientationMode == orientation)
                .Where(c => c.Condition == null || ec.Evaluate(c.Condition, source: EvaluationContextSource.CurrentToken))
                .FirstOrDefault();

            return result;
        }

        /// <summary>
        /// Layout counterpart of the overload above: templates are condition and container pairs,
        /// the first pair whose condition is null or true supplies the container, and orientation
        /// plays no part. The result is null when no pair matches.
        /// </summary>
        public static LayoutListContainer GetTemplate(this LayoutListDefinition dlc, JToken item)
        {
            var ec = EvaluationContext.FromItem(item);
            LayoutListContainer result = null;
            var isHeaderRow = item.Value<string>("HeaderRow");

            if(!string.IsNullOrEmpty(isHeaderRow) && isHeaderRow.ToLower().Equals(bool.TrueString.ToLower()))
            {
                result = dlc.HeaderTemplates
                .Where(c => c.Item1 == null || ec.Evaluate(c.Item1, source: EvaluationContextSource.CurrentToken))
                .FirstOrDefault()?.Item2;
            } else
            {
                result = dlc.Templates
                .Where(c => c.Item1 == null || ec.Evaluate(c.Item1, source: EvaluationContextSource.CurrentToken))
                .FirstOrDefault()?.Item2;

            }


            return result;
        }

        /// <summary>
        /// A fixed GroupingProperty always wins. Otherwise the first conditional entry whose
        /// condition holds is used, then FallbackGroupingProperty. Null is returned only when no
        /// conditional entries exist.
        /// </summary>
        static string GetGroupingProperty(DynamicListControl dlc, EvaluationContext context)
        {
            if (!string.IsNullOrEmpty(dlc.GroupingProperty))
                return dlc.GroupingProperty;
            if (dlc.ConditionalGroupingProperties != null && dlc.ConditionalGroupingProperties.Any())
            {
                foreach (var prop in dlc.ConditionalGroupingProperties)
                {
                    // Conditions are evaluated against the context rather than an item, so one
                    // grouping choice applies to the whole list.
                    if (context.Evaluate(prop.Item1))
                    {
                        return prop.Item2;
                    }
                }

                return dlc.FallbackGroupingProperty;
            }
            return null;
        }

        /// <summary>
        /// Steps run in a fixed order: sort, group, insert headers, filter. With isReordering the
        /// incoming order is kept as is and ListCondition is also skipped, because that filter
        /// lives inside GetSortedList.
        /// </summary>
        public static IEnumerable<JObject> GetDisplayList(this LayoutListDefinition config, IEnumerable<JObject> originalList, DynamicListFilter activeFilter = null, bool isReordering = false)
        {
            var ec = EvaluationContext.Default();
            var gp = GetGroupingProperty(config.ControlDefinition, ec);
            if (string.IsNullOrEmpty(gp))
            {
                // Without grouping the result stays a deferred query, so every enumeration reruns
                // the conditions and the sort.
                var sortedResults = isReordering ? originalList : GetSortedList(config.ControlDefinition, originalList, ec);
                if (activeFilter != null)
                {
                    return sortedResults.Where(t => ec.Evaluate(activeFilter.Condition, dataSource: t));
                }
                else
                    return sortedResults;
            }

            var resultList = new List<JObject>();

            // GroupBy orders groups by where each key first appears and keeps each group's items
            // in sorted order. For example, sorted keys A, B, A give group A with two items, then
            // group B.
            var sortedList = (isReordering ? originalList : GetSortedList(config.ControlDefinition, originalList, ec))
                .GroupBy(t => t.Value<string>(gp));
            if (config.ControlDefinition.SortEmptyToTop)
            {
                // This re-sorts all groups by key text. Items lacking the grouping property have a
                // null key, and the default string comparison puts null before "" and before every
                // other key.
                sortedList = sortedList.OrderBy(g => g.Key);
            }
            foreach (var group in sortedList)
            {
                // A header is built from the group's first item. When it is null (no matching
                // template, or an empty value with HideEmptyGroupHeaders), the group's rows are
                // still added, just without a header.
                var headerRow = GetHeader(config, group.ToList(), ec);
                if (headerRow != null)
                    resultList.Add(headerRow);
                resultList.AddRange(group);
            }

            // The filter runs after headers are inserted, so each header object is tested against
            // the filter condition on its own, separately from its rows.
            if (activeFilter != null)
            {
                return resultList.Where(t => ec.Evaluate(activeFilter.Condition, dataSource: t));
            }
            else
                return resultList;
        }

        /// <summary>
        /// Builds a synthetic header row for one group. It copies properties from the first item,
        /// adds row counts, and evaluates generated fields with the header itself as the current
        /// item, so those fields can read the copied values and counts. The result is null for a
        /// null or empty group or when no header template matches.
        /// </summary>
        public static JObject GetHeader(LayoutListDefinition config, List<JObject> grouping, EvaluationContext context)
        {
            var item = new JObject();

            if (grouping != null && grouping.Any())
            {
                var c = grouping.First();
                var selector = new JObjectConditionValueSelector(c);

                var generators = config.HeaderTemplates
                    .Where(t =>
                    {
                        // The current item is scoped to each single condition check and restored
                        // before the next template is tried.
                        using (context.WithCurrentItem(c))
                        {
                            return t.Item1 == null || context.Evaluate(t.Item1, source: EvaluationContextSource.CurrentToken);
                        }
                    })
                    .FirstOrDefault()?.Item2;
                if (generators != null)
                {
                    foreach (var property in generators.GetProperties())
                    {
                        if (property == null)
                        {
                            continue;
                        }
                        var propVal = c.Value<string>(property);
                        // One empty property drops the whole header, not just that field.
                        if (string.IsNullOrEmpty(propVal) && config.ControlDefinition.HideEmptyGroupHeaders)
                        {
                            return null;
                        }
                        // JObject.Add rejects a name that is already present, so the names from
                        // GetProperties must be distinct.
                        item.Add(property, propVal);
                    }

                    if (generators.CalculateRowCount)
                    {
                        // For example, a group of 3 items gives HeaderRowCount 3.
                        item["HeaderRowCount"] = grouping.Count();
                    }

                    if (generators.ConditionalCountHeaders != null && generators.ConditionalCountHeaders.Any())
                    {
                        foreach (var cch in generators.ConditionalCountHeaders)
                        {
                            // A null condition counts every row; otherwise only rows for which the
                            // condition holds are counted, with each row as the data source. For
                            // example, 5 rows with 2 matches store 2. The indexer overwrites, so a
                            // later entry with the same name wins.
                            item[cch.Item1] = cch.Item2 == null ? grouping.Count : grouping.Count(h => context.Evaluate(cch.Item2, dataSource: h));
                        }
                    }


                    // This using scopes the if block below, so generated values are evaluated with
                    // the partly built header as the current item, after the copied properties and
                    // counts are in place.
                    using (context.WithCurrentItem(item))
                    if (generators.GeneratedHeaderFields != null)
                    {
                        foreach (var field in generators.GeneratedHeaderFields)
                        {
                            var value = context.GetValue(field.Item2);

                            item[field.Item1] = value != null ? JToken.FromObject(value) : null;
                        }
                    }

                    // Added last, as the marker both GetTemplate overloads check
                    // case-insensitively.
                    item.Add("HeaderRow", "true");
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Same pipeline as the layout overload, but it reads settings straight from the control
        /// and builds headers from its GroupHeaders.
        /// </summary>
        public static IEnumerable<JObject> GetDisplayList(this DynamicListControl dlc, IEnumerable<JObject> originalList, DynamicListFilter activeFilter = null, bool isReordering = false)
        {
            var ec = EvaluationContext.Default();
            var gp = GetGroupingProperty(dlc, ec);
            if (string.IsNullOrEmpty(gp))
            {
                var sortedResults = isReordering ? originalList : GetSortedList(dlc, originalList, ec);
                if (activeFilter != null)
                {
                    return sortedResults.Where(t => ec.Evaluate(activeFilter.Condition, dataSource: t));
                }
                else
                    return sortedResults;

            }

            var resultList = new List<JObject>();

            var sortedList = (isReordering ? originalList : GetSortedList(dlc, originalList, ec))
                .GroupBy(t => t.Value<string>(gp));
            if (dlc.SortEmptyToTop)
            {
                sortedList = sortedList.OrderBy(g => g.Key);
            }
            foreach (var group in sortedList)
            {
                var headerRow = GetHeader(dlc, group.ToList(), ec);
                if (headerRow != null)
                    resultList.Add(headerRow);
                resultList.AddRange(group);
            }

            if(activeFilter != null)
            {
                return resultList.Where(t => ec.Evaluate(activeFilter.Condition, dataSource: t));
            }
            else
                return resultList;
        }

        /// <summary>
        /// Keeps only items for which ListCondition holds, then orders by every sort field whose
        /// Condition is null or true, in declared order: the first through OrderBy and the rest
        /// through ThenBy. The result is deferred, and with no active sort fields the items are
        /// only filtered.
        /// </summary>
        static IEnumerable<JObject> GetSortedList(DynamicListControl dlc, IEnumerable<JObject> originalList, EvaluationContext context)
        {
            var enumerable = originalList;

            if (dlc.ListCondition != null)
            {
                enumerable = enumerable.Where(t => context.Evaluate(dlc.ListCondition, dataSource: t));
            }

            // Sort conditions are evaluated once per call, not per item, so one sort layout
            // applies to the whole list.
            var sortInfo = dlc.SortFields.Any()
                ? dlc.SortFields.Where(sf => sf.Condition == null || context.Evaluate(sf.Condition)).ToList()
                : new List<DynamicListSort>();

            if (sortInfo.Any())
            {
                var firstSortInfo = sortInfo.First();


                // A null comparer makes OrderBy use the default object comparer, which compares
                // keys through IComparable and treats null as smallest. Only NaturalString gets a
                // custom comparer.
                System.Collections.Generic.IComparer<object> comparer = null;
                if (firstSortInfo.Type == SortFieldType.NaturalString)
                {
                    comparer = new NaturalSortComparer(true);
                }
                var sortedResults = firstSortInfo.Ascending
                   ? enumerable.OrderBy(t => (firstSortInfo.GetValue(t)).ConvertSort(firstSortInfo), comparer)
                   : enumerable.OrderByDescending(t => firstSortInfo.GetValue(t).ConvertSort(firstSortInfo), comparer);


                foreach (var secondSortField in sortInfo.Skip(1))
                {
                    System.Collections.Generic.IComparer<object> comparer1 = null;
                    if (secondSortField.Type == SortFieldType.NaturalString)
                    {
                        comparer1 = new NaturalSortComparer(true);
                    }

                    // The key lambdas capture sf and run only when the result is enumerated, after
                    // this loop has finished.
                    var sf = secondSortField;
                    sortedResults = secondSortField.Ascending
                       ? sortedResults.ThenBy(t => (sf.GetValue(t)).ConvertSort(sf), comparer1)
                       : sortedResults.ThenByDescending(t => sf.GetValue(t).ConvertSort(sf), comparer1);
                }
                return sortedResults;
            }

            return enumerable;
        }

        /// <summary>
        /// Maps a raw value to a comparable key for the sort type. A null field uses FallbackValue
        /// if one is set, parsed by type, and otherwise gives null. A non-null field is parsed with
        /// Parse, which throws on bad text, except for DateTime and DetectNumeric, which use
        /// TryParse. Adjustments remap particular values to other keys.
        /// </summary>
        public static object ConvertSort(this object field, DynamicListSort sortInfo)
        {
            if (field == null)
            {
                if (sortInfo.FallbackValue != null)
                {
                    switch (sortInfo.Type)
                    {
                        case SortFieldType.String:
                        case SortFieldType.NaturalString:
                            return sortInfo.FallbackValue.ToString();
                        case SortFieldType.Numeric:
                            // TryParse leaves the type default when parsing fails, so an
                            // unparsable fallback sorts as 0, false or DateTime.MinValue.
                            int .TryParse(sortInfo.FallbackValue.ToString(), out var numberValue);
                            return numberValue;
                        case SortFieldType.Long:
                            long.TryParse(sortInfo.FallbackValue.ToString(), out var longValue);
                            return longValue;
                        case SortFieldType.Boolean:
                            bool .TryParse(sortInfo.FallbackValue.ToString(), out var bValue);
                            return bValue;
                        case SortFieldType.DateTime:
                            // This fallback parse uses the current culture only, unlike the
                            // two-culture parse applied to real values below.
                            DateTime .TryParse(sortInfo.FallbackValue.ToString(), out var dtValue);
                            return dtValue;
                        case SortFieldType.Double:
                            double.TryParse(sortInfo.FallbackValue.ToString(), out var doubleValue);
                            return doubleValue;
                        case SortFieldType.DetectNumeric:
                            // The fallback is padded the same way as real values so the two
                            // compare consistently. For example, 42 becomes "00000042".
                            if (int.TryParse(sortInfo.FallbackValue.ToString(), out var dnnValue))
                                return dnnValue.ToString().PadLeft(8, '0');
                            else
                                return sortInfo.FallbackValue.ToString();
                    }
                }
                // A null field with no fallback, or with a type not listed above, gives a null
                // key, which sorts first.
                return null;
            }

            object returnValue = null;
            switch (sortInfo.Type)
            {
                case SortFieldType.String:
                case SortFieldType.NaturalString:
                    returnValue = field.ToString();
                    if (sortInfo.Adjustments != null)
                    {
                        foreach (var adjustment in sortInfo.Adjustments)
                        {
                            // The first matching pair wins, and its replacement is returned as
                            // given, without the ToString applied to unmatched values.
                            if (adjustment.Item1.Equals(returnValue))
                            {
                                return adjustment.Item2;
                            }
                        }
                    }
                    break;
                case SortFieldType.Double:
                    var doubleStr = field.ToString();
                    // Empty text sorts as 0 instead of reaching double.Parse.
                    if (string.IsNullOrEmpty(doubleStr))
                        return default(Double);

                    // Parses with the current culture and throws on text that is not a number.
                    returnValue = double.Parse(doubleStr);

                    if (sortInfo.Adjustments != null)
                    {
                        foreach (var adjustment in sortInfo.Adjustments)
                        {
                            if (double.Parse(adjustment.Item1.ToString()).Equals(returnValue))
                            {
                                return double.Parse(adjustment.Item2.ToString());
                            }
                        }
                    }
                    break;
                case SortFieldType.Numeric:
                    var numberStr = field.ToString();
                    if (string.IsNullOrEmpty(numberStr))
                        return default(int);

                    returnValue = int.Parse(numberStr);

                    if (sortInfo.Adjustments != null)
                    {
                        foreach (var adjustment in sortInfo.Adjustments)
                        {
                            // The parsed key is boxed, and int.Equals(object) matches it only
                            // against another int.
                            if (int.Parse(adjustment.Item1.ToString()).Equals(returnValue))
                            {
                                return int.Parse(adjustment.Item2.ToString());
                            }
                        }
                    }
                    break;
                case SortFieldType.Long:
                    var longStr = field.ToString();
                    if (string.IsNullOrEmpty(longStr))
                        return default(long);

                    returnValue = long.Parse(longStr);

                    if (sortInfo.Adjustments != null)
                    {
                        foreach (var adjustment in sortInfo.Adjustments)
                        {
                            if (long.Parse(adjustment.Item1.ToString()).Equals(returnValue))
                            {
                                return long.Parse(adjustment.Item2.ToString());
                            }
                        }
                    }
                    break;
                case SortFieldType.Boolean:
                    var boolStr = field.ToString();
                    if (string.IsNullOrEmpty(boolStr))
                        return default(Boolean);

                    returnValue = bool.Parse(boolStr);

                    if (sortInfo.Adjustments != null)
                    {
                        foreach (var adjustment in sortInfo.Adjustments)
                        {
                            if (bool.Parse(adjustment.Item1.ToString()).Equals(returnValue))
                            {
                                return bool.Parse(adjustment.Item2.ToString());
                            }
                        }
                    }
                    break;
                case SortFieldType.DateTime:
                    // Besides DetectNumeric, this is the only case here that turns unreadable text
                    // into a key (null) instead of throwing.
                    var dateStr = field as string ?? field.ToString();
                    if (string.IsNullOrEmpty(dateStr))
                        return default(DateTime);

                    // The current culture is tried first, then the invariant culture. Both assume
                    // local time when no zone is given.
                    if (DateTime.TryParse(dateStr, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.AssumeLocal, out var dateValue) ||
                        DateTime.TryParse(dateStr, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeLocal, out dateValue))
                        returnValue = dateValue;
                    else
                        return null;
                    break;
                case SortFieldType.DetectNumeric:
                    var detectStr = field.ToString();
                    if (string.IsNullOrEmpty(detectStr))
                        return string.Empty;

                    // Pure integers become 8-digit zero-padded text, so text comparison follows
                    // numeric order: 2 becomes "00000002", which sorts before "00000010" for 10.
                    // Non-numeric text is kept as it is.
                    if (int.TryParse(detectStr, out var detectValue))
                    {
                        if (sortInfo.Adjustments != null)
                        {
                            foreach (var adjustment in sortInfo.Adjustments)
                            {
                                // Unlike the other cases, the loop continues after a match and
                                // compares later pairs with the already remapped value. So the
                                // pairs (1→5) and (5→9) turn 1 into 9.
                                if (int.Parse(adjustment.Item1.ToString()).Equals(detectValue))
                                {
                                    detectValue = (int.Parse(adjustment.Item2.ToString()));
                                }
                            }
                        }
                        // This should make numeric sorts also work on alpha-numeric, which can give inconsistent results when sorting alpha-numerics and pure-numerics
                        // IE, {1,2,10,11, ABCD} => {ABCD, 1, 10, 11, 2}
                        returnValue = detectValue.ToString().PadLeft(8, '0');
                    }
                    else
                    {
                        returnValue = detectStr;
                    }
                    break;
            }
            return returnValue;
        }


        /// <summary>
        /// Control counterpart of the layout GetHeader. The template comes from GroupHeaders with
        /// the first item as the current item, and the copied properties are every cell
        /// ValueProperty across all the template's rows.
        /// </summary>
        public static JObject GetHeader(DynamicListControl dlc, List<JObject> grouping, EvaluationContext context)
        {
            var item = new JObject();

            if (grouping != null && grouping.Any())
            {
                var c = grouping.First();
                ListTemplate generators;
                using (context.WithCurrentItem(c))
                {
                    // FirstOrDefault runs inside the using, so the deferred Where evaluates its
                    // conditions while the first item is current.
                    generators = dlc.GroupHeaders.Where(gc => gc.Condition == null || context.Evaluate(gc.Condition, source: EvaluationContextSource.CurrentToken)).FirstOrDefault();
                }

                if (generators != null)
                {
                    // Each ValueProperty may appear in only one cell, since item.Add below rejects
                    // a repeated name.
                    var jsonProps = generators.Rows.SelectMany(r => r.Cells).Where(cell => !string.IsNullOrEmpty(cell.ValueProperty));

                    foreach (var prop in jsonProps)
                    {
                        var propVal = c.Value<string>(prop.ValueProperty);
                        if (string.IsNullOrEmpty(propVal) && dlc.HideEmptyGroupHeaders)
                        {
                            return null;
                        }
                        item.Add(prop.ValueProperty, propVal);
                    }

                    if (generators.CalculateRowCount)
                    {
                        item["HeaderRowCount"] = grouping.Count();
                    }

                    if (generators.ConditionalCountHeaders != null && generators.ConditionalCountHeaders.Any())
                    {
                        foreach (var cch in generators.ConditionalCountHeaders)
                        {
                            item[cch.Item1] = cch.Item2 == null ? grouping.Count : grouping.Count(h => context.Evaluate(cch.Item2, dataSource: h));
                        }
                    }

                    using (context.WithCurrentItem(item))
                    if (generators.GeneratedHeaderFields != null)
                    {
                        foreach(var field in generators.GeneratedHeaderFields)
                        {
                            var value = context.GetValue(field.Item2);

                            item[field.Item1] = value != null ? JToken.FromObject(value) : null;
                        }
                    }

                    item.Add("HeaderRow", "true");
                    return item;
                }
            }
            return null;
        }


        /// <summary>
        /// A single label is used whatever its LCID. Otherwise an exact LocaleId match is tried,
        /// then "*", and an empty string is returned when neither exists, which includes an empty
        /// list.
        /// </summary>
        public static string CurrentLabel(this List<DynamicControlLabel> labels)
        {
            var labelDef = labels.Count == 1
                ? labels.First()
                : labels.FirstOrDefault(l => l.LCID == Controls.LocaleHelper.LocaleId) ??
                    labels.FirstOrDefault(l => l.LCID == "*");


            if (labelDef == null)
                return string.Empty;

            if (labelDef.Generators == null)
                return labelDef.LabelText;
            else
            {
                var ec = EvaluationContext.Default();
                // Generator values fill the numbered placeholders in LabelText in order. For
                // example, "{0} of {1}" with values 3 and 7 gives "3 of 7".
                var values = labelDef.Generators.Select(g =>
                {
                    return ec.GetValue(generator: g);
                }).ToArray();

                // string.Format throws if LabelText refers to a placeholder index beyond the
                // number of generators.
                return string.Format(labelDef.LabelText, values);
            }
        }

        /// <summary>
        /// Uses the same selection rule as CurrentLabel, but when nothing matches it returns a
        /// placeholder message instead of null, so callers always get an object.
        /// </summary>
        public static Controls.DynamicControlMessage CurrentMessage(this List<DynamicControlMessage> labels)
        {
            var messageDef = labels.Count == 1
                ? labels.First()
                : labels.FirstOrDefault(l => l.LCID == Controls.LocaleHelper.LocaleId) ??
                    labels.FirstOrDefault(l => l.LCID == "*");

            return messageDef ?? new Controls.DynamicControlMessage("Unknown message", "Missing message detected");
        }
    }
}
