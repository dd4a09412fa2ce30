// Small working replacement of the Dalriren settings library: reads the server settings document.
using System;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Dalriren
{
    public class DalrirenException : Exception
    {
        public DalrirenException(string message, Exception inner = null) : base(message, inner) { }
    }

    /// <summary>
    /// The settings document is a JSON file ({"ServerURL": ..., "AuthServer": ...}) named by the
    /// environment variable DALRIREN_SETTINGS, or dalriren-settings.json in the folder given to Initialize.
    /// </summary>
    public class SchlaubayerSettings
    {
        public static readonly SchlaubayerSettings Instance = new SchlaubayerSettings();

        private string appId, folderPath;

        public string ServerURL { get; private set; }
        public string AuthServer { get; private set; }

        public void Initialize(string appId, string version, object sqlitePlatform, string folderPath)
        {
            this.appId = appId;
            this.folderPath = folderPath;
        }

        public async Task<bool> LoadSettingsDOCAsync()
        {
            if (appId == null)
                throw new DalrirenException("not initialized");
            string path = Environment.GetEnvironmentVariable("DALRIREN_SETTINGS") ?? Path.Combine(folderPath ?? "", "dalriren-settings.json");
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(await File.ReadAllTextAsync(path)))
                {
                    ServerURL = doc.RootElement.GetProperty("ServerURL").GetString();
                    AuthServer = doc.RootElement.GetProperty("AuthServer").GetString();
                }
                return true;
            }
            catch (Exception e) when (e is IOException || e is JsonException || e is UnauthorizedAccessException || e is System.Collections.Generic.KeyNotFoundException)
            {
                throw new DalrirenException("settings document " + path + ": " + e.Message, e);
            }
        }
    }
}
