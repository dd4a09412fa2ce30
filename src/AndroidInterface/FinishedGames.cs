using System.Collections.Generic;
using Android.Content;
using Android.Preferences;
using Newtonsoft.Json;

namespace AndroidInterface
{
    // Games that a push reported as finished, kept until the overview has shown them.
    public class FinishedGames
    {
        private const string KEY = "finished_games";

        private class Entry
        {
            public string text;
        }

        private readonly ISharedPreferences prefs;

        public FinishedGames(Context context)
        {
            prefs = PreferenceManager.GetDefaultSharedPreferences(context);
        }

        private List<Entry> load()
        {
            return JsonConvert.DeserializeObject<List<Entry>>(prefs.GetString(KEY, "[]"));
        }

        // didWin is not kept: the overview shows the status text only.
        public void add(string text, bool didWin)
        {
            lock (typeof(FinishedGames))
            {
                List<Entry> entries = load();
                entries.Add(new Entry { text = text });
                prefs.Edit().PutString(KEY, JsonConvert.SerializeObject(entries)).Commit();
            }
        }

        // The status texts of all entries, which are removed.
        public List<string> takeAll()
        {
            lock (typeof(FinishedGames))
            {
                List<string> texts = load().ConvertAll(e => e.text);
                prefs.Edit().Remove(KEY).Commit();
                return texts;
            }
        }
    }
}
