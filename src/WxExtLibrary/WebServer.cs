namespace WxExtLibrary
{
    /// <summary>
    /// 服务访问设置
    /// </summary>
    public class WebServer
    {
        /// <summary>
        /// 是否允许外网访问，宿主程序在 Ws.Run 之前设置
        /// </summary>
        public static bool allowNet = false;
    }
}
