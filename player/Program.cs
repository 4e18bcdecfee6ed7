// The host's part: the one start of the game. Reads one command a line and prints the screen.
using System;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var options = Options.Parse(args);
            if (options == null) return 2;
            var game = new Game(options);
            Console.Out.Write(game.Start());
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                var output = game.Run(line);
                if (output == null) break;
                Console.Out.Write(output);
                Console.Out.Flush();
            }
            return 0;
        }
    }
}
