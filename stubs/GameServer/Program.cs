// Starts the game server stand-in alone and prints its two base addresses: dotnet run --project stubs/GameServer [--port N]
using System;
int at = Array.IndexOf (args, "--port");
var server = await GameServer.StandIn.StartAsync (at >= 0 ? int.Parse (args [at + 1]) : 0);
Console.WriteLine ("ServerURL:  " + server.ServerURL);
Console.WriteLine ("AuthServer: " + server.AuthServer);
await server.WaitForShutdownAsync ();
