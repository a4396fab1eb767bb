// The start: runs the game server stand-in on loopback (unless GAME_SERVER names one), points the game
// at it, shows the splash screen up to Connect, then carries out one command a line from standard input.
using System;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            System.IO.Directory.CreateDirectory(Engine.DataPath);
            GameServer local = null;
            if (string.IsNullOrEmpty(server))
            {
                local = GameServer.Start(0, System.IO.Path.Combine(Engine.DataPath, "server.json"));
                server = local.Url;
            }
            Console.WriteLine("game server " + server);
            Shell.Boot(server);
            Console.WriteLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine(Shell.Do(line));
                if (line.Trim() == "quit") break;
            }
            local?.Stop();
        }
    }
}
