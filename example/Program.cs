/*
 * Console host: logs the version and computer ID, starts the local service and cloud client,
 * prints the access address with its key, and stops on Enter.
 */
using System;
using WxExtLib;

namespace Example
{
    /// <summary>
    /// 示例宿主：启动服务与云端客户端，回车后停止
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            LibServer.LogInfo("版本 " + LibServer.GetVersion() + "，计算机ID " + Config.pcid);
            LibServer.Run(args);
            LibServer.ClientRun();
            Console.WriteLine(Config.openhome + "?key=" + Config.key);
            Console.ReadLine();
            LibServer.Stop();
        }
    }
}
