/*
 * Wraps a FirebaseAnalytics instance behind IFirebaseAnalyticsService and enables analytics
 * collection as soon as it is built. Every member forwards to that one instance. This covers the
 * analytics calls such as LogEvent and SetUserProperty, the java.lang.Object methods, and the Java
 * peer members reached through IJavaPeerable. As a result, the wrapper's Handle, peer reference,
 * identity hash and class are those of the wrapped Java object.
 */
using Android.Content;
using Android.OS;
using Firebase.Analytics;
using Java.Interop;
using ShrimpleSearch.Services.Contracts;
using Activity = Android.App.Activity;
using Object = Java.Lang.Object;
using Task = Android.Gms.Tasks.Task;

namespace ShrimpleSearch.Services
{
    public class FirebaseAnalyticsService : IFirebaseAnalyticsService
    {
        /// <summary>
        /// The single object every member forwards to, obtained from FirebaseAnalytics.GetInstance
        /// for the given context.
        /// </summary>
        private readonly FirebaseAnalytics _firebaseAnalytics;

        public FirebaseAnalyticsService(Context appContext)
        {
            _firebaseAnalytics = FirebaseAnalytics.GetInstance(appContext);
            // Collection is switched on at construction; SetAnalyticsCollectionEnabled can turn it
            // off later.
            _firebaseAnalytics.SetAnalyticsCollectionEnabled(true);
        }

        /// <summary>
        /// These peer setters act through the wrapped object's IJavaPeerable interface, so they
        /// change that object's JNI bookkeeping rather than a separate peer.
        /// </summary>
        public void SetJniIdentityHashCode(int value)
        {
            ((IJavaPeerable) _firebaseAnalytics).SetJniIdentityHashCode(value);
        }

        public void SetPeerReference(JniObjectReference reference)
        {
            ((IJavaPeerable) _firebaseAnalytics).SetPeerReference(reference);
        }

        public void SetJniManagedPeerState(JniManagedPeerStates value)
        {
            ((IJavaPeerable) _firebaseAnalytics).SetJniManagedPeerState(value);
        }

        public void DisposeUnlessReferenced()
        {
            ((IJavaPeerable) _firebaseAnalytics).DisposeUnlessReferenced();
        }

        public void Disposed()
        {
            ((IJavaPeerable) _firebaseAnalytics).Disposed();
        }

        public void Finalized()
        {
            ((IJavaPeerable) _firebaseAnalytics).Finalized();
        }

        public JniManagedPeerStates JniManagedPeerState => ((IJavaPeerable) _firebaseAnalytics).JniManagedPeerState;

        /// <summary>
        /// Compares the wrapped instance with obj, not this wrapper.
        /// </summary>
        public bool Equals(Object obj)
        {
            return _firebaseAnalytics.Equals(obj);
        }

        public void Notify()
        {
            _firebaseAnalytics.Notify();
        }

        public void NotifyAll()
        {
            _firebaseAnalytics.NotifyAll();
        }

        /// <summary>
        /// These follow java.lang.Object.wait, which requires the caller to hold the wrapped
        /// object's monitor.
        /// </summary>
        public void Wait()
        {
            _firebaseAnalytics.Wait();
        }

        public void Wait(long millis)
        {
            _firebaseAnalytics.Wait(millis);
        }

        public void Wait(long millis, int nanos)
        {
            _firebaseAnalytics.Wait(millis, nanos);
        }

        public void UnregisterFromRuntime()
        {
            _firebaseAnalytics.UnregisterFromRuntime();
        }

        /// <summary>
        /// Disposes the wrapped instance; any later forwarded call then targets a disposed object.
        /// </summary>
        public void Dispose()
        {
            _firebaseAnalytics.Dispose();
        }

        public T[] ToArray<T>()
        {
            return _firebaseAnalytics.ToArray<T>();
        }

        public Java.Lang.Class Class => _firebaseAnalytics.Class;

        public int JniIdentityHashCode => _firebaseAnalytics.JniIdentityHashCode;

        public JniObjectReference PeerReference => _firebaseAnalytics.PeerReference;

        public JniPeerMembers JniPeerMembers => _firebaseAnalytics.JniPeerMembers;

        /// <summary>
        /// Code that reads Handle gets the JNI handle of the wrapped FirebaseAnalytics object.
        /// </summary>
        public System.IntPtr Handle => _firebaseAnalytics.Handle;

        public void LogEvent(string name, Bundle @params)
        {
            _firebaseAnalytics.LogEvent(name, @params);
        }

        public void SetAnalyticsCollectionEnabled(bool enabled)
        {
            _firebaseAnalytics.SetAnalyticsCollectionEnabled(enabled);
        }

        public void SetCurrentScreen(Activity activity, string screenName, string screenClassOverride)
        {
            _firebaseAnalytics.SetCurrentScreen(activity, screenName, screenClassOverride);
        }

        public void SetMinimumSessionDuration(long milliseconds)
        {
            _firebaseAnalytics.SetMinimumSessionDuration(milliseconds);
        }

        public void SetSessionTimeoutDuration(long milliseconds)
        {
            _firebaseAnalytics.SetSessionTimeoutDuration(milliseconds);
        }

        public void SetUserId(string id)
        {
            _firebaseAnalytics.SetUserId(id);
        }

        public void SetUserProperty(string name, string value)
        {
            _firebaseAnalytics.SetUserProperty(name, value);
        }

        /// <summary>
        /// Forwards the Play services Task that resolves to the app instance id.
        /// </summary>
        public Task AppInstanceId => _firebaseAnalytics.AppInstanceId;
    }
}
