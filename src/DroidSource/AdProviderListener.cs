/*
 * Callbacks an ad source uses to report load results and interstitial display outcomes.
 */
namespace DroidSource{
	public interface AdProviderListener
	{
		void onAdFailedToLoad(AdProvider adProvider);

		void onAdLoaded(AdProvider adProvider);

		void onInterstitialShown(AdProvider adProvider, bool success);
	}
}
