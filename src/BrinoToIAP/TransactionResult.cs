/// The state of a purchase transaction.
public enum TransactionResult
{
    Pending,
    Successful,
    Failed
}
