/*
 * Loads an interstitial when asked and shows it as soon as loading finishes, or at the next
 * onResume if the activity was paused at that moment. The listener calls back into showLoaded,
 * which is the only place an ad is shown. The interstitial field holds the one pending ad and is
 * cleared once it is shown, so each loaded ad appears once.
 */
using Android.Gms.Ads;

namespace AndroidInterface
{
    // Interstitial ads for users without premium. A loaded ad is shown unless the activity is
    // paused; disableAds stops all ads once premium is bought.
    public class AdsController
    {
        private const string INTERSTITIAL_AD_UNIT_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";

        private InterstitialAd interstitial;
        private bool paused;
        private bool disabled;

        private class Listener : AdListener
        {
            private readonly AdsController controller;

            public Listener(AdsController controller)
            {
                this.controller = controller;
            }

            public override void OnAdLoaded()
            {
                controller.showLoaded();
            }
        }

        public void onResume()
        {
            paused = false;
            showLoaded();
        }

        public void onPause()
        {
            paused = true;
        }

        public void disableAds()
        {
            disabled = true;
            // With the field cleared, a load still running finds null in showLoaded and its ad is
            // never shown.
            interstitial = null;
        }

        public void showInterstitial(bool premium)
        {
            if (premium || disabled)
                return;
            // A second call replaces an ad still loading, and the older listener then checks this
            // new ad instead.
            interstitial = new InterstitialAd(MainActivity.activity);
            interstitial.AdUnitId = INTERSTITIAL_AD_UNIT_ID;
            interstitial.AdListener = new Listener(this);
            interstitial.LoadAd(new AdRequest.Builder().Build());
        }

        private void showLoaded()
        {
            if (!paused && interstitial != null && interstitial.IsLoaded)
            {
                interstitial.Show();
                // Cleared so that a later onResume does not show the same ad again.
                interstitial = null;
            }
        }
    }
}
