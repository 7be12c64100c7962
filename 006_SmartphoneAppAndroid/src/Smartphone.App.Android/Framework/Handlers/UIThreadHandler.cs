/*
 * Runs arbitrary actions on the handler's looper. SendMessage stores the action under a fresh GUID
 * key and posts only the key; DispatchMessage looks the key up, removes it and invokes the action.
 * The lock guards the dictionary because senders may be on any thread.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Java.Lang;
using Message = Android.OS.Message;
using Object = Java.Lang.Object;

namespace Smartphone.App.Android.Framework.Handlers
{
    public class UiThreadHandler : Handler
    {
        /// <summary>
        /// A Java object so it can travel in Message.Obj. Equality and hash use the GUID string, so
        /// lookup does not depend on reference identity.
        /// </summary>
        private class ActionKey : Object, IEquatable<ActionKey>
        {
            public ActionKey()
            {
                this.Key = System.Guid.NewGuid().ToString();
            }

            public string Key { get; private set; }
            public bool Equals(ActionKey other)
            {
                if (other == null)
                {
                    return false;
                }
                return this.Key.Equals(other.Key);
            }

            public override int GetHashCode() => Key.GetHashCode();
        }

        private Dictionary<ActionKey, System.Action> _actionLookup = new Dictionary<ActionKey, System.Action>();

        public UiThreadHandler(Looper looper)
            : base(looper)
        {
        }

        public bool SendMessage(System.Action action)
        {
            ActionKey key = new ActionKey();
            lock (_actionLookup)
            {
                _actionLookup.Add(key, action);
            }
            return this.SendMessage(new Message {Obj = key});
        }

        private new bool SendMessage(Message m)
        {
            return base.SendMessage(m);
        }

        /// <summary>
        /// Overrides dispatch entirely, so messages without a known key are dropped and each action
        /// runs at most once. The action is invoked outside the lock.
        /// </summary>
        public override void DispatchMessage(Message msg)
        {
            ActionKey callback = msg.Obj.JavaCast<ActionKey>();
            System.Action action = null;
            bool found;
            lock (_actionLookup)
            {
                found = callback != null && _actionLookup.TryGetValue(callback, out action);
                if (found)
                {
                    _actionLookup.Remove(callback);
                }
            }
            if(found)
            {
                action.Invoke();
            }
        }
    }
}
