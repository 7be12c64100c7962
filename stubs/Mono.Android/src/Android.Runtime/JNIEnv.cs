// Stand-in for Android.Runtime.JNIEnv and friends (Mono.Android): the JNI calls of generated binding code, on the stand-in Java VM.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Java.Interop;
using Java.Interop.StandIn;

namespace Android.Runtime
{
    /// <summary>One JNI argument of the JNIEnv-style calls, laid out like <see cref="JniArgumentValue"/>.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct JValue
    {
        JniArgumentValue value;
        public JValue(int value) { this.value = new JniArgumentValue(value); }
        public JValue(IntPtr value) { this.value = new JniArgumentValue(value); }
        public JValue(IJavaObject value) { this.value = new JniArgumentValue(value == null ? IntPtr.Zero : value.Handle); }
    }

    public static class JNINativeWrapper
    {
        /// <summary>Java calls managed code directly here, so a marshal delegate needs no wrapping.</summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }

    public class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType)
        {
        }
    }

    public static class JNIEnv
    {
        public static IntPtr NewString(string text) => JavaVM.ToLocalHandle(text);

        public static string GetString(IntPtr value, JniHandleOwnership transfer)
        {
            var text = (string)JavaVM.FromHandle(value);
            if (transfer == JniHandleOwnership.TransferLocalRef)
                DeleteLocalRef(value);
            return text;
        }

        public static void DeleteLocalRef(IntPtr jobject) => JavaVM.DeleteLocalRef(jobject);

        public static void DeleteGlobalRef(IntPtr jobject)
        {
        }

        public static IntPtr NewGlobalRef(IntPtr jobject) => jobject;

        public static IntPtr ToLocalJniHandle(IJavaObject value) => value == null ? IntPtr.Zero : value.Handle;

        public static IntPtr FindClass(string classname, Type type) => FindClass(classname);

        public static IntPtr FindClass(string classname) => new JniType(classname).PeerReference.Handle;

        public static IntPtr GetObjectClass(IntPtr jobject) => FindClass(JavaVM.ClassNameOf(JavaVM.FromHandle(jobject)));

        public static bool IsInstanceOf(IntPtr obj, IntPtr clazz) =>
            JavaVM.IsInstanceOf(JavaVM.FromHandle(obj), ((JavaClass)JavaVM.FromHandle(clazz)).Name);

        public static string GetClassNameFromInstance(IntPtr jobject) => JavaVM.ClassNameOf(JavaVM.FromHandle(jobject)).Replace('/', '.');

        public static IntPtr GetMethodID(IntPtr kls, string name, string signature) => JavaVM.MethodId(name, signature);

        public static IntPtr StartCreateInstance(string jniClassName, string signature, params JValue[] constructorParameters) =>
            JavaVM.NewCallableWrapper(jniClassName);

        public static void FinishCreateInstance(IntPtr instance, string signature, params JValue[] constructorParameters)
        {
        }

        static unsafe object Call(IntPtr jobject, IntPtr jmethod, JValue* parms) => JavaVM.CallMethodId(jobject, jmethod, (JniArgumentValue*)parms);

        static unsafe object Call(IntPtr jobject, IntPtr jmethod, JValue[] parms)
        {
            fixed (JValue* p = parms)
                return Call(jobject, jmethod, p);
        }

        public static unsafe IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod) => JavaVM.ToLocalHandle(Call(jobject, jmethod, (JValue*)null));

        public static unsafe IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => JavaVM.ToLocalHandle(Call(jobject, jmethod, parms));

        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) => JavaVM.ToLocalHandle(Call(jobject, jmethod, parms));

        public static unsafe bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => (bool)Call(jobject, jmethod, parms);

        public static unsafe void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => Call(jobject, jmethod, parms);

        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) => Call(jobject, jmethod, parms);

        // ---- arrays: a Java array is a managed array of Java values ----

        public static IntPtr NewArray<T>(T[] array)
        {
            if (array == null)
                return IntPtr.Zero;
            if (!typeof(IJavaObject).IsAssignableFrom(typeof(T)))
                return JavaVM.ToLocalHandle(array.Clone());
            return JavaVM.ToLocalHandle(array.Select(e => JavaVM.FromHandle(((IJavaObject)e)?.Handle ?? IntPtr.Zero)).ToArray());
        }

        public static void CopyArray<T>(IntPtr src, T[] dest)
        {
            var source = (Array)JavaVM.FromHandle(src);
            for (var i = 0; i < dest.Length; i++)
                dest[i] = (T)JavaVM.ToManaged(source.GetValue(i), typeof(T));
        }

        public static void CopyArray<T>(T[] src, IntPtr dest)
        {
            var target = (Array)JavaVM.FromHandle(dest);
            for (var i = 0; i < src.Length; i++)
                target.SetValue(src[i] is IJavaObject j ? JavaVM.FromHandle(j.Handle) : src[i], i);
        }

        public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
        {
            var source = (Array)JavaVM.FromHandle(array_ptr);
            if (source == null)
                return null;
            var result = Array.CreateInstance(element_type, source.Length);
            for (var i = 0; i < source.Length; i++)
                result.SetValue(JavaVM.ToManaged(source.GetValue(i), element_type), i);
            if (transfer == JniHandleOwnership.TransferLocalRef)
                DeleteLocalRef(array_ptr);
            return result;
        }
    }

    public static class Extensions
    {
        /// <summary>The peer of the same Java object as another type, as a Java cast checks it.</summary>
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject =>
            instance == null ? null : (TResult)JavaVM.GetPeer(instance.Handle, typeof(TResult));
    }
}
