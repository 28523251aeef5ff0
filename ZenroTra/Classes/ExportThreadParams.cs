using TORTEZA.Writer;
using TORTEZA.WriterManager.Schema;
using TORTEZA.Writer.SysWriterCommon;

namespace ZenroTra.Classes
{
    /// <summary>
    /// Carries the settings for one export run to the worker thread.
    /// </summary>
    public class ExportThreadParams
    {
        public bool m_ISMaintainFolderHierarchy;
        public bool m_ISDominoMailBoxSelected;
        public string DominoServerName;
        public string DominoClientPassword;
        public string DestFolderPath;
        public string SourceFilePath;
        public FilterOptions FilterOptions;
        public ExportAS ExportType;
        public ExchangeUserCredentials m_objExchUsrCredentials;
        public bool m_ISOffice365UserImpersonation;
       

        /// <summary>
        /// Strings start out empty rather than null, while FilterOptions and the credentials start
        /// out null and must be checked before use.
        /// </summary>
        public ExportThreadParams()
      {
            m_ISMaintainFolderHierarchy = false;
            m_ISDominoMailBoxSelected = false;
            DominoServerName = "";
            DominoClientPassword = "";
            DestFolderPath = "";
            SourceFilePath = ""; 
            FilterOptions = null;
            m_objExchUsrCredentials = null;
            m_ISOffice365UserImpersonation = false;
           
        }
    }
}
