// Stand-in for the Amazon In-App Purchasing v2 plugin (the Amazon Appstore, a billing service). It answers each
// request on a later frame: the user, a price for every product asked about, and purchases FAILED (unpaid) with no
// receipts on restore. Only a test's own call (approve_purchases_for_test, hold_receipts_for_test) changes that.
// PurchaseResponseDelegate is declared by the game's own AmazonIAPManager.cs.
using System;
using System.Collections.Generic;

namespace com.amazon.device.iap.cpt
{
    public delegate void GetProductDataResponseDelegate(GetProductDataResponse eventName);
    public delegate void GetUserDataResponseDelegate(GetUserDataResponse eventName);
    public delegate void GetPurchaseUpdatesResponseDelegate(GetPurchaseUpdatesResponse eventName);

    public sealed class SkuInput { public string Sku { get; set; } }
    public sealed class SkusInput { public List<string> Skus { get; set; } }
    public sealed class ResetInput { public bool Reset { get; set; } }
    public sealed class AmazonUserData { public string UserId { get; set; } }
    public sealed class ProductData { public string Sku { get; set; } public string Price { get; set; } }
    public sealed class PurchaseReceipt { public string ReceiptId { get; set; } public string Sku { get; set; } public string ProductType { get; set; } }
    public sealed class PurchaseResponse { public string Status { get; set; } public PurchaseReceipt PurchaseReceipt { get; set; } }
    public sealed class GetUserDataResponse { public string Status { get; set; } public AmazonUserData AmazonUserData { get; set; } }
    public sealed class GetProductDataResponse { public string Status { get; set; } public Dictionary<string, ProductData> ProductDataMap { get; set; } }
    public sealed class GetPurchaseUpdatesResponse { public string Status { get; set; } public List<PurchaseReceipt> Receipts { get; set; } }

    public interface IAmazonIapV2
    {
        void AddGetProductDataResponseListener(GetProductDataResponseDelegate responseDelegate);
        void AddPurchaseResponseListener(PurchaseResponseDelegate responseDelegate);
        void AddGetUserDataResponseListener(GetUserDataResponseDelegate responseDelegate);
        void AddGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate responseDelegate);
        void GetUserData();
        void Purchase(SkuInput skuInput);
        void GetProductData(SkusInput skusInput);
        void GetPurchaseUpdates(ResetInput resetInput);
    }

    public abstract class AmazonIapV2Impl : IAmazonIapV2
    {
        private static AmazonIapV2Impl s_instance;
        private static bool s_approve_purchases;
        private static readonly List<string> s_held_receipts = new List<string>();

        private GetProductDataResponseDelegate m_product_data_listeners;
        private PurchaseResponseDelegate m_purchase_listeners;
        private GetUserDataResponseDelegate m_user_data_listeners;
        private GetPurchaseUpdatesResponseDelegate m_purchase_updates_listeners;

        public static IAmazonIapV2 Instance
        {
            get { return s_instance ?? (s_instance = new StandIn()); }
        }

        /// <summary>Test only: the store approves the purchases that follow (true) or answers FAILED again.</summary>
        public static void approve_purchases_for_test(bool approve) { s_approve_purchases = approve; }

        /// <summary>Test only: the store holds receipts for these products, returned by GetPurchaseUpdates.</summary>
        public static void hold_receipts_for_test(params string[] skus) { s_held_receipts.Clear(); s_held_receipts.AddRange(skus); }

        public void AddGetProductDataResponseListener(GetProductDataResponseDelegate responseDelegate) { m_product_data_listeners += responseDelegate; }
        public void AddPurchaseResponseListener(PurchaseResponseDelegate responseDelegate) { m_purchase_listeners += responseDelegate; }
        public void AddGetUserDataResponseListener(GetUserDataResponseDelegate responseDelegate) { m_user_data_listeners += responseDelegate; }
        public void AddGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate responseDelegate) { m_purchase_updates_listeners += responseDelegate; }

        public void GetUserData()
        {
            // The user id is fixed, where the real store answers with the signed-in Amazon
            // account.
            var response = new GetUserDataResponse { Status = "SUCCESSFUL", AmazonUserData = new AmazonUserData { UserId = "amazon-stand-in-user" } };
            later(() => m_user_data_listeners?.Invoke(response));
        }

        public void GetProductData(SkusInput skusInput)
        {
            var products = new Dictionary<string, ProductData>();
            // Every SKU gets the same fixed price, even one the store doesn't sell; the real store
            // answers with each product's own price and leaves unknown SKUs out of this map.
            foreach (string sku in skusInput.Skus) products[sku] = new ProductData { Sku = sku, Price = "$0.99" };
            later(() => m_product_data_listeners?.Invoke(new GetProductDataResponse { Status = "SUCCESSFUL", ProductDataMap = products }));
        }

        public void Purchase(SkuInput skuInput)
        {
            var response = s_approve_purchases
                ? new PurchaseResponse { Status = "SUCCESSFUL", PurchaseReceipt = receipt(skuInput.Sku) }
                : new PurchaseResponse { Status = "FAILED" };
            later(() => m_purchase_listeners?.Invoke(response));
        }

        public void GetPurchaseUpdates(ResetInput resetInput)
        {
            // resetInput is ignored, so every call returns all held receipts, each with a newly
            // made ReceiptId. The real store, given Reset false, returns only the updates since
            // the last call.
            var receipts = s_held_receipts.ConvertAll(receipt);
            later(() => m_purchase_updates_listeners?.Invoke(new GetPurchaseUpdatesResponse { Status = "SUCCESSFUL", Receipts = receipts }));
        }

        private static PurchaseReceipt receipt(string sku)
        {
            return new PurchaseReceipt { ReceiptId = Guid.NewGuid().ToString("N"), Sku = sku, ProductType = "ENTITLED" };
        }

        private static void later(Action answer) { StandInFrames.later(answer); }

        private sealed class StandIn : AmazonIapV2Impl { }
    }
}
