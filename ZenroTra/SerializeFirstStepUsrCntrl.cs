/*
 * Carries the wizard's first-step and second-step choices through .NET custom serialization. Each
 * class writes its fields as named entries in GetObjectData and reads them back in its
 * (SerializationInfo, StreamingContext) constructor, which the formatter calls when deserializing.
 * The entry names are the contract between the two halves, so a key renamed in only one place
 * breaks reading. The first class keeps default values for entries it cannot read, while the
 * second lets a missing entry throw.
 */
namespace ZenroTra
{
    #region USing Directives

    using System;
    using System.Data;
    using System.Runtime.Serialization;
    using System.Security.Cryptography;
    using System.Windows.Forms;
    using ZenroTra.Classes;
    using TORTEZA.Writer.SysWriterCommon;

    #endregion USing Directives

    [Serializable]
    public class SerializeFirstStepUsrCntrl : ISerializable
    {
        /// <summary>
        /// Builds an empty two-column table (a name string and a selected bool) so that a fresh
        /// instance can take rows without a null check.
        /// </summary>
        public SerializeFirstStepUsrCntrl()
        {
            m_IsSelectDominoUsers = false;
            m_IsDemoVersion = false;
            m_strDominoServerName = "";
            m_strDominoClientPassword = "";

            m_objSelNsfDataTable = null;
            m_objSelNsfDataTable = new DataTable();
            // Code that later reads rows depends on these column names and types, but a
            // deserialized instance takes whatever schema the saved table had.
            m_objSelNsfDataTable.Columns.Add("NSF Name", typeof(string));
            m_objSelNsfDataTable.Columns.Add("Selected", typeof(bool));
        }

        public bool m_IsSelectDominoUsers;
        public bool m_IsDemoVersion;
        public string m_strDominoServerName;
        public string m_strDominoClientPassword;
        public DataTable m_objSelNsfDataTable;

        /// <summary>
        /// Entries are stored by name, so their order need not match the read order. Any exception
        /// here is swallowed, so the output may hold only the entries added before the failure.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            try
            {
                info.AddValue("SelectedNsfFiles", m_objSelNsfDataTable);
                info.AddValue("IsDemoVersion", m_IsDemoVersion);
                info.AddValue("IsDominoServer", m_IsSelectDominoUsers);
                // The key "DeminoServerName" must stay spelled exactly as in the deserialization
                // constructor, or the server name is lost on reload.
                info.AddValue("DeminoServerName", m_strDominoServerName);
                info.AddValue("Password", m_strDominoClientPassword);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Defaults are set before the try so that, if a GetValue call throws on a missing or
        /// mismatched entry, that field and every later one keep the value set here; the exception
        /// is swallowed. Example: data lacking "DeminoServerName" still restores the table and both
        /// flags, but leaves the server name and password as empty strings.
        /// </summary>
        public SerializeFirstStepUsrCntrl(SerializationInfo info, StreamingContext cntxt)
        {
            m_IsSelectDominoUsers = false;
            m_IsDemoVersion = false;
            m_strDominoServerName = "";
            m_strDominoClientPassword = "";

            // If the first read fails, the table stays null rather than the empty table the
            // parameterless constructor builds. Users of a deserialized instance must therefore
            // allow for null.
            m_objSelNsfDataTable = null;
            try
            {
                m_objSelNsfDataTable = (DataTable)info.GetValue("SelectedNsfFiles", typeof(DataTable));
                m_IsDemoVersion = (bool)info.GetValue("IsDemoVersion", typeof(bool));
                m_IsSelectDominoUsers = (bool)info.GetValue("IsDominoServer", typeof(bool));
                m_strDominoServerName = (string)info.GetValue("DeminoServerName", typeof(string));
                m_strDominoClientPassword = (string)info.GetValue("Password", typeof(string));
            }
            catch (Exception)
            {
            }
        }
    }

    [Serializable]
    public class SerializeSecondStepUsrCntrl : ISerializable
    {
        public SerializeSecondStepUsrCntrl()
        {
            m_objFilterOptions = null;

            m_objSelNSFDataTable = null;

            m_IsOffice365UsrImpersonation = false;
            m_Office365AdminUserID = "";
            m_Office365AdminPassword = "";

            m_objExchUsrCredentials = null;
            m_DestPath = "";

            m_ExchAdminName = "";
            m_ExchAdminPassword = "";
            m_ExchServerIP = "";
            m_ExchActiveDirIP = "";
            m_IsExchVersion2003 = false;
            m_SelVersionIndex = 0;

            m_strExportAS = "";
        }

        /// <summary>
        /// Filteroption for various selection criteria
        /// </summary>
        public FilterOptions m_objFilterOptions;

        /// <summary>
        /// User selected NSF data table.
        /// </summary>
        public DataTable m_objSelNSFDataTable;

        #region For Office365 Cloud Migration

        public bool m_IsOffice365UsrImpersonation; // check user is Office365 Admin User

        /// <summary>
        /// The m_ Office365 admin user id
        /// </summary>
        public string m_Office365AdminUserID = "";

        /// <summary>
        /// The m_ Office365 admin password
        /// </summary>
        public string m_Office365AdminPassword = "";

        #endregion For Office365 Cloud Migration

        /// <summary>
        /// Class for Impersonation
        /// </summary>
        public ExchangeUserCredentials m_objExchUsrCredentials;

        /// <summary>
        /// Destination directory path
        /// </summary>
        public string m_DestPath;

        /// <summary>
        /// The m_ Admin Login username
        /// </summary>
        public string m_ExchAdminName = "";

        /// <summary>
        /// The m_ Admin login password
        /// </summary>
        public string m_ExchAdminPassword = "";

        /// <summary>
        /// The m_ Exchange server ip
        /// </summary>
        public string m_ExchServerIP = "";

        /// <summary>
        /// The m_ exchange active directory ip
        /// </summary>
        public string m_ExchActiveDirIP = "";

        /// <summary>
        /// The m_ is exchange version2003
        /// </summary>
        public bool m_IsExchVersion2003 = false;

        /// <summary>
        /// The m_ sel version index : comboBox index
        /// </summary>
        public int m_SelVersionIndex = 0;

        /// <summary>
        /// The String to export as .The m_str export as.
        /// </summary>
        public string m_strExportAS = "";

        /// <summary>
        /// Unlike the first class, these reads are not guarded, so a missing entry makes GetValue
        /// throw SerializationException and deserialization fails. The assignments above give the
        /// fields known values only until each read replaces them.
        /// </summary>
        public SerializeSecondStepUsrCntrl(SerializationInfo info, StreamingContext cntxt)
        {
            m_objFilterOptions = null;
            m_objSelNSFDataTable = null;

            m_IsOffice365UsrImpersonation = false;
            m_Office365AdminUserID = "";
            m_Office365AdminPassword = "";

            m_objExchUsrCredentials = null;
            m_DestPath = "";

            m_ExchAdminName = "";
            m_ExchAdminPassword = "";
            m_ExchServerIP = "";
            m_ExchActiveDirIP = "";
            m_IsExchVersion2003 = false;
            m_SelVersionIndex = 0;
            m_strExportAS = "";

            m_objFilterOptions = (FilterOptions)info.GetValue("m_objFilterOptions", typeof(FilterOptions));
            m_objSelNSFDataTable = (DataTable)info.GetValue("m_objSelNSFDataTable", typeof(DataTable));

            m_Office365AdminUserID = (string)info.GetValue("m_Office365AdminUserID", typeof(string));
            m_Office365AdminPassword = (string)info.GetValue("m_Office365AdminPassword", typeof(string));
            m_IsOffice365UsrImpersonation = (bool)info.GetValue("m_IsOffice365UsrImpersonation", typeof(bool));

            m_objExchUsrCredentials = (ExchangeUserCredentials)info.GetValue("m_objExchUsrCredentials", typeof(ExchangeUserCredentials));
            m_DestPath = (string)info.GetValue("m_DestPath", typeof(string));

            m_ExchAdminName = (string)info.GetValue("m_ExchAdminName", typeof(string));
            m_ExchAdminPassword = (string)info.GetValue("m_ExchAdminPassword", typeof(string));
            m_ExchServerIP = (string)info.GetValue("m_ExchServerIP", typeof(string));
            m_ExchActiveDirIP = (string)info.GetValue("m_ExchActiveDirIP", typeof(string));
            // GetValue converts the stored entry to the requested type, so these unboxing casts
            // succeed for entries written by GetObjectData as int and bool.
            m_SelVersionIndex = (int)info.GetValue("m_SelVersionIndex", typeof(int));
            m_IsExchVersion2003 = (bool)info.GetValue("m_IsExchVersion2003", typeof(bool));
            m_strExportAS = (string)info.GetValue("m_strExportAS", typeof(string));
        }

        /// <summary>
        /// Writes one named entry per serialized field, using keys equal to the field names so the
        /// reading constructor can look them up. The write order differs from the read order, which
        /// is harmless because lookup is by name. Exceptions are swallowed.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            try
            {
                info.AddValue("m_objFilterOptions", m_objFilterOptions);
                info.AddValue("m_objSelNSFDataTable", m_objSelNSFDataTable);

                info.AddValue("m_Office365AdminUserID", m_Office365AdminUserID);
                info.AddValue("m_IsOffice365UsrImpersonation", m_IsOffice365UsrImpersonation);
                info.AddValue("m_Office365AdminPassword", m_Office365AdminPassword);

                info.AddValue("m_objExchUsrCredentials", m_objExchUsrCredentials);
                info.AddValue("m_DestPath", m_DestPath);

                info.AddValue("m_ExchAdminName", m_ExchAdminName);
                info.AddValue("m_ExchAdminPassword", m_ExchAdminPassword);
                info.AddValue("m_ExchServerIP", m_ExchServerIP);
                info.AddValue("m_ExchActiveDirIP", m_ExchActiveDirIP);
                // Stores a combo-box position, so restoring it assumes the combo box lists the
                // versions in the same order.
                info.AddValue("m_SelVersionIndex", m_SelVersionIndex);
                info.AddValue("m_IsExchVersion2003", m_IsExchVersion2003);
                info.AddValue("m_strExportAS", m_strExportAS);
            }
            catch (Exception)
            {
            }
        }
    }
} // Namespace
