/*
 * Mirrors the public members of a Java-bound analytics object so that the object can be swapped
 * for another implementation. The first group is JNI peer plumbing: identity hash, peer reference
 * and state, handle, and disposal and finalization hooks. Next come java.lang.Object members such
 * as Notify, Wait and Equals. Last come the analytics calls: logging a named event with a Bundle
 * of parameters, enabling collection, setting the current screen, session timings in milliseconds,
 * and the user id and properties.
 */
using Android.Gms.Tasks;
using Android.OS;
using Java.Interop;
using Java.Lang;
using IllegalStateException = Java.Lang.IllegalStateException;

namespace ShrimpleSearch.Services.Contracts
{
    public interface IFirebaseAnalyticsService
    {
        void SetJniIdentityHashCode(int value);
        void SetPeerReference(JniObjectReference reference);
        void SetJniManagedPeerState(JniManagedPeerStates value);
        void DisposeUnlessReferenced();
        void Disposed();
        void Finalized();
        JniManagedPeerStates JniManagedPeerState { get; }
        Java.Lang.Class Class { get; }
        int JniIdentityHashCode { get; }
        JniObjectReference PeerReference { get; }
        JniPeerMembers JniPeerMembers { get; }
        System.IntPtr Handle { get; }
        /// <summary>
        /// With these using directives Task resolves to Android.Gms.Tasks.Task, a Java task, not a
        /// System.Threading.Tasks.Task.
        /// </summary>
        Task AppInstanceId { get; }

        bool Equals(Java.Lang.Object obj);
        void Notify();
        void NotifyAll();
        void Wait();
        void Wait(long millis);
        void Wait(long millis, int nanos);
        void UnregisterFromRuntime();
        void Dispose();
        T[] ToArray<T>();
        void LogEvent(string name, Bundle @params);
        void SetAnalyticsCollectionEnabled(bool enabled);
        void SetCurrentScreen(Android.App.Activity activity, string screenName, string screenClassOverride);
        void SetMinimumSessionDuration(long milliseconds);
        void SetSessionTimeoutDuration(long milliseconds);
        void SetUserId(string id);
        void SetUserProperty(string name, string value);
    }
}
