/*
 * Appends timestamped lines to a daily file in the log folder beside the executable, and echoes
 * them to the console.
 */
using System;
using System.IO;

namespace WxExtLibrary
{
    /// <summary>
    /// 日志
    /// </summary>
    public class LogUtility
    {
        private static readonly object locker = new object();
        /// <summary>
        /// 写入当天日志文件 log/yyyy-MM-dd.log 并输出到控制台
        /// </summary>
        /// <param name="msg"></param>
        public static void Log(string msg)
        {
            var now = DateTime.Now;
            var line = now.ToString("yyyy-MM-dd HH:mm:ss ") + msg;
            var dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log");
            // The lock keeps concurrent callers from colliding on the file, and the single now
            // keeps the line's stamp and the file's date consistent.
            lock (locker)
            {
                Directory.CreateDirectory(dir);
                File.AppendAllText(Path.Combine(dir, now.ToString("yyyy-MM-dd") + ".log"), line + Environment.NewLine);
                Console.WriteLine(line);
            }
        }
    }
}
