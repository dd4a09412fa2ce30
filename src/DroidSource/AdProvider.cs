/*
 * Contract for an ad source: it is set up in a view container, loaded, paused, resumed and
 * disabled, and reports results to a listener.
 */
using Android.Content;
using Android.Views;

namespace DroidSource{
	public interface AdProvider{
		void init(Context context, ViewGroup container, bool isTablet);

        void load(Context context);

		void setAdProviderListener(AdProviderListener listener);

		void disable();

		void onPause();

		void onResume();
	}
}
