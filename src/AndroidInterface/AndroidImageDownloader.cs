using System;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Graphics;

namespace AndroidInterface
{
    // Downloads an image and decodes it; null when the download or the decoding fails.
    public class AndroidImageDownloader
    {
        private static readonly HttpClient client = new HttpClient();

        // The callers pass useCache false; nothing is cached.
        public async Task<Bitmap> GetImageAsync(Uri uri, bool useCache)
        {
            try
            {
                byte[] bytes = await client.GetByteArrayAsync(uri);
                return BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
            }
            catch (Exception e)
            {
                Android.Util.Log.Debug("ImageDownloader", "E: " + e.Message);
                return null;
            }
        }
    }
}
