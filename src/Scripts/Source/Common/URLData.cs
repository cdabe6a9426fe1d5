/*
 * Maps an app type to a referral URL or package name for the current platform, reading from a
 * single ScriptableObject asset loaded from Resources. Instance loads the asset on first use and
 * caches it. The lookup methods find the platform entry whose id matches the stored platform name,
 * ignoring case, and then return the first app entry of the requested type. The static properties
 * are shortcuts, each passing one fixed AppType to get_url_by_app_type on Instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Stores playable app urls for referral system
/// based on platform.
/// </summary>
public class URLData : ScriptableObject 
{
	/// <summary>
	/// One serialized row pairing an AppType with its URL and package string; both strings default
	/// to empty rather than null.
	/// </summary>
	[Serializable]
	internal class AppData
	{
		[SerializeField]
		private AppType m_app_type = default(AppType);
		
		[SerializeField]
		private string m_url = string.Empty;

        [SerializeField]
        private string m_package = string.Empty;

		public AppType AppType { get { return this.m_app_type; } }
		
		public string URL { get { return m_url; } }

        public string Package { get { return this.m_package; } }
	}
	
	/// <summary>
	/// Groups the app rows that belong to one platform id, which is the key the lookups compare
	/// against.
	/// </summary>
	[Serializable]
	internal class PlatformAppData
	{
		[SerializeField]
		private AppData[] m_app_data;
		
		[SerializeField]
		private string m_platform_id = string.Empty;
		
		public string Platform { get { return this.m_platform_id; } }
		
		public AppData[] AppData { get { return m_app_data; } }
	}
	
	/// <summary>
	/// Cached asset shared by every static accessor; it stays null while the asset cannot be
	/// loaded.
	/// </summary>
	private static URLData	s_instance;
	
	public static readonly string ASSET_FILE_PATH = "Assets/Resources/URLData.asset";
	/// <summary>
	/// Resources.Load takes a path relative to a Resources folder with no extension, so this name
	/// resolves to the asset at ASSET_FILE_PATH.
	/// </summary>
	public static readonly string ASSET_FILE_NAME = "URLData";
	
	[SerializeField]
	private string 							m_spreadsheet_name = "Uninitialized";
	
	[SerializeField]
	private List<PlatformAppData> 			m_app_data = new List<PlatformAppData>();
	
	/// <summary>
	/// This is cached just for the inspector to use
	/// </summary>
	[SerializeField, HideInInspector]
	private string							m_platform_name = string.Empty;
	
	/// <summary>
	/// Serialized value that decides which platform entry get_url_by_app_type and the one-argument
	/// get_package_by_app_type search.
	/// </summary>
	public string PlatformName { get { return this.m_platform_name; } }
	
	public static URLData Instance {
		
		get
		{
			// When the asset is missing, load_asset returns null and s_instance stays null, so
			// every later access tries to load it again.
			if(s_instance == null)
			{
				s_instance = load_asset ();
			}
			
			return s_instance;
		}
	}
	
	/// <summary>
	/// Loads the singleton from disk 
	/// </summary>
	/// <returns>
	/// A <see cref="URLData"/>
	/// </returns>
	private static URLData load_asset()
	{
		// load from disk if first time
		if(s_instance == null)
		{
			// The as cast gives null both when no asset has this name and when the asset is of
			// another type.
			s_instance = Resources.Load(ASSET_FILE_NAME) as URLData;
			
			// Doesn't exist
			if(s_instance == null)
			{
				return null;
			}
		}
		
		return s_instance;
	}

        
	public string get_url_by_app_type(AppType id)
	{
		// List.Find returns the first match, so if two platform entries share an id (for example
		// "Android" and "android"), only the earlier one is ever searched.
		PlatformAppData platform_app_data = this.m_app_data.Find((x) =>
		{ 
			return x.Platform.Equals(this.PlatformName, StringComparison.OrdinalIgnoreCase); 
		});
		
		if(platform_app_data == null)
		{
			// Null means no platform entry matched. This differs from the empty string returned
			// below, which means the platform exists but has no row for this type.
			return null;
		}
		
		// Rows are scanned in order and the first row with a matching type wins, so duplicate
		// types after it are ignored.
		foreach(AppData app_data in platform_app_data.AppData)
		{
			if(app_data.AppType == id)
			{
				return app_data.URL;
			}
		}
		
		return string.Empty;
	}

    /// <summary>
    /// Uses the stored PlatformName, so it behaves like get_url_by_app_type but returns the package
    /// field.
    /// </summary>
    public string get_package_by_app_type(AppType id)
    {
        return this.get_package_by_app_type(id,this.PlatformName);
    }

    /// <summary>
    /// Lets a caller query another platform's list. For example, platform_name "IOS" matches an
    /// entry stored as "iOS", and the same null and empty returns apply.
    /// </summary>
    public string get_package_by_app_type(AppType id,string platform_name)
    {
        PlatformAppData platform_app_data = this.m_app_data.Find((x) =>
        {
            return x.Platform.Equals(platform_name, StringComparison.OrdinalIgnoreCase);
        });

        if (platform_app_data == null)
        {
            return null;
        }

        foreach (AppData app_data in platform_app_data.AppData)
        {
            if (app_data.AppType == id)
            {
                return app_data.Package;
            }
        }

        return string.Empty;
    }

    public static string BrickBreakerHeroURL
	{
		get
		{
			return Instance.get_url_by_app_type(AppType.BrickBreakerHero);
		}
	}
	
	public static string DogRacerURL
	{
		get
		{
			return Instance.get_url_by_app_type(AppType.DogRacer);
		}
	}
	
	public static string HorseFrenzyURL
	{
		get
		{
			return Instance.get_url_by_app_type(AppType.HorseFrenzy);
		}
	}

	// Coin Dozer URLs For Android & iOS
	
	public static string CoinDozerMarketplaceURL
	{
		// Like every property below, this reads through Instance, so it first loads the asset if
		// it has not been cached yet.
		get
		{
			return Instance.get_url_by_app_type(AppType.CoinDozer);
		}
	}
	
	public static string CoinDozerProURL
	{
		get
		{
			return Instance.get_url_by_app_type(AppType.CoinDozerPro);
		}
	}

    public static string CoinDozerHalloweenURL
    {
        get
        {
            return Instance.get_url_by_app_type(AppType.CoinDozerHalloween);
        }
    }

    public static string CoinDozerHalloweenProURL
    {
        get
        {
            return Instance.get_url_by_app_type(AppType.CoinDozerHalloweenPro);
        }
    }

    public static string CoinDozerSeasonsURL
    {
        get
        {
            return Instance.get_url_by_app_type(AppType.CoinDozerSeasons);
        }
    }

    public static string CoinDozerSeasonsProURL
    {
        get
        {
            return Instance.get_url_by_app_type(AppType.CoinDozerSeasonsPro);
        }
    }

    public static string CoinDozerWorldTourURL
    {
        get
        {
            return Instance.get_url_by_app_type(AppType.CoinDozerWorldTour);
        }
    }

    public static string CoinDozerWorldTourProURL
    {
        get
        {
            return Instance.get_url_by_app_type(AppType.CoinDozerWorldTourPro);
        }
    }

	
	public static string CookieDozerURL
	{
		get
		{
			return Instance.get_url_by_app_type(AppType.CookieDozer);
		}
	}
	
	public static string CookieDozerProURL
	{
		get
		{
			return Instance.get_url_by_app_type(AppType.CookieDozerPro);
		}
	}

    public static string CookieDozerThanksgiving
    {
        get
        {
            return Instance.get_url_by_app_type(AppType.CookieDozerThanksgiving);
        }
    }
	
	public static string FrogTossURL
	{
		get
		{
			return Instance.get_url_by_app_type(AppType.FrogToss);
		}
	}

    public static string PaplinkoURL
    {
        get
        {
            return Instance.get_url_by_app_type(AppType.Paplinko);
        }
    }
	
	public static string PrizeClawURL
	{
		get
		{
			return Instance.get_url_by_app_type(AppType.PrizeClaw);
		}
	}

    public static string PrizeClawTwoURL
    {
        get
        {
            return Instance.get_url_by_app_type(AppType.PrizeClawTwo);
        }
    }

    public static string PrizeClawSeasonsURL
    {
        get
        {
            return Instance.get_url_by_app_type(AppType.PrizeClawSeasons);
        }
    }
	
	public static string SongzURL
	{
		get
		{
			return Instance.get_url_by_app_type(AppType.Songz);
		}
	}

    public static string MoviezURL
    {
        get
        {
            return Instance.get_url_by_app_type(AppType.Moviez);
        }
    }

    public static string SlotzURL
    {
        get
        {
            return Instance.get_url_by_app_type(AppType.Slotz);
        }
    }

    public static string CoinDozerCasinoURL
    {
        get
        {
            return Instance.get_url_by_app_type(AppType.CoinDozerCasino);
        }
    }

    public static string CoinDozerHauntedURL
    {
        get
        {
            return Instance.get_url_by_app_type(AppType.CoinDozerHaunted);
        }
    }

    
	public static string TapsToRichesURL
	{
		get
		{
			return Instance.get_url_by_app_type(AppType.TapsToRiches);
		}
	}
	
	// General URLs for Android & iOS
	
	public static string TermsOfServiceURL
	{
		// These general links are stored as ordinary app rows, so they are resolved per platform
		// in the same way as the game URLs.
		get
		{
			return Instance.get_url_by_app_type(AppType.TermsOfService);
		}
	}
	
	public static string PrivacyPolicyURL
	{
		get
		{
			// The result is null if PrivacyPolicy's platform is absent and empty if its row is
			// absent, so callers may need to check for both.
			return Instance.get_url_by_app_type(AppType.PrivacyPolicy);
		}
	}
}
