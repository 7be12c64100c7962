using System;
using System.Collections.Generic;
using Smartphone.Core.Business.Configuration.Json;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Device.Gps
{
    /// <summary>
    /// Plain settings holder with no defaults or validation: BatchSize starts at 0, and the strings
    /// and GpsTransform start null until set.
    /// </summary>
    public class TrackerSettings
    {
        /// <summary>
        /// How many items to batch up to retry sending in one go
        /// </summary>
        public int BatchSize { get; set; }

        /// <summary>
        /// The filename to store unsent batches in
        /// </summary>
        public string BatchFile { get; set; }

        /// <summary>
        /// The URL to send the data to
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Optional property name to add the gps reading to the batch request
        /// </summary>
        public string GpsMessagePropertyName { get; set; }

        /// <summary>
        /// Any properties to transform from the GPS object
        /// </summary>
        public List<Tuple<string, IJsonPropertyOperation>> GpsTransform { get; set; }
    }
}
