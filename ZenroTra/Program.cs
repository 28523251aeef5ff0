/*
 * Starts the Windows Forms application. It configures log4net from the application config,
 * registers the resource manager behind the ResourceFile strings, refuses to start a second copy,
 * then runs MainForm until it closes. Exceptions that escape the form loop are logged, not
 * rethrown.
 */
namespace ZenroTra
{
    using log4net;
    using System;
    using System.Diagnostics;
    using System.Windows.Forms;
    using SYSLocalLibrary;
    using SysFramework.Tools;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;

    internal static class Program
    {
        private static ILog m_objLogFile = LogManager.GetLogger(typeof(Program));

        [STAThread]
        static void Main(string[] args)
        {
            log4net.Config.XmlConfigurator.Configure();
            // Must come before any ResourceFile lookup, including the alert text shown when
            // another instance is found.
            ResourceFile.ResourceStrManager = new ClassResourceManager("ZenroTra.MailMigrationWizard", Assembly.GetExecutingAssembly());
            try
            {
                if (CheckIfAppRunning())
                {
                    SysUtil.ShowAlert(ResourceFile.APP_NAME, ResourceFile.ANOTHER_INSTANCE, Choice.OK, IconType.Info);
                    return;
                }
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                Application.Run(new MainForm());
            }
            catch (Exception Ex)
            {
                m_objLogFile.Error(ResourceFile.APP_NAME + "Program", Ex);
            }
        }

        /// <summary>
        /// Counts the running processes that share this process's name. The current process is
        /// among them, so a count of 2 or more means another copy is running. On any error it logs
        /// and returns false, which lets the application start.
        /// </summary>
        private static bool CheckIfAppRunning()
        {
            bool blReturn = false;
            try
            {
                string strProcessName = Process.GetCurrentProcess().ProcessName;
                Process[] proc = Process.GetProcessesByName(strProcessName);

                if (proc.Length > 1)
                    blReturn = true;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(ResourceFile.APP_NAME + "CheckIfAppRunning(): ", ex);
            }
            return blReturn;
        }
    }
} // Namespace
