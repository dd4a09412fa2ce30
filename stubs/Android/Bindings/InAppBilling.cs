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
    public enum InAppBillingErrorType { UnknownError, BillingNotSupported, VerificationFailed }

    public class Product
    {
        public string ProductId { get; set; }
        public string Price { get; set; }
        public string Type { get; set; }
        public override string ToString() => ProductId + " " + Price + " " + Type;
    }

    public class Purchase
    {
        public string OrderId { get; set; }
        public string ProductId { get; set; }
        public int PurchaseState { get; set; }
        public string PurchaseToken { get; set; }
        public override string ToString() => ProductId + " " + PurchaseState + " " + OrderId;

        internal static Purchase Parse(string json)
        {
            using var d = JsonDocument.Parse(json);
            var r = d.RootElement;
            string S(string k) => r.TryGetProperty(k, out var v) ? v.ToString() : null;
            return new Purchase { OrderId = S("orderId"), ProductId = S("productId"),
                PurchaseState = int.TryParse(S("purchaseState"), out var s) ? s : 0,
                PurchaseToken = S("purchaseToken") };
        }
    }

    // Test hook: the owned-purchases list is empty unless a test's own call adds an entry.
    public static class BillingStandIn
    {
        internal static readonly List<(string Sku, string Data, string Signature)> Owned = new List<(string, string, string)>();
        public static void AddOwned(string sku, string purchaseData, string signature) { lock (Owned) Owned.Add((sku, purchaseData, signature)); }
        public static void ClearOwned() { lock (Owned) Owned.Clear(); }
    }

    // The billing service: every asked sku is offered at one plain price; owned purchases come from BillingStandIn.
    public class InAppBillingService
    {
        public const string Price = "0,99 €";

        public Bundle GetSkuDetails(int apiVersion, string packageName, string type, Bundle skusBundle)
        {
            var details = new List<string>();
            foreach (string sku in skusBundle?.GetStringArrayList("ITEM_ID_LIST") ?? new List<string>())
                details.Add(JsonSerializer.Serialize(new Dictionary<string, string> { ["productId"] = sku, ["price"] = Price, ["type"] = type }));
            var b = new Bundle();
            b.PutInt("RESPONSE_CODE", 0);
            b.PutStringArrayList("DETAILS_LIST", details);
            return b;
        }

        public Bundle GetPurchases(int apiVersion, string packageName, string type, string continuationToken)
        {
            List<(string Sku, string Data, string Signature)> owned;
            lock (BillingStandIn.Owned) owned = BillingStandIn.Owned.ToList();
            var b = new Bundle();
            b.PutInt("RESPONSE_CODE", 0);
            b.PutStringArrayList("INAPP_PURCHASE_ITEM_LIST", owned.Select(o => o.Sku).ToList());
            b.PutStringArrayList("INAPP_PURCHASE_DATA_LIST", owned.Select(o => o.Data).ToList());
            b.PutStringArrayList("INAPP_DATA_SIGNATURE_LIST", owned.Select(o => o.Signature).ToList());
            return b;
        }
    }

    public class InAppBillingServiceConnection
    {
        public event Action OnConnected;
#pragma warning disable CS0067 // the stand-in's connection never fails
        public event Action<InAppBillingErrorType, string> OnInAppBillingError;
#pragma warning restore CS0067
        public bool Connected { get; private set; }
        public BillingHandler BillingHandler { get; private set; }
        public InAppBillingService Service { get; private set; }
        readonly Activity activity;
        readonly string publicKey;

        public InAppBillingServiceConnection(Activity activity, string publicKey) { this.activity = activity; this.publicKey = publicKey; }

        // Binds at once; OnConnected follows on the UI thread.
        public void Connect()
        {
            Service = new InAppBillingService();
            BillingHandler = new BillingHandler(activity, Service, publicKey);
            Connected = true;
            StandIn.Post(() => OnConnected?.Invoke());
        }

        public void Disconnect() => Connected = false;
    }

    public class BillingHandler
    {
        public const int PurchaseRequestCode = 1001;
        const int ResultUserCanceled = 1;
        public event Action<int, Bundle> OnGetProductsError;
        public event Action<Bundle> OnInvalidOwnedItemsBundleReturned;
        public event Action<int, string> OnProductPurchasedError;
#pragma warning disable CS0067 // nothing is consumed on the stand-in
        public event Action<int, string> OnPurchaseConsumedError;
        public event Action<string> InAppBillingProcesingError;
        public event Action<int, Purchase, string, string> OnProductPurchased;
        public event Action<string> OnPurchaseConsumed;
#pragma warning restore CS0067
        readonly Activity activity;
        readonly InAppBillingService service;
        readonly string publicKey;
        string pendingSku;

        internal BillingHandler(Activity activity, InAppBillingService service, string publicKey) { this.activity = activity; this.service = service; this.publicKey = publicKey; }

        // The purchase "activity" closes without a payment: its result comes back cancelled.
        public void BuyProduct(Product product)
        {
            pendingSku = product.ProductId;
            var data = new Intent();
            data.PutExtra("RESPONSE_CODE", ResultUserCanceled);
            StandIn.DeliverResult(activity, PurchaseRequestCode, Result.Canceled, data);
        }

        public void HandleActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (requestCode != PurchaseRequestCode) return;
            int response = data == null ? ResultUserCanceled : data.GetIntExtra("RESPONSE_CODE", 0);
            string purchaseData = data?.GetStringExtra("INAPP_PURCHASE_DATA"), signature = data?.GetStringExtra("INAPP_DATA_SIGNATURE");
            if (resultCode != Result.Ok || response != 0 || purchaseData == null) { OnProductPurchasedError?.Invoke(response, pendingSku); return; }
            if (!Utilities.Security.VerifyPurchase(publicKey, purchaseData, signature)) { InAppBillingProcesingError?.Invoke("Purchase signature does not verify"); return; }
            OnProductPurchased?.Invoke(response, Purchase.Parse(purchaseData), purchaseData, signature);
        }

        public Task<IList<Product>> QueryInventoryAsync(IList<string> skuList, string itemType)
        {
            var filter = new Bundle();
            filter.PutStringArrayList("ITEM_ID_LIST", skuList.ToList());
            Bundle details = service.GetSkuDetails(3, activity.PackageName, itemType, filter);
            int response = details.GetInt("RESPONSE_CODE");
            if (response != 0) { OnGetProductsError?.Invoke(response, details); return Task.FromResult<IList<Product>>(null); }
            IList<Product> products = details.GetStringArrayList("DETAILS_LIST").Select(j =>
            {
                using var d = JsonDocument.Parse(j);
                var r = d.RootElement;
                return new Product { ProductId = r.GetProperty("productId").GetString(), Price = r.GetProperty("price").GetString(), Type = r.GetProperty("type").GetString() };
            }).ToList();
            return Task.FromResult(products);
        }

        // Owned purchases whose signature verifies against the key.
        public IList<Purchase> GetPurchases(string itemType)
        {
            Bundle owned = service.GetPurchases(3, activity.PackageName, itemType, null);
            var data = owned.GetStringArrayList("INAPP_PURCHASE_DATA_LIST");
            var sigs = owned.GetStringArrayList("INAPP_DATA_SIGNATURE_LIST");
            if (data == null || sigs == null || data.Count != sigs.Count) { OnInvalidOwnedItemsBundleReturned?.Invoke(owned); return new List<Purchase>(); }
            var list = new List<Purchase>();
            for (int i = 0; i < data.Count; i++)
            {
                if (!Utilities.Security.VerifyPurchase(publicKey, data[i], sigs[i])) continue;
                try { list.Add(Purchase.Parse(data[i])); } catch (JsonException) { }
            }
            return list;
        }
    }
}

namespace Xamarin.InAppBilling.Utilities
{
    public static class Security
    {
        // Checks an RSA/SHA1 (PKCS#1 v1.5) signature of signedData against a base64 X.509 SubjectPublicKeyInfo key.
        public static bool VerifyPurchase(string base64PublicKey, string signedData, string signature)
        {
            if (string.IsNullOrEmpty(base64PublicKey) || signedData == null || string.IsNullOrEmpty(signature)) return false;
            try
            {
                using var rsa = RSA.Create();
                rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(base64PublicKey), out _);
                return rsa.VerifyData(Encoding.UTF8.GetBytes(signedData), Convert.FromBase64String(signature), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
            }
            catch (Exception) { return false; }
        }

        // The stand-in does not reassemble keys: no decoder, no plain text.
        public static string Unify(string[] parts, int[] order) => "";
    }
}
