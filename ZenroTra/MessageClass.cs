using log4net;
using Microsoft.Win32;
using System;

namespace ZenroTra
{
    /// <summary>
    /// Program-wide names and state: the plug-in settings files, the application name, the names.nsf
    /// choice and the shared log.
    /// </summary>
    public static class MessageClass
    {
        #region Variables
        private const string CLASS_NAME = "MessageClass";
        public static ILog m_objLogFile = LogManager.GetLogger("ZenroTra");

        public const string ReaderXmlFilePath = "ReaderList.xml";
        public const string ReaderXMLTagName = "Reader";
        public const string WriterXmlFilePath = "WriterList.xml";
        public const string WriterXMLTagName = "Writer";

        public static bool bIsNamesFilePathAdded = false;
        public static string strNamesFilePath = "";
        #endregion

        public static string strAppName
        {
            get { return ResourceFile.APP_NAME; }
        }

        /// <summary>
        /// Finds the registered Outlook (HKCR\Outlook.Application\CurVer, e.g. "Outlook.Application.16"),
        /// returns its version ("16.0") and whether it is 64-bit (Office\&lt;ver&gt;\Outlook Bitness = x64).
        /// With no Outlook it returns false, so writers run in this process.
        /// </summary>
        public static bool CheckOutlookIs64Bit(ref string p_strRunningOutlookVersion)
        {
            try
            {
                using (RegistryKey objKey = Registry.ClassesRoot.OpenSubKey(@"Outlook.Application\CurVer"))
                {
                    string strCurVer = objKey == null ? null : objKey.GetValue("") as string;
                    if (string.IsNullOrEmpty(strCurVer))
                        return false;
                    p_strRunningOutlookVersion = strCurVer.Substring(strCurVer.LastIndexOf('.') + 1) + ".0";
                }
                object objBitness = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Office\" + p_strRunningOutlookVersion + @"\Outlook", "Bitness", null);
                return "x64".Equals(objBitness as string, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->CheckOutlookIs64Bit: ", ex);
                return false;
            }
        }
    }
}
