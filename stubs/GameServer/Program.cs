// Stand-in for the game's own HTTP servers: starts the server on 127.0.0.1 and runs until Ctrl+C. Settings:
// GAME_SERVER_PORT (default 8090), GAME_SERVER_STATE, the folder of the saves, scores and request log (default a
// folder "game-server" in the temp folder), and FIREBASE_DATABASE, the games' shared Firebase database file (gifts).
// The game reaches it with GAME_SERVER_URL=http://127.0.0.1:<port>.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    static class Program
    {
        static void Main()
        {
            int port = int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out int p) ? p : 8090;
            string state = Environment.GetEnvironmentVariable("GAME_SERVER_STATE");
            if (string.IsNullOrEmpty(state)) state = Path.Combine(Path.GetTempPath(), "game-server");
            using var server = new Server(Server.DefaultDataFolder, state, Environment.GetEnvironmentVariable("FIREBASE_DATABASE"));
            server.Start(port);
            Console.WriteLine("Game server stand-in on http://127.0.0.1:" + port + "/ (data " + Server.DefaultDataFolder + ", state and log " + state + ")");
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            stop.Wait();
        }
    }
}
