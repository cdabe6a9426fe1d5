using System.Collections.Generic;

/// An app store the offers are bought through.
public interface IIAPPlatform
{
    /// Starts the store: product data, the user, and the purchases made before.
    void init();

    /// Starts a purchase of the offer and returns its pending transaction.
    ITransactionInfo make_purchase(IAPOffer offer, Dictionary<string, string> extra_metrics);

    void debug_consume_product(IAPOffer offer);
}
