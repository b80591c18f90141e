using System;

namespace Host
{
    // Starts the game and feeds it typed lines from standard input (a file works too).
    public static class Program
    {
        public static void Main(string[] args)
        {
            string prefs = Environment.GetEnvironmentVariable("COW_PREFS");
            Console.Write(Game.Start(string.IsNullOrEmpty(prefs) ? "playerprefs.json" : prefs));
            string line;
            while (!Game.Finished && (line = Console.ReadLine()) != null)
            {
                if (Console.IsInputRedirected && line.Trim().Length > 0)
                {
                    Console.WriteLine("> " + line);
                }
                Console.Write(Game.Execute(line));
            }
        }
    }
}
