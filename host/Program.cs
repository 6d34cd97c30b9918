// The host: starts the app at its first scene (or at the scene named on the command line) and
// runs the typed commands from stdin, one a line, until `quit` or the end of input.
using System;
using UnityEngine.Hosting;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The games' score server runs beside the program unless the setting names one.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAMES_SCORE_SERVER")))
                Environment.SetEnvironmentVariable("GAMES_SCORE_SERVER", ScoreServer.ScoreServerStandIn.Start());
            var session = new Session(Console.Out);
            var scene = args.Length > 0 ? args[0] : Scenes.SceneList.First;
            if (!session.Start(scene))
            {
                Console.Error.WriteLine("unknown scene: " + scene + " (scenes: " + string.Join(", ", Engine.SceneNames) + ")");
                return 1;
            }
            string line;
            while (!session.Quit && (line = Console.ReadLine()) != null) session.Run(line);
            session.Run("quit");
            return 0;
        }
    }
}
