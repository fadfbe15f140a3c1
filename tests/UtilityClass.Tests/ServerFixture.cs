/*
 * xUnit builds one ServerFixture for the profile collection and disposes it after the collection's
 * last test, so every class there talks to the same MSPluginWS.exe process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace UtilityClass.Tests
{
    // Starts the web service stand-in on a free loopback port and points the settings file at it.
    public sealed class ServerFixture : IDisposable
    {
        readonly Process server;
        public readonly string Url;

        public ServerFixture()
        {
            // Port 0 lets the system pick a free port, which is read back and released for the
            // server to bind.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MSPluginWS.exe"), port.ToString()) { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until the server writes one line, taken as the sign that it is listening.
            server.StandardOutput.ReadLine();
            Url = "http://127.0.0.1:" + port + "/MSPluginWebService/resources/MSPluginWS/";
        }

        public void Dispose()
        {
            server.Kill();
        }
    }

    [CollectionDefinition("profile")]
    public class ProfileCollection : ICollectionFixture<ServerFixture> { }
}
