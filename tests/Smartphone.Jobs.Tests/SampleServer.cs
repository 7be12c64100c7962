using System;
using System.IO;
using System.Linq;
using Smartphone.Provisioning.Tests;

namespace Smartphone.Jobs.Tests
{
    /// <summary>The server stand-in with the samples of stubs/Server (and the server options given), once for a test class.</summary>
    public class SampleServer : IDisposable
    {
        public SampleServer() : this(new string[0])
        {
        }

        protected SampleServer(params string[] options)
        {
            var folder = Programs.ServerFolder();
            Server = new ServerProcess(Path.Combine(folder, "apps"), Path.Combine(folder, "users.json"), options);
        }

        public ServerProcess Server { get; }

        /// <summary>The app on a new data folder, provisioned for <paramref name="user"/> by the QR code of menu Configure, then <paramref name="commands"/>: the screens after them.</summary>
        public string[] Run(string user, params string[] commands) => Run(user, out _, commands);

        /// <summary>The same, with the app's data folder.</summary>
        public string[] Run(string user, out string data, params string[] commands)
        {
            data = Directory.CreateTempSubdirectory("smartphone-job-").FullName;
            var login = new[] { "menu", "pick Configure", $"scan {{\"CompanyName\":\"Acme\",\"UserName\":\"{user}\",\"MCSAgentURL\":\"{Server.Url}\"}}" };
            return Programs.StartApp(data, login.Concat(commands).ToArray()).Skip(login.Length + 1).ToArray();
        }

        public virtual void Dispose() => Server.Dispose();
    }
}
