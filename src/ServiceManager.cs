/*
 * Installs, uninstalls, starts, stops and queries a Windows service, using ServiceController for
 * status and control, AssemblyInstaller for installation and the registry for the start type. Most
 * methods first look the name up with ServiceIsExisted, so a missing service makes them return
 * false or do nothing. GetServiceStatus skips that lookup. Install, uninstall and start-type
 * failures are rethrown as a plain Exception whose message is a prefix plus the original message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration.Install;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using WxExtLibrary;

namespace WxExtLib
{
    public class ServiceManager
    {
        /// <summary>
        /// 获取服务程序版本
        /// </summary>
        /// <param name="serviceFilePath"></param>
        /// <returns></returns>
        public static string GetServiceVersion(string serviceFilePath)
        {
            try
            {
                return Assembly.LoadFile(serviceFilePath).GetName().Version.ToString();
            }
            catch
            {
                // Any failure to load the file or read its version, such as a missing file or one
                // that is not a .NET assembly, yields "0" instead of an exception.
                return "0";
            }
        }
        /// <summary>
        /// 服务是否存在
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public static bool ServiceIsExisted(string serviceName)
        {
            foreach (ServiceController sc in ServiceController.GetServices())
            {
                // The == comparison is case-sensitive and checks the service name, not the display
                // name.
                if (sc.ServiceName == serviceName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 服务是否在运行
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public static bool IsServiceRunning(string serviceName)
        {
            // Without this guard, reading Status for an unknown name would throw, so a missing
            // service is reported as not running.
            if (!ServiceIsExisted(serviceName))
            {
                return false;
            }
            using (ServiceController psc = new ServiceController(serviceName))
            {
                if (psc == null)
                {
                    return false;
                }
                // StartPending counts as running, so a service that is still starting returns
                // true.
                return psc.Status == ServiceControllerStatus.Running || psc.Status == ServiceControllerStatus.StartPending;
            }
        }
        /// <summary>
        /// 服务当前状态
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public static ServiceControllerStatus GetServiceStatus(string serviceName)
        {
            // There is no existence check, so an unknown name throws when Status is read.
            using (ServiceController psc = new ServiceController(serviceName))
            {
                return psc.Status;
            }
        }
        /// <summary>
        /// 清理安装日志文件
        /// </summary>
        private static void FileLogClear()
        {
            // The paths are relative, so they resolve against the process's current directory, not
            // the folder of serviceFilePath.
            if (File.Exists("WxExtServer.InstallLog"))
            {
                File.Delete("WxExtServer.InstallLog");
            }
            if (File.Exists("WxExtServer.InstallState"))
            {
                File.Delete("WxExtServer.InstallState");
            }
        }
        /// <summary>
        /// 安装服务
        /// </summary>
        /// <param name="serviceName"></param>
        /// <param name="serviceFilePath"></param>
        public static void InstallService(string serviceName, string serviceFilePath)
        {
            // An installed service is left as it is, so the service is not reinstalled and no
            // error is raised.
            if (ServiceIsExisted(serviceName))
            {
                return;
            }
            try
            {
                if (!ServiceIsExisted(serviceName))
                {
                    using (AssemblyInstaller installer = new AssemblyInstaller())
                    {
                        IDictionary savedState = new Hashtable();
                        installer.Path = serviceFilePath;
                        installer.UseNewContext = true;
                        // Install records state in savedState, and Commit needs that same
                        // dictionary to finish the installation.
                        installer.Install(savedState);
                        installer.Commit(savedState);
                    }
                    // Runs only after Install and Commit succeed, so on failure the log and state
                    // files stay.
                    FileLogClear();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("安装服务出错：" + ex.Message);
            }
        }
        /// <summary>
        /// 卸载服务
        /// </summary>
        /// <param name="serviceName"></param>
        /// <param name="serviceFilePath"></param>
        public static void UninstallService(string serviceName, string serviceFilePath)
        {
            try
            {
                if (ServiceIsExisted(serviceName))
                {
                    using(AssemblyInstaller installer = new AssemblyInstaller())
                    {
                        installer.UseNewContext = true;
                        installer.Path = serviceFilePath;
                        // The null argument means no saved install state is supplied.
                        installer.Uninstall(null);
                        FileLogClear();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("卸载服务时出错：" + ex.Message);
            }
        }
        /// <summary>
        /// 启动服务
        /// </summary>
        /// <param name="serviceName"></param>
        public static void ServiceStart(string serviceName, string[] args = null)
        {
            if (ServiceIsExisted(serviceName))
            {
                using (ServiceController psc = new ServiceController(serviceName))
                {
                    // Start on a service that is running or starting would throw, so such a
                    // service is skipped.
                    if (psc.Status != ServiceControllerStatus.Running && psc.Status != ServiceControllerStatus.StartPending)
                    {
                        if (args == null) psc.Start();
                        else psc.Start(args);
                        // Start does not wait for the service, so after Refresh the status may
                        // still be StartPending.
                        psc.Refresh();
                    }
                }
            }
        }
        /// <summary>
        /// 停止服务
        /// </summary>
        /// <param name="serviceName"></param>
        public static void ServiceStop(string serviceName)
        {
            if (ServiceIsExisted(serviceName))
            {
                using (ServiceController psc = new ServiceController(serviceName))
                {
                    // Only a Running service is stopped. StartPending, Paused and other states are
                    // left unchanged.
                    if (psc.Status == ServiceControllerStatus.Running)
                    {
                        psc.Stop();
                        psc.Refresh();
                    }
                }
            }
        }
        /// <summary>
        /// 修改启动类型
        /// </summary>
        /// <param name="startType"></param>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public static bool  ChangeServiceStartType (int startType, string serviceName)
        {
            try
            {
                // If any key is missing, OpenSubKey returns null and the next call throws
                // NullReferenceException, which the catch wraps. Only the service key is opened
                // writable.
                using (Microsoft.Win32.RegistryKey system = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SYSTEM"))
                using (Microsoft.Win32.RegistryKey controlSet = system.OpenSubKey("CurrentControlSet"))
                using (Microsoft.Win32.RegistryKey services = controlSet.OpenSubKey("Services"))
                using (Microsoft.Win32.RegistryKey key = services.OpenSubKey(serviceName, true))
                {
                    // Windows reads Start as the service start type: 2 is automatic, 3 is manual
                    // and 4 is disabled.
                    key.SetValue("Start", startType);
                    key.SetValue("Type", 272);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("设置启动项失败：" + ex.Message);
            }
            // Success always returns true, and any failure throws instead of returning false.
            return true;
        }
    }
}
