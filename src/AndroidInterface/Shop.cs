/*
 * Connects to Google Play in-app billing for the product named by GameData.PREMIUM, reads its
 * details, and unlocks premium on the activity when a signed purchase of it is found. The
 * constructor runs StartSetup, which attaches logging handlers and, once the service connects,
 * loads the product list and then the owned purchases. sell refreshes inventory before starting a
 * purchase flow. OnActivityResult hands the flow's result to the billing handler and rechecks
 * owned items. The connection, product list and public key are shared state set during setup, and
 * OnDestroy disconnects.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Xamarin.InAppBilling;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Xamarin.InAppBilling.Utilities;
using Android.OS;
using Org.Json;
using Newtonsoft.Json.Linq;

namespace AndroidInterface
{
    public class Shop
    {
        MainActivity activity;
        /// <summary>
        /// Stays null until inventory loads; once it is non-null, GetInventory never replaces or
        /// extends it.
        /// </summary>
        IList<Xamarin.InAppBilling.Product> _products;
        IList<Purchase> _purchases;
        InAppBillingServiceConnection _serviceConnection;
        /// <summary>
        /// Kept so LoadPurchasedItems can check each purchase's signature against the same key the
        /// connection was given.
        /// </summary>
        string _publicKey;

        public Shop(MainActivity activity)
        {
            this.activity = activity;
            // StartSetup awaits nothing in its own body, so it runs through to Connect before the
            // constructor returns, and _serviceConnection is assigned by then.
            StartSetup();
        }

        public async void StartSetup()
        {
            Xamarin.InAppBilling.Utilities.Security.Unify(new string[] {
                "PUBLIC_KEY_PART_3",
                "PUBLIC_KEY_PART_4",
                "PUBLIC_KEY_PART_2",
                "PUBLIC_KEY_PART_1"
            }, new int[] { 2, 3, 1, 0 });
            string base64EncodedPublicKey = "YOUR_BASE64_ENCODED_PUBLIC_KEY";
            _publicKey = base64EncodedPublicKey;
            _serviceConnection = new InAppBillingServiceConnection(activity, base64EncodedPublicKey);
            // Product lookup is awaited before owned purchases are read, so the product list
            // exists before premium is checked.
            _serviceConnection.OnConnected += async () =>
            {
                _serviceConnection.BillingHandler.OnGetProductsError += (int responseCode, Bundle ownedItems) =>
                {
                    System.Console.WriteLine("Error getting products");
                };

                _serviceConnection.BillingHandler.OnInvalidOwnedItemsBundleReturned += (Bundle ownedItems) =>
                {
                    System.Console.WriteLine("Invalid owned items bundle returned");
                };

                _serviceConnection.BillingHandler.OnProductPurchasedError += (responseCode, sku) =>
                {
                    System.Console.WriteLine("Error purchasing item {0}", sku);
                };

                _serviceConnection.BillingHandler.OnPurchaseConsumedError += (responseCode, token) =>
                {
                    System.Console.WriteLine("Error consuming previous purchase");
                };

                _serviceConnection.BillingHandler.InAppBillingProcesingError += (message) =>
                {
                    System.Console.WriteLine("In app billing processing error {0}", message);
                };

                _serviceConnection.BillingHandler.OnProductPurchased += (response, purchase, purchaseData, purchaseSignature) =>
                {
                    System.Console.WriteLine("OnProductPurchase: {0}", response);
                    System.Console.WriteLine("OnProductPurchase: {0}", purchase);
                    System.Console.WriteLine("OnProductPurchase: {0}", purchaseData);
                    System.Console.WriteLine("OnProductPurchase: {0}", purchaseSignature);
                };

                _serviceConnection.BillingHandler.OnPurchaseConsumed += (token) =>
                {
                    System.Console.WriteLine("OnPurchaseConsumed: {0}", token);
                };

                await this.GetInventory();
                LoadPurchasedItems();
            };
            _serviceConnection.OnInAppBillingError += (error, message) =>
            {
                Android.Util.Log.Debug("InApp", "Error: " + error);
                Android.Util.Log.Debug("InApp", "MSG: " + message);
            };
            // Connect is called last so every handler is attached before connection events can
            // fire.
            _serviceConnection.Connect();
        }

        public void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            try
            {
                // Each step has its own try block, so a failure while handling the flow result
                // still lets owned items be reloaded.
                _serviceConnection.BillingHandler.HandleActivityResult(requestCode, resultCode, data);
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug("InApp", "OAR: " + ex.Message);
            }

            try
            {
                LoadPurchasedItems();
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug("InApp", "OAR_LPI: " + ex.Message);
            }
        }
        public void OnDestroy()
        {
            // The null check lets OnDestroy run even if setup never created a connection.
            if (_serviceConnection != null)
            {
                _serviceConnection.Disconnect();
            }
        }

        public bool available()
        {
            // Purchases are offered only when the service is connected and product details have
            // loaded.
            return _serviceConnection.Connected && _products != null;
        }

        public async void sell(string id)
        {
            // Inventory is refreshed first. Because GetInventory keeps an existing list, this only
            // matters when the earlier lookup found nothing.
            await GetInventory();
            if (available())
            {
                Product product = null;
                // The loop does not stop at the first match, so the last product whose id matches
                // is bought. If none matches, nothing is bought.
                foreach (Product p in _products)
                {
                    if (p.ProductId.Equals(id))
                    {
                        product = p;
                    }
                }
                if (product != null)
                {
                    _serviceConnection.BillingHandler.BuyProduct(product);
                }
            }
        }

        async Task GetInventory()
        {
            //load items
            var filter = new Bundle();
            // The query asks for just the premium id, so at most that product comes back.
            List<string> l = new List<string>();
            l.Add(GameData.PREMIUM);
            filter.PutStringArrayList("ITEM_ID_LIST", l);
            // TAKE CARE : API version is here 3 !
            var items = _serviceConnection.Service.GetSkuDetails(3, activity.PackageName, "inapp", filter);
            int response = items.GetInt("RESPONSE_CODE");

            // A response code of 0 is the billing service's success code. Any other code skips
            // parsing and falls through to the library query below.
            if (response == 0)
            {
                var responseList = items.GetStringArrayList("DETAILS_LIST");

                foreach (var thisResponse in responseList)
                {
                    JSONObject json = new JSONObject(thisResponse);
                    String productId = json.GetString("productId");
                    String price = json.GetString("price");
                    String type = json.GetString("type");
                    if (productId.Equals(GameData.PREMIUM))
                    {
                        Xamarin.InAppBilling.Product p = new Product();
                        p.Price = price;
                        p.ProductId = productId;
                        p.Type = type;

                        // A product is added only when the list is still empty, so repeated calls
                        // or duplicate entries never add a second copy.
                        if (_products == null)
                        {
                            _products = new List<Product>();
                            _products.Add(p);
                        }
                    }
                }
            }
            // If the direct query failed or returned no premium entry, the library's inventory
            // query fills the list instead.
            if (_products == null)
            {
                _products = await _serviceConnection.BillingHandler.QueryInventoryAsync(new List<string> { GameData.PREMIUM }, "inapp");
            }
        }

        void LoadPurchasedItems()
        {
            //load purchase
            var ownedItems = _serviceConnection.Service.GetPurchases(3, activity.PackageName, "inapp", null);
            var responseList = ownedItems.GetStringArrayList("INAPP_PURCHASE_ITEM_LIST");
            var purchaseDataList = ownedItems.GetStringArrayList("INAPP_PURCHASE_DATA_LIST");
            var signatureList = ownedItems.GetStringArrayList("INAPP_DATA_SIGNATURE_LIST");

            // The three lists run in parallel, so index i refers to the same purchase in each.
            for (var i = 0; i < responseList.Count; i++)
            {
                var purchaseData = purchaseDataList[i];
                var thisResponse = responseList[i];
                // A missing or short signature list yields null, and that purchase is then skipped
                // by the check below.
                var signature = (signatureList != null && i < signatureList.Count) ? signatureList[i] : null;

                if (string.IsNullOrEmpty(signature) ||
                    !Xamarin.InAppBilling.Utilities.Security.VerifyPurchase(_publicKey, purchaseData, signature))
                {
                    continue;
                }

                var json = JObject.Parse(purchaseData);
                // A purchaseState of 0 means purchased. Refunded or cancelled states do not unlock
                // premium.
                if (thisResponse.Equals(GameData.PREMIUM) && json.SelectToken("purchaseState").ToString().Equals("0"))
                {
                    activity.setToPremium();
                }
            }

            // Refreshed on every call, including the reload after each purchase flow.
            _purchases = _serviceConnection.BillingHandler.GetPurchases("inapp");
        }
    }
}
