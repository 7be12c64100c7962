/*
 * This extension adds a phase length, an end time and a local start time to each duty status entry
 * in a JArray. Entries are converted to StateChange objects, ordered by time and passed to
 * GetPhases. The resulting lengths are written back onto the same StateChange objects, matched by
 * id, and those objects then supply the new JSON fields.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Device.Gps;

namespace Smartphone.Core.Business.Configuration.Handlers.NavigationHandlers
{
    public static class PhaseHelper
    {
        public static void CalculatePhases(this JArray ja)
        {
            var stateChanges = ja.Select(s => new StateChange
            {
                Id = s["id"].ToString(),
                State = s["status"].ToString(),
                ChangeTime = s.Value<DateTime>("dateTime").ToLocalTime()
            }).ToList();

            var phaseResults = stateChanges.OrderBy(s => s.ChangeTime).ToList().GetPhases();

            foreach (var phaseTuple in stateChanges.Join(phaseResults, s => s.Id, p => p.Id, (s, p) => new { State = s, Phase = p }))
            {
                // A zero phase length is replaced: it runs until now when the phase started today,
                // otherwise until the next midnight. For example, a 22:30 start on an earlier day
                // gives "1 h 30 m" ending at 00:00.
                if (phaseTuple.Phase.Length == TimeSpan.Zero)
                {
                    if (phaseTuple.State.ChangeTime.Date == DateTime.Today.Date)
                    {
                        phaseTuple.State.Length = DateTime.Now - phaseTuple.State.ChangeTime;
                    }
                    else
                    {
                        phaseTuple.State.Length =
                            phaseTuple.State.ChangeTime.Date.AddDays(1) - phaseTuple.State.ChangeTime;
                    }
                }
                else
                {
                    phaseTuple.State.Length = phaseTuple.Phase.Length;
                }

                phaseTuple.State.EndTime = phaseTuple.State.ChangeTime + phaseTuple.State.Length;
            }

            foreach (var jtokenTuple in ja.Join(stateChanges, j => j.Value<string>("id"), s => s.Id, (j, s) => new { JObject = j, StateInfo = s }))
            {
                jtokenTuple.JObject["length"] = $"{jtokenTuple.StateInfo.Length.Hours} h {jtokenTuple.StateInfo.Length.Minutes:D2} m";
                jtokenTuple.JObject["endTime"] = jtokenTuple.StateInfo.EndTime.ToString("HH:mm zzz");
                jtokenTuple.JObject["startTimeLocal"] = jtokenTuple.StateInfo.ChangeTime;
            }
        }
    }
}
