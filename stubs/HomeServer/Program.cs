// 替身：代替云端 home 服务器（本机无法访问真实的云端服务器）。
// 在 127.0.0.1 的指定端口监听，把每台计算机发来的配置保存为工作目录下的 <pcid>.xml。
using System;
using System.IO;
using System.Net;
using System.Threading;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace HomeServer
{
    /// <summary>
    /// 保存收到的配置
    /// </summary>
    public class Home : WebSocketBehavior
    {
        protected override void OnMessage(MessageEventArgs e)
        {
            var pcid = Context.QueryString["pcid"];
            File.WriteAllText(pcid + ".xml", e.Data);
            Console.WriteLine(pcid + " saved");
        }
    }

    public class Program
    {
        /// <summary>
        /// 参数：监听端口
        /// </summary>
        /// <param name="args"></param>
        public static void Main(string[] args)
        {
            var server = new WebSocketServer(IPAddress.Loopback, int.Parse(args[0]));
            server.AddWebSocketService<Home>("/");
            server.Start();
            Console.WriteLine("home stand-in listening on ws://127.0.0.1:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
