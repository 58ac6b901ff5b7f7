// Stand-in for the Java interop layer of Mono.Android (Java.Lang, Java.Interop, Android.Runtime):
// plain managed objects, no JVM behind them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using Android.Runtime;
using Java.Interop;
using Newtonsoft.Json;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Java.Interop
{
    /// <summary>
    /// Names the static field that Java sees; the host reads the CREATOR of a parcelable through it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExportFieldAttribute : Attribute
    {
        public ExportFieldAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    [Flags]
    public enum JniManagedPeerStates
    {
        None = 0,
        Activatable = 1,
        Replaceable = 2
    }

    public struct JniObjectReference
    {
        public IntPtr Handle { get; }
    }

    public sealed class JniPeerMembers
    {
    }

    public interface IJavaPeerable : IDisposable
    {
        int JniIdentityHashCode { get; }
        JniObjectReference PeerReference { get; }
        JniPeerMembers JniPeerMembers { get; }
        JniManagedPeerStates JniManagedPeerState { get; }
        void SetJniIdentityHashCode(int value);
        void SetPeerReference(JniObjectReference reference);
        void SetJniManagedPeerState(JniManagedPeerStates value);
        void DisposeUnlessReferenced();
        void Disposed();
        void Finalized();
    }
}

namespace Java.Lang
{
    /// <summary>
    /// Base of every bound type. Its own members are kept out of JSON so subclasses serialise with
    /// their own properties only.
    /// </summary>
    public class Object : IJavaPeerable
    {
        private int _identityHashCode;
        private JniObjectReference _peerReference;
        private JniManagedPeerStates _peerState;

        public Object()
        {
            _identityHashCode = RuntimeHelpers.GetHashCode(this);
        }

        protected Object(IntPtr handle, JniHandleOwnership transfer) : this()
        {
        }

        /// <summary>
        /// The peer reference is set only through IJavaPeerable, so this handle stays IntPtr.Zero
        /// unless that is called, where a real bound object holds a JNI reference.
        /// </summary>
        [JsonIgnore]
        public IntPtr Handle => _peerReference.Handle;

        [JsonIgnore]
        public Class Class => new Class(GetType());

        [JsonIgnore]
        public int JniIdentityHashCode => _identityHashCode;

        [JsonIgnore]
        public JniObjectReference PeerReference => _peerReference;

        [JsonIgnore]
        public JniPeerMembers JniPeerMembers { get; } = new JniPeerMembers();

        [JsonIgnore]
        public JniManagedPeerStates JniManagedPeerState => _peerState;

        public void Notify()
        {
            Monitor.Pulse(this);
        }

        public void NotifyAll()
        {
            Monitor.PulseAll(this);
        }

        public void Wait()
        {
            Monitor.Wait(this);
        }

        public void Wait(long millis)
        {
            // Java treats wait(0) as waiting with no timeout, but Monitor.Wait with a zero span
            // returns at once, so Wait(0) here does not block.
            Monitor.Wait(this, TimeSpan.FromMilliseconds(millis));
        }

        public void Wait(long millis, int nanos)
        {
            Monitor.Wait(this, TimeSpan.FromMilliseconds(millis + nanos / 1_000_000.0));
        }

        public void UnregisterFromRuntime()
        {
        }

        /// <summary>
        /// Only a Java array converts to a managed array.
        /// </summary>
        public T[] ToArray<T>()
        {
            throw new InvalidCastException($"{GetType().Name} is not a Java array");
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        void IJavaPeerable.SetJniIdentityHashCode(int value) => _identityHashCode = value;

        void IJavaPeerable.SetPeerReference(JniObjectReference reference) => _peerReference = reference;

        void IJavaPeerable.SetJniManagedPeerState(JniManagedPeerStates value) => _peerState = value;

        void IJavaPeerable.DisposeUnlessReferenced() => Dispose();

        void IJavaPeerable.Disposed()
        {
        }

        void IJavaPeerable.Finalized()
        {
        }
    }

    public sealed class Class : Object
    {
        internal Class(Type type)
        {
            Type = type;
        }

        public Type Type { get; }

        /// <summary>
        /// Java's getName gives the Java class name; this stub gives the .NET full name of the
        /// type.
        /// </summary>
        public string Name => Type.FullName;
    }

    public interface ICharSequence : IEnumerable<char>
    {
    }

    public sealed class String : Object, ICharSequence
    {
        private readonly string _value;

        public String(string value)
        {
            _value = value ?? string.Empty;
        }

        public override string ToString() => _value;

        public IEnumerator<char> GetEnumerator() => _value.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Throwable : Exception
    {
        public Throwable()
        {
        }

        public Throwable(string message, Exception innerException = null) : base(message, innerException)
        {
        }

        public static Throwable FromException(Exception e)
        {
            return e as Throwable ?? new Throwable(e.Message, e);
        }
    }

    public class IllegalStateException : Throwable
    {
        public IllegalStateException(string message) : base(message)
        {
        }
    }
}
