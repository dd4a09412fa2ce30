/*
 * Picking a photo opens a system chooser, and a result matching PICK_IMAGE is passed to
 * handlePhotoSelectionResult. That method decodes and scales the image, then uploads it as PNG
 * under GameData.m_lock. It stores the returned avatar_url in GameData.user and redraws both this
 * screen's avatar and the side menu.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Views;
using SharedCodeBase.Model;
using SharedCodeBase.Web;

namespace AndroidInterface
{
    // Sets the avatar from a picked photo, scaled to at most 200x200 and uploaded.
    public class AvatarFragment : BaseFragment, View.IOnClickListener
    {
        /// <summary>
        /// The request code that OnActivityResult matches against.
        /// </summary>
        private const int PICK_IMAGE = 12345;
        /// <summary>
        /// The longest allowed edge in pixels.
        /// </summary>
        private const int MAX_SIZE = 200;

        private AvatarView avatar;
        private Android.Net.Uri imageUri;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_avatar, container, false);
            avatar = view.FindViewById<AvatarView>(Resource.Id.avatar_image);
            avatar.loadSettings(GameData.user);
            view.FindViewById(Resource.Id.avatar_pick).SetOnClickListener(this);
            ((MainActivity)Activity).initActionBar(GetString(Resource.String.avatar_title), Resource.Drawable.icon_home, 0);
            return view;
        }

        public void OnClick(View v)
        {
            Intent intent = new Intent();
            intent.SetType("image/*");
            intent.SetAction(Intent.ActionGetContent);
            Activity.StartActivityForResult(Intent.CreateChooser(intent, "Foto auswählen"), PICK_IMAGE);
        }

        public void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Cancelled picks and results without data are ignored.
            if (requestCode == PICK_IMAGE && resultCode == Result.Ok && data != null && data.Data != null)
                handlePhotoSelectionResult(data.Data, 0);
        }

        public Android.Net.Uri getImageUri()
        {
            return imageUri;
        }

        // attempt 0 is the pick itself: without the storage permission it is asked for (request
        // 14) and MainActivity calls again with attempt 1 once it is granted.
        public async void handlePhotoSelectionResult(Android.Net.Uri uri, int attempt)
        {
            // Stored before opening, so the URI can still be read through getImageUri after the
            // permission request.
            imageUri = uri;
            Bitmap bitmap;
            try
            {
                using (var stream = Activity.ContentResolver.OpenInputStream(uri))
                    bitmap = BitmapFactory.DecodeStream(stream);
            }
            catch (Java.Lang.SecurityException)
            {
                // Only the first attempt asks; a second SecurityException just returns, so the
                // request is never repeated in a loop.
                if (attempt == 0)
                    DroidSource.Permission.checkPermission(Activity, Android.Manifest.Permission.ReadExternalStorage, 14);
                return;
            }
            catch (Exception e)
            {
                showErrorDialog(e);
                return;
            }
            // DecodeStream yields null for content that is not an image.
            if (bitmap == null)
            {
                showErrorDialog(GetString(Resource.String.avatar_no_image));
                return;
            }

            // Example: 800x400 gives min(0.25, 0.5) = 0.25, so the image becomes 200x100; a
            // 150x100 image gives factor 1 and is kept as it is.
            double factor = Math.Min(1.0, Math.Min(MAX_SIZE / (double)bitmap.Width, MAX_SIZE / (double)bitmap.Height));
            if (factor < 1)
                bitmap = ThumbnailUtils.ExtractThumbnail(bitmap, (int)Math.Round(bitmap.Width * factor), (int)Math.Round(bitmap.Height * factor));

            // Held across the upload, so other server work waits for it to finish.
            using (await GameData.m_lock.LockAsync())
            {
                showProgressDialog();
                try
                {
                    using (MemoryStream png = new MemoryStream())
                    {
                        // PNG is lossless, so the quality value has no effect here.
                        bitmap.Compress(Bitmap.CompressFormat.Png, 100, png);
                        // Rewound so that the upload reads the image from its start.
                        png.Position = 0;
                        User updated = await UserManagementClient.uploadAvatar(png);
                        GameData.user.avatar_url = updated.avatar_url;
                    }
                    avatar.loadSettings(GameData.user);
                    // The side menu shows the avatar too, so it is refreshed here as well.
                    activity.sideMenu.refresh = true;
                    activity.sideMenu.refreshView();
                }
                catch (Exception e)
                {
                    showErrorDialog(e);
                }
                // Reached after both success and failure, because the catch does not return.
                hideProgressDialog();
            }
        }

        public override bool onBack()
        {
            changeFragment((int)SideMenuActions.OVERVIEW);
            return true;
        }
    }
}
