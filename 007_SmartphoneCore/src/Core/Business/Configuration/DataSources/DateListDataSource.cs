using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Smartphone.Core.Business.Configuration.DataSources
{
    public class DateListDataSource : PickerDataSource
    {
        private List<string> entries;

        public DateListDataSource()
        {
            DateFormat = "D";
        }

        public bool IncludeToday { get; set; }

        public int NumDays { get; set; }

        public List<string> SkipDays { get; set; }

        public string DateFormat { get; set; }

        public bool PreviousDays { get; set; }

        public bool PreviousDaysDescending { get; set; }

        [JsonIgnore]
        private IEnumerable<string> Entries
        {
            get
            {
                if (entries == null)
                {
                    GetData();
                }

                return entries;
            }
        }

        public override IEnumerable<object> GetData()
        {
            entries = new List<string>();
            var dt = IncludeToday ? DateTime.Today : (PreviousDays ? DateTime.Today.AddDays(-1): DateTime.Today.AddDays(1));
            dt = HandleSkippingDays(dt);
            if (PreviousDays)
            {
                while (entries.Count < NumDays)
                {
                    entries.Add(dt.ToString(DateFormat));
                    dt = dt.AddDays(-1);
                    dt = HandleSkippingDays(dt, true);
                }

                if (PreviousDaysDescending)
                {
                    entries.Reverse();
                }
            }
            else
            {
                while (entries.Count < NumDays)
                {
                    entries.Add(dt.ToString(DateFormat));
                    dt = dt.AddDays(1);
                    dt = HandleSkippingDays(dt);
                }
            }

            return entries;
        }

        private DateTime HandleSkippingDays(DateTime day, bool previous = false)
        {
            if (SkipDays != null)
            {
                while (SkipDays.Contains(day.DayOfWeek.ToString()))
                {
                    if (previous)
                    {
                        day = day.AddDays(-1);
                    }
                    else
                    {
                        day = day.AddDays(1);
                    }
                }
            }
            return day;
        }

        public override object GetValue(object selected)
        {
            var asString = (selected as string ?? selected.ToString());
            if (asString.Equals(DefaultValue))
            {
                return null;
            }

            var dt = DateTime.MinValue;

            if (!DateTime.TryParse(asString, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out dt))
            {
                DateTime.TryParse(asString, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out dt);
            }

            return dt;
        }

        public override object GetValueByDescription(string description)
        {
            if (description == DefaultValue)
            {
                return null;
            }

            return GetValue(description);
        }

        public override object GetByDescription(string description)
        {
            if (description == DefaultValue)
            {
                return null;
            }

            var selectedDescription = Entries.FirstOrDefault(t => t == description);
            if (selectedDescription != null)
            {
                return selectedDescription;
            }

            return null;
        }

        public override int GetIndexOfDescription(string description)
        {
            var selectedDescription = Entries.FirstOrDefault(t => t == description);
            if (selectedDescription != null)
            {
                return Entries.ToList().IndexOf(selectedDescription);
            }

            return -1;
        }

        [JsonIgnore]
        public override IEnumerable<object> List => Entries;

        public override object GetObject(object selected) => GetValue(selected);

        public override object GetByValue(object value)
        {
            var dateValue = (DateTime)GetValue(value);

            if (dateValue != DateTime.MinValue)
            {
                return dateValue.ToString(DateFormat);
            }

            return null;
        }

        public override void AddDefault()
        {
            if (Entries.Any() && Entries.First() != DefaultValue)
            {
                entries.Insert(0, DefaultValue);
            }
        }
    }
}
