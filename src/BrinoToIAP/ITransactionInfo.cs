using System.Collections.Generic;

/// What an offer learns of its purchase transaction.
public interface ITransactionInfo
{
    TransactionResult Status { get; }
    string Error { get; }
    Dictionary<string, string> AdditionalMetrics { get; }
}
