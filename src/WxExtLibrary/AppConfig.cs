/*
 * Holds the settings as public fields serialized to config.xml beside the executable. The static
 * config is read on first use of the type, and a missing file is replaced by defaults with a fresh
 * random key. Reset and ReLoad copy values into the existing instance, so code holding
 * AppConfig.config sees the new values.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace WxExtLibrary
{
    /// <summary>
    /// 配置信息，保存在程序目录的 config.xml
    /// </summary>
    public class AppConfig
    {
        /// <summary>
        /// 微信号
        /// </summary>
        public string user = "";
        /// <summary>
        /// 微信昵称
        /// </summary>
        public string name = "";
        /// <summary>
        /// 微信个性签名
        /// </summary>
        public string slogan = "";
        /// <summary>
        /// 云端服务器
        /// </summary>
        public string home = "";
        /// <summary>
        /// 本地开放访问地址
        /// </summary>
        public string openhome = "ws://127.0.0.1:8203/";
        /// <summary>
        /// 访问安全码
        /// </summary>
        public string key = Guid.NewGuid().ToString("N");

        private static readonly string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.xml");
        /// <summary>
        /// file and serializer must stay declared above config, because static initializers run in
        /// textual order and Load uses both.
        /// </summary>
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(AppConfig));
        /// <summary>
        /// 当前配置，首次使用时读取 config.xml，没有时写入默认配置
        /// </summary>
        public static AppConfig config = Load();

        private static AppConfig Load()
        {
            if (File.Exists(file))
            {
                using (var reader = new StringReader(File.ReadAllText(file)))
                {
                    // The serializer constructs the object first, so an element missing from the
                    // file keeps its default, such as a new key; malformed XML throws.
                    return (AppConfig)serializer.Deserialize(reader);
                }
            }
            // Saving at once keeps the generated key across restarts.
            var defaults = new AppConfig();
            defaults.Save(file);
            return defaults;
        }
        /// <summary>
        /// 配置的XML文本，即 config.xml 的内容
        /// </summary>
        /// <returns></returns>
        public string ToXml()
        {
            using (var text = new StringWriter())
            {
                using (var writer = XmlWriter.Create(text, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
                {
                    serializer.Serialize(writer, this);
                }
                // Disposing the XmlWriter first flushes its output into the StringWriter.
                return text.ToString();
            }
        }
        private void Save(string path)
        {
            File.WriteAllText(path, ToXml());
        }
        /// <summary>
        /// A new field must be copied here too, or Reset and ReLoad will not carry it.
        /// </summary>
        private void CopyFrom(AppConfig other)
        {
            user = other.user;
            name = other.name;
            slogan = other.slogan;
            home = other.home;
            openhome = other.openhome;
            key = other.key;
        }
        /// <summary>
        /// 备份当前配置到 config.xml.yyyyMMddHHmmss.bak，返回备份文件路径
        /// </summary>
        /// <returns></returns>
        public string Bak()
        {
            // The stamp has one-second resolution, so two backups in one second share a path and
            // the later one overwrites the earlier.
            var path = file + "." + DateTime.Now.ToString("yyyyMMddHHmmss") + ".bak";
            Save(path);
            return path;
        }
        /// <summary>
        /// 备份后重置为默认配置，返回备份文件路径
        /// </summary>
        /// <returns></returns>
        public string Reset()
        {
            // Backing up first keeps the pre-reset values.
            var path = Bak();
            CopyFrom(new AppConfig());
            Save(file);
            return path;
        }
        /// <summary>
        /// 重新读取 config.xml
        /// </summary>
        public void ReLoad()
        {
            CopyFrom(Load());
        }
    }
}
