/// <summary>
/// The apps and pages URLData holds a store URL and a package for. The numbers are saved in the URLData asset.
/// </summary>
public enum AppType
{
	BrickBreakerHero,
	DogRacer,
	HorseFrenzy,
	CoinDozer,
	CoinDozerPro,
	CoinDozerHalloween,
	CoinDozerHalloweenPro,
	CoinDozerSeasons,
	CoinDozerSeasonsPro,
	CoinDozerWorldTour,
	CoinDozerWorldTourPro,
	CookieDozer,
	CookieDozerPro,
	CookieDozerThanksgiving,
	FrogToss,
	Paplinko,
	PrizeClaw,
	PrizeClawTwo,
	PrizeClawSeasons,
	Songz,
	Moviez,
	Slotz,
	CoinDozerCasino,
	CoinDozerHaunted,
	TapsToRiches,
	TermsOfService,
	PrivacyPolicy
}
