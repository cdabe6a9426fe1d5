/*
 * Keeps purchase transactions for a store platform. make_purchase builds a Pending record of type
 * T, holds it as the active transaction and passes it to the subclass. The subclass later ends it
 * through the complete or failed helpers, which set Status and release the slot.
 * invoke_initialized_event records readiness before telling listeners.
 */
using System;
using System.Collections.Generic;

/// Common part of the store platforms: one active transaction at a time, ended by the platform's store answers.
public abstract class IAPPlatformImpl<T> : IIAPPlatform where T : TransactionInfo, new()
{
    protected T m_active_transaction;

    public event Action<bool> on_initialized_event;

    public bool IsInitialized { get; private set; }

    public abstract void init();

    protected abstract void make_purchase_internal(T info);

    public abstract void debug_consume_product(IAPOffer offer);

    public ITransactionInfo make_purchase(IAPOffer offer, Dictionary<string, string> extra_metrics)
    {
        var info = new T();
        info.Offer = offer;
        info.Status = TransactionResult.Pending;
        // A copy, so later changes to the caller's dictionary do not reach the transaction's
        // metrics.
        info.AdditionalMetrics = extra_metrics == null ? null : new Dictionary<string, string>(extra_metrics);
        // Stored before make_purchase_internal runs, so a store answer raised inside that call
        // already finds the transaction; a second purchase started before the first ends replaces
        // it here.
        m_active_transaction = info;
        make_purchase_internal(info);
        return info;
    }

    protected void invoke_initialized_event(bool platform_initialized)
    {
        IsInitialized = platform_initialized;
        if (on_initialized_event != null)
        {
            on_initialized_event(platform_initialized);
        }
    }

    /// Ends the active transaction as successful.
    protected void invoke_purchase_complete_event(IAPOffer offer)
    {
        if (m_active_transaction == null)
        {
            return;
        }
        m_active_transaction.Status = TransactionResult.Successful;
        m_active_transaction = null;
    }

    /// Ends the transaction as failed with the error.
    protected void invoke_purchase_failed_event(T transaction_info, string error)
    {
        if (transaction_info == null)
        {
            return;
        }
        transaction_info.Error = error;
        transaction_info.Status = TransactionResult.Failed;
        // The slot is released only while it still holds this transaction, so a failure for a
        // replaced one leaves the newer purchase active.
        if (transaction_info == m_active_transaction)
        {
            m_active_transaction = null;
        }
    }

    /// Hands the store's receipt to the receipt validator.
    protected void validate_receipt(string receipt, string product_id, T transaction_info, IAPReceiptValidator.Platforms platform)
    {
        IAPReceiptValidator.validate(receipt, product_id, platform, transaction_info.AdditionalMetrics);
    }
}
