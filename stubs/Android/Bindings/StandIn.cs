// Stands in for the device side the bindings share: ids the device keeps, posting to the UI thread, activity results.
using System;
using System.IO;
using Android.App;
using Android.Content;
using AndroidStandIn;

namespace Xamarin.Bindings
{
    internal static class StandIn
    {
        static readonly object gate = new object();

        // An id the device keeps across starts: a file under the app's data dir (HOME).
        internal static string KeptId(string name)
        {
            lock (gate)
            {
                string dir = Path.Combine(Device.Current?.DataDir ?? Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".standin");
                string file = Path.Combine(dir, name);
                if (File.Exists(file)) return File.ReadAllText(file).Trim();
                Directory.CreateDirectory(dir);
                string id = Guid.NewGuid().ToString("N");
                File.WriteAllText(file, id);
                return id;
            }
        }

        // Runs an action later on the UI thread (queued, never inline).
        internal static void Post(Action a) => Device.Current.Post(a);

        // Hands a result to the activity as Android does after an activity started for a result finishes.
        internal static void DeliverResult(Activity activity, int requestCode, Result resultCode, Intent data)
            => Device.Current.Post(() => activity.DoActivityResult(requestCode, resultCode, data));
    }
}
