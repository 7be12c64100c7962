// Stand-in for the phone a person holds: starts the app in the host runner and passes the person's commands to it, one a line, from the console or a file.
using System;
using System.IO;

namespace AndroidHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = null, script = null, link = null;
            bool understood = args.Length % 2 == 0;
            for (int i = 0; understood && i < args.Length; i += 2)
            {
                if (args[i] == "--data")
                {
                    data = args[i + 1];
                }
                else if (args[i] == "--script")
                {
                    script = args[i + 1];
                }
                else if (args[i] == "--geotab")
                {
                    Host.UseGeotab(args[i + 1]);
                }
                else if (args[i] == "--config-service")
                {
                    Host.UseConfigService(args[i + 1]);
                }
                else if (args[i] == "--open")
                {
                    link = args[i + 1];
                }
                else if (args[i] == "--previous-app")
                {
                    Host.UsePreviousApp(args[i + 1]);
                }
                else
                {
                    understood = false;
                }
            }
            if (data == null || !understood)
            {
                Console.Error.WriteLine("usage: AndroidHost --data <folder> [--script <file>] [--geotab <url>] [--config-service <url>] [--open <link>] [--previous-app <folder>]   (the app keeps all its files in <folder>)");
                return 2;
            }
            var host = new Host(typeof(Smartphone.App.Android.Resource), data);
            Console.Write(host.Start(link));
            var input = script != null ? File.OpenText(script) : Console.In;
            bool echo = script != null || Console.IsInputRedirected;
            string line;
            while (!host.Quit && (echo || Prompt()) && (line = input.ReadLine()) != null)
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                {
                    continue;
                }
                if (echo)
                {
                    Console.WriteLine("> " + line);
                }
                Console.Write(host.Run(line));
            }
            Console.Out.Flush();
            Environment.Exit(0);
            return 0;
        }

        private static bool Prompt()
        {
            Console.Write("> ");
            return true;
        }
    }
}
