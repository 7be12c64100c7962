/*
 * Extracts values from a scanned barcode with regular expressions and writes them to bag
 * properties. GS1 application identifiers in AIMapping are copied first. With a RegexSource
 * configured, only that pattern is tried. Without one, the regex validators on the properties
 * bound to every visible control are tried in turn, each match populates values, and
 * NoMatchMessages is shown when none matched. PopulateRegexProperties turns a match into property
 * writes.
 */
using Smartphone.Core.Business.Configuration.Controls;
using Smartphone.Core.Business.Configuration.Validators;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Device;
using Smartphone.Core.Device.Scanning;
using Smartphone.Core.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Smartphone.Core.Business.Configuration.Handlers.PeripheralHandlers
{
    public class ScanActionPopulateRegexPropertyHandler : ScanActionHandler
    {
        /// <summary>
        /// Pairs of regex group name and destination property.
        /// </summary>
        public List<Tuple<string, string>> RegexGroups { get; set; }

        public IRegexSource RegexSource { get; set; }

        public string DestinationPropertyName { get; set; }

        public List<DynamicControlMessage> NoMatchMessages { get; set; }

        public VectorTitle VectorTitle { get; set; }

        public List<Tuple<string, string>> AIMapping { get; set; }  // AI, Property

        public bool DisableBackButton { get; set; }

        protected override Task<bool> ProcessBarcodeScan(BarcodeData barcodeData, EvaluationContext context)
        {
            if (barcodeData.IsGS1Barcode && AIMapping != null)
            {
                foreach (var map in AIMapping)
                {
                    string aiValue = null;
                    if (barcodeData.GS1AIs.TryGetValue(map.Item1, out aiValue))
                    {
                        context.UpdateBag(UpdateSource, map.Item2, aiValue, false, false);
                    }
                }
            }

            if (RegexSource != null)
            {
                if (RegexSource.Evaluate(barcodeData.Barcode))
                {
                    PopulateRegexProperties(barcodeData, context, RegexSource.RegexMatch, DestinationPropertyName);
                }

                // A configured RegexSource returns here whether or not it matched, so
                // NoMatchMessages is never shown on this path.
                return Task.FromResult(true);
            }
            else
            {
                var match = false;
                if (context.CurrentProcess is IProcess process)
                {
                    var controls = process.VisibleControlSet(Orientation.Current);
                    foreach (IValueControl control in controls)
                    {
                        var property = Configuration.FindProperty(control.MetadataProperty);
                        var regexSource = property?.Validator as IRegexSource;
                        if (regexSource != null)
                        {
                            // Several controls can match the same barcode, and each match writes
                            // properties, so a later match can overwrite the same group
                            // destinations.
                            if (regexSource.Evaluate(barcodeData.Barcode))
                            {
                                match = true;
                                var regexMatch = regexSource.RegexMatch;
                                PopulateRegexProperties(barcodeData, context, regexMatch, property.PropertyName);
                            }
                        }
                    }
                }

                if (!match && NoMatchMessages != null && NoMatchMessages.Any())
                {
                    var errorMessage = LocaleHelper.GetMessage(NoMatchMessages);

                    var notificationService = ServiceRegistry.RequestService<INotificationService>();
                    SetProfilerState(false);
                    // The returned task is not awaited, so profiling is switched back on at once
                    // rather than after the message closes.
                    var _ = notificationService.ShowMessage(errorMessage, NotificationType.Ok, VectorTitle, DisableBackButton);
                    SetProfilerState(true);
                }
            }

            return Task.FromResult(true);
        }

        private void PopulateRegexProperties(BarcodeData barcodeData, EvaluationContext context, Match match, string propertyName)
        {
            // Group mapping needs a match and RegexGroups. Otherwise the whole barcode is written
            // to propertyName, if one is given.
            if (match != null && match.Groups.Count > 0 && RegexGroups != null)
            {
                foreach (var group in RegexGroups)
                {
                    // A group name not in the pattern, or a group that took no part in the match,
                    // yields a Group whose Success is false, and it is skipped.
                    var groupResult = match.Groups[group.Item1];
                    if (groupResult?.Success == true)
                    {
                        var captures = from Capture c in groupResult.Captures select c.Value;
                        // Joins every capture of a repeated group: the group (?<d>\d)+ on "123"
                        // captures "1", "2" and "3", giving "123". An empty result writes nothing.
                        var captureString = string.Join("", captures);

                        if (!string.IsNullOrEmpty(captureString))
                        {
                            context.UpdateBag(UpdateSource, group.Item2, captureString, false, false);
                        }
                    }
                }
            }
            else if (!string.IsNullOrEmpty(propertyName))
            {
                context.UpdateBag(UpdateSource, propertyName, barcodeData.Barcode, false, false);
            }
        }
    }
}
