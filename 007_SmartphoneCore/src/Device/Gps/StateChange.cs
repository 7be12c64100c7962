/*
 * Plain record of one logbook state change: its state, start time, length and end time.
 */
using System;

namespace Smartphone.Core.Device.Gps
{
    public class StateChange
    {
        public string Id { get; set; }
        public string State { get; set; }
        public DateTime ChangeTime { get; set; }
        public TimeSpan Length { get; set; }
        public DateTime EndTime { get; set; }
    }
}
