/*
 * Asynchronously checks for, buys, and clears the remove-ads product purchase.
 */
using System.Threading.Tasks;

namespace ShrimpleSearch.Services.Contracts
{
    public interface IBillingService
    {
        Task<bool> HasPurchasedRemoveAdsProduct();

        Task<bool> PurchaseRemoveAdsProduct();

        Task ClearRemoveAdsProductPurchase();
    }
}
