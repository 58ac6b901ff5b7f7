// Stand-in for the outside services the app calls: Play Services Ads, Firebase Analytics,
// Fabric/Crashlytics, Plugin.CurrentActivity, Plugin.InAppBilling and Android.Arch.Lifecycle.
// Ads, analytics and crash reports are not sent anywhere: they show on the device or in the log.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Java.Lang;
using Plugin.InAppBilling.Abstractions;

namespace Android.Arch.Lifecycle
{
    public abstract class ViewModel : Java.Lang.Object
    {
    }

    public abstract class Lifecycle : Java.Lang.Object
    {
    }
}

namespace Android.Gms.Tasks
{
    public class Task : Java.Lang.Object
    {
    }
}

namespace Android.Gms.Ads
{
    public static class MobileAds
    {
        /// <summary>
        /// Only writes a log line; unlike the Mobile Ads SDK, nothing is initialised.
        /// </summary>
        public static void Initialize(Context context, string applicationCode) =>
            Util.Log.Info("Ads", $"Mobile Ads initialised for {applicationCode}");
    }

    public sealed class AdSize : Java.Lang.Object
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest : Java.Lang.Object
    {
        private AdRequest()
        {
        }

        public class Builder : Java.Lang.Object
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    /// <summary>
    /// A banner: once loaded it shows as a banner line on the device screen.
    /// </summary>
    public class AdView : ViewGroup
    {
        public AdView(Context context) : base(context)
        {
        }

        public AdSize AdSize { get; set; }

        public string AdUnitId { get; set; }

        internal bool IsLoaded { get; private set; }

        public void LoadAd(AdRequest request)
        {
            if (AdSize == null || string.IsNullOrEmpty(AdUnitId))
            {
                throw new IllegalStateException("The ad size and ad unit ID must be set before loadAd is called.");
            }

            // Marks the banner loaded at once, with no request and no listener callback, unlike
            // the SDK, which loads the ad asynchronously.
            IsLoaded = true;
        }
    }
}

namespace Firebase.Analytics
{
    /// <summary>
    /// Events go to the log in place of the analytics service.
    /// </summary>
    public sealed class FirebaseAnalytics : Java.Lang.Object
    {
        private static readonly FirebaseAnalytics Instance = new FirebaseAnalytics();
        private bool _enabled = true;

        public static FirebaseAnalytics GetInstance(Context context) => Instance;

        public Android.Gms.Tasks.Task AppInstanceId { get; } = new Android.Gms.Tasks.Task();

        public void SetAnalyticsCollectionEnabled(bool enabled) => _enabled = enabled;

        public void LogEvent(string name, Bundle parameters)
        {
            if (_enabled)
            {
                Android.Util.Log.Info("FA", $"Logging event: {name} {parameters}");
            }
        }

        /// <summary>
        /// This setter and the four after it have empty bodies, so the screen, session times, user
        /// id and properties are dropped, unlike Firebase, which records them.
        /// </summary>
        public void SetCurrentScreen(Activity activity, string screenName, string screenClassOverride)
        {
        }

        public void SetMinimumSessionDuration(long milliseconds)
        {
        }

        public void SetSessionTimeoutDuration(long milliseconds)
        {
        }

        public void SetUserId(string id)
        {
        }

        public void SetUserProperty(string name, string value)
        {
        }
    }
}

namespace Fabric
{
    public abstract class Kit : Java.Lang.Object
    {
    }

    public static class Fabric
    {
        /// <summary>
        /// Initialises no kit and only logs the kit type names, unlike Fabric, which starts each
        /// kit.
        /// </summary>
        public static void With(Context context, params Kit[] kits) =>
            Android.Util.Log.Info("Fabric", $"Initialising {string.Join(", ", kits.Select(k => k.GetType().Name))}");
    }
}

namespace Crashlytics
{
    /// <summary>
    /// Crash reports go to the log in place of the crash reporting service.
    /// </summary>
    public class Crashlytics : Fabric.Kit
    {
        /// <summary>
        /// Logs the inner exception in place of the throwable when one is set, unlike Crashlytics,
        /// which records the throwable itself.
        /// </summary>
        public static void LogException(Throwable throwable) =>
            Android.Util.Log.Error("Crashlytics", $"Non-fatal: {throwable?.InnerException ?? throwable}");

        /// <summary>
        /// Always logs at Info and keeps the priority only as text, unlike Crashlytics, which
        /// writes to logcat at the given priority.
        /// </summary>
        public static void Log(int priority, string tag, string msg) => Android.Util.Log.Info("Crashlytics", $"{priority} {tag}: {msg}");

        public static void Log(string msg) => Android.Util.Log.Info("Crashlytics", msg);
    }
}

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
        void Init(Application application);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();
    }

    internal sealed class CurrentActivityImplementation : ICurrentActivity
    {
        public Activity Activity { get; set; }

        internal Application Application { get; private set; }

        public void Init(Application application) => Application = application;
    }
}

namespace Plugin.InAppBilling.Abstractions
{
    public enum ItemType
    {
        InAppPurchase,
        Subscription
    }

    public enum PurchaseState
    {
        Purchased,
        Canceled,
        Refunded,
        Purchasing,
        Failed,
        Restored,
        Deferred,
        FreeTrial,
        PaymentPending,
        Unknown
    }

    public enum PurchaseError
    {
        BillingUnavailable,
        DeveloperError,
        ItemUnavailable,
        GeneralError,
        UserCancelled,
        AppStoreUnavailable,
        PaymentNotAllowed,
        PaymentInvalid,
        InvalidProduct,
        ProductRequestFailed,
        RestoreFailed,
        ServiceUnavailable,
        AlreadyOwned,
        NotOwned
    }

    public class InAppBillingPurchase
    {
        public string Id { get; set; }
        public string ProductId { get; set; }
        public string Payload { get; set; }
        public PurchaseState State { get; set; }
    }

    public class InAppBillingPurchaseException : System.Exception
    {
        public InAppBillingPurchaseException(PurchaseError error, string message = null) : base(message ?? error.ToString())
        {
            PurchaseError = error;
        }

        public PurchaseError PurchaseError { get; }
    }

    public interface IInAppBilling
    {
        Task<bool> ConnectAsync();
        Task DisconnectAsync();
        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload);
        Task<InAppBillingPurchase> ConsumePurchaseAsync(string productId, ItemType itemType, string payload);
    }
}

namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        public static bool IsSupported => true;

        public static IInAppBilling Current { get; } = new InAppBillingImplementation();
    }

    /// <summary>
    /// The store answers unpaid: nothing is owned and every purchase is declined. Only a test's
    /// own call to MarkProductOwned makes a product owned; consuming it removes the ownership.
    /// </summary>
    public sealed class InAppBillingImplementation : IInAppBilling
    {
        private readonly HashSet<string> _owned = new HashSet<string>();

        /// <summary>
        /// Empty body, so a purchase result handed back by an activity is ignored, unlike the
        /// plugin, which completes the pending purchase.
        /// </summary>
        public static void HandleActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public void MarkProductOwned(string productId)
        {
            lock (_owned)
            {
                _owned.Add(productId);
            }
        }

        public Task<bool> ConnectAsync() => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            lock (_owned)
            {
                return Task.FromResult<IEnumerable<InAppBillingPurchase>>(_owned
                    .Select(id => new InAppBillingPurchase { Id = id, ProductId = id, State = PurchaseState.Purchased })
                    .ToList());
            }
        }

        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload)
        {
            lock (_owned)
            {
                if (_owned.Contains(productId))
                {
                    // Thrown from the call itself rather than from a faulted task, since the
                    // method is not async; a caller sees it before any await, unlike the plugin's
                    // async methods.
                    throw new InAppBillingPurchaseException(PurchaseError.AlreadyOwned);
                }
            }

            throw new InAppBillingPurchaseException(PurchaseError.PaymentInvalid, "Payment declined");
        }

        public Task<InAppBillingPurchase> ConsumePurchaseAsync(string productId, ItemType itemType, string payload)
        {
            lock (_owned)
            {
                if (!_owned.Remove(productId))
                {
                    throw new InAppBillingPurchaseException(PurchaseError.NotOwned);
                }
            }

            return Task.FromResult(new InAppBillingPurchase { Id = productId, ProductId = productId, Payload = payload, State = PurchaseState.Purchased });
        }

        internal void Reset()
        {
            lock (_owned)
            {
                _owned.Clear();
            }
        }
    }
}
