/*
 * Keeps a lock-guarded, process-wide registry that swaps dynamic controls for opaque object
 * tokens, so callers can hold a token and resolve the control later. Keys are compared by
 * reference only. FormReload starts a new generation of maps and keeps the old token map as a
 * fallback for lookups.
 */
using Smartphone.Core.Business.Configuration.Controls;
using System.Collections.Generic;

namespace Smartphone.App.Android.Business.Controls.Framework
{
    public static class DynamicControlsRoot
    {
        private static readonly object LockObj = new object();
        private static Dictionary<object, DynamicControl> _idToControlMap = new Dictionary<object, DynamicControl>(new IdentityEqualityComparer<object>());
        private static Dictionary<object, DynamicControl> _lastIdToControlMap = new Dictionary<object, DynamicControl>(new IdentityEqualityComparer<object>());
        private static Dictionary<DynamicControl, object> _controlToIdMap = new Dictionary<DynamicControl, object>(new IdentityEqualityComparer<DynamicControl>());

        public static object GetId(DynamicControl control)
        {
            if (control == null)
            {
                return null;
            }

            lock (LockObj)
            {
                // The first request for a control mints a new token and records it in both maps.
                // Later requests return the same token until a reload clears the reverse map.
                if (!_controlToIdMap.TryGetValue(control, out object id))
                {
                    id = new object();
                    _controlToIdMap.Add(control, id);
                    _idToControlMap.Add(id, control);
                }

                return id;
            }
        }

        public static T GetControl<T>(object id) where T : DynamicControl
        {
            if (id == null)
            {
                return null;
            }

            lock (LockObj)
            {
                if (!_idToControlMap.TryGetValue(id, out DynamicControl control))
                {
                    // Falls back to the previous generation, so a token dropped at the last reload
                    // still resolves. A control of another type comes back null from the as cast.
                    _lastIdToControlMap.TryGetValue(id, out control);
                }

                return control as T;
            }
        }

        public static void FormReload(IList<object> keepIds)
        {
            lock (LockObj)
            {
                // Example: with tokens A and B and keepIds holding only A, A is copied into the
                // new maps and B resolves only through the last map. GetId on B's control now
                // mints a fresh token.
                _lastIdToControlMap = _idToControlMap;
                _idToControlMap = new Dictionary<object, DynamicControl>(new IdentityEqualityComparer<object>());
                _controlToIdMap = new Dictionary<DynamicControl, object>(new IdentityEqualityComparer<DynamicControl>());

                if (keepIds != null && keepIds.Count > 0)
                {
                    foreach (var id in keepIds)
                    {
                        if (_lastIdToControlMap.TryGetValue(id, out DynamicControl control))
                        {
                            _idToControlMap[id] = control;
                            _controlToIdMap[control] = id;
                        }
                    }
                }
            }
        }
    }
}
