/*
 * xUnit tests of the library's public entry points, run against real files in the test output
 * folder and the local registry. The tests share config.xml, the log folder and the static config,
 * so parallel runs are disabled for the assembly. Each test that needs settings writes config.xml
 * through WriteConfig, which also reloads it.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using WxExtLib;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WxExtLib.Tests
{
    public class LibTests
    {
        public static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Values are pasted into the XML unescaped, so they must not contain markup characters
        /// such as &lt; or &amp;; name and slogan are fixed to n and s.
        /// </summary>
        internal static void WriteConfig(string user, string key, string home = "", string openhome = "ws://127.0.0.1:8203/")
        {
            File.WriteAllText(Path.Combine(Dir, "config.xml"), "<AppConfig><user>" + user + "</user><name>n</name><slogan>s</slogan><home>" + home
                + "</home><openhome>" + openhome + "</openhome><key>" + key + "</key></AppConfig>");
            Config.ReLoad();
        }

        [Fact]
        public void GetVersionAndLogInfo()
        {
            Assert.Equal(typeof(LibServer).Assembly.GetName().Version.ToString(), LibServer.GetVersion());
            var msg = "log-" + Guid.NewGuid();
            LibServer.LogInfo(msg);
            var log = File.ReadAllText(Path.Combine(Dir, "log", DateTime.Now.ToString("yyyy-MM-dd") + ".log"));
            // The GUID makes the message unique, and the pattern checks the date-time prefix in
            // front of it.
            Assert.Matches(@"\d{4}-\d\d-\d\d \d\d:\d\d:\d\d " + msg, log);
        }

        [Fact]
        public void PcidIsStableHex()
        {
            Assert.Matches("^[0-9A-F]{32}$", Config.pcid);
            Assert.Equal(Config.pcid, Config.pcid);
        }

        [Fact]
        public void GetServiceVersion()
        {
            var assembly = typeof(LibServer).Assembly;
            Assert.Equal(assembly.GetName().Version.ToString(), ServiceManager.GetServiceVersion(assembly.Location));
            // A path with no file is expected to give the string 0.
            Assert.Equal("0", ServiceManager.GetServiceVersion(Path.Combine(Dir, "missing.exe")));
        }

        [Fact]
        public void ChangeServiceStartType()
        {
            var path = @"SYSTEM\CurrentControlSet\Services\WxExtLibTest";
            // Writing under HKLM needs administrator rights. The service key is created empty so
            // the call has something to update, and it is deleted afterwards to test the failure
            // path.
            Registry.LocalMachine.CreateSubKey(path).Close();
            Assert.True(ServiceManager.ChangeServiceStartType(2, "WxExtLibTest"));
            using (var key = Registry.LocalMachine.OpenSubKey(path))
            {
                Assert.Equal(2, key.GetValue("Start"));
                Assert.Equal(272, key.GetValue("Type"));
            }
            Registry.LocalMachine.DeleteSubKeyTree(path);
            var ex = Assert.Throws<Exception>(() => ServiceManager.ChangeServiceStartType(2, "WxExtLibTest"));
            Assert.StartsWith("设置启动项失败：", ex.Message);
        }

        [Fact]
        public void ReLoadShowsFileValues()
        {
            WriteConfig("u1", "k1", "ws://home/", "ws://127.0.0.1:9/");
            Assert.Equal(new[] { "u1", "n", "s", "ws://home/", "ws://127.0.0.1:9/", "k1" },
                new[] { Config.user, Config.name, Config.slogan, Config.home, Config.openhome, Config.key });
            // A truncated document must make ReLoad throw.
            File.WriteAllText(Path.Combine(Dir, "config.xml"), "<AppConfig><user>");
            Assert.ThrowsAny<Exception>(() => Config.ReLoad());
        }

        [Fact]
        public void BakKeepsItsMoment()
        {
            WriteConfig("old", "k1");
            // The backup captures the values current when Bak runs; the later WriteConfig changes
            // only config.xml.
            var bak = Config.Bak();
            WriteConfig("new", "k2");
            var text = File.ReadAllText(bak);
            Assert.Contains("<user>old</user>", text);
            Assert.Contains("<key>k1</key>", text);
        }

        [Fact]
        public void ResetGivesDefaultsAndBackup()
        {
            WriteConfig("old", "k1", "ws://home/");
            var bak = Config.Reset();
            Assert.Equal("", Config.user);
            Assert.Equal("", Config.home);
            Assert.Equal("ws://127.0.0.1:8203/", Config.openhome);
            // A reset key is 32 lowercase hex digits, and reading the file back keeps it, which
            // shows that Reset saved config.xml.
            Assert.Matches("^[0-9a-f]{32}$", Config.key);
            var key = Config.key;
            Config.ReLoad();
            Assert.Equal(key, Config.key);
            Assert.Contains("<user>old</user>", File.ReadAllText(bak));
        }
    }
}
