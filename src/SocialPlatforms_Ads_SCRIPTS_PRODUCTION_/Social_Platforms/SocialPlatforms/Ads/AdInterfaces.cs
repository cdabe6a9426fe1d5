/// <summary>
/// Where a banner stands on the screen.
/// </summary>
public enum AdSystemBannerPosition
{
	Top,
	Bottom
}

/// <summary>
/// An adapter that shows full-screen ads.
/// </summary>
public interface IInterstitial
{
	void show(string placement_alias, string placement_id);
	void cache(string placement_alias, string placement_id);
	bool has_cached(string placement_id);
	void on_pause();
	void on_unpause();
	void on_quit();
}

/// <summary>
/// An adapter that shows rewarded ads.
/// </summary>
public interface IIncentivized
{
	void show(string placement_alias, string placement_id);
	void cache(string placement_alias, string placement_id);
	bool has_cached(string placement_id);
	void on_pause();
	void on_unpause();
	void on_quit();
}

/// <summary>
/// An adapter that shows banners.
/// </summary>
public interface IBanner
{
	bool enable(int refresh_frequency_in_sec, AdSystemBannerPosition position, string params_in);
	void disable();
	void show();
	void hide();
	void next();
}
