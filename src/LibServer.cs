/*
 * Static entry points that forward to Ws, WsClient, LogUtility and Config, so callers can start,
 * stop, log and read the version through one class.
 */
using WxExtLibrary;

namespace WxExtLib
{
    public class LibServer
    {
        public static void Run(string[] args)
        {
            Ws.Run(args);
        }
        public static void Start()
        {
            // Start is Run with an empty argument array.
            Ws.Run(new string[0]);
        }
        public static void ClientRun()
        {
            new WsClient();
        }
        /// <summary>
        /// 停止服务
        /// </summary>
        public static  void Stop()
        {
            Ws.Stop();
        }

        public static void LogInfo(string msg)
        {
            LogUtility.Log(msg);
        }

        public static string GetVersion()
        {
            return Config.ver;
        }
    }
}
