/*
 * Each call shows the placeholder first. Then, under GameData.avatar_lock, it looks the URL up in
 * the static images cache and downloads the image only on a miss. A failed download is stored as
 * null, and the lookup treats null as a miss, so the next call tries again.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using SharedCodeBase.Model;

namespace AndroidInterface
{
    // A user's avatar: the image at the user's avatar_url, downloaded once per address into
    // images, or the placeholder.
    public class AvatarView : ImageView
    {
        public static Dictionary<string, Bitmap> images = new Dictionary<string, Bitmap>();

        public AvatarView(Context context) : base(context) { }

        public AvatarView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public async void loadSettings(User user)
        {
            SetImageResource(Resource.Drawable.avatar_placeholder);
            if (user == null || string.IsNullOrEmpty(user.avatar_url))
                return;

            string url = user.avatar_url;
            Bitmap bmp;
            // Holding the lock across the download makes a second view with the same URL wait and
            // then find the image cached.
            using (await GameData.avatar_lock.LockAsync())
            {
                if (!images.TryGetValue(url, out bmp) || bmp == null)
                {
                    bmp = await new AndroidImageDownloader().GetImageAsync(new Uri(url), false);
                    images[url] = bmp;
                }
            }
            // After a failed download the placeholder stays.
            if (bmp != null)
                SetImageBitmap(bmp);
        }
    }
}
