/*
 * Integration tests that run the library's WebSocket server on a free loopback port, with a
 * separate HomeServer.exe process acting as the cloud server. StartServer points openhome at the
 * chosen port with key k1 and then starts the server. Each test that starts the server also stops
 * it, so the next test can bind again.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using WebSocketSharp;
using Xunit;

namespace WxExtLib.Tests
{
    public class ServerTests
    {
        static int FreePort()
        {
            // Binding port 0 lets the system choose an unused port, which is then released for the
            // server to take.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static string StartServer()
        {
            var url = "ws://127.0.0.1:" + FreePort() + "/";
            LibTests.WriteConfig("u", "k1", "", url);
            LibServer.Start();
            return url;
        }

        [Fact]
        public void RelaysMessagesAndStops()
        {
            var url = StartServer();
            string gotA = null, gotB = null;
            var a = new WebSocket(url + "?key=k1");
            var b = new WebSocket(url + "?key=k1");
            a.OnMessage += (s, e) => gotA = e.Data;
            b.OnMessage += (s, e) => gotB = e.Data;
            a.Connect();
            b.Connect();
            a.Send("hello");
            // Relaying is asynchronous, so the test polls for up to five seconds.
            Assert.True(SpinWait.SpinUntil(() => gotB != null, 5000));
            Assert.Equal("hello", gotB);
            // The pause gives a wrongly echoed message time to reach the sender before the test
            // asserts that it got nothing.
            Thread.Sleep(200);
            Assert.Null(gotA);
            LibServer.Stop();
            var c = new WebSocket(url + "?key=k1");
            // After Stop nothing listens on the port, so the connection does not open.
            c.Connect();
            Assert.NotEqual(WebSocketState.Open, c.ReadyState);
        }

        [Fact]
        public void WrongKeyIsClosedWith1008()
        {
            var url = StartServer();
            try
            {
                // Zero means no close has happened yet, since close codes are nonzero.
                ushort code = 0;
                var c = new WebSocket(url + "?key=wrong");
                c.OnClose += (s, e) => code = e.Code;
                c.Connect();
                Assert.True(SpinWait.SpinUntil(() => code != 0, 5000));
                Assert.Equal(1008, code);
            }
            finally
            {
                LibServer.Stop();
            }
        }

        [Fact]
        public void ClientRunSendsConfigToHome()
        {
            var port = FreePort();
            var work = Path.Combine(LibTests.Dir, "home");
            Directory.CreateDirectory(work);
            var file = Path.Combine(work, Config.pcid + ".xml");
            File.Delete(file);
            var info = new ProcessStartInfo(Path.Combine(LibTests.Dir, "HomeServer.exe"), port.ToString())
            {
                WorkingDirectory = work,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (var home = Process.Start(info))
            {
                try
                {
                    // Reading the home process's first output line waits until it is listening.
                    home.StandardOutput.ReadLine();
                    LibTests.WriteConfig("me", "k9", "ws://127.0.0.1:" + port + "/");
                    LibServer.ClientRun();
                    // The file is polled until it holds the closing tag, because it may be seen
                    // before it is fully written.
                    Assert.True(SpinWait.SpinUntil(() => File.Exists(file) && File.ReadAllText(file).Contains("</AppConfig>"), 10000));
                    var text = File.ReadAllText(file);
                    Assert.Contains("<user>me</user>", text);
                    Assert.Contains("<key>k9</key>", text);
                }
                finally
                {
                    // The home process never exits on its own, so it is killed.
                    home.Kill();
                }
            }
        }
    }
}
