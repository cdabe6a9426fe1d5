using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// Owns the offers (the IAPOffer components the game configures on its object) and the store platform they are
/// bought through.
public class IAPManager : MonoBehaviour
{
    private const string MANAGER_OBJECT_NAME = "IAPManager";
    private const string MADE_PURCHASE_EVER_KEY = "IAPManager::MadePurchaseEver";

    private static IAPManager s_instance = null;
    private IIAPPlatform m_platform = null;

    public static IAPManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject game_object = GameObject.Find(MANAGER_OBJECT_NAME);
                if (game_object == null)
                {
                    game_object = new GameObject(MANAGER_OBJECT_NAME);
                }
                s_instance = game_object.GetComponent<IAPManager>();
                if (s_instance == null)
                {
                    s_instance = game_object.AddComponent<IAPManager>();
                }
                DontDestroyOnLoad(game_object);
            }
            return s_instance;
        }
    }

    public IIAPPlatform Platform { get { return m_platform; } }

    /// Whether a purchase was ever made on this device, remembered across restarts.
    public bool MadePurchaseEver { get { return PlayerPrefs.GetInt(MADE_PURCHASE_EVER_KEY, 0) == 1; } }

    /// Picks the store platform of this build, hands it to every offer and starts it.
    public void init()
    {
        if (m_platform != null)
        {
            return;
        }
        if (!Platforms.IsAmazon)
        {
            Debug.Log("IAPManager: no store platform for this build");
            return;
        }
        m_platform = new IAPPlatformAmazon();
        foreach (IAPOffer offer in GetComponents<IAPOffer>())
        {
            offer.set_iap_platform(m_platform);
        }
        Debug.Log("IAPManager: initializing the Amazon store platform");
        m_platform.init();
    }

    public IEnumerable<string> get_all_offer_ids()
    {
        return GetComponents<IAPOffer>().Select(offer => offer.OfferID).Where(id => !string.IsNullOrEmpty(id));
    }

    public IAPOffer get_offer_by_offer_id(string offer_id)
    {
        return GetComponents<IAPOffer>().FirstOrDefault(offer => offer.OfferID == offer_id);
    }

    private void set_made_purchase_ever_true_receiver()
    {
        PlayerPrefs.SetInt(MADE_PURCHASE_EVER_KEY, 1);
    }
}
