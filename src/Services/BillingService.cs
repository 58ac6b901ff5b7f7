/*
 * Wraps the in-app billing plugin for a single product, remove_ads: it checks whether the product
 * is owned, buys it, and consumes its purchase. Each operation opens its own connection, makes its
 * plugin call and disconnects in a finally block, so no session stays open between calls. Purchase
 * exceptions from the plugin are rethrown to callers. Any other exception is logged and becomes
 * false, or a silent return when the method returns nothing. A failed connection also yields false
 * instead of an error.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using Sweater.Core.Services.Contracts;
using ShrimpleSearch.Services.Contracts;

namespace ShrimpleSearch.Services
{
    public class BillingService : IBillingService
    {
        private static readonly string _productIdRemoveAds = "remove_ads";
        private readonly IInAppBilling _billingClient;
        private readonly ILogService<BillingService> _logService;

        public BillingService(IInAppBilling inAppBilling, ILogService<BillingService> logService)
        {
            _billingClient = inAppBilling;
            _logService = logService;
        }

        public async Task<bool> HasPurchasedRemoveAdsProduct()
        {
            return await WasItemPurchased(_productIdRemoveAds);
        }

        public async Task<bool> PurchaseRemoveAdsProduct()
        {
            try
            {
                // The product id also serves as the payload passed to the plugin.
                return await PurchaseProduct(_productIdRemoveAds, _productIdRemoveAds);
            }
            catch (InAppBillingPurchaseException e)
            {
                // Only these error kinds are logged before the rethrow. Every other kind falls to
                // default and is rethrown without a log entry.
                switch (e.PurchaseError)
                {
                    case PurchaseError.DeveloperError:
                    case PurchaseError.ItemUnavailable:
                    case PurchaseError.InvalidProduct:
                    case PurchaseError.AlreadyOwned:
                    case PurchaseError.NotOwned:
                        _logService.LogError($"Unexpected billing purchase exception ({e.PurchaseError})",e);
                        break;
                    default:
                        break;
                }

                // Every purchase exception reaches the caller whatever its kind. The settings
                // screen catches it and shows a failure message.
                throw e;
            }
            catch (Exception e)
            {
                // Only exceptions that escape PurchaseProduct's own handlers get here. They are
                // logged and reported as an unsuccessful purchase.
                _logService.LogError($"An unexpected exception occured", e);
                return false;
            }
        }

        private async Task<bool> WasItemPurchased(string productId)
        {
            try
            {
                var connected = await _billingClient.ConnectAsync();

                if (!connected)
                    return false;

                var purchases = await _billingClient.GetPurchasesAsync(ItemType.InAppPurchase);

                // A null purchase list counts as not owned. Among several purchases, one whose
                // ProductId equals the id exactly, with matching case, is enough.
                return purchases?.Any(p => p.ProductId == productId) ?? false;
            }
            catch (InAppBillingPurchaseException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                _logService.LogError($"Unknown exception while verifying if product was purchased: {productId}", e);
            }
            finally
            {
                // Runs on every exit path, including the early return after a failed connect. So
                // disconnect is attempted even when ConnectAsync returned false.
                await _billingClient.DisconnectAsync();
            }

            // Reached only after a non-purchase exception has been logged.
            return false;
        }

        private async Task<bool> PurchaseProduct(string productId, string payload)
        {
            try
            {
                var connected = await _billingClient.ConnectAsync();

                if (!connected)
                    return false;

                var purchase = await _billingClient.PurchaseAsync(productId, ItemType.InAppPurchase, payload);
                // Success needs a returned purchase in the Purchased state. A null result or any
                // other state gives false.
                return purchase != null && purchase.State == PurchaseState.Purchased;
            }
            catch (InAppBillingPurchaseException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                _logService.LogError($"Unknown exception while purchasing product: {productId}", e);
            }
            finally
            {
                await _billingClient.DisconnectAsync();
            }

            return false;
        }

        public async Task ClearRemoveAdsProductPurchase()
        {
            try
            {
                var connected = await _billingClient.ConnectAsync();

                if (!connected)
                    return;

                // The result of the consume call is discarded, so callers cannot tell whether
                // anything was consumed.
                await _billingClient.ConsumePurchaseAsync(_productIdRemoveAds, ItemType.InAppPurchase, _productIdRemoveAds);
            }
            catch (InAppBillingPurchaseException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                _logService.LogError($"Unknown exception while consuming product: {_productIdRemoveAds}", e);
            }
            finally
            {
                await _billingClient.DisconnectAsync();
            }
        }
    }
}
