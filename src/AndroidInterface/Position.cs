/*
 * The single shared instance needs Initialize with the activity and settings before Start can run,
 * because Start uses both of them and the location manager taken there. Start registers this
 * object for GPS updates and sends the last known fix at once. Each fix is posted to
 * UserManagementClient, and Stop removes the registration.
 */
using System;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using SharedCodeBase.Auth;
using SharedCodeBase.Web;

namespace AndroidInterface
{
    // Sends the device's position to the server while the location permission (request 15) is
    // granted and the setting is on, so that other players can find this one nearby.
    public class Position : Java.Lang.Object, ILocationListener
    {
        public static readonly Position Instance = new Position();

        private Activity activity;
        private GeoPositionSettings settings;
        private LocationManager locationManager;

        public void Initialize(Activity activity, GeoPositionSettings settings)
        {
            this.activity = activity;
            this.settings = settings;
            locationManager = (LocationManager)activity.GetSystemService(Context.LocationService);
        }

        public void Start()
        {
            if (!DroidSource.Permission.checkPermission(activity, Android.Manifest.Permission.AccessFineLocation, 15) || !settings.isActivated())
                return;
            // Asks for at most one update per 60000 ms and only after a move of 100 m, through
            // Android's minTime and minDistance parameters.
            locationManager.RequestLocationUpdates(LocationManager.GpsProvider, 60000, 100, this);
            Location last = locationManager.GetLastKnownLocation(LocationManager.GpsProvider);
            // Sends a known fix right away instead of waiting for the next update.
            if (last != null)
                OnLocationChanged(last);
        }

        public void Stop()
        {
            locationManager.RemoveUpdates(this);
        }

        public async void OnLocationChanged(Location location)
        {
            // Without an auth token, as before login, fixes are dropped and not sent.
            if (string.IsNullOrEmpty(Authentication.Instance.authToken))
                return;
            try
            {
                await UserManagementClient.updatePosition(location.Latitude, location.Longitude);
            }
            catch (Exception e)
            {
                // Failures are only logged, and the next fix tries again.
                Android.Util.Log.Debug("Position", "E: " + e.Message);
            }
        }

        public void OnProviderDisabled(string provider) { }

        public void OnProviderEnabled(string provider) { }

        public void OnStatusChanged(string provider, Availability status, Bundle extras) { }
    }
}
