/*
 * Shows one grid row per selected NSF file, lets the user type a mailbox for each row, and checks
 * that mailbox in the background, showing a processing, complete or cancel image in the
 * Authentication column. A constructor stores the NSF table and the mode, and then fillGrid builds
 * the rows. Editing a mailbox cell starts a BackgroundWorker. Its DoWork calls
 * CheckUserInActiveDirectory in Exchange 2003 mode or ValidateExchUser otherwise. Its completion
 * handler sets the row image and records the result in m_objAuthorisedMailbox, keyed by NSF name.
 * ValidateExchUser shares one ExchangeUserCredentials object between concurrent checks and guards
 * it with a lock, while the getUserSMTPAddress overloads and SearchUser query the directory
 * directly with admin credentials.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using TORTEZA.Writer.SysWriterCommon;
using System.DirectoryServices;
using System.Net;
using log4net;

namespace ZenroTra.View
{
    public partial class ExchangeUsrCntrl : UserControl
    {
        /// <summary>
        ///  Exchange User Credential will fetch here
        /// </summary>
        #region

        /// <summary>
        /// holds Log class object
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("ExchangeUsrCntrl");

        /// <summary>
        /// holds Class name
        /// </summary>
        string CLASS_NAME = "ExchangeUsrCntrl";

        /// <summary>
        /// holds user selected data in table
        /// </summary>
        public DataTable m_objSelNSFDataTable = null;

        /// <summary>
        /// ValidateExchUser writes SamAccountName into this shared object and reads the SMTP
        /// address, admin login, server and version back from it, under its lock.
        /// </summary>
        ExchangeUserCredentials m_objExchUsrCredentials = null;

        /// <summary>
        /// Set only by the second constructor. When true, DoWork checks the typed value against
        /// Active Directory under the current logon instead of against Exchange Web Services with
        /// admin credentials.
        /// </summary>
        bool m_IsExchVersion2003 = false;

        /// <summary>
        /// Holds the latest check result per NSF file name, written in f_objBG_RunWorkerCompleted.
        /// Editing a row again overwrites its entry, and when two checks of the same row overlap,
        /// the one that completes last wins.
        /// </summary>
        public Dictionary<string, bool> m_objAuthorisedMailbox = new Dictionary<string, bool>();

        /// <summary>
        /// Forwarded to ADOperations.SearchUser in ValidateExchUser. Only the third constructor
        /// sets it, so it is false otherwise.
        /// </summary>
        private bool m_IsSearchInSubDomain = false;

        #endregion

        /// <summary>
        /// Builds an empty grid. No NSF table is stored, so a later fillGrid call on this instance
        /// finds a null table, throws inside its try, and leaves the grid empty.
        /// </summary>
        public ExchangeUsrCntrl()
        {
            InitializeComponent();
            // This will remove flickering in Grid
            DoubleBuffered = true;
        }

        //This constructor is to call controls data without ADMIN Credentials
        public ExchangeUsrCntrl(DataTable p_objSelNSFData,bool p_IsExchVersion2003)
        {
            // Used without admin credentials. m_objExchUsrCredentials stays null in this mode.
            InitializeComponent();

            // This will remove flickering in Grid
            DoubleBuffered = true;
            // fillGrid reads this table, so the table must be assigned before fillGrid is called.
            m_objSelNSFDataTable = p_objSelNSFData;

            m_IsExchVersion2003 = p_IsExchVersion2003;
            //fill grid by assigned data      
            fillGrid();

            foreach (DataGridViewColumn dColumn in MailboxGridView.Columns)
            {
                // In this mode the typed value is compared with sAMAccountName rather than an SMTP
                // address, so the header drops the SMTP wording.
                if (dColumn.Name == "ExchangeMailbox")
                {
                    dColumn.HeaderText = "Exchange Mailbox";
                }
                // A null NullValue makes empty Authentication cells paint blank instead of the
                // image column's default placeholder, until a check sets a status image.
                if (dColumn is DataGridViewImageColumn)
                    ((DataGridViewImageColumn)dColumn).DefaultCellStyle.NullValue = null;
            }
        }

        /// <summary>
        /// Admin-credential mode. Edits go through ValidateExchUser, which locks on this
        /// credentials object and has SearchUser fill it, so it must not be null.
        /// </summary>
        public ExchangeUsrCntrl(DataTable p_objSelNSFData, ExchangeUserCredentials p_objExchUserCredentials)
        {
            InitializeComponent();
            // This will remove flickering in Grid
            DoubleBuffered = true;
            m_objSelNSFDataTable = p_objSelNSFData;
            // ValidateExchUser writes SamAccountName into the object this field refers to, so each
            // check changes the caller's object as well.
            m_objExchUsrCredentials=p_objExchUserCredentials;

            //fill grid by assigned data      
            fillGrid();
            foreach (DataGridViewColumn dColumn in MailboxGridView.Columns)
            {
                if (dColumn is DataGridViewImageColumn)
                    ((DataGridViewImageColumn)dColumn).DefaultCellStyle.NullValue = null;
            }
        }
        /// <summary>
        /// Same as the previous constructor, plus the sub-domain flag that ValidateExchUser hands
        /// to ADOperations.SearchUser.
        /// </summary>
        public ExchangeUsrCntrl(DataTable p_objSelNSFData, ExchangeUserCredentials p_objExchUserCredentials,bool p_SearchInSubDomain)
        {
            InitializeComponent();
            // This will remove flickering in Grid
            DoubleBuffered = true;
            m_objSelNSFDataTable = p_objSelNSFData;
            m_objExchUsrCredentials = p_objExchUserCredentials;
            m_IsSearchInSubDomain = p_SearchInSubDomain;
            //fill grid by assigned data      
            fillGrid();
            foreach (DataGridViewColumn dColumn in MailboxGridView.Columns)
            {
                if (dColumn is DataGridViewImageColumn)
                    ((DataGridViewImageColumn)dColumn).DefaultCellStyle.NullValue = null;
            }
        }
        /// <summary>
        /// Function to fill grid with given data
        /// </summary>
        #region "fillGrid"
        public void fillGrid()
        {
            try
            {
                // Clearing first means fillGrid can be called again after the table changes
                // without duplicating rows.
                MailboxGridView.Rows.Clear();

                // Each table row needs an "NSF Name" column. A null table or a missing column
                // throws, and the empty catch keeps whatever rows were already added.
                foreach (DataRow dRow in m_objSelNSFDataTable.Rows)
                {
                    // Values fill columns in order: the NSF name goes into NsfFile and an empty
                    // mailbox into ExchangeMailbox. The Authentication cell is left unset, so it
                    // shows the column's NullValue.
                    MailboxGridView.Rows.Add(new object[] { dRow["NSF Name"], "" });
                }
            }
            catch (Exception objex)
            {
            }
        }
        #endregion

        #region "MailboxGridView_CellEndEdit"
        /// <summary>
        /// Runs when the user leaves an edited cell. Each non-empty mailbox edit starts its own
        /// background check, so several rows can be checked at the same time.
        /// </summary>
        private void MailboxGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            bool IsExchUsr = false;

            try
            {
                // Column 1 is ExchangeMailbox in the designer order (NsfFile, ExchangeMailbox,
                // Authentication), so edits in other columns are ignored. The row is taken from
                // CurrentCell rather than from the event arguments.
                if (MailboxGridView.CurrentCell.ColumnIndex == 1)
                {
                    DataGridViewRow selectedRow = MailboxGridView.Rows[MailboxGridView.CurrentCell.RowIndex];

                    // A cell the user never filled or cleared can hold null. ToString then throws,
                    // the catch logs it, and no check starts.
                    string UserMailId = selectedRow.Cells[1].Value.ToString();

                    if (!string.IsNullOrEmpty(UserMailId))
                    {
                        // The processing image stays until f_objBG_RunWorkerCompleted replaces it
                        // with the complete or cancel image.
                        MailboxGridView.Rows[MailboxGridView.CurrentCell.RowIndex].Cells["Authentication"].Value = Properties.Resources.Processing_bar;

                        // A new worker per edit keeps concurrent checks apart, and each carries
                        // its own argument list.
                        BackgroundWorker f_objBG = new BackgroundWorker();
                        f_objBG.DoWork += new DoWorkEventHandler(f_objBG_DoWork);
                        f_objBG.RunWorkerCompleted += new RunWorkerCompletedEventHandler(f_objBG_RunWorkerCompleted);
                        // The argument list is laid out as [0] the typed mailbox text and [1] the
                        // row index, and f_objBG_DoWork reads it back by position.
                        List<object> objPassData = new List<object>();
                        objPassData.Add(UserMailId);
                        // The index is captured now because CurrentCell may move to another row
                        // before the worker finishes.
                        objPassData.Add(MailboxGridView.CurrentCell.RowIndex);
                        f_objBG.RunWorkerAsync(objPassData);
                    }
                }
            }
            catch (Exception objex)
            {
                m_objLogFile.Error(CLASS_NAME + "->MailboxGridView_CellEndEdit(): ", objex);
            }
        }

        /// <summary>
        /// BackgroundWorker raises this on the UI thread it was started from, so updating the grid
        /// here is allowed. It reads the list built in DoWork: [0] the row index and [1] the
        /// result.
        /// </summary>
        private void f_objBG_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // If DoWork caught an exception, e.Result was never set and result is null. The
                // indexing below then throws into this catch, and the row keeps its processing
                // image.
                List<object> result = e.Result as List<object>;

                int rowIndex = (int)result[0];
                bool IsExchUsr = (bool)result[1];
                // Users cannot add or delete rows (AllowUserToAddRows and AllowUserToDeleteRows
                // are false), so the stored index still names the same row unless fillGrid ran
                // again meanwhile.
                DataGridViewRow selectedRow = MailboxGridView.Rows[rowIndex];

                if (IsExchUsr)
                {
                    MailboxGridView.Rows[rowIndex].Cells["Authentication"].Value = Properties.Resources.Complete;
                }
                else
                {
                    MailboxGridView.Rows[rowIndex].Cells["Authentication"].Value = Properties.Resources.cancel1;
                }

                // Keyed by NSF name, not by row index, so two rows showing the same NSF name share
                // one entry.
                if (m_objAuthorisedMailbox.ContainsKey(selectedRow.Cells["NsfFile"].Value.ToString()))
                {
                    m_objAuthorisedMailbox[selectedRow.Cells["NsfFile"].Value.ToString()] = IsExchUsr;
                }
                else
                {
                    m_objAuthorisedMailbox.Add(selectedRow.Cells["NsfFile"].Value.ToString(), IsExchUsr);
                }
            }
            catch (Exception objex)
            {
                m_objLogFile.Error(CLASS_NAME + "->f_objBG_RunWorkerCompleted(): ", objex);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread and must not touch the grid. It therefore returns the row
        /// index together with the result for the completion handler.
        /// </summary>
        private void f_objBG_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                List<object> arguments = e.Argument as List<object>;

                // The index is only passed through. The mailbox text at position 0 is what gets
                // checked.
                int rowIndex = (int)arguments[1];

                bool IsExchUsr = false;

                //Added for User without Exchange Admin Credentials to Exchange 2003
                if (m_IsExchVersion2003)
                    IsExchUsr = CheckUserInActiveDirectory(arguments[0].ToString());
                else
                {
                    // Otherwise the typed value is used as the account name and validated through
                    // Exchange Web Services with the admin credentials.
                    IsExchUsr = ValidateExchUser(arguments[0].ToString());
                }

                // The order [rowIndex, IsExchUsr] must match the positional reads in
                // f_objBG_RunWorkerCompleted.
                List<object> objPassData = new List<object>() { rowIndex, IsExchUsr };
                e.Result = objPassData;
            }
            catch (Exception objex)
            {
                m_objLogFile.Error(CLASS_NAME + "->f_objBG_DoWork(): ", objex);
            }
        }

        /// <summary>
        /// Escapes a value for use inside an LDAP search filter
        /// </summary>
        private static string EscapeLdapFilterValue(string p_Value)
        {
            // Null or empty input is returned unchanged.
            if (string.IsNullOrEmpty(p_Value))
                return p_Value;

            StringBuilder sb = new StringBuilder();
            foreach (char c in p_Value)
            {
                // Each LDAP filter special character becomes a backslash plus its two-digit hex
                // code. For example, a(b)* becomes a\28b\29\2a, so typed text matches literally
                // instead of opening groups or acting as a wildcard.
                switch (c)
                {
                    case '\\': sb.Append("\\5c"); break;
                    case '*': sb.Append("\\2a"); break;
                    case '(': sb.Append("\\28"); break;
                    case ')': sb.Append("\\29"); break;
                    case '\0': sb.Append("\\00"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        //Added for User without Exchange Admin Credentials to Exchange 2003
        private bool CheckUserInActiveDirectory(string p_UserName)
        {
            // Returns true only when the directory holds a user whose sAMAccountName equals the
            // input, ignoring case, and whose homeMDB is non-empty. Any exception is logged and
            // gives false.
            bool Result = false;

            DirectoryEntry searchUser = null;

            try
            {
                DirectoryEntry entry = null;
                string defaultNamingContext =null ;


                //Retrieving the DirectoryServer object associated with domain configured in profile
                DirectoryEntry _ldap = new DirectoryEntry("LDAP://rootDSE");

                //Retrieving the DefaultNamingContext of the Active Directory
                if (_ldap.Properties["defaultNamingContext"].Value != null)
                {
                    // rootDSE is bound without credentials, so the naming context comes from the
                    // domain reachable under the current logon.
                    defaultNamingContext = _ldap.Properties["defaultNamingContext"].Value.ToString();
                }

                //Making domain tree of Exchange Account Admin
                if (defaultNamingContext != null)
                {
                    entry = new DirectoryEntry("LDAP://" + defaultNamingContext);
                }

                //Initiating the query for specified domain server
                DirectorySearcher ds = new DirectorySearcher(entry);

                //Fetching specified user from domain server
                ds.Filter = "(&(objectClass=USER)(sAMAccountName=" + EscapeLdapFilterValue(p_UserName) + "))";
                // FindOne runs once to test for a match and runs again to fetch that match's
                // entry.
                if (ds != null)
                    if (ds.FindOne() != null)
                        searchUser = ds.FindOne().GetDirectoryEntry();

                if (searchUser != null)
                {
                    string UserName = null;
                    string exch2003mailbox = null;
                    // The final test compares with the stored sAMAccountName, ignoring case
                    // through ToUpper. If the entry has no sAMAccountName, UserName stays null,
                    // the comparison throws into the catch, and the result is false.
                    string strUserNameFromMail = p_UserName;

                    //Fetching the username from the users outlook profile
                    if (searchUser.Properties["sAMAccountName"].Value != null)
                        UserName = searchUser.Properties["sAMAccountName"].Value.ToString();

                    //Fetching the exch 2003 admin mailbox
                    if (searchUser.Properties["homeMDB"].Value != null)
                        exch2003mailbox = searchUser.Properties["homeMDB"].Value.ToString();

                    //Comparing the username (SamAccountName) fetched from the outlook profile  
                    if (strUserNameFromMail.ToUpper() == UserName.ToUpper())
                    {
                        //Checking if exch 2003 mailbox is not null
                        if (!string.IsNullOrEmpty(exch2003mailbox))
                            Result = true;
                    }
                }

            }
            catch (Exception objex)
            {
                m_objLogFile.Error(CLASS_NAME + "->CheckUserInActiveDirectory(): ", objex);
            }

            return Result;
        }


        #region ValidateExchUser
        /// <summary>
        /// Validate user with given credentials.
        /// </summary>
        /// <param name="p_UserName"> User's mailbox user name whose credentials need to be verified.</param>
        /// <returns>ValidateExchUser</returns>
        private bool ValidateExchUser(string p_UserName)
        {
            // Returns true when ADOperations.SearchUser finds the user and an EWS FindFolder on
            // that user's Inbox succeeds, made with admin credentials under impersonation. A
            // failed EWS request is logged and gives false.
            bool isExistingUser = false;

            string strUserNameFromMail = p_UserName;

            try
            {
                
                // An empty mailbox returns false before any directory or Exchange call is made.
                if (string.IsNullOrEmpty(strUserNameFromMail))
                    return isExistingUser;
                
                TORTEZA.ADExchangeManager.ADOperations objADExchangeOperations = new TORTEZA.ADExchangeManager.ADOperations();

                // SearchUser takes the credentials by ref and fills in fields such as UserSMTPAdd.
                // These are read right after it returns true. Checks of several rows run at once
                // and share this object, so each one holds its lock from the write to the reads.
                string strAdminUserName, strAdminPassword, strExchangeServer, _sVersion;
                // Returning early inside this block still releases the lock, because lock expands
                // to try/finally.
                lock (m_objExchUsrCredentials)
                {
                    m_objExchUsrCredentials.SamAccountName = p_UserName;
                    isExistingUser = objADExchangeOperations.SearchUser(ref m_objExchUsrCredentials, m_IsSearchInSubDomain);

                    if (!isExistingUser)
                        return isExistingUser;

                    // Impersonation below uses this SMTP address, not the account name the user
                    // typed.
                    strUserNameFromMail = m_objExchUsrCredentials.UserSMTPAdd;
                    strAdminUserName = m_objExchUsrCredentials.UserAdmin.UserName;
                    strAdminPassword = m_objExchUsrCredentials.UserAdmin.Password;               
                    strExchangeServer = m_objExchUsrCredentials.ExchangeServerIP;
                    // The values are copied to locals so the network calls below run without
                    // holding the lock. Other rows' checks can then use the shared object while
                    // this one waits on Exchange.
                    _sVersion = m_objExchUsrCredentials.ExchangeVersion.ToString();
                }

                NetworkCredential nc = new NetworkCredential(strAdminUserName, strAdminPassword);
                string strEWSUrl = "https://";
                strEWSUrl += strExchangeServer;
                strEWSUrl += "/ews/Exchange.asmx";
                

                try
                {
                    Independentsoft.Exchange.Service _service =
                       new Independentsoft.Exchange.Service(strEWSUrl, nc);
                    // Requests are made as the mailbox owner, so the Inbox lookup below targets
                    // that user's mailbox while authenticating with the admin account.
                    _service.ExchangeImpersonation = new Independentsoft.Exchange.Identity(strUserNameFromMail);

                    // The version text comes from ExchangeVersion.ToString(). Exchange_Server_2016
                    // maps to the library's Exchange2015 value, and any text not listed leaves the
                    // library's default request version.
                    switch (_sVersion)
                    {
                        case "Exchange_Server_2016":
                            _service.RequestServerVersion =
                                Independentsoft.Exchange.RequestServerVersion.Exchange2015;
                            break;
                        case "Exchange_Server_2013":
                            _service.RequestServerVersion =
                                Independentsoft.Exchange.RequestServerVersion.Exchange2013;
                            break;
                        case "Exchange_Server_2010":
                            _service.RequestServerVersion =
                                Independentsoft.Exchange.RequestServerVersion.Exchange2010;
                            break;
                        case "Exchange_Server_2007":
                            _service.RequestServerVersion =
                                Independentsoft.Exchange.RequestServerVersion.Exchange2007;
                            break;
                    }


                    try
                    {
                        // The response is never read; whether this call throws is all that decides
                        // the result.
                        Independentsoft.Exchange.FindFolderResponse response =
                          _service.FindFolder(Independentsoft.Exchange.StandardFolder.Inbox,
                          Independentsoft.Exchange.FolderQueryTraversal.Shallow);
                        isExistingUser = true;
                    }
                    catch (Exception objex)
                    {
                        isExistingUser = false;
                        m_objLogFile.Error(CLASS_NAME + "->ValidateExchUser(): ", objex);
                    }
                }
                catch (Exception objex)
                {
                    m_objLogFile.Error(CLASS_NAME + "->ValidateExchUser(): ", objex);
                }
            }
            catch (Exception DomainEx)
            {
                m_objLogFile.Error(CLASS_NAME + "->ValidateExchUser(): ", DomainEx);
            }
            return isExistingUser;
        }

        /// <summary>
        /// Fatch the user smtp address
        /// </summary>
        private string getUserSMTPAddress(ExchangeUserCredentials p_ExchangeUserCredentials)
        {
            string smtpAdd = null;
            string login = p_ExchangeUserCredentials.SamAccountName;
            string adminUsername = p_ExchangeUserCredentials.UserAdmin.UserName;
            string adminPasword = p_ExchangeUserCredentials.UserAdmin.Password;
            string domainserv = p_ExchangeUserCredentials.ExchangeActDirIP;

            string path = "LDAP://";
            path += domainserv;

            try
            {
                DirectoryEntry searchRoot = new DirectoryEntry(path, adminUsername, adminPasword);
                DirectorySearcher ds = new
                    DirectorySearcher("(&(mailnickname=*)(objectCategory=person))");
                ds.SearchRoot = searchRoot;
                ds.SearchScope = SearchScope.Subtree;

                //iterate over each user
                foreach (SearchResult searchResult in ds.FindAll())
                {
                    ResultPropertyCollection resultPropCol = searchResult.Properties;
                    //retrieve this property list
                    ResultPropertyValueCollection collectionName = resultPropCol["name"];
                    ResultPropertyValueCollection collectionEmail = resultPropCol["proxyAddresses"];
                    ResultPropertyValueCollection collectionLegacyName = resultPropCol["legacyExchangeDN"];
                    ResultPropertyValueCollection collectionAccountName = resultPropCol["samaccountname"];


                    // Account names are compared ignoring case. A result lacking samaccountname
                    // throws here, which ends the whole scan in the catch below and leaves the
                    // second lookup to run.
                    if (string.Compare(login, collectionAccountName[0].ToString(), true) == 0)
                    {
                        for (int iProxyCount = 0; iProxyCount < collectionEmail.Count; iProxyCount++)
                        {
                            string ProxyAddr;
                            ProxyAddr = collectionEmail[iProxyCount].ToString();

                            // Only entries with upper-case SMTP: are taken, which Exchange uses to
                            // mark the primary address. Lower-case smtp: secondary addresses fail
                            // this case-sensitive test.
                            if (ProxyAddr.StartsWith("SMTP:"))
                            {
                                if (collectionEmail[iProxyCount].ToString().Contains(":"))
                                {
                                    // Keeps the text after the first colon, so SMTP:user@host
                                    // gives user@host. The first matching entry returns at once.
                                    smtpAdd = collectionEmail[iProxyCount].ToString().Substring(collectionEmail[iProxyCount].ToString().IndexOf(":") + 1, collectionEmail[iProxyCount].ToString().Length - (collectionEmail[iProxyCount].ToString().IndexOf(":") + 1));
                                    //Check for wrong user name -- if user name is wrong, it is not detected anywhere,
                                    // but it will return smtp address of  cenerl user. So check the login name and 
                                    // smtp address of same user is same

                                    if (smtpAdd != null || smtpAdd != "")
                                    {
                                        m_objLogFile.Error(CLASS_NAME + "->getUserSMTPAddress(): " + smtpAdd);
                                    }
                                    return smtpAdd;
                                }

                            }
                        }
                    }//end of if
                }// end of for each

            }// end of try
            catch (Exception objex)
            {
                m_objLogFile.Error(CLASS_NAME + "->getUserSMTPAddress(): ", objex);
            }//end Exception


            try
            {
                // Runs only when the scan found nothing, including when the scan threw.
                if (smtpAdd == null || smtpAdd == "")
                {
                    m_objLogFile.Error(CLASS_NAME + "->getUserSMTPAddress(): " + "+  second Try ");
                    DirectoryEntry gcEntry = new DirectoryEntry(path, adminUsername, adminPasword);
                    DirectorySearcher search = new DirectorySearcher(gcEntry, "(&(objectClass=USER)(sAMAccountName=" + EscapeLdapFilterValue(login) + "))", null, SearchScope.Subtree);
                    // FindOne returns null when no user matches. GetDirectoryEntry on that null
                    // then throws into the catch, and null is returned.
                    SearchResult rs = search.FindOne();

                    DirectoryEntry userMail = rs.GetDirectoryEntry();
                    string UserName = null;
                    if (userMail.Properties["sAMAccountName"].Value != null)
                        UserName = userMail.Properties["sAMAccountName"].Value.ToString();
                    // The mail attribute is read only after the found entry's sAMAccountName
                    // matches, ignoring case. A matching user without mail throws into the catch.
                    if (!string.IsNullOrEmpty(UserName) && UserName.ToUpper() == login.ToUpper())
                        smtpAdd = userMail.Properties["mail"].Value.ToString();

                }

                else
                {
                    m_objLogFile.Error(CLASS_NAME + "->getUserSMTPAddress(): " + "+   User SMTP Found" + smtpAdd);

                }
            }// end of try
            catch (Exception objex)
            {
                m_objLogFile.Error(CLASS_NAME + "->getUserSMTPAddress(): ", objex);
            }//end Exception


            return smtpAdd;

        }


        private string getUserSMTPAddress(ExchangeUserCredentials p_ExchangeUserCredentials, bool p_SearchInSubDomain)
        {
            string smtpAdd = null;
            string login = p_ExchangeUserCredentials.SamAccountName;
            string adminUsername = p_ExchangeUserCredentials.UserAdmin.UserName;
            string adminPasword = p_ExchangeUserCredentials.UserAdmin.Password;
            string domainserv = p_ExchangeUserCredentials.ExchangeActDirIP;
            string path = "";

            if (p_SearchInSubDomain)
            {
                path = "GC://";
            }
            else
            {
                path = "LDAP://";
            }
            path += domainserv;

            try
            {
                DirectoryEntry searchRoot = new DirectoryEntry(path, adminUsername, adminPasword);
                DirectorySearcher ds = new
                    DirectorySearcher("(&(objectCategory=*)(objectClass=user))");
                ds.SearchRoot = searchRoot;
                ds.SearchScope = SearchScope.Subtree;

                //iterate over each user
                foreach (SearchResult searchResult in ds.FindAll())
                {
                    ResultPropertyCollection resultPropCol = searchResult.Properties;
                    //retrieve this property list
                    ResultPropertyValueCollection collectionName = resultPropCol["name"];
                    // The same SMTP: prefix test and colon split as in the other overload are
                    // applied to these values.
                    ResultPropertyValueCollection collectionEmail = resultPropCol["userprincipalname"];
                    ResultPropertyValueCollection collectionLegacyName = resultPropCol["legacyExchangeDN"];
                    ResultPropertyValueCollection collectionAccountName = resultPropCol["samaccountname"];

                    if (string.Compare(login, collectionAccountName[0].ToString(), true) == 0)
                    {
                        for (int iProxyCount = 0; iProxyCount < collectionEmail.Count; iProxyCount++)
                        {
                            string ProxyAddr;
                            ProxyAddr = collectionEmail[iProxyCount].ToString();

                            if (ProxyAddr.StartsWith("SMTP:"))
                            {
                                if (collectionEmail[iProxyCount].ToString().Contains(":"))
                                {
                                    smtpAdd = collectionEmail[iProxyCount].ToString().Substring(collectionEmail[iProxyCount].ToString().IndexOf(":") + 1, collectionEmail[iProxyCount].ToString().Length - (collectionEmail[iProxyCount].ToString().IndexOf(":") + 1));
                                    //Check for wrong user name -- if user name is wrong, it is not detected anywhere,
                                    // but it will return smtp address of  cenerl user. So check the login name and 
                                    // smtp address of same user is same

                                    if (smtpAdd != null || smtpAdd != "")
                                    {
                                        m_objLogFile.Error(CLASS_NAME + "->getUserSMTPAddress(): " + smtpAdd);
                                    }
                                    return smtpAdd;
                                }

                            }
                        }
                    }//end of if
                }// end of for each
            }// end of try
            catch (Exception objex)
            {
                m_objLogFile.Error(CLASS_NAME + "->getUserSMTPAddress(): ", objex);
            }//end Exception


            try
            {
                if (smtpAdd == null || smtpAdd == "")
                {
                    m_objLogFile.Error(CLASS_NAME + "->getUserSMTPAddress(): " + "+  second Try ");
                    DirectoryEntry gcEntry = new DirectoryEntry(path, adminUsername, adminPasword);
                    DirectorySearcher search = new DirectorySearcher(gcEntry, "(&(objectClass=USER)(sAMAccountName=" + EscapeLdapFilterValue(login) + "))", null, SearchScope.Subtree);
                    SearchResult rs = search.FindOne();

                    DirectoryEntry userMail = rs.GetDirectoryEntry();
                    string UserName = null;
                    if (userMail.Properties["sAMAccountName"].Value != null)
                        UserName = userMail.Properties["sAMAccountName"].Value.ToString();
                    if (!string.IsNullOrEmpty(UserName) && UserName.ToUpper() == login.ToUpper())
                        smtpAdd = userMail.Properties["mail"].Value.ToString();

                }

                else
                {
                    m_objLogFile.Error(CLASS_NAME + "->getUserSMTPAddress(): " + "+   User SMTP Found" + smtpAdd);

                }
            }// end of try
            catch (Exception objex)
            {
                m_objLogFile.Error(CLASS_NAME + "->getUserSMTPAddress(): ", objex);
            }//end Exception


            return smtpAdd;

        }





        /// <summary>
        /// Looking for a single user in the entire domain
        /// </summary>
        /// <returns>boolean true= exists; false = does not exist</returns>
        public bool SearchUser(string p_UserPrincipalName, string p_AdminName, string p_AdminPass, string p_ServerName, bool p_bSearchInSubDomain)
        {
            // Returns true when any user in any domain found under the server has a first
            // userPrincipalName equal to p_UserPrincipalName, ignoring case. Errors on a single
            // user or domain are logged and skipped, while an error in the outer bind or search
            // ends with false.
            bool Found = false;
            String sContPrefix = "";
            string sPath = "";
            try
            {
                if (p_bSearchInSubDomain)
                {
                    sContPrefix = "GC://";
                }
                else
                    sContPrefix = "LDAP://";
                sPath = sContPrefix + p_ServerName;
                // login as administrator
                // and pass the correct password
                DirectoryEntry de = new DirectoryEntry(sPath, p_AdminName, p_AdminPass);

                // search mode to find domains
                // this returns a collection of all of the trusts the
                // current domain has
                DirectorySearcher ds = new DirectorySearcher("(&(objectCategory=Domain)(objectClass=*))");
                ds.SearchRoot = de;
                ds.SearchScope = SearchScope.Subtree;
                // Each result is a domain object, and its path becomes the root of a per-domain
                // user search.
                SearchResultCollection src = ds.FindAll();

                // iterate through the domains
                foreach (System.DirectoryServices.SearchResult sr in src)
                {
                    try
                    {
                        // create a new DirectoryEntry based
                        // on the path of the search result
                        DirectoryEntry deTemp = new DirectoryEntry();
                        deTemp.Path = sr.Path;
                        DirectoryEntries children = deTemp.Children;

                        // admin user, admin password
                        deTemp.Username = p_AdminName;
                        // The admin credentials are applied to each domain entry so the user
                        // search binds as the admin.
                        deTemp.Password = p_AdminPass;

                        // iterate through users in each of the domains
                        ds = new DirectorySearcher("(&(objectCategory=*)(objectClass=user))");
                        ds.SearchRoot = deTemp;
                        ds.SearchScope = SearchScope.Subtree;
                        // Referrals are not chased, so each user search stays in the domain
                        // partition bound here.
                        ds.ReferralChasing = ReferralChasingOption.None;

                        SearchResultCollection FoundUsers = ds.FindAll();
                        foreach (SearchResult sr1 in FoundUsers)
                        {
                            try
                            {
                                ResultPropertyValueCollection valuesOU = sr1.Properties["name"];
                                ResultPropertyValueCollection UserPrincipalNames = sr1.Properties["userprincipalname"];

                                // Only the first UPN value is compared, and users with no UPN are
                                // skipped.
                                if (UserPrincipalNames != null && UserPrincipalNames.Count > 0)
                                {
                                    if(UserPrincipalNames[0].ToString().ToLower()==p_UserPrincipalName.ToLower())
                                    {
                                        Found = true;
                                        // Leaves the user loop. The Found check below then leaves
                                        // the domain loop as well, so the search stops at the
                                        // first match.
                                        break;
                                    }
                                }
                            }
                            catch (Exception objex)
                            {
                                m_objLogFile.Error(CLASS_NAME + "->SearchUser(): ", objex);
                            }
                        }
                        
                        if (Found)
                        {
                            break;
                        }
                    }

                    catch (Exception objex)
                    {
                        m_objLogFile.Error(CLASS_NAME + "->SearchUser(): ", objex);
                    }
                }
            }
            catch (Exception objex)
            {
                m_objLogFile.Error(CLASS_NAME + "->SearchUser(): ", objex);
            }
            return Found;
        }
        #endregion



        #endregion


    }
}
