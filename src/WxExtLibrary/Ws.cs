/*
 * Hosts a WebSocket service at the port and path of the configured openhome, on loopback unless
 * WebServer.allowNet is set. Each new connection must give the configured key, and text from one
 * connection is relayed to all the others. Run and Stop share one static server.
 */
using System;
using System.Linq;
using System.Net;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace WxExtLibrary
{
    /// <summary>
    /// WebSocket 服务，地址为配置的 openhome，客户端以 ?key= 提供访问安全码
    /// </summary>
    public class Ws : WebSocketBehavior
    {
        private static WebSocketServer server;

        /// <summary>
        /// 启动服务，args 为宿主的启动参数，不读取
        /// </summary>
        /// <param name="args"></param>
        public static void Run(string[] args)
        {
            var uri = new Uri(AppConfig.config.openhome);
            server = new WebSocketServer(WebServer.allowNet ? IPAddress.Any : IPAddress.Loopback, uri.Port);
            server.AddWebSocketService<Ws>(uri.AbsolutePath);
            server.Start();
            LogUtility.Log("服务已启动：" + server.Address + ":" + uri.Port + uri.AbsolutePath);
        }
        /// <summary>
        /// 停止服务并关闭所有连接
        /// </summary>
        public static void Stop()
        {
            if (server != null)
            {
                server.Stop();
                server = null;
                LogUtility.Log("服务已停止");
            }
        }

        /// <summary>
        /// 安全码错误的连接以 1008 关闭
        /// </summary>
        protected override void OnOpen()
        {
            // The key is compared with the current config at each connection, so a changed key
            // applies to new connections only.
            if (Context.QueryString["key"] != AppConfig.config.key)
            {
                LogUtility.Log("拒绝连接，安全码错误：" + Context.UserEndPoint);
                Context.WebSocket.Close(CloseStatusCode.PolicyViolation);
            }
        }

        /// <summary>
        /// 文本消息转发给其他所有连接
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMessage(MessageEventArgs e)
        {
            if (e.IsText)
            {
                LogUtility.Log("收到消息：" + e.Data);
                // The sender is skipped by its session ID; binary messages are ignored.
                foreach (var id in Sessions.ActiveIDs.Where(i => i != ID))
                {
                    Sessions.SendTo(e.Data, id);
                }
            }
        }
    }
}
