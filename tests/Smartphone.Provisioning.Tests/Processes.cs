using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Smartphone.Provisioning.Tests
{
    /// <summary>The server stand-in (stubs/Server) in its own process, on 127.0.0.1 and a free port, as the README starts it.</summary>
    public sealed class ServerProcess : IDisposable
    {
        private readonly Process _process;

        /// <param name="options">more of the server's options (--refuse PATH)</param>
        public ServerProcess(string apps, string users, params string[] options)
        {
            _process = Programs.Launch("Server.dll", new[] { "--port", "0", "--apps", apps, "--users", users }.Concat(options).ToArray());
            var listening = new TaskCompletionSource<string>();
            _process.OutputDataReceived += (s, e) =>
            {
                listening.TrySetResult(e.Data);
                if (e.Data != null)
                {
                    Output.Enqueue(e.Data);
                }
            };
            _process.ErrorDataReceived += (s, e) => { };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            if (!listening.Task.Wait(TimeSpan.FromMinutes(1)) || listening.Task.Result?.StartsWith("Listening on ") != true)
            {
                Dispose();
                throw new InvalidOperationException("the server did not start: " + listening.Task.Result);
            }
            Url = listening.Task.Result.Substring("Listening on ".Length);
        }

        /// <summary>http://127.0.0.1:N/</summary>
        public string Url { get; }

        /// <summary>The lines the server printed: one a request it answered, and what it kept.</summary>
        public ConcurrentQueue<string> Output { get; } = new ConcurrentQueue<string>();

        public void Dispose()
        {
            _process.Kill(true);
            _process.WaitForExit();
            _process.Dispose();
        }
    }

    public static class Programs
    {
        /// <summary>The folder of stubs/Server in this checkout: its users file and sample applications.</summary>
        public static string ServerFolder()
        {
            var folder = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(folder.FullName, "stubs", "Server", "apps")))
            {
                folder = folder.Parent;
            }
            return Path.Combine(folder.FullName, "stubs", "Server");
        }

        /// <summary>
        /// One start of the app in the host runner (stubs/AndroidHost) in its own process, as a person starts it on <paramref name="data"/>
        /// and types <paramref name="commands"/>, then quit. Returns what the person sees: the first screen, then the screen after each command.
        /// </summary>
        public static List<string> StartApp(string data, params string[] commands) => StartApp(new[] { "--data", data }, commands);

        /// <summary>The same, with the host runner's <paramref name="options"/> (--data and the others).</summary>
        public static List<string> StartApp(string[] options, params string[] commands)
        {
            using (var host = Launch("AndroidHost.dll", options))
            {
                var output = host.StandardOutput.ReadToEndAsync();
                var errors = host.StandardError.ReadToEndAsync();
                foreach (var command in commands.Append("quit"))
                {
                    host.StandardInput.WriteLine(command);
                }
                host.StandardInput.Close();
                if (!host.WaitForExit(TimeSpan.FromMinutes(3)))
                {
                    host.Kill(true);
                    throw new TimeoutException("the app did not quit within 3 minutes: " + string.Join(" | ", commands));
                }
                var screens = Regex.Split(output.Result, "^> .*\n", RegexOptions.Multiline).ToList();
                Xunit.Assert.True(screens.Count == commands.Length + 2, "the host runner stopped early:\n" + output.Result + errors.Result);
                return screens;
            }
        }

        /// <summary>A program built beside the tests (the test project references it), started with dotnet.</summary>
        public static Process Launch(string program, params string[] arguments)
        {
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, program));
            foreach (var argument in arguments)
            {
                start.ArgumentList.Add(argument);
            }
            return Process.Start(start);
        }
    }
}
