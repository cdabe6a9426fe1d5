using System.Collections;

/// <summary>
/// Base of the ad network adapters: each names itself, starts with the name of the object that receives its
/// messages, and makes the platform's ads.
/// </summary>
public abstract class AdWrapperBase
{
	public abstract string get_identity();

	public abstract void initialize(string callback_handler);

	public abstract void shutdown();

	public virtual void enable_test_mode()
	{
	}

	public virtual void create_platform_banner(Hashtable value_table)
	{
	}

	public abstract void create_platform_interstitial(Hashtable value_table);

	public virtual void create_platform_incentivized(Hashtable value_table)
	{
	}
}
