// Stands in for Unity IAP's UnityPurchasing and the app store behind it: no payment ever goes through on its own.
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        const string Price = "$0.99";

        // The store's products by id; kept across Initialize calls (scene reloads) so ownership persists.
        static readonly Dictionary<string, Product> store = new Dictionary<string, Product>();
        static IStoreListener listener;
        static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static void Initialize(IStoreListener storeListener, ConfigurationBuilder builder)
        {
            listener = storeListener;
            var list = new List<Product>();
            foreach (var pair in builder.added)
            {
                Product p;
                if (!store.TryGetValue(pair.Key, out p))
                {
                    p = new Product
                    {
                        definition = new ProductDefinition { id = pair.Key, storeSpecificId = pair.Key },
                        metadata = new ProductMetadata { localizedPriceString = Price },
                        availableToPurchase = true
                    };
                    store[pair.Key] = p;
                }
                p.definition.type = pair.Value;
                if (!list.Contains(p)) list.Add(p);
            }
            // The listener hears OnInitialized before Initialize returns and never hears
            // OnInitializeFailed, while Unity IAP reports one of the two later, asynchronously.
            storeListener.OnInitialized(new Controller(new ProductCollection(list)), new Extensions());
        }

        // Test-only: the player pays for productId; the listener's ProcessPurchase is called.
        // NonConsumable and Subscription products keep a receipt afterwards.
        public static PurchaseProcessingResult CompletePurchase(string productId)
        {
            Product p = Find(productId);
            if (p.definition.type != ProductType.Consumable) p.receipt = MakeReceipt(productId);
            Console.WriteLine("[Store] Purchase completed: " + productId);
            return listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = p });
        }

        // Test-only: the player already owns productId (for the restore-at-start path).
        public static void GiveReceipt(string productId)
        {
            Find(productId).receipt = MakeReceipt(productId);
        }

        // Test-only: forget every ownership, so the next test starts with nothing bought.
        public static void ResetStore()
        {
            foreach (Product p in store.Values) p.receipt = null;
        }

        static Product Find(string productId)
        {
            Product p;
            if (listener == null || !store.TryGetValue(productId, out p))
                throw new InvalidOperationException("Store not initialized with product '" + productId + "'");
            return p;
        }

        static string MakeReceipt(string productId)
        {
            string json = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                ["orderId"] = "GPA.0000-0000-0000-" + Guid.NewGuid().ToString("N").Substring(0, 5),
                ["packageName"] = Application.identifier,
                ["productId"] = productId,
                ["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                ["purchaseState"] = 0,
                ["purchaseToken"] = Guid.NewGuid().ToString("N")
            }, Plain);
            string payload = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                ["json"] = json,
                ["signature"] = "stand-in"
            }, Plain);
            return JsonSerializer.Serialize(new Dictionary<string, object>
            {
                ["Store"] = "GooglePlay",
                ["TransactionID"] = Guid.NewGuid().ToString(),
                ["Payload"] = payload
            }, Plain);
        }

        class Controller : IStoreController
        {
            public Controller(ProductCollection products) { this.products = products; }

            public ProductCollection products { get; private set; }

            /// <summary>
            /// Every purchase started here fails at once with PaymentDeclined and shows no store
            /// dialog, while Unity IAP opens the store's purchase flow and ends in ProcessPurchase
            /// or OnPurchaseFailed.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                Console.WriteLine("[Store] Purchase not paid: " + product.definition.id);
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }

        class Extensions : IExtensionProvider
        {
        }
    }
}
