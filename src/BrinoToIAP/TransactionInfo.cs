using System.Collections.Generic;

/// Common transaction info shared by the IAP platforms.
public abstract class TransactionInfo : ITransactionInfo
{
    /// <summary>
    /// Purchases are polled until this leaves Pending.
    /// </summary>
    public TransactionResult Status { get; set; }
    public IAPOffer Offer { get; set; }
    public string Error { get; set; }
    public Dictionary<string, string> AdditionalMetrics { get; set; }
}
