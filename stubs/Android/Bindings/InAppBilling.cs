// Stands in for the Xamarin.InAppBilling component: a plain billing service that answers unpaid (nothing is owned unless a test adds it).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Bindings;

namespace Xamarin.InAppBilling
{
    public enum InAppBillingErrorType { UnknownError }
    public class Product { public string ProductId, Price, Type; }
    public class Purchase { public string ProductId; public int PurchaseState; }

    // Test hook: nothing is owned unless a test adds it.
    public static class BillingStandIn
    {
        static readonly List<string[]> owned = new();
        public static void AddOwned(string sku, string purchaseData, string signature) { lock (owned) owned.Add(new[] { sku, purchaseData, signature }); }
        public static void ClearOwned() { lock (owned) owned.Clear(); }
        // Column 0, 1 or 2: skus, purchase data or signatures.
        internal static List<string> Owned(int column) { lock (owned) return owned.Select(o => o[column]).ToList(); }
    }

    // Every asked sku is offered at one plain price; owned purchases come from BillingStandIn.
    public class InAppBillingService
    {
        public const string Price = "0,99 €";

        static Bundle Reply(params (string, List<string>)[] lists)
        {
            var b = new Bundle();
            b.PutInt("RESPONSE_CODE", 0);
            foreach (var (key, list) in lists) b.PutStringArrayList(key, list);
            return b;
        }

        public Bundle GetSkuDetails(int apiVersion, string packageName, string type, Bundle skusBundle) => Reply(("DETAILS_LIST",
            (skusBundle?.GetStringArrayList("ITEM_ID_LIST") ?? []).Select(sku => JsonSerializer.Serialize(new { productId = sku, price = Price, type })).ToList()));

        public Bundle GetPurchases(int apiVersion, string packageName, string type, string continuationToken) => Reply(("INAPP_PURCHASE_ITEM_LIST", BillingStandIn.Owned(0)),
            ("INAPP_PURCHASE_DATA_LIST", BillingStandIn.Owned(1)), ("INAPP_DATA_SIGNATURE_LIST", BillingStandIn.Owned(2)));
    }

    public class InAppBillingServiceConnection(Activity activity, string publicKey)
    {
        public event Action OnConnected;
        public event Action<InAppBillingErrorType, string> OnInAppBillingError;
        public bool Connected { get; private set; }
        public BillingHandler BillingHandler { get; } = new(activity, publicKey);
        public InAppBillingService Service { get; } = new();

        // Binds at once; OnConnected follows on the UI thread.
        public void Connect()
        {
            Connected = true;
            StandIn.Post(() => OnConnected?.Invoke());
        }

        public void Disconnect() => Connected = false;
    }

    public class BillingHandler(Activity activity, string publicKey)
    {
        const int PurchaseRequestCode = 1001, ResultUserCanceled = 1;
        string pendingSku;
        public event Action<int, string> OnProductPurchasedError;
        // Never raised (nor OnInAppBillingError): the service answers every query and never sells or consumes.
        public event Action<int, Bundle> OnGetProductsError;
        public event Action<Bundle> OnInvalidOwnedItemsBundleReturned;
        public event Action<int, string> OnPurchaseConsumedError;
        public event Action<string> InAppBillingProcesingError;
        public event Action<int, Purchase, string, string> OnProductPurchased;
        public event Action<string> OnPurchaseConsumed;

        // The purchase "activity" closes without a payment: its result comes back cancelled.
        public void BuyProduct(Product product)
        {
            pendingSku = product.ProductId;
            StandIn.DeliverResult(activity, PurchaseRequestCode, Result.Canceled, null);
        }

        public void HandleActivityResult(int requestCode, Result resultCode, Intent data) { if (requestCode == PurchaseRequestCode) OnProductPurchasedError?.Invoke(ResultUserCanceled, pendingSku); }

        public Task<IList<Product>> QueryInventoryAsync(IList<string> skuList, string itemType)
            => Task.FromResult<IList<Product>>(skuList.Select(sku => new Product { ProductId = sku, Price = InAppBillingService.Price, Type = itemType }).ToList());

        public IList<Purchase> GetPurchases(string itemType) => BillingStandIn.Owned(1).Zip(BillingStandIn.Owned(2))
            .Where(o => Utilities.Security.VerifyPurchase(publicKey, o.First, o.Second))
            .Select(o => JsonSerializer.Deserialize<Purchase>(o.First, new JsonSerializerOptions(JsonSerializerDefaults.Web) { IncludeFields = true })).ToList();
    }
}

namespace Xamarin.InAppBilling.Utilities
{
    public static class Security
    {
        // An RSA/SHA1 (PKCS#1 v1.5) signature check against a base64 X.509 SubjectPublicKeyInfo key; a missing or malformed part fails.
        public static bool VerifyPurchase(string base64PublicKey, string signedData, string signature)
        {
            try
            {
                using var rsa = RSA.Create();
                rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(base64PublicKey), out _);
                return rsa.VerifyData(Encoding.UTF8.GetBytes(signedData), Convert.FromBase64String(signature), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
            }
            catch { return false; }
        }

        // The stand-in does not reassemble keys: no decoder, no plain text.
        public static string Unify(string[] parts, int[] order) => "";
    }
}
