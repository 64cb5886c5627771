// Stand-in for the Android device: starts the app and runs the commands typed on stdin, one a line.
using System;

namespace AndroidHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var stdout = Console.Out;
            var device = Device.Start(args);
            string line;
            while (!device.Ended && (line = Console.ReadLine()) != null)
            {
                // A transcript read from a file shows each command before what it printed.
                if (Console.IsInputRedirected && line.Trim().Length > 0 && !line.TrimStart().StartsWith("#"))
                    stdout.WriteLine("> " + line);
                device.Run(line);
            }
            return 0;
        }
    }
}
