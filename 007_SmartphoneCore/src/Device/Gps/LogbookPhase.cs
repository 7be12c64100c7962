/*
 * Turns logbook state changes into timed phases and per-state totals for one day. GetPhases keeps
 * only the changes on the first entry's date and lets each phase run until the next change. The
 * final phase runs until now or until midnight. GetTotals sums phase lengths by state, then adds
 * zero totals for any of OFF, ON, SB and D that is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Smartphone.Core.Business.Configuration.Handlers.DiagnosticsHandlers;

namespace Smartphone.Core.Device.Gps
{
    public class LogbookPhase
    {
        public string Id { get; set; }
        public string State { get; set; }
        public TimeSpan Length { get; set; }
    }

    public class TotalTime
    {
        public string State { get; set; }
        public TimeSpan Total { get; set; }
    }

    public static class PhaseExtensions
    {
        /// <summary>
        /// Phase lengths are differences between consecutive ChangeTime values, so the input must
        /// be in time order; an empty list gives no phases.
        /// </summary>
        public static List<LogbookPhase> GetPhases(this List<StateChange> list)
        {
            if (list.Count() == 0)
                return new List<LogbookPhase>();

            DateTime expectedDate = list[0].ChangeTime;
            // Entries on other dates are dropped, e.g. changes at 23:00 and at 01:00 the next day
            // keep only the 23:00 one.
            list = list.Where(l => l.ChangeTime.Date == expectedDate.Date).ToList();

            List<LogbookPhase> phases = new List<LogbookPhase>();
            phases.Add(new LogbookPhase{State = list[0].State, Id = list[0].Id});

            for (int i = 1; i < list.Count; i++)
            {
                TimeSpan diff = list[i].ChangeTime - list[i - 1].ChangeTime;
                if (phases[i - 1].Length.TotalMinutes == 0)
                {
                    phases[i - 1].Length = diff;
                }

                phases.Add(new LogbookPhase{State = list[i].State, Id = list[i].Id});
            }

            // Today's last phase runs until now; on an earlier day it runs to the following
            // midnight, e.g. a last change at 22:30 gives 1 h 30 m.
            if (list[0].ChangeTime.Date == DateTime.Now.Date)
                phases.Last().Length = DateTime.Now - list.Last().ChangeTime;
            else
                phases.Last().Length = list[0].ChangeTime.Date.AddDays(1) - list.Last().ChangeTime;


            return phases;
        }
    }

    public static class TotalExtensions
    {
        public static void CreateDefault(this TotalTime tt, string state)
        {
            tt.State = state;
            tt.Total = TimeSpan.Zero;
        }

        public static void AddDefault(this List<TotalTime> times, string state)
        {
            // A state already present is left untouched, so existing totals are never reset.
            if (times.Any(t => t.State == state) == false)
            {
                var time = new TotalTime();
                time.CreateDefault(state);
                times.Add(time);
            }
        }

        public static void PlugGaps(this List<TotalTime> times)
        {
            // Missing states are appended after the existing totals, in this order.
            times.AddDefault("OFF");
            times.AddDefault("ON");
            times.AddDefault("SB");
            times.AddDefault("D");
        }

        public static List<TotalTime> GetTotals(this List<LogbookPhase> phases)
        {
            // E.g. two ON phases of 2 h and 1 h 15 m give a single ON total of 3 h 15 m.
            List<TotalTime> totals = phases.GroupBy(p => p.State)
                .Select(pg => new TotalTime
                    {State = pg.Key, Total = pg.Aggregate(TimeSpan.Zero, (subtotal, t) => subtotal.Add(t.Length))})
                .ToList();

            totals.PlugGaps();

            return totals;
        }
    }


}
