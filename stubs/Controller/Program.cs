// Stand-in for the WiFi controller device: runs one stand-in controller on port 80 of each given
// 127.0.0.x address and takes typed commands on stdin to change a channel's state by hand.
//
//   dotnet run --project stubs/Controller -- [-v] ADDRESS[=CHANNEL:TYPE,...] ...
//     -v        also print the GET requests (the heartbeat reads state about once a second)
//     ADDRESS   e.g. 127.0.0.2; =1:10,2:30 gives channel 1 capability type 10, channel 2 type 30
//   stdin:  set ADDRESS CHANNEL NAME VALUE   (e.g. set 127.0.0.2 1 thrown 2)
//           quit
namespace Controller
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Newtonsoft.Json.Linq;

    public static class Program
    {
        public static int Main(string[] args)
        {
            var logReads = args.Contains("-v");
            var controllers = new List<StandInController>();
            try
            {
                foreach (var arg in args.Where(a => a != "-v"))
                {
                    var parts = arg.Split('=');
                    var capabilities = parts.Length > 1
                        ? parts[1].Split(',').Select(c => c.Split(':')).ToDictionary(c => int.Parse(c[0]), c => int.Parse(c[1]))
                        : null;
                    var controller = new StandInController(parts[0], capabilities) { Log = Console.Out, LogReads = logReads };
                    controller.Start();
                    controllers.Add(controller);
                    Console.WriteLine(controller.Address + " " + controller.Product + " " + controller.MacAddress + " \"" + controller.Name + "\" channels "
                        + string.Join(",", controller.Capabilities.Select(c => c.Key + ":" + c.Value)));
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                controllers.ForEach(c => c.Stop());
                return 1;
            }
            if (controllers.Count == 0)
            {
                Console.Error.WriteLine("usage: Controller [-v] ADDRESS[=CHANNEL:TYPE,...] ...");
                return 1;
            }

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                if (words[0] == "quit")
                    break;

                var controller = words.Length == 5 && words[0] == "set" ? controllers.FirstOrDefault(c => c.Address == words[1]) : null;
                JToken value = int.TryParse(words.Last(), out var number) ? number : words.Last();
                if (controller != null && int.TryParse(words[2], out var channel) && controller.SetValue(channel, words[3], value))
                    Console.WriteLine(controller.Address + " set " + channel + " " + words[3] + " " + value);
                else
                    Console.WriteLine("? set ADDRESS CHANNEL NAME VALUE | quit");
            }

            // Without stdin (end of input) it serves until the process is ended.
            if (line == null)
                Thread.Sleep(Timeout.Infinite);
            controllers.ForEach(c => c.Stop());
            return 0;
        }
    }
}
