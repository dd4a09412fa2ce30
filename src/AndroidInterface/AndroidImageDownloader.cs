using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Graphics;

namespace AndroidInterface
{
    // Downloads an image and decodes it; null when the download or the decoding fails.
    public class AndroidImageDownloader
    {
        private static readonly HttpClient client = new HttpClient();
        private static readonly Dictionary<Uri, Bitmap> cache = new Dictionary<Uri, Bitmap>();

        // With cache the decoded image is kept and handed out again for the same address.
        public async Task<Bitmap> GetImageAsync(Uri uri, bool useCache)
        {
            Bitmap bmp;
            lock (cache)
            {
                if (useCache && cache.TryGetValue(uri, out bmp))
                    return bmp;
            }
            try
            {
                byte[] bytes = await client.GetByteArrayAsync(uri);
                bmp = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
            }
            catch (Exception e)
            {
                Android.Util.Log.Debug("ImageDownloader", "E: " + e.Message);
                return null;
            }
            if (useCache && bmp != null)
            {
                lock (cache)
                    cache[uri] = bmp;
            }
            return bmp;
        }
    }
}
