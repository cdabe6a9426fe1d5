/// <summary>
/// The ids the settings may hold for the ad networks; each is named in the settings as it is here.
/// </summary>
public enum ValidAppIDs
{
	ChartboostID,
	ChartboostSignature,
	FacebookAudienceNetworkInterstitialID,
	InMobiBannerID,
	InMobiInterstitialID,
	InMobiIncentivizedID
}
