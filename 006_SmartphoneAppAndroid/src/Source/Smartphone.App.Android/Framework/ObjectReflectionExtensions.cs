/*
 * Extension helpers that reach into Java objects by reflection and search a view tree for a child
 * by type name. GetFieldValue and CallMethod resolve the Java class of the object's runtime type
 * and make the member accessible before using it. FindViewByType walks a ViewGroup recursively and
 * returns the first matching descendant.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Java.Lang.Reflect;

namespace Smartphone.App.Android.Framework
{
	public static class ObjectReflectionExtensions
	{
        public static Java.Lang.Object GetFieldValue(this Java.Lang.Object @object, string fieldName)
        {
            // GetDeclaredField only sees fields declared on that exact class, not inherited ones;
            // Accessible is set so private fields can be read.
            var field = Class.FromType(@object.GetType()).GetDeclaredField(fieldName);
            field.Accessible = true;
            return field.Get(@object);
        }

        public static void CallMethod(this Java.Lang.Object @object, string methodName, params Java.Lang.Object[] methodParams)
        {
            // The lookup passes no parameter types, so it matches only a method declared on this
            // class with no parameters.
            var method = Class.FromType(@object.GetType()).GetDeclaredMethod(methodName);
            method.Accessible = true;
            method.Invoke(@object, methodParams);
        }

        /// <summary>
        /// Depth-first, pre-order search: each child is tested before its own children, and null
        /// comes back when nothing matches.
        /// </summary>
        public static global::Android.Views.View FindViewByType(this global::Android.Views.ViewGroup group, string typeName)
        {
            global::Android.Views.View result = null;
            for (int i = 0; i < group.ChildCount; i++)
            {
                var child = group.GetChildAt(i);

                // Compares the managed short type name, ignoring case under the current culture;
                // namespaces are not part of the match.
                if (string.Equals(child.GetType().Name, typeName, StringComparison.CurrentCultureIgnoreCase))
                    return child;

                if (child is global::Android.Views.ViewGroup viewGroup)
                {
                    result = FindViewByType(viewGroup, typeName);
                    if (result != null)
                        return result;
                }
            }
            return result;
        }
    }
}
