// Stands in for Android.Locations: reports Device.Location (lat, lon) as the provider's fix.
using AndroidStandIn;

namespace Android.Locations;

public class Location : Java.Lang.Object
{
	public Location(string provider) { }
	public double Latitude { get; set; }
	public double Longitude { get; set; }
}

public interface ILocationListener { void OnLocationChanged(Location location); }
public enum Availability { }

public class LocationManager : Java.Lang.Object
{
	public const string GpsProvider = "gps";
	internal LocationManager() { }
	static Location Fix(string provider) => Device.Current.Location is { } l ? new Location(provider) { Latitude = l[0], Longitude = l[1] } : null;
	public Location GetLastKnownLocation(string provider) => Fix(provider);
	// The listener gets the device's fix at once (on the UI thread) when there is one.
	public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
		=> Device.Current.Post(() => { if (Fix(provider) is { } f) listener.OnLocationChanged(f); });
	public void RemoveUpdates(ILocationListener listener) { }
}
