/*
 * Sends a store receipt to the game server as a ValidateReceipt call. When the call finishes, it
 * tracks ReceiptValid or ReceiptInvalid as a vital Monetization metric. That metric carries the
 * transaction's metrics plus the product, platform and server code. The nested call keeps the
 * receipt fields from construction and copies them into its form each time it is invoked.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// Checks store receipts with the game server and tracks its answer as a metric.
public static class IAPReceiptValidator
{
    public enum Platforms
    {
        Amazon
    }

    public static void validate(string receipt, string product_id, Platforms platform, Dictionary<string, string> transaction_metrics)
    {
        var call = new ValidateReceipt(UserIDs.get_user_id(), receipt, product_id, platform);
        call.OnFinished += (obj) =>
        {
            // A fresh dictionary, so adding these keys never alters the transaction's own metrics;
            // a null set starts empty.
            var metrics = transaction_metrics == null ? new Dictionary<string, string>() : new Dictionary<string, string>(transaction_metrics);
            metrics["ProductID"] = product_id;
            metrics["Platform"] = platform.ToString();
            metrics["ServerCode"] = call.ServerCode.ToString();
            // Any code but Success, including the ServerUnreachable the call starts with, counts
            // as invalid.
            string event_name = call.ServerCode == DataServerCall.VerificationCodes.Success ? "ReceiptValid" : "ReceiptInvalid";
            Metrics.track_event(new MetricEventData(event_name, "Monetization", "IAP", metrics), MetricsLevel.Vital);
        };
        // The handler is attached before the call starts, so a finish raised during the call is
        // still tracked.
        call.invoke_api_action();
    }

    /// The game server's receipt check: the server answers Status 0 for a valid receipt.
    private class ValidateReceipt : DataServerCall
    {
        private const string ACTION_TYPE = "ValidateReceipt";
        private const string RECEIPT_KEY = "Receipt";
        private const string PRODUCT_ID_KEY = "ProductId";
        private const string PLATFORM_KEY = "Platform";

        private readonly Hashtable m_receipt_data = new Hashtable();

        public ValidateReceipt(string user_id, string receipt, string product_id, Platforms platform)
        {
            PlayerId = user_id;
            m_receipt_data[RECEIPT_KEY] = receipt;
            m_receipt_data[PRODUCT_ID_KEY] = product_id;
            m_receipt_data[PLATFORM_KEY] = platform.ToString();
            ServerUrl = BaseUrl + POST_PATH;
            ServerCode = VerificationCodes.ServerUnreachable;
        }

        public override bool invoke_api_action()
        {
            Hashtable form = get_base_hashtable();
            form[ACTION_KEY] = ACTION_TYPE;
            foreach (DictionaryEntry entry in m_receipt_data)
            {
                form[entry.Key] = entry.Value;
            }
            m_server_data[SEND_DATA_KEY] = form;
            AttemptCount++;
            return Connect();
        }

        protected override void process_server_response(Hashtable ret_data)
        {
            // Base handling of the answer runs first, and the call is marked finished only after
            // it.
            base.process_server_response(ret_data);
            call_finished();
        }
    }
}
