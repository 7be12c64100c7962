// Stand-in for Java.Interop's peer-member accessors (Java.Interop.dll): the calls the generated binding code makes, by Java member id.
using System;
using System.Runtime.InteropServices;
using Java.Interop.StandIn;

namespace Java.Interop
{
    public partial interface IJavaPeerable : IDisposable
    {
        JniPeerMembers JniPeerMembers { get; }

        JniObjectReference PeerReference { get; }
    }

    public readonly struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
    }

    /// <summary>One JNI argument: a primitive or an object handle, laid out like JNI's jvalue.</summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct JniArgumentValue
    {
        [FieldOffset(0)] internal bool z;
        [FieldOffset(0)] internal sbyte b;
        [FieldOffset(0)] internal char c;
        [FieldOffset(0)] internal short s;
        [FieldOffset(0)] internal int i;
        [FieldOffset(0)] internal long j;
        [FieldOffset(0)] internal float f;
        [FieldOffset(0)] internal double d;
        [FieldOffset(0)] internal IntPtr l;

        public JniArgumentValue(bool value) : this() { z = value; }
        public JniArgumentValue(int value) : this() { i = value; }
        public JniArgumentValue(float value) : this() { f = value; }
        public JniArgumentValue(IntPtr value) : this() { l = value; }
    }

    /// <summary>
    /// The argument list of a call: converts from <c>JniArgumentValue*</c>, so generated code may pass
    /// its stackalloc'd arguments or a bare <c>null</c>, also outside an unsafe context.
    /// </summary>
    public readonly unsafe struct JniArgs
    {
        internal readonly JniArgumentValue* Values;

        JniArgs(JniArgumentValue* values)
        {
            Values = values;
        }

        public static implicit operator JniArgs(JniArgumentValue* values) => new JniArgs(values);
    }

    public sealed class JniType
    {
        internal JniType(string name)
        {
            Name = name;
            PeerReference = new JniObjectReference(JavaVM.FindClass(name));
        }

        public string Name { get; }

        public JniObjectReference PeerReference { get; }
    }

    public partial class JniPeerMembers
    {
        JniType type;

        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            InstanceMethods = new JniInstanceMethods(this);
            StaticMethods = new JniStaticMethods(this);
            InstanceFields = new JniInstanceFields(this);
            StaticFields = new JniStaticFields(this);
        }

        internal string JniPeerTypeName { get; }

        public JniType JniPeerType => type ??= new JniType(JniPeerTypeName);

        public Type ManagedPeerType { get; }

        public JniInstanceMethods InstanceMethods { get; }

        public JniStaticMethods StaticMethods { get; }

        public JniInstanceFields InstanceFields { get; }

        public JniStaticFields StaticFields { get; }
    }

    public sealed class JniInstanceMethods
    {
        readonly JniPeerMembers members;

        internal JniInstanceMethods(JniPeerMembers members)
        {
            this.members = members;
        }

        public JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgs parameters) =>
            new JniObjectReference(JavaVM.NewObject(members.JniPeerTypeName, constructorSignature, parameters));

        public void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgs parameters)
        {
        }

        object Call(string encodedMember, IJavaPeerable self, JniArgs parameters) =>
            JavaVM.CallInstance(self.PeerReference.Handle, encodedMember, parameters);

        JniObjectReference CallObject(string encodedMember, IJavaPeerable self, JniArgs parameters) =>
            new JniObjectReference(JavaVM.ToLocalHandle(Call(encodedMember, self, parameters)));

        public JniObjectReference InvokeAbstractObjectMethod(string encodedMember, IJavaPeerable self, JniArgs parameters) => CallObject(encodedMember, self, parameters);
        public JniObjectReference InvokeVirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgs parameters) => CallObject(encodedMember, self, parameters);
        public JniObjectReference InvokeNonvirtualObjectMethod(string encodedMember, IJavaPeerable self, JniArgs parameters) => CallObject(encodedMember, self, parameters);

        public void InvokeAbstractVoidMethod(string encodedMember, IJavaPeerable self, JniArgs parameters) => Call(encodedMember, self, parameters);
        public void InvokeVirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgs parameters) => Call(encodedMember, self, parameters);
        public void InvokeNonvirtualVoidMethod(string encodedMember, IJavaPeerable self, JniArgs parameters) => Call(encodedMember, self, parameters);

        public bool InvokeAbstractBooleanMethod(string encodedMember, IJavaPeerable self, JniArgs parameters) => (bool)Call(encodedMember, self, parameters);
        public bool InvokeVirtualBooleanMethod(string encodedMember, IJavaPeerable self, JniArgs parameters) => (bool)Call(encodedMember, self, parameters);
        public bool InvokeNonvirtualBooleanMethod(string encodedMember, IJavaPeerable self, JniArgs parameters) => (bool)Call(encodedMember, self, parameters);

        public int InvokeAbstractInt32Method(string encodedMember, IJavaPeerable self, JniArgs parameters) => (int)Call(encodedMember, self, parameters);
        public int InvokeVirtualInt32Method(string encodedMember, IJavaPeerable self, JniArgs parameters) => (int)Call(encodedMember, self, parameters);
        public int InvokeNonvirtualInt32Method(string encodedMember, IJavaPeerable self, JniArgs parameters) => (int)Call(encodedMember, self, parameters);

        public long InvokeAbstractInt64Method(string encodedMember, IJavaPeerable self, JniArgs parameters) => (long)Call(encodedMember, self, parameters);

        public float InvokeAbstractSingleMethod(string encodedMember, IJavaPeerable self, JniArgs parameters) => (float)Call(encodedMember, self, parameters);
        public float InvokeNonvirtualSingleMethod(string encodedMember, IJavaPeerable self, JniArgs parameters) => (float)Call(encodedMember, self, parameters);
    }

    public sealed class JniStaticMethods
    {
        readonly JniPeerMembers members;

        internal JniStaticMethods(JniPeerMembers members)
        {
            this.members = members;
        }

        public JniObjectReference InvokeObjectMethod(string encodedMember, JniArgs parameters) =>
            new JniObjectReference(JavaVM.ToLocalHandle(JavaVM.CallStatic(members.JniPeerTypeName, encodedMember, parameters)));

        public void InvokeVoidMethod(string encodedMember, JniArgs parameters) =>
            JavaVM.CallStatic(members.JniPeerTypeName, encodedMember, parameters);
    }

    public sealed class JniInstanceFields
    {
        readonly JniPeerMembers members;

        internal JniInstanceFields(JniPeerMembers members)
        {
            this.members = members;
        }

        public int GetInt32Value(string encodedMember, IJavaPeerable self) =>
            (int)JavaVM.GetField(self.PeerReference.Handle, encodedMember);

        public JniObjectReference GetObjectValue(string encodedMember, IJavaPeerable self) =>
            new JniObjectReference(JavaVM.ToLocalHandle(JavaVM.GetField(self.PeerReference.Handle, encodedMember)));

        public void SetValue(string encodedMember, IJavaPeerable self, int value) =>
            JavaVM.SetField(self.PeerReference.Handle, encodedMember, value);

        public void SetValue(string encodedMember, IJavaPeerable self, JniObjectReference value) =>
            JavaVM.SetField(self.PeerReference.Handle, encodedMember, JavaVM.FromHandle(value.Handle));
    }

    public sealed class JniStaticFields
    {
        readonly JniPeerMembers members;

        internal JniStaticFields(JniPeerMembers members)
        {
            this.members = members;
        }

        public JniObjectReference GetObjectValue(string encodedMember) =>
            new JniObjectReference(JavaVM.ToLocalHandle(JavaVM.GetStaticField(members.JniPeerTypeName, encodedMember)));
    }
}
