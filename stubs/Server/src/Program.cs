// Stand-in for the app's backend server (provisioning / configuration service): the command line that starts it.
using System;
using System.IO;

namespace Server
{
    /// <summary>
    /// Server --port N --apps FOLDER --users FILE
    /// <para>Listens on http://127.0.0.1:N/ (N = 0 picks a free port) and prints that address on its first line.
    /// FOLDER holds one folder an application (see <see cref="StoredApplication"/>); FILE lists the client secrets
    /// and the customers' users with the applications each may use (see <see cref="Accounts"/>).</para>
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 0;
            string apps = null;
            string users = null;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port":
                        port = int.Parse(args[i + 1]);
                        break;
                    case "--apps":
                        apps = args[i + 1];
                        break;
                    case "--users":
                        users = args[i + 1];
                        break;
                }
            }

            if (apps == null || users == null || !Directory.Exists(apps) || !File.Exists(users))
            {
                Console.Error.WriteLine("usage: Server --port N --apps <folder of application folders> --users <users.json>");
                return 2;
            }

            var router = new Router();
            var accounts = Accounts.Load(users);
            ProvisioningEndpoints.Map(router, new ApplicationStore(apps), accounts);
            SignInEndpoints.Map(router, accounts, new Tokens(accounts));
            NotificationEndpoints.Map(router, accounts);
            LogEndpoints.Map(router);

            var server = new HttpServer(port, router);
            server.Start();
            Console.WriteLine($"Listening on http://127.0.0.1:{server.Port}/");
            server.Serve().GetAwaiter().GetResult();
            return 0;
        }
    }
}
