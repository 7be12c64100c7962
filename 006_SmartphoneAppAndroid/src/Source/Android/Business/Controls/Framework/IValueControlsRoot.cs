/*
 * Provides the same token registry as for dynamic controls, but for layout control definitions. It
 * gives each definition an opaque object token, resolves tokens back under a lock, and rotates
 * generations on FormReload. SimpleLayoutWrapper stores only such a token and resolves its
 * definition through it on every access.
 */
using Smartphone.Core.Business.Configuration.LayoutControls;
using System.Collections.Generic;

namespace Smartphone.App.Android.Business.Controls.Framework
{
    public static class IValueControlsRoot
    {
        private static readonly object LockObj = new object();
        private static Dictionary<object, LayoutControlDefinition> _idToControlMap = new Dictionary<object, LayoutControlDefinition>(new IdentityEqualityComparer<object>());
        private static Dictionary<object, LayoutControlDefinition> _lastIdToControlMap = new Dictionary<object, LayoutControlDefinition>(new IdentityEqualityComparer<object>());
        private static Dictionary<LayoutControlDefinition, object> _controlToIdMap = new Dictionary<LayoutControlDefinition, object>(new IdentityEqualityComparer<LayoutControlDefinition>());

        public static object GetId(LayoutControlDefinition control)
        {
            if (control == null)
            {
                return null;
            }

            lock (LockObj)
            {
                // A definition seen for the first time gets a new token in both maps. A repeated
                // call returns the existing token unchanged, because matching is by reference.
                if (!_controlToIdMap.TryGetValue(control, out object id))
                {
                    id = new object();
                    _controlToIdMap.Add(control, id);
                    _idToControlMap.Add(id, control);
                }

                return id;
            }
        }

        public static T GetControl<T>(object id) where T : LayoutControlDefinition
        {
            if (id == null)
            {
                return null;
            }

            lock (LockObj)
            {
                if (!_idToControlMap.TryGetValue(id, out LayoutControlDefinition control))
                {
                    // A token from the generation before the last reload still resolves here. This
                    // lets wrappers built before a reload keep reaching their definition for one
                    // more generation.
                    _lastIdToControlMap.TryGetValue(id, out control);
                }

                return control as T;
            }
        }

        public static void FormReload(IList<object> keepIds)
        {
            lock (LockObj)
            {
                _lastIdToControlMap = _idToControlMap;
                _idToControlMap = new Dictionary<object, LayoutControlDefinition>(new IdentityEqualityComparer<object>());
                _controlToIdMap = new Dictionary<LayoutControlDefinition, object>(new IdentityEqualityComparer<LayoutControlDefinition>());

                if (keepIds != null && keepIds.Count > 0)
                {
                    // Each kept token is copied into the new maps. The indexer tolerates duplicate
                    // ids, and ids unknown to the old map are skipped.
                    foreach (var id in keepIds)
                    {
                        if (_lastIdToControlMap.TryGetValue(id, out LayoutControlDefinition control))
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
