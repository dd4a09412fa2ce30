using Android.App;
using Android.Content;
using Android.OS;

namespace AndroidInterface
{
    // The launcher entry: starts MainActivity, handing on the extras it was started with, and
    // leaves the back stack.
    [Activity(MainLauncher = true, NoHistory = true, Icon = "@drawable/ic_launcher")]
    public class StarterActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Intent intent = new Intent(this, typeof(MainActivity));
            if (Intent != null && Intent.Extras != null)
                intent.PutExtras(Intent.Extras);
            StartActivity(intent);
            Finish();
        }
    }
}
