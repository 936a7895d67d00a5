using WxExtLibrary;

namespace WxExtLib
{
    /// <summary>
    /// 服务端配置
    /// </summary>
    public class Config
    {
        /// <summary>
        /// 当前版本
        /// </summary>
        public static string ver { get { return ComputerHelper.ver; } }
        /// <summary>
        /// 当前计算机ID
        /// </summary>
        public static string pcid { get { return ComputerHelper.Instance.Pcid; } }
        /// <summary>
        /// 微信号
        /// </summary>
        public static string user { get { return AppConfig.config.user; } }
        /// <summary>
        /// 微信昵称
        /// </summary>
        public static string name { get { return AppConfig.config.name; } }
        /// <summary>
        /// 微信个性签名
        /// </summary>
        public static string slogan { get { return AppConfig.config.slogan; } }
        /// <summary>
        /// 云端服务器，配置信息通过此服务器保存和同步
        /// </summary>
        public static string home { get { return AppConfig.config.home; } }
        /// <summary>
        /// 本地开放访问地址，互联网访问该地址
        /// </summary>
        public static string openhome { get { return AppConfig.config.openhome; } }
        /// <summary>
        /// 访问安全码，保持配置信息的统一性
        /// </summary>
        public static string key { get { return AppConfig.config.key; } }
        /// <summary>
        /// 是否允许外网访问打开
        /// </summary>
        public static bool allowNet { get { return  WebServer.allowNet; } }
        /// <summary>
        /// 保存配置备份
        /// </summary>
        /// <returns></returns>
        public static string Bak()
        {
            // Bak, Reset and ReLoad all act on the same AppConfig.config object that the getters
            // above read.
            return AppConfig.config.Bak();
        }
        /// <summary>
        /// 重置配置为默认配置
        /// </summary>
        /// <returns></returns>
        public static string Reset()
        {
            // The string from AppConfig.config.Reset is returned unchanged, and no exception is
            // caught here, so failures reach the caller.
            return AppConfig.config.Reset();
        }
        /// <summary>
        /// 重新加载配置文件
        /// </summary>
        public static void ReLoad()
        {
            // The getters above read AppConfig.config on every access and cache nothing here, so
            // whatever ReLoad changes is seen on the next read.
            AppConfig.config.ReLoad();
        }
    }
}
