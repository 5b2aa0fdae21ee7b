using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace NorviTra.Tests.Cloud
{
    /// <summary>
    /// Starts stubs/CloudServer/cloud_server.py on a free port with an empty data folder and points every
    /// address of the Settings.xml beside the tests at it (restored on dispose). Tests that talk to the
    /// cloud join the "Cloud" collection so they do not run while the settings are rewritten.
    /// </summary>
    public class CloudServerFixture : IDisposable
    {
        public const string AppId = "YOUR_APP_ID";
        public const string AppKey = "YOUR_APP_KEY";

        private Process server;
        private readonly string settingsPath;
        private readonly string settingsText;

        public int Port { get; private set; }
        public string DataDir { get; private set; }
        public string BaseUrl { get { return "http://127.0.0.1:" + Port; } }

        public CloudServerFixture()
        {
            DataDir = Path.Combine(Path.GetTempPath(), "cloud_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDir);
            File.WriteAllText(Path.Combine(DataDir, "apps.json"), "{\"" + AppId + "\": \"" + AppKey + "\"}");
            settingsPath = MultiLingual.Default.SettingsPath;
            settingsText = File.ReadAllText(settingsPath);
            Start();
        }

        public void Start()
        {
            Port = FreePort();
            File.WriteAllText(settingsPath, Regex.Replace(settingsText, @"127\.0\.0\.1:\d+", "127.0.0.1:" + Port));
            ProcessStartInfo psi = new ProcessStartInfo("python3",
                "\"" + ScriptPath() + "\" --port " + Port + " --data \"" + DataDir + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            server = Process.Start(psi);
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (WebClient wc = new WebClient())
                    {
                        wc.DownloadString(BaseUrl + "/");
                        return;
                    }
                }
                catch (WebException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new InvalidOperationException("cloud stand-in did not start: " + server.StandardError.ReadToEnd());
        }

        public void Stop()
        {
            if (server != null && !server.HasExited)
            {
                server.Kill();
                server.WaitForExit();
            }
            server = null;
        }

        /// <summary>Writes a file into the server's data folder (relative path with '/').</summary>
        public string Put(string relative, string text)
        {
            string full = Path.Combine(DataDir, relative.Replace('/', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            File.WriteAllText(full, text);
            return full;
        }

        public void Dispose()
        {
            Stop();
            File.WriteAllText(settingsPath, Regex.Replace(settingsText, @"127\.0\.0\.1:\d+", "127.0.0.1:18080"));
            try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }

        private static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private static string ScriptPath([CallerFilePath] string source = "")
        {
            string dir = Path.GetDirectoryName(source);
            while (dir != null && !File.Exists(Path.Combine(dir, "stubs", "CloudServer", "cloud_server.py")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return Path.Combine(dir ?? ".", "stubs", "CloudServer", "cloud_server.py");
        }
    }

    [CollectionDefinition("Cloud")]
    public class CloudCollection : ICollectionFixture<CloudServerFixture>
    {
    }
}
