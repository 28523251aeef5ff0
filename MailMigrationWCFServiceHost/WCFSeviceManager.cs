using System;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.Xml;
using log4net;
using MailMigrationWCFServiceLib;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace MailMigrationWCFManager
{
    /// <summary>
    /// Runs MailMigrationWCFServiceHost.exe and drives the writer inside it. The host serves while
    /// its standard input stays open; StopWCFService closes it (and kills a host that hangs).
    /// </summary>
    public class WCFSeviceManager
    {
        #region Variables
        private const string CLASS_NAME = "WCFSeviceManager";
        private static ILog m_objLogFile = LogManager.GetLogger(CLASS_NAME);
        /// <summary>Set by Manager when PST / Exchange 2003 must be written in the host process.</summary>
        public bool m_Use64BitProcess = false;
        private Process m_objHostProcess = null;
        private ChannelFactory<IMailMigrationWCFService> m_objChannelFactory = null;
        private IMailMigrationWCFService m_objService = null;
        #endregion

        /// <summary>
        /// Starts the host and prepares the channel to the endpoint named in the host's .exe.config.
        /// </summary>
        public void StartWCFService(string p_strHostExePath)
        {
            try
            {
                XmlDocument objConfig = new XmlDocument();
                objConfig.Load(p_strHostExePath + ".config");
                string strAddress = objConfig.SelectSingleNode("//system.serviceModel/services/service/endpoint/@address").Value;

                // Mono takes the host's application folder from the last '/', so the '\' paths the
                // engine builds are turned into this system's separator.
                ProcessStartInfo objStartInfo = new ProcessStartInfo(p_strHostExePath.Replace('\\', Path.DirectorySeparatorChar));
                objStartInfo.UseShellExecute = false;
                objStartInfo.RedirectStandardInput = true;
                m_objHostProcess = Process.Start(objStartInfo);

                BasicHttpBinding objBinding = new BasicHttpBinding();
                objBinding.MaxReceivedMessageSize = int.MaxValue;
                objBinding.SendTimeout = TimeSpan.FromMinutes(10);
                m_objChannelFactory = new ChannelFactory<IMailMigrationWCFService>(objBinding, new EndpointAddress(strAddress));
                m_objService = m_objChannelFactory.CreateChannel();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->StartWCFService: " + p_strHostExePath, ex);
            }
        }

        public bool CreateWriterObj(string p_strDllPath, string p_strFactoryClass, object[] p_objParams)
        {
            try
            {
                return m_objService.CreateWriterObj(p_strDllPath, p_strFactoryClass, WCFPayload.ToBytes(p_objParams));
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->CreateWriterObj: ", ex);
                return false;
            }
        }

        public bool AddFolder(Folder p_objFolder)
        {
            try
            {
                return m_objService.AddFolder(WCFPayload.ToBytes(p_objFolder));
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->AddFolder: ", ex);
                return false;
            }
        }

        public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            try
            {
                return m_objService.AddItem(WCFPayload.ToBytes(p_objFolder), WCFPayload.ToBytes(p_objParams));
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->AddItem: ", ex);
                return false;
            }
        }

        public void CloseWriterObj()
        {
            try
            {
                m_objService.CloseWriterObj();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->CloseWriterObj: ", ex);
            }
        }

        /// <summary>
        /// Ends the host: its input is closed so it closes the service and exits. Manager calls
        /// this twice; the second call finds nothing left to stop.
        /// </summary>
        public void StopWCFService()
        {
            try
            {
                if (m_objChannelFactory != null)
                    m_objChannelFactory.Abort();
                m_objChannelFactory = null;
                m_objService = null;
                if (m_objHostProcess != null)
                {
                    if (!m_objHostProcess.HasExited)
                    {
                        m_objHostProcess.StandardInput.Close();
                        if (!m_objHostProcess.WaitForExit(10000))
                            m_objHostProcess.Kill();
                    }
                    m_objHostProcess.Dispose();
                    m_objHostProcess = null;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->StopWCFService: ", ex);
            }
        }
    }
}
