/*
 * Stores the range and the activation flag in the default shared preferences under "geo_range" and
 * "geo_activated". Position reads the flag before it starts location updates, and switching the
 * flag on starts them at once.
 */
using Android.Content;
using Android.Preferences;

namespace AndroidInterface
{
    // The nearby-players search range in miles (5 to 200) and whether the position may be used,
    // both kept across starts.
    public class GeoPositionSettings
    {
        public const int MIN_RANGE = 5;
        public const int MAX_RANGE = 200;
        private const int DEFAULT_RANGE = 50;

        private readonly ISharedPreferences prefs;

        public GeoPositionSettings(Context context)
        {
            prefs = PreferenceManager.GetDefaultSharedPreferences(context);
        }

        public int getRange()
        {
            // Returns 50 until a range has been saved.
            return prefs.GetInt("geo_range", DEFAULT_RANGE);
        }

        public void setRange(int range)
        {
            // Clamps before saving: 300 is stored as 200, 1 as 5 and 80 as 80.
            prefs.Edit().PutInt("geo_range", System.Math.Max(MIN_RANGE, System.Math.Min(MAX_RANGE, range))).Commit();
        }

        public bool isActivated()
        {
            return prefs.GetBoolean("geo_activated", false);
        }

        public void setActivated(bool activated)
        {
            prefs.Edit().PutBoolean("geo_activated", activated).Commit();
            if (activated)
                Position.Instance.Start();
        }
    }
}
