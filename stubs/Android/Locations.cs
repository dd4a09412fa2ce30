// Stands in for Android.Locations: reports Device.Location (lat, lon) as the provider's fix.
using System;
using System.Collections.Generic;
using Android.OS;
using AndroidStandIn;

namespace Android.Locations
{
    public partial class Location : Java.Lang.Object
    {
        public Location(string provider) { }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public partial interface ILocationListener
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }
    public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

    public partial class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";
        internal LocationManager() { }
        static Location Fix(string provider)
        {
            var l = Device.Current.Location;
            return l == null ? null : new Location(provider) { Latitude = l[0], Longitude = l[1] };
        }
        public Location GetLastKnownLocation(string provider) => Fix(provider);
        /// <summary>Registers the listener; it gets the device's fix at once (on the UI thread) when there is one.</summary>
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            Device.Current.Post(() => { var f = Fix(provider); if (f != null) listener.OnLocationChanged(f); });
        }
        public void RemoveUpdates(ILocationListener listener) { }
    }
}
