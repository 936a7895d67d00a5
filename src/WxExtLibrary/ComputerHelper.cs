/*
 * Computes a machine ID once, when the shared instance is created, as an MD5 of the sorted MAC
 * addresses plus the machine name; ver reports this assembly's version.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace WxExtLibrary
{
    /// <summary>
    /// 计算机信息
    /// </summary>
    public class ComputerHelper
    {
        /// <summary>
        /// 共享实例
        /// </summary>
        public static ComputerHelper Instance = new ComputerHelper();
        /// <summary>
        /// 本程序集版本
        /// </summary>
        public static string ver { get { return typeof(ComputerHelper).Assembly.GetName().Version.ToString(); } }
        /// <summary>
        /// 计算机ID：网卡MAC地址与计算机名的MD5
        /// </summary>
        public string Pcid { get; private set; }

        private ComputerHelper()
        {
            var macs = NetworkInterface.GetAllNetworkInterfaces().Select(n => n.GetPhysicalAddress().ToString()).OrderBy(m => m);
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(string.Join(",", macs) + Environment.MachineName));
                // Sorting makes the ID independent of interface order, and removing the dashes
                // leaves 32 uppercase hex characters for the 16-byte hash.
                Pcid = BitConverter.ToString(hash).Replace("-", "");
            }
        }
    }
}
