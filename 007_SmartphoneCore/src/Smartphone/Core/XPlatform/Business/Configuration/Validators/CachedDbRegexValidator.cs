/*
 * Validates a value against regular-expression masks stored as records in a database table,
 * keeping the loaded records in the shared form view model's property bag under
 * CachedRegexPropertyName so later calls can skip the query. Masks are tried in record order, and
 * the first match that also passes its optional check-digit test wins. The winning record and its
 * captured groups are written back to the property bag and kept in MatchedRecord and RegexMatch.
 * An empty table accepts any value, while a non-empty table with no passing mask rejects it.
 */
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Validators.CheckDigits;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.DAL;
using Smartphone.Core.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Smartphone.Core.Business.Configuration.Validators
{
    public class CachedDbRegexValidator : IMessageValidator, IRegexSource
    {
        public CachedDbRegexValidator()
        {
            FriendlyName = "unspecified field";
        }

        /// <summary>
        /// Property-bag key under which the mask records are read and stored, so validators sharing
        /// this key share one loaded table.
        /// </summary>
        public string CachedRegexPropertyName { get; set; }

        public string TableName { get; set; }

        public ICondition Condition { get; set; }

        public string RegexFieldName { get; set; }

        public string FriendlyName { get; set; }

        public List<DynamicControlLabel> FriendlyNames { get; set; }

        public string CheckDigitFieldName { get; set; }

        public string ResultProperty { get; set; }

        private List<DynamicControlMessage> _defaultErrors = new List<DynamicControlMessage>();
        public List<DynamicControlMessage> ErrorMessages
        {
            get
            {
                // The wildcard "*" entry is added lazily on first read, so its label comes from
                // FriendlyNames or FriendlyName as they stand then, and later changes to them do
                // not alter it; a list assigned through the setter without "*" gets one appended
                // on the next read.
                if (!_defaultErrors.Any(e => e.LCID == "*"))
                {
                    _defaultErrors.Add(new DynamicControlMessage { LCID = "*", Caption = "Error", Message = $"The value for {(FriendlyNames != null && FriendlyNames.Any() ? DynamicControlHelpers.CurrentLabel(FriendlyNames) : FriendlyName)} does not match the specified mask(s)" });
                }
                return _defaultErrors;
            }
            set => _defaultErrors = value;
        }

        public List<DynamicListSort> Sort { get; set; }

        public List<Tuple<string, string>> RegexGroups { get; set; }

        /// <summary>
        /// RegexMatch and MatchedRecord are set only on success and are not cleared by a later
        /// failing call.
        /// </summary>
        public Match RegexMatch { get; private set; }

        public JObject MatchedRecord { get; private set; }

        public bool AllowBlank { get; set; }

        public bool Evaluate(object value)
        {
            // Blank input passes here only when AllowBlank is set; otherwise null is treated as an
            // empty string and must match a mask like any other value.
            if (AllowBlank)
            {
                if (value == null || string.IsNullOrEmpty(value.ToString()))
                {
                    return true;
                }
            }

            if (value == null)
            {
                value = string.Empty;
            }

            // Without a view model or bag, records stays this empty array, so the database is not
            // read and the value passes at the count check below.
            var records = new JArray();
            var viewModel = ServiceRegistry.RequestService<IDynamicFormViewModelShared>();
            if (viewModel?.PropertyBag != null)
            {
                // A missing key or a value that is not a JArray yields null, which triggers the
                // database load below.
                records = viewModel.PropertyBag[CachedRegexPropertyName] as JArray;
            }

            if (records == null)
            {
                records = ServiceRegistry.RequireService<IDatabase>().GetAllJson(TableName, Condition, Sort);
                viewModel?.PropertyBag?.UpdateBag(CachedRegexPropertyName, records);
            }

            // With no mask records there is nothing to enforce, so any value is accepted.
            if (records.Count == 0)
            {
                return true;
            }

            var allRecords = records.Values<JObject>().ToList();
            var val = value.ToString();
            var regexCache = ServiceRegistry.RequestService<RegexCache>();

            // Records are tried in the order the query returned them, as set by Sort.
            foreach (var rec in allRecords)
            {
                var regexStr = rec.Value<string>(RegexFieldName);

                if (string.IsNullOrEmpty(regexStr))
                {
                    continue;
                }

                var match = regexCache.Match(regexStr, val, rec);
                if (match.Success)
                {
                    // The check digit is verified on match.Value, the matched text rather than the
                    // whole input. A failed checksum moves on to the next record, while a missing
                    // factory or algorithm lets the match stand.
                    if (!string.IsNullOrEmpty(CheckDigitFieldName))
                    {
                        if (rec[CheckDigitFieldName] != null)
                        {
                            var checkDigitType = rec.Value<int>(CheckDigitFieldName);
                            var factory = ServiceRegistry.RequestService<ICheckDigitFactory>();
                            if (factory != null)
                            {
                                var algorithm = factory.GetAlgorithm((BarcodeMaskCheckDigitType)checkDigitType);
                                if (algorithm != null && !algorithm.ValidateCheckSum(match.Value))
                                {
                                    continue;
                                }
                            }
                        }
                    }

                    if (viewModel?.PropertyBag != null)
                    {
                        if (!string.IsNullOrEmpty(ResultProperty))
                        {
                            viewModel.PropertyBag.UpdateBag(ResultProperty, rec);
                        }
                        // Each group's captures are joined, so (?<d>\d)+ on "123" yields "123"
                        // rather than only the last capture "3"; empty results are not written.
                        if (match.Groups.Count > 0 && RegexGroups != null)
                        {
                            foreach (var op in RegexGroups)
                            {
                                var group = match.Groups[op.Item1];
                                if (group?.Success ?? false)
                                {
                                    var parts = group.Captures.OfType<Capture>().Select(c => c.Value);
                                    var final = string.Join("", parts);
                                    if (!string.IsNullOrEmpty(final))
                                    {
                                        viewModel.PropertyBag.UpdateBag(op.Item2, final);
                                    }
                                }
                            }
                        }
                    }
                    MatchedRecord = rec;
                    RegexMatch = match;
                    return true;
                }
            }

            return false;
        }
    }
}
