/*
 * Starts one background connection to the configured cloud server. The connection identifies the
 * machine and key in its query, and sends the current config XML once it is open; replies and
 * errors are only logged.
 */
using System;
using WebSocketSharp;

namespace WxExtLibrary
{
    /// <summary>
    /// 云端服务器客户端，后台连接配置的 home 并发送本机配置
    /// </summary>
    public class WsClient
    {
        /// <summary>
        /// 立即返回，在后台连接
        /// </summary>
        public WsClient()
        {
            var home = AppConfig.config.home;
            if (string.IsNullOrEmpty(home))
            {
                LogUtility.Log("未设置云端服务器");
                return;
            }
            try
            {
                var socket = new WebSocket(home + "?pcid=" + ComputerHelper.Instance.Pcid + "&key=" + AppConfig.config.key);
                socket.OnOpen += (s, e) => socket.Send(AppConfig.config.ToXml());
                socket.OnMessage += (s, e) => LogUtility.Log("云端服务器：" + e.Data);
                socket.OnError += (s, e) => LogUtility.Log("云端服务器连接出错：" + e.Message);
                socket.ConnectAsync();
            }
            catch (Exception ex)
            {
                LogUtility.Log("云端服务器连接出错：" + ex.Message);
            }
        }
    }
}
