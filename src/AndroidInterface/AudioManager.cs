using Android.Content;
using Android.Media;
using Android.Preferences;

namespace AndroidInterface
{
    public class AudioManager
    {
        /// <summary>
        /// Raw resource ids passed to MediaPlayer.Create in StartPlayer.
        /// </summary>
        public const int FALSCH = Resource.Raw.falsch;
        public const int RICHTIG = Resource.Raw.richtig;
        public const int GEWONNEN = Resource.Raw.gewonnen;
        public const int VERLOREN = Resource.Raw.verloren;
        public const int ZEIT = Resource.Raw.zeit;
        public const int ZU_LANG = Resource.Raw.zu_lang;

        public const int AUSWAHL = Resource.Raw.auswahl;

        protected static MediaPlayer player;

        /// <summary>
        /// Each call stops and releases the previous player and creates a new one. The player is
        /// created even with sound off. The setting is read on every call, so the toggle applies at
        /// once.
        /// </summary>
        public static void StartPlayer(int id)
        {
            if (player != null)
            {
                AudioManager.player.Stop();
                AudioManager.player.Release();
            }
            player = MediaPlayer.Create(MainActivity.activity, id);
             ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(MainActivity.activity);
             if (prefs.GetBoolean("sound",true)) player.Start();
        }

        public static void StopPlayer()
        {
            if (player != null)
            {
                player.Stop();
            }
        }
    }
}
