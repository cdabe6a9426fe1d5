using System;

/// <summary>
/// Base of the game's own house ads, shown by the InternalInterstitialAdapter's waterfalls. A concrete house ad has
/// a public parameterless constructor, says when it can show, and reports its show, clicks and dismissal.
/// </summary>
public abstract class InternalInterstitial
{
	public static event Action<InternalInterstitial> on_show_event;
	public static event Action<InternalInterstitial, string> on_click_event;
	public static event Action<InternalInterstitial> on_dismiss_event;
	public static event Action<InternalInterstitial> on_fail_event;

	/// <summary>
	/// The id the waterfalls name this house ad by.
	/// </summary>
	public abstract string Identifier { get; }

	/// <summary>
	/// The placement it is showing for.
	/// </summary>
	public string PlacementAlias { get; protected set; }

	public abstract bool can_show();

	/// <summary>
	/// Shows the ad for the placement; a house ad that overrides this calls it first.
	/// </summary>
	public virtual void show(string placement_alias, string placement_id)
	{
		PlacementAlias = placement_alias;
		if (on_show_event != null)
		{
			on_show_event(this);
		}
	}

	protected void invoke_click_event(string button_identifier)
	{
		if (on_click_event != null)
		{
			on_click_event(this, button_identifier);
		}
	}

	protected void invoke_dismiss_event()
	{
		if (on_dismiss_event != null)
		{
			on_dismiss_event(this);
		}
	}

	protected void invoke_fail_event()
	{
		if (on_fail_event != null)
		{
			on_fail_event(this);
		}
	}
}
