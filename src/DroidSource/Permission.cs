using Android.App;
using Android.Support.V4.App;
using Android.Support.V4.Content;

namespace DroidSource
{
    public static class Permission
    {
        // True when the permission is held; otherwise asks for it and returns false. The answer
        // arrives in the activity's OnRequestPermissionsResult with this request code.
        public static bool checkPermission(Activity activity, string permission, int requestCode)
        {
            if (ContextCompat.CheckSelfPermission(activity, permission) == Android.Content.PM.Permission.Granted)
                return true;
            ActivityCompat.RequestPermissions(activity, new string[] { permission }, requestCode);
            return false;
        }
    }
}
