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
        public const int FALSCH = 2131099650;
        public const int RICHTIG = 2131099651;
        public const int GEWONNEN = 2131099652;
        public const int VERLOREN = 2131099653;
        public const int ZEIT = 2131099649;
        public const int ZU_LANG = 2131099654;

        public const int AUSWAHL = 2131099648;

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
