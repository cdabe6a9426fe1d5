/*
 * Drives in-app purchases on an Amazon build. Two action classes record what a purchase unlocks in
 * static fields. The constructor forces the AppStore id to Amazon and clears those fields, and
 * start_store adds four offers to the IAPManager object by reflection, then starts the game. The
 * tests cover four cases: a store that fails every purchase, offers refused before any store call,
 * purchases approved through the AmazonIapV2Impl test hook, and restore from held receipts.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using com.amazon.device.iap.cpt;
using UnityEngine;
using Xunit;

/// <summary>
/// Each unlock adds get_num_consumables, 100, to s_coins; the Coins offer carries two instances, so
/// one purchase adds 200.
/// </summary>
[IAPOfferActionName("coins")]
public class CoinsAction : IAPOfferActionConsumable
{
    public static int s_coins;
    public override bool initialize(string val) { return true; }
    public override void unlock_from_purchase() { s_coins += get_num_consumables(); }
    public override int get_num_consumables() { return 100; }
}

/// <summary>
/// Unlocks on a purchase and on an update alike; is_entitlement_unlocked reads s_unlocked, so
/// setting that field makes the offer count as already owned.
/// </summary>
[IAPOfferActionName("no_ads")]
public class NoAdsAction : IAPOfferActionEntitlement
{
    public static bool s_unlocked;
    public override bool initialize(string val) { return true; }
    public override void unlock_from_purchase() { s_unlocked = true; }
    public override string get_entitlement_description() { return "No ads"; }
    public override bool unlock_from_update() { s_unlocked = true; return true; }
    protected override bool is_entitlement_unlocked() { return s_unlocked; }
}

public class PurchaseTests : GameTest
{
    private readonly List<string> m_events = new List<string>();
    private IAPOffer m_coins;
    private IAPOffer m_no_ads;

    public PurchaseTests()
    {
        start_web_stand_in();
        // An Amazon build: the settings say AppStore=Amazon.
        AppIDs.get_string_id("AppStore");
        ((Dictionary<string, string>)typeof(AppIDs).GetField("s_ids", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))["AppStore"] = "Amazon";
        // These statics are cleared here so that each test starts with no coins and no
        // entitlement, whatever an earlier test left.
        CoinsAction.s_coins = 0;
        NoAdsAction.s_unlocked = false;
    }

    /// <summary>Sets an offer's serialized fields, as the game does in the editor.</summary>
    private IAPOffer offer(string name, string id, bool enabled, params IAPOfferAction[] actions)
    {
        // The offers are components on IAPManager's own GameObject, added before start_game; their
        // order matters, because GetComponents index 3 is the fourth added, Broken.
        var offer = IAPManager.Instance.gameObject.AddComponent<IAPOffer>();
        foreach (var field in new Dictionary<string, object> { { "m_name", name }, { "m_offer_id", id }, { "m_enabled", enabled }, { "m_offer_actions", new List<IAPOfferAction>(actions) } })
        {
            typeof(IAPOffer).GetField(field.Key, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(offer, field.Value);
        }
        offer.on_purchase_successful_event += (o) => m_events.Add("bought " + o.Name);
        offer.on_purchase_failed_event += (o, error) => m_events.Add("failed " + o.Name + ": " + error);
        return offer;
    }

    private void start_store()
    {
        // Sale is disabled and Broken has an empty offer id; both exist so that their purchases
        // fail with their own messages.
        m_coins = offer("Coins", "coins.100", true, ScriptableObject.CreateInstance<CoinsAction>(), ScriptableObject.CreateInstance<CoinsAction>());
        m_no_ads = offer("No Ads", "no.ads", true, ScriptableObject.CreateInstance<NoAdsAction>());
        offer("Sale", "sale.pack", false);
        offer("Broken", "", true);
        start_game();
        // Half a second of frames lets the store start and fill in prices before a test buys
        // anything.
        run(0.5f);
    }

    [Fact]
    public void unpaid_store_fails_the_purchase()
    {
        start_store();
        Assert.Equal("$0.99", m_coins.Price);
        Assert.Contains("IAPManager: initializing the Amazon store platform", Log);
        // Without the approve hook the store fails the purchase: the result is Pending at first
        // and Failed after more frames, and no coins are added.
        ITransactionInfo info = m_coins.purchase();
        Assert.Equal(TransactionResult.Pending, info.Status);
        run(0.5f);
        Assert.Equal(TransactionResult.Failed, info.Status);
        Assert.Equal(new[] { "failed Coins: FAILED" }, m_events);
        Assert.Equal(0, CoinsAction.s_coins);
    }

    [Fact]
    public void offers_that_cannot_be_bought_fail_at_once()
    {
        start_store();
        NoAdsAction.s_unlocked = true;
        // Refused offers return null and raise their failure event at once, in call order, with no
        // frames run.
        Assert.Null(IAPManager.Instance.get_offer_by_offer_id("sale.pack").purchase());
        Assert.Null(IAPManager.Instance.GetComponents<IAPOffer>()[3].purchase());
        Assert.Null(m_no_ads.purchase());
        Assert.Equal(new[] { "failed Sale: Offer Sale ID sale.pack unavailable for purchase", "failed Broken: No offer ID found for IAPOffer Broken",
                             "failed No Ads: Offer No Ads ID no.ads unavailable for purchase" }, m_events);
    }

    [Fact]
    public void approved_purchase_unlocks_the_offer_actions()
    {
        start_store();
        // With approval on, one Coins purchase runs both actions: 2 × 100 = 200.
        AmazonIapV2Impl.approve_purchases_for_test(true);
        ITransactionInfo coins = m_coins.purchase();
        run(0.5f);
        Assert.Equal(TransactionResult.Successful, coins.Status);
        Assert.Equal(200, CoinsAction.s_coins);
        m_no_ads.purchase();
        run(0.5f);
        Assert.True(NoAdsAction.s_unlocked);
        // Once the entitlement is unlocked, a second purchase is refused like any unavailable
        // offer.
        Assert.Null(m_no_ads.purchase());
        Assert.Equal(new[] { "bought Coins", "bought No Ads", "failed No Ads: Offer No Ads ID no.ads unavailable for purchase" }, m_events);
        // Consumable and entitlement info are read only after the log shows the receipt check;
        // coins are keyed by action name with the 200 total, and the no_ads entry lists its
        // description.
        run_until(() => Log.Contains("ReceiptValid/"));
        Assert.Equal(new Dictionary<string, int> { { "coins", 200 } }, m_coins.get_consumable_info());
        Assert.Equal(new[] { "No ads" }, m_no_ads.get_entitlement_info()["no_ads"]);
    }

    [Fact]
    public void restore_unlocks_entitlements_and_remembers_the_purchase()
    {
        // The receipt is held before the store starts, so the startup restore finds no.ads and
        // unlocks it without any purchase call.
        AmazonIapV2Impl.hold_receipts_for_test("no.ads");
        start_store();
        Assert.True(NoAdsAction.s_unlocked);
        Assert.True(IAPManager.Instance.MadePurchaseEver);
        // MadePurchaseEver is still true after the restart, which clears statics but keeps the
        // persistent data folder.
        restart();
        Assert.True(IAPManager.Instance.MadePurchaseEver);
    }
}
