using System;
using System.Collections.Generic;
using UnityEngine;

/// Represents a product that can be purchased by the player. Not specific to a platform.
/// Contains:
/// 1. an id to make the purchase.
/// 2. the name and price of the offer.
/// 3. a list of actions that put into effect only when a purchase is successful.
///    For example, a list of goods or items that will be awarded.
/// 4. optionally, entitlement actions which are bestowed to the player after the purchase.
public sealed class IAPOffer : MonoBehaviour
{
	/// <summary>
	/// Must be set through set_iap_platform before purchase gets past its ID and availability
	/// checks, and before debug_consume_offer, since both call it without a null check.
	/// </summary>
	IIAPPlatform m_iap_platform;
	
	// Events that are invoked on successful and failed purchase.
	public event Action<IAPOffer> on_purchase_successful_event;
	public event Action<IAPOffer, String> on_purchase_failed_event;
	
    [SerializeField] bool m_enabled = false;
    [SerializeField] string m_name = string.Empty;           // This is name of the offer that will be displayed to the user.
    [SerializeField] string m_offer_id = string.Empty;       // This is the product ID used by the app store to identify the product.
		[SerializeField] string m_usd_price = string.Empty;         // This is a dollar-based price string that will be set per region in the app store.
    [SerializeField] List<IAPOfferAction> m_offer_actions = new List<IAPOfferAction>();     // These are the actions that are performed in case of a successful purchase.
		
		string m_price = string.Empty; // The text of this price will be set in the app store per locale.
    public double m_price_in_local_currency;  // This will also be set per locale in the app store.
    public string m_currency_code = string.Empty; // This will also be set per locale in the app store.

    public string Name { get{ return m_name; }}
    public string OfferID { get{ return m_offer_id; }}
    public string Price { get{ return m_price; } set { m_price = value;} }
		public string USDPrice { get{ return m_usd_price; } set { m_usd_price = value;} }
	public double PriceInLocalCurrency { get { return m_price_in_local_currency; } set{ m_price_in_local_currency = value; } }
	public string CurrencyCode { get { return m_currency_code; } set{ m_currency_code = value; }}
	public bool OfferEnabled { get{ return m_enabled; } set { m_enabled = value; } }
    
    public void set_iap_platform(IIAPPlatform platform)
    {
        m_iap_platform = platform;
    }

    /// <summary>
    /// Returns null when the offer has no ID or is unavailable, after raising the failed event.
    /// PurchaseInitiated is tracked before those checks, so every call logs an initiation.
    /// </summary>
    public ITransactionInfo purchase(Dictionary<string, string> extra_metrics = null)
    {
        var metrics = new Dictionary<string, string>
        {
            { "Offer", Name }
        };
        if (extra_metrics != null)
        {
            foreach (var pair in extra_metrics)
            {
                // Keys already present win, so an "Offer" entry in extra_metrics cannot replace
                // this offer's name.
                if (metrics.ContainsKey(pair.Key)) { continue; }
                metrics.Add(pair.Key, pair.Value);
            }
        }
        Metrics.track_event(new MetricEventData("PurchaseInitiated", "Monetization", "IAP", metrics), MetricsLevel.Vital);

        if (string.IsNullOrEmpty(m_offer_id))
        {
            string message = "No offer ID found for IAPOffer " + Name;
            invoke_purchase_failed_event(message, extra_metrics);
            return null;
        }

        if (!available_for_purchase())
        {
            string message = "Offer " + Name + " ID " + OfferID + " unavailable for purchase";
            invoke_purchase_failed_event(message, extra_metrics);
            return null;
        }
        
        // Calling make_purchase must return a valid initialized transaction info.
				ITransactionInfo info = m_iap_platform.make_purchase(this, extra_metrics);
        // StartCoroutine needs this component's GameObject to be active. The coroutine reads info
        // without a null check, so make_purchase must not return null.
        StartCoroutine(purchase_coroutine(info));
        
        return info;
    }
    
    /// <summary>
    /// Polls once per frame while Pending. Any other status than Successful counts as a failure,
    /// and the platform's AdditionalMetrics are forwarded to the failure event.
    /// </summary>
    IEnumerator<YieldInstruction> purchase_coroutine(ITransactionInfo info)
    {
        // Wait until this transaction is complete.
        while (info.Status == TransactionResult.Pending)
        {
            yield return new WaitForEndOfFrame();
        }
        
        if (info.Status == TransactionResult.Successful)
        {
            // Rewards are applied before listeners are notified, so success handlers already see
            // the unlocked goods.
            unlock();
            invoke_purchase_successful_event();
        }
        else
        {
            invoke_purchase_failed_event(info.Error, info.AdditionalMetrics);
        }
        
        yield break;
    }
    
    /// <summary>
    /// Applies every action in list order with no availability check; callers decide whether the
    /// purchase happened.
    /// </summary>
    public void unlock()
    {
        foreach (IAPOfferAction action in m_offer_actions)
        {
            action.unlock_from_purchase();
        }
    }

    /// <summary>
    /// True as soon as one action derives from IAPOfferActionEntitlement; an empty list gives
    /// false.
    /// </summary>
    public bool has_entitlements()
    {
        foreach (IAPOfferAction action in m_offer_actions)
        {
            var entitlement_action = action as IAPOfferActionEntitlement;
            if (entitlement_action != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Used when replaying receipts from purchase updates. Consumable actions are skipped, so a
    /// replayed receipt grants no goods, only entitlements.
    /// </summary>
    public void unlock_entitlements()
    {
        foreach (IAPOfferAction action in m_offer_actions)
        {
            var entitlement_action = action as IAPOfferActionEntitlement;
            if (entitlement_action != null)
            {
                entitlement_action.unlock_from_update();
            }
        }
    }

    void invoke_purchase_successful_event()
    {
        if (on_purchase_successful_event != null)
        {
            on_purchase_successful_event(this);
        }
    }

    void invoke_purchase_failed_event(string error, Dictionary<string, string> extra_metrics)
    {
        // Listeners run before the failure is tracked.
        if (on_purchase_failed_event != null)
        {
            on_purchase_failed_event(this, error);
        }

        // "Error" and "Offer" are added first, so same-named keys in extra_metrics are ignored. A
        // null error is stored as a null value.
        var metrics = new Dictionary<string, string>
        {
            { "Error", error },
            { "Offer", Name }
        };
        if (extra_metrics != null)
        {
            foreach (var pair in extra_metrics)
            {
                if (metrics.ContainsKey(pair.Key)) { continue; }
                metrics.Add(pair.Key, pair.Value);
            }
        }
        Metrics.track_event(new MetricEventData("PurchaseFailed", "Monetization", "IAP", metrics), MetricsLevel.Vital);
    }

    /// Returns true if the offer is enabled and every one of its actions allows the purchase.
		public bool available_for_purchase()
    {
        if (!OfferEnabled)
        {
            return false;
        }

        // With no actions, an enabled offer is always available. An entitlement action returns
        // false once owned, which blocks the whole offer.
        foreach (IAPOfferAction action in m_offer_actions)
        {
            if (!action.can_purchase())
            {
                return false;
            }
        }
        
        return true;
    }

    /// <summary>
    /// Sums consumable counts per attribute name. Example: "Gems" 50, "Gems" 25 and an entitlement
    /// with 0 give {Gems: 75}. A zero count adds no new key, and actions without the name attribute
    /// share the string.Empty key.
    /// </summary>
    public Dictionary<string, int> get_consumable_info()
    {
        var consumables = new Dictionary<string, int>();
        foreach (IAPOfferAction action in m_offer_actions)
        {
            string attribute_name = action.get_attribute_name();
            int num_consumables = action.get_num_consumables();
            int current_consumables = 0;
            
            if (consumables.TryGetValue(attribute_name, out current_consumables))
            {
                current_consumables += num_consumables;
                consumables[attribute_name] = current_consumables;
            }
            else if (num_consumables != 0)
            {
                consumables.Add(attribute_name, num_consumables);
            }
        }
        
        return consumables;
    }

    /// <summary>
    /// Groups entitlement descriptions by attribute name in action order. Null or empty
    /// descriptions are left out, so consumable actions never appear.
    /// </summary>
    public Dictionary<string, List<string>> get_entitlement_info()
    {
        var entitlements = new Dictionary<string, List<string>>();
        foreach (IAPOfferAction action in m_offer_actions)
        {
            string attribute_name = action.get_attribute_name();
            string entitlement_description = action.get_entitlement_description();
            List<string> current_entitlements_list = null;

            if (!string.IsNullOrEmpty(entitlement_description) && entitlements.TryGetValue(attribute_name, out current_entitlements_list))
            {
                current_entitlements_list.Add(entitlement_description);
            }
            else if (!string.IsNullOrEmpty(entitlement_description))
            {
                current_entitlements_list = new List<string>();
                current_entitlements_list.Add(entitlement_description);
                entitlements.Add(attribute_name, current_entitlements_list);
            }
        }
        
        return entitlements;
    }

    /// <summary>
    /// Calls to this method are compiled only when UNITY_EDITOR or DEBUG is defined; elsewhere the
    /// call sites are removed.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("DEBUG")]
    public void debug_consume_offer()
    {
        m_iap_platform.debug_consume_product(this);
    }
}
