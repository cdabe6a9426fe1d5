/*
 * Connects the Amazon IAP v2 plugin to the IAPOffer purchase flow. init registers four response
 * listeners, queues every offer ID and starts both the product-data and user-data requests.
 * Product data comes back in batches of up to REQUEST_LIMIT SKUs. try_init_platform reports
 * success only once the last batch has arrived and a non-empty user ID is stored, and then it
 * requests purchase updates so entitlements are applied again. A purchase sends the offer's SKU.
 * Its response fails m_active_transaction, or adds receipt metrics to it, sends an encrypted
 * receipt for validation and raises completion for the offer that matches the SKU.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// A transaction info class for the Amazon IAP platform.
public class TransactionInfoAmazon : TransactionInfo
{
}


/// A platform implementation to be used with Amazon devices.
/// This is a wrapper for the Amazon Store.
public class IAPPlatformAmazon : IAPPlatformImpl<TransactionInfoAmazon>
{
    /// <summary>
    /// Keys of the JSON payload that validate_purchase builds for receipt validation.
    /// </summary>
    private const string USER_ID_KEY = "user_id";
    private const string PURCHASE_TOKEN_KEY = "purchase_token";
    private const string VERSION_KEY = "version";
    /// <summary>
    /// Largest number of SKUs sent in one GetProductData call. For example, 250 offer IDs give
    /// requests of 100, 100 and 50.
    /// </summary>
    private const int REQUEST_LIMIT = 100;
    private const string AMAZON_IAP_VERSION = "2.0";
    /// <summary>
    /// Strings compared against the plugin's response Status.
    /// </summary>
    private const string STATUS_FAILED = "FAILED";
    private const string STATUS_NOT_SUPPORTED = "NOT_SUPPORTED";
    private const string STATUS_SUCCESS = "SUCCESSFUL";
    private const string STATUS_PARTIAL_SUCCESS = "SUCCESSFUL_WITH_UNAVAILABLE_SKUS";

    /// <summary>
    /// Set only after the final product-data batch is handled. Together with a non-empty m_user_id
    /// it gates try_init_platform.
    /// </summary>
    private bool m_data_request_received = false;
    private string m_user_id = string.Empty;
    /// <summary>
    /// SKUs still waiting to be requested; null means every batch has been sent.
    /// </summary>
    private List<string> m_pending_product_data = null;

    public override void init()
    {
        com.amazon.device.iap.cpt.AmazonIapV2Impl.Instance.AddGetProductDataResponseListener(get_product_data_response_listener);
        com.amazon.device.iap.cpt.AmazonIapV2Impl.Instance.AddPurchaseResponseListener(purchase_response_listener);
        com.amazon.device.iap.cpt.AmazonIapV2Impl.Instance.AddGetUserDataResponseListener(get_user_data_response_listener);
        com.amazon.device.iap.cpt.AmazonIapV2Impl.Instance.AddGetPurchaseUpdatesResponseListener(get_purchase_updates_response_listener);

        // A separate copy of the offer IDs, because request_product_data removes entries from it
        // as batches go out.
        m_pending_product_data = IAPManager.Instance.get_all_offer_ids().ToList();
        request_product_data();
        
        com.amazon.device.iap.cpt.AmazonIapV2Impl.Instance.GetUserData();
    }

    protected override void make_purchase_internal(TransactionInfoAmazon info)
    {
        var input = new com.amazon.device.iap.cpt.SkuInput();
        input.Sku = info.Offer.OfferID;
        
        com.amazon.device.iap.cpt.AmazonIapV2Impl.Instance.Purchase(input);
    }

    private void purchase_response_listener(com.amazon.device.iap.cpt.PurchaseResponse response)
    {
        // Any status other than SUCCESSFUL fails the active transaction, with the raw status
        // string as the error.
        if (response.Status != STATUS_SUCCESS)
        {
            invoke_purchase_failed_event(m_active_transaction, response.Status);
            return;
        }

        var receipt = response.PurchaseReceipt;

        var full_receipt = new Dictionary<string, object>
        {
            { "Event", "StoreReturned" },
            { "Platform", "Amazon" },
            { "Type", receipt.ProductType },
            { "Token", receipt.ReceiptId },
            { "ProductID", receipt.Sku },
        };   
        Metrics.track_event(new MetricEventData("Debug", "CyleBex", "IAP", new Dictionary<string, string>
        {
            { "Value", full_receipt.to_json() }
        }), MetricsLevel.Debug);

        // Validation starts before the completion event. validate_purchase skips validation when
        // there is no active transaction.
        validate_purchase(receipt);

        // The offer is found from the receipt's SKU, not from the active transaction.
        var offer = IAPManager.Instance.get_offer_by_offer_id(receipt.Sku);
        if (offer != null)
        {
            invoke_purchase_complete_event(offer);
        }
        else
        {
            var message = "IAPPlatformAmazon: Received a purchase_event for '" + receipt.Sku + "' but could not find a corresponding IAPOffer!";
            invoke_purchase_failed_event(m_active_transaction, message);
        }    
    }
    
    private void request_product_data()
    {
        if (m_pending_product_data == null)
        {
            return;
        }
        
        var input = new com.amazon.device.iap.cpt.SkusInput();
        // With 150 queued IDs, this call sends entries 0 to 99 and keeps 50. The next call takes
        // the else branch, sends those 50 and clears the queue.
        if (m_pending_product_data.Count > REQUEST_LIMIT)
        {
            input.Skus = m_pending_product_data.GetRange(0, REQUEST_LIMIT);
            m_pending_product_data.RemoveRange(0, REQUEST_LIMIT);
        }
        else
        {
            // The queued list is handed over as it is, and the field is set to null so the next
            // response sees no pending work.
            input.Skus = m_pending_product_data;
            m_pending_product_data = null;
        }
        
        com.amazon.device.iap.cpt.AmazonIapV2Impl.Instance.GetProductData(input);
    }

    private void validate_purchase(com.amazon.device.iap.cpt.PurchaseReceipt amazon_receipt)
    {
        if (m_active_transaction == null)
        {
            var full_receipt = new Dictionary<string, object>
            {
                { "Function", "validate_purchase" },
                { "Event", "NullActiveTransaction" },
                { "Platform", "Amazon" },
            };   
            Metrics.track_event(new MetricEventData("Debug", "CyleBex", "IAP", new Dictionary<string, string>
            {
                { "Value", full_receipt.to_json() }
            }), MetricsLevel.Debug);
            return;
        }
        add_receipt_metrics_to_active_transaction(amazon_receipt);

        // m_user_id is empty here if the user-data response has not arrived yet.
        var receipt_data = new Dictionary<string, string>
        {
            { USER_ID_KEY, m_user_id },
            { PURCHASE_TOKEN_KEY, amazon_receipt.ReceiptId },
            { VERSION_KEY, AMAZON_IAP_VERSION }
        };
        
        // The receipt JSON is encrypted with the SKU as the key, then passed to validate_receipt
        // together with the SKU and the active transaction.
        validate_receipt(receipt: CryptoUtilities.gc_rc4_encrypt(key: amazon_receipt.Sku,
                                                                 source: receipt_data.to_json()),
                         product_id: amazon_receipt.Sku,
                         transaction_info: m_active_transaction,
                         platform: IAPReceiptValidator.Platforms.Amazon);
    }
    
    private void get_product_data_response_listener(com.amazon.device.iap.cpt.GetProductDataResponse response)
    {
        // If any batch fails, initialization is reported as failed and no further batches are
        // requested.
        if (response.Status == STATUS_NOT_SUPPORTED || response.Status == STATUS_FAILED)
        {
            invoke_initialized_event(platform_initialized: false);
            return;
        }
        
        // Sets the store's price text on each offer whose SKU is known; unknown SKUs are skipped.
        foreach (var data in response.ProductDataMap.Values)
        {
            var offer = IAPManager.Instance.get_offer_by_offer_id(data.Sku);
            if (offer != null)
            {
                offer.Price = data.Price;
            }
        }
        
        // Fetches the next batch; only the response to the final batch falls through and sets the
        // ready flag.
        if (m_pending_product_data != null && m_pending_product_data.Count > 0)
        {
            request_product_data();
            return;
        }
        
        m_data_request_received = true;
        try_init_platform();
    }
    
    private void get_purchase_updates_response_listener(com.amazon.device.iap.cpt.GetPurchaseUpdatesResponse response)
    {
        // Any status other than SUCCESSFUL, including partial success, is ignored, so no
        // entitlements are restored.
        if (response.Status != STATUS_SUCCESS)
        {
            return;
        }
        
        bool made_purchase = false;
        // Every receipt for a known offer applies that offer's entitlement actions again;
        // consumables are untouched.
        foreach (var receipt in response.Receipts)
        {
            var offer = IAPManager.Instance.get_offer_by_offer_id(receipt.Sku);
            if (offer != null)
            {
                offer.unlock_entitlements();
                made_purchase = true;
            }
        }
        
        if (made_purchase)
        {
            // Calls the receiver on the manager's GameObject by method name, once no matter how
            // many receipts matched.
            IAPManager.Instance.SendMessage("set_made_purchase_ever_true_receiver");
        }
    }
    
    private void try_init_platform()
    {
        // Both listeners call this method, so the check passes only after the second of the two
        // responses has arrived.
        if (m_data_request_received && !string.IsNullOrEmpty(m_user_id))
        {
            invoke_initialized_event(platform_initialized: true);
            // Request updates to all transactions since app start.
            var input = new com.amazon.device.iap.cpt.ResetInput();
            input.Reset = false;
            com.amazon.device.iap.cpt.AmazonIapV2Impl.Instance.GetPurchaseUpdates(input);
        }
    }
    
    private void get_user_data_response_listener(com.amazon.device.iap.cpt.GetUserDataResponse response)
    {
        // Stored for the validation payload and for the initialization gate.
        m_user_id = response.AmazonUserData.UserId;
        
        try_init_platform();
    }
    
    private void add_receipt_metrics_to_active_transaction(com.amazon.device.iap.cpt.PurchaseReceipt receipt)
    {
        if (m_active_transaction == null)
        {
            return;
        }

        // The token is serialized to JSON and stored as the AdditionalData value.
        var additional_metrics = new Dictionary<string, string>
        {
            { "Token", receipt.ReceiptId },  // nested string
        };
        var metrics = new Dictionary<string, string>
        {
            { "ProductID", receipt.Sku },
            { "Type", receipt.ProductType },
            { "AdditionalData", additional_metrics.to_json() },  // nested dictionary
        };
        
        // If metrics already exist, keys with the same name are overwritten and all other keys are
        // kept.
        if (m_active_transaction.AdditionalMetrics == null)
        {
            m_active_transaction.AdditionalMetrics = metrics;
        }
        else
        {
            foreach (var pair in metrics)
            {
                m_active_transaction.AdditionalMetrics[pair.Key] = pair.Value;
            }
        }
    }
    
    public override void debug_consume_product(IAPOffer offer)
    {
        // Consuming products is not supported on this platform.
    }
}
