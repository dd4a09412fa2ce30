// The console that starts the app on the Android stand-in, with the game server stand-in (or one already running).
using System;
using System.Globalization;
using System.IO;
using System.Text.Json;
using AndroidStandIn;

namespace AndroidHost
{
    public static class Program
    {
        const string Usage = "usage: AndroidHost [--server URL --auth URL] [--data DIR] [--location LAT,LON]";

        public static int Main(string[] args)
        {
            string server = null, auth = null, data = null, location = null;
            for (int i = 0; i < args.Length; i++)
            {
                string value() => i + 1 < args.Length ? args[++i] : throw new ArgumentException(Usage);
                switch (args[i])
                {
                    case "--server": server = value(); break;
                    case "--auth": auth = value(); break;
                    case "--data": data = value(); break;
                    case "--location": location = value(); break;
                    default: Console.Error.WriteLine(Usage); return 2;
                }
            }

            GameServer.StandIn standIn = null;
            if (server == null)
            {
                standIn = GameServer.StandIn.StartAsync().GetAwaiter().GetResult();
                server = standIn.ServerURL; auth = standIn.AuthServer;
                Console.WriteLine("server stand-in: --server " + server + " --auth " + auth + "   (give these to a second console to share it)");
            }
            auth ??= server.TrimEnd('/') + "/antenne/";

            data = Path.GetFullPath(data ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".gamesmedia"));
            Directory.CreateDirectory(data);
            string settings = Path.Combine(data, "dalriren-settings.json");
            File.WriteAllText(settings, JsonSerializer.Serialize(new { ServerURL = server, AuthServer = auth }));
            Environment.SetEnvironmentVariable("DALRIREN_SETTINGS", settings);

            using var device = Device.Launch(typeof(AndroidInterface.MainActivity).Assembly, data);
            if (location != null)
            {
                var p = location.Split(',');
                device.Location = new[] { double.Parse(p[0], CultureInfo.InvariantCulture), double.Parse(p[1], CultureInfo.InvariantCulture) };
            }
            Console.Write(device.Screen());

            string line;
            while (!device.Finished && (Console.IsInputRedirected || Prompt()) && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "") continue;
                if (line == "quit") break;
                if (Console.IsInputRedirected) Console.WriteLine("> " + line);
                Console.Write(device.Execute(line));
            }
            standIn?.Dispose();
            return 0;
        }

        static bool Prompt() { Console.Write("> "); return true; }
    }
}
