// Stand-in for the app's backend server (provisioning / configuration service): the command line that starts it.
using System;
using System.Collections.Generic;
using System.IO;

namespace Server
{
    /// <summary>
    /// Server --port N --apps FOLDER --users FILE [--refuse PATH]... [--s3 STORE] [--geotab FILE]
    /// <para>Listens on http://127.0.0.1:N/ (N = 0 picks a free port) and prints that address on its first line.
    /// FOLDER holds one folder an application (see <see cref="StoredApplication"/>); FILE lists the client secrets
    /// and the customers' users with the applications each may use and their own replacement values (see <see cref="Accounts"/>); each PATH (e.g. api/refused)
    /// is answered 500, with all under it, so that the app's retries and poison messages can be seen (see <see cref="MessagingEndpoints"/>);
    /// STORE (by default smartphone-s3 in the temporary folder) keeps the objects put to its S3 (see <see cref="AwsEndpoints"/>).</para>
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 0;
            string apps = null;
            string users = null;
            string s3 = Path.Combine(Path.GetTempPath(), "smartphone-s3");
            string geotab = null;
            var refused = new List<string>();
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
                    case "--s3":
                        s3 = args[i + 1];
                        break;
                    case "--geotab":
                        geotab = args[i + 1];
                        break;
                    case "--refuse":
                        refused.Add(args[i + 1]);
                        break;
                }
            }

            if (apps == null || users == null || !Directory.Exists(apps) || !File.Exists(users))
            {
                Console.Error.WriteLine("usage: Server --port N --apps <folder of application folders> --users <users.json> [--refuse <path>]... [--s3 <folder the S3 objects are kept in>] [--geotab <data file>]");
                return 2;
            }

            var router = new Router();
            var accounts = Accounts.Load(users);
            var store = new ApplicationStore(apps);
            ProvisioningEndpoints.Map(router, store, accounts);
            var tokens = new Tokens(accounts);
            SignInEndpoints.Map(router, accounts, tokens);
            IdentityEndpoints.Map(router, accounts, tokens);
            ImageEndpoints.Map(router, apps);
            StripeEndpoints.Map(router);
            if (geotab != null)
            {
                GeotabEndpoints.Map(router, GeotabDatabase.Load(geotab));
            }
            NotificationEndpoints.Map(router, accounts);
            LogEndpoints.Map(router);
            DirectionsEndpoints.Map(router);
            AwsEndpoints.Map(router, tokens, s3);

            // last: every other path is an endpoint of the messaging service's
            MessagingEndpoints.Map(router, store, accounts, refused);

            var server = new HttpServer(port, router);
            server.Start();
            Console.WriteLine($"Listening on http://127.0.0.1:{server.Port}/");
            server.Serve().GetAwaiter().GetResult();
            return 0;
        }
    }
}
