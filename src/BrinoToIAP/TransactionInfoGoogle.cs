using UnityEngine;

/// A transaction info class for the Google Play IAP platform.
public class TransactionInfoGoogle : TransactionInfo
{
    /// Additional class members needed by Google Play to make a purchase.
    public GoogleSkuInfo SKUInfo { get; set; }
}
