/*
 * Looks up, creates and checks Active Directory user accounts and their Exchange mail details
 * through LDAP and global catalog searches, plus an Office 365 mailbox probe through the
 * Independentsoft Exchange client. Most lookups bind either to the domain named by rootDSE's
 * defaultNamingContext, using the process's own identity, or to a server path with caller-supplied
 * or app-settings credentials, and several fall back to a scan of mail-enabled people when the
 * first pass finds nothing. Primary SMTP addresses come from the proxyAddresses value that starts
 * with uppercase "SMTP:", cut after its first colon. The three-argument SearchUser feeds
 * SetUserPassword, which AddUser calls once the new account is committed, while the ref SearchUser
 * caches accounts it sees in a per-instance dictionary. Most methods catch their own exceptions,
 * log them and return null, false or an empty result instead of throwing.
 */
using System;
using System.DirectoryServices;
using System.Collections;
using System.Configuration;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Security;
using System.Collections.Generic;
using TORTEZA.Writer.SysWriterCommon;
using Logger;
using Independentsoft.Exchange;
using Independentsoft.Exchange.Autodiscover;


namespace TORTEZA.ADExchangeManager
{
    /// <summary>
    /// Holds one cache of directory users per instance, so results from the ref SearchUser build up
    /// only across calls made on the same ADOperations object; the logger is shared by all
    /// instances.
    /// </summary>
    public class ADOperations
    {
        /// <summary>
        /// Handler signature for eGetOU; getOU passes each organizational unit as a DirectoryEntry
        /// boxed as object, so handlers must cast it back.
        /// </summary>
        public delegate void OUFound(object p_obj);
        /// <summary>
        /// Raised by getOU once for each organizational unit it finds; with no subscribers getOU
        /// still runs its search but hands nothing out.
        /// </summary>
        public event OUFound eGetOU;
        /// <summary>
        /// Static, so every ADOperations instance writes through this one logger; it is used for
        /// diagnostic traces as well as errors.
        /// </summary>
        public static ExceptionLogger m_objLogFile = new ExceptionLogger("");
        private string searchFilter;
        /// <summary>
        /// Maps a userPrincipalName or a primary SMTP address to the account's name attribute; the
        /// ref SearchUser fills it and GetUserFromDictionary reads it.
        /// </summary>
        private Dictionary<string, string> m_dictUsersInAd;

        public ADOperations()
        {
            // Created here so the cache can be used without a null check on the first search.
            m_dictUsersInAd = new Dictionary<string, string>();
        }

        /// <summary>
        /// Escapes a value for embedding in an LDAP filter so it is matched literally: backslash,
        /// asterisk, both parentheses and NUL each become a backslash plus two hex digits of the
        /// character code, and other characters pass through. Example: "a*(b)" becomes
        /// "a\2a\28b\29", so the asterisk no longer acts as a wildcard.
        /// </summary>
        private static string EscapeLdapFilterValue(string p_strValue)
        {
            // Null or empty input is returned as is; concatenated into a filter it yields an empty
            // value such as "(sAMAccountName=)".
            if (string.IsNullOrEmpty(p_strValue))
            {
                return p_strValue;
            }
            StringBuilder f_sbEscaped = new StringBuilder();
            // Each input character is handled once, so the backslashes added by earlier
            // replacements are never escaped again.
            foreach (char _ch in p_strValue)
            {
                switch (_ch)
                {
                    case '\\':
                        f_sbEscaped.Append("\\5c");
                        break;
                    case '*':
                        f_sbEscaped.Append("\\2a");
                        break;
                    case '(':
                        f_sbEscaped.Append("\\28");
                        break;
                    case ')':
                        f_sbEscaped.Append("\\29");
                        break;
                    case '\0':
                        f_sbEscaped.Append("\\00");
                        break;
                    default:
                        f_sbEscaped.Append(_ch);
                        break;
                }
            }
            return f_sbEscaped.ToString();
        }

        /// <summary>
        /// Finds one person account by sAMAccountName in the default naming context, binding with
        /// the given admin credentials, and returns its DirectoryEntry or null. Any failure,
        /// including an empty name or no match, is logged and gives null. The returned entry is not
        /// closed here; the caller owns it, as SetUserPassword and AuthenticateAdmin show.
        /// </summary>
        public DirectoryEntry SearchUser(string SamAccountName, string AdminUserName, string AdminPassword)
        {
            DirectoryEntry _UserEntry = null;
            DirectoryEntry rootEntry = null;
            DirectoryEntry _DomainEntry = null;

            try
            {
                // The throw lands in the catch below, so an empty name is logged and the method
                // returns null rather than raising.
                if (string.IsNullOrEmpty(SamAccountName))
                {
                    throw new Exception("SamAccountName is null.");
                }

                if (!string.IsNullOrEmpty(SamAccountName))
                {
                    // Requiring both objectclass=user and objectCategory=Person limits matches to
                    // person accounts; the single-term OR group matches the same as the term
                    // alone.
                    string f_strSearchFilter = "(&(&(objectclass=user)(objectCategory=Person))(|(samaccountname=" + EscapeLdapFilterValue(SamAccountName) + ")))";
                    rootEntry = new DirectoryEntry("LDAP://rootDSE");
                    rootEntry.Username = AdminUserName;
                    rootEntry.Password = AdminPassword;
                    if (rootEntry != null)
                    {
                        if (rootEntry.Properties["defaultNamingContext"].Value != null)
                        {
                            _DomainEntry = new DirectoryEntry("LDAP://" + rootEntry.Properties["defaultNamingContext"].Value, AdminUserName, AdminPassword);
                            if (_DomainEntry != null)
                            {
                                DirectorySearcher ds = new DirectorySearcher(_DomainEntry);
                                if (ds != null)
                                {
                                    ds.Filter = f_strSearchFilter;
                                    // When no account matches, FindOne yields null and the next
                                    // line throws; the catch logs that and the result stays null.
                                    SearchResult _DirRes = ds.FindOne();
                                    _UserEntry = _DirRes.GetDirectoryEntry();
                                }
                            }
                        }

                    }

                }
            }
            catch (Exception _Exp)
            {
                m_objLogFile.LogError("ADOperations", "SearchUser", _Exp.Message);
                m_objLogFile.LogError("ADOperations", "SearchUser", _Exp.StackTrace);
            }
            finally
            {
                // Only the rootDSE and domain entries are closed here; the user entry found above
                // is returned open to the caller.
                if (_DomainEntry != null)
                {
                    _DomainEntry.Close();
                    _DomainEntry = null;
                }
                if (rootEntry != null)
                {
                    rootEntry.Close();
                    rootEntry = null;
                }
            }
            return _UserEntry;
        }

        /// <summary>
        /// Reports whether p_samAccountName has a primary SMTP address under the given server,
        /// binding as the admin. An admin name containing "@" is used as the bind name directly;
        /// otherwise it is first resolved to the admin's own primary SMTP address through
        /// getUserSMTPAddress, and that address becomes the bind name. Returns false on no match or
        /// on any logged error.
        /// </summary>
        public bool SearchUser(string p_samAccountName, string p_AdminName, string p_AdminPass, string p_ServerName)
        {
            bool f_bReturn = false;
            string f_strAdmin = null;
            // This runs outside the try, so a null p_AdminName raises NullReferenceException to
            // the caller instead of returning false.
            if (p_AdminName.Contains("@"))
            {
                f_strAdmin = p_AdminName;
            }
            else
            {
                f_strAdmin = getUserSMTPAddress(null, p_AdminName, p_AdminPass, p_ServerName);
            }
            // Written through LogError even on success, as a trace of which admin identity is
            // about to be used for the bind.
            m_objLogFile.LogError("ADOperations", "SearchUser", "Admin SMTP  1 : " + f_strAdmin);
            string f_strEncAdminPassword = p_AdminPass;
            string f_strServerName = p_ServerName;
            string l_strExchangeWebServicesURL = "https://";
            l_strExchangeWebServicesURL = l_strExchangeWebServicesURL + f_strServerName + "/ews/Exchange.asmx";
            try
            {
                string f_strADSpath = "LDAP://" + f_strServerName;

                DirectoryEntry entry = new DirectoryEntry(f_strADSpath, f_strAdmin, f_strEncAdminPassword);
                // All user objects under the server root are searched; getSMTPAddress then picks
                // the one whose sAMAccountName matches, ignoring case.
                DirectorySearcher searcher = new DirectorySearcher("(&(objectCategory=*)(objectClass=user))");
                searcher.SearchRoot = entry;
                searcher.SearchScope = SearchScope.Subtree;
                string SMTP = getSMTPAddress(searcher, p_samAccountName);
                if (!string.IsNullOrEmpty(SMTP))
                {
                    m_objLogFile.LogError("ADOperations", "SearchUser", "User's SMTP is : " + SMTP);
                    // Assigns and returns true in one step, so the final return is reached only
                    // for a miss or after an exception.
                    return f_bReturn = true;
                }
                else
                {
                    f_bReturn = false;
                }
            }
            catch (Exception _Exp)
            {
                m_objLogFile.LogError("ADOperations", "SearchUser", _Exp.Message);
                m_objLogFile.LogError("ADOperations", "SearchUser", _Exp.StackTrace);
            }
            return f_bReturn;
        }

        /// <summary>
        /// Builds a UserInfo list of the users in every domain object found under the configured
        /// server. A first subtree search finds objectCategory=Domain entries, and a second search
        /// under each lists its user objects. An entry becomes a UserInfo only if it has a name
        /// value, and it gains its home server, primary SMTP address and UPN where those exist. As
        /// a side effect UserSMTPAdd on the credentials object is left holding the last primary
        /// address read.
        /// </summary>
        public List<UserInfo> GetAllUsers(ExchangeUserCredentials p_objExchangeUserCredentials, bool p_bSearchInSubDomain)
        {
            string f_strADSpath = "";
            string f_strAdminName = p_objExchangeUserCredentials.UserAdmin.UserName;
            string f_strEncAdminPassword = p_objExchangeUserCredentials.UserAdmin.Password;
            string f_strActDirIP = p_objExchangeUserCredentials.ExchangeActDirIP;
            List<UserInfo> f_objUserList = new List<UserInfo>();
            if (p_bSearchInSubDomain)
            {
                f_strADSpath = "GC://";
            }
            else
            {
                f_strADSpath = "LDAP://";
            }
            string strMailSearcherPath = f_strADSpath + f_strActDirIP;
            try
            {
                DirectoryEntry entry = new DirectoryEntry(strMailSearcherPath, f_strAdminName, f_strEncAdminPassword);
                DirectorySearcher searcher = new DirectorySearcher("(&(objectCategory=Domain)(objectClass=*))");
                searcher.SearchRoot = entry;
                searcher.SearchScope = SearchScope.Subtree;
                SearchResultCollection _arrSearchDomains = searcher.FindAll();
                foreach (SearchResult _Domain in _arrSearchDomains)
                {
                    try
                    {
                        ResultPropertyValueCollection _arrResPropsDomain = _Domain.Properties["dc"];
                        string _domainName = "LDAP://DC=" + _arrResPropsDomain[0];
                        // Each domain is bound by the path from its search result, with the admin
                        // credentials copied onto the entry before the user search uses it.
                        DirectoryEntry _domainEntry = new DirectoryEntry();
                        _domainEntry.Path = _Domain.Path;
                        DirectoryEntry _ActDir = _domainEntry;
                        _ActDir.Username = f_strAdminName;
                        _ActDir.Password = f_strEncAdminPassword;
                        DirectorySearcher _ActDirSearcher = new DirectorySearcher("(&(objectCategory=*)(objectClass=user))");
                        _ActDirSearcher.SearchRoot = _ActDir;
                        _ActDirSearcher.SearchScope = SearchScope.Subtree;
                        // With referral chasing off, the server does not follow referrals out of
                        // this domain; other domains are covered by their own turn of the outer
                        // loop.
                        _ActDirSearcher.ReferralChasing = ReferralChasingOption.None;
                        SearchResultCollection _userNames = _ActDirSearcher.FindAll();
                        foreach (SearchResult _objSearchResItem in _userNames)
                        {
                            try
                            {
                                ResultPropertyValueCollection _constName = _objSearchResItem.Properties["name"];
                                ResultPropertyValueCollection _constUserPrincipalName = _objSearchResItem.Properties["userprincipalname"];
                                ResultPropertyValueCollection _constHomeServerName = _objSearchResItem.Properties["msExchHomeServerName"];
                                UserInfo _objUser = null;
                                // Only entries with a name value produce a UserInfo; an entry
                                // without one is not added at the end.
                                if (_constName.Count > 0)
                                {
                                    _objUser = new UserInfo();
                                    _objUser.f_strUserName = _constName[0].ToString();
                                }
                                if (_constHomeServerName.Count > 0)
                                {
                                    _objUser.f_strmsExchHomeServerName = _constHomeServerName[0].ToString();
                                }
                                // Proxy addresses are read only for entries with a UPN. StartsWith
                                // is case-sensitive, so lowercase "smtp:" values are skipped and
                                // the uppercase one is taken, e.g. "SMTP:name@domain" gives
                                // "name@domain".
                                if (_constUserPrincipalName.Count > 0)
                                {
                                    ResultPropertyValueCollection _emailIds = _objSearchResItem.Properties["proxyaddresses"];
                                    for (int i = 0; i < _emailIds.Count; i++)
                                    {
                                        string propName = _emailIds[i].ToString();
                                        if (propName.StartsWith("SMTP:") && _emailIds[i].ToString().Contains(":"))
                                        {
                                            p_objExchangeUserCredentials.UserSMTPAdd = _emailIds[i].ToString().Substring(_emailIds[i].ToString().IndexOf(":") + 1, _emailIds[i].ToString().Length - (_emailIds[i].ToString().IndexOf(":") + 1));
                                            // The break fires only once a UserInfo exists, so the
                                            // first uppercase SMTP value wins and the UPN is
                                            // stored alongside it.
                                            if (_objUser != null)
                                            {
                                                _objUser.f_strProxyAddresse = p_objExchangeUserCredentials.UserSMTPAdd;
                                                _objUser.f_strUserPrincipalName = _constUserPrincipalName[0].ToString();
                                                break;
                                            }
                                        }
                                    }
                                }
                                if (_objUser != null)
                                {
                                    f_objUserList.Add(_objUser);
                                }
                            }
                            catch (Exception _exp)
                            {
                            }
                        }
                    }
                    catch (Exception _Exp)
                    {
                        // A failure inside one domain is logged and the loop moves on to the next
                        // domain, keeping the users already collected.
                        m_objLogFile.LogError("ADOperations", "SearchUser", _Exp.Message);
                        m_objLogFile.LogError("ADOperations", "SearchUser", _Exp.StackTrace);
                    }
                }
            }
            catch (Exception _Exp)
            {
                m_objLogFile.LogError("ADOperations", "SearchUser", _Exp.Message);
                m_objLogFile.LogError("ADOperations", "SearchUser", _Exp.StackTrace);
            }
            return f_objUserList;
        }

        /// <summary>
        /// Finds an account by UPN, or by primary SMTP address when the input contains "@", across
        /// all domains under the configured server, and writes its primary address into
        /// UserSMTPAdd. The trimmed name is written back to the credentials object, and every
        /// account seen on the way is cached in m_dictUsersInAd. Returns true as soon as a match is
        /// found; a miss or an outer failure leaves false.
        /// </summary>
        public bool SearchUser(ref ExchangeUserCredentials p_objExchangeUserCredentials, bool p_bSearchInSubDomain)
        {
            bool f_bIsFound = false;
            string f_strADSpath = "";
            string f_strSamAccountName = p_objExchangeUserCredentials.SamAccountName;
            string f_strAdminName = p_objExchangeUserCredentials.UserAdmin.UserName;
            string f_strEncAdminPassword = p_objExchangeUserCredentials.UserAdmin.Password;
            string f_strActDirIP = p_objExchangeUserCredentials.ExchangeActDirIP;
            if (p_bSearchInSubDomain)
            {
                f_strADSpath = "GC://";
            }
            else
            {
                f_strADSpath = "LDAP://";
            }
            string strMailSearcherPath = f_strADSpath + f_strActDirIP;
            try
            {
                if (!string.IsNullOrEmpty(f_strSamAccountName))
                {
                    //removing spaces from email ID
                    f_strSamAccountName = f_strSamAccountName.Trim();
                    p_objExchangeUserCredentials.SamAccountName = f_strSamAccountName;
                }
                // The check compares against cached names, not keys. When it reports a hit no
                // directory search runs, and false is returned with UserSMTPAdd left as it was.
                if (!GetUserFromDictionary(f_strSamAccountName))
                {
                    DirectoryEntry entry = new DirectoryEntry(strMailSearcherPath, f_strAdminName, f_strEncAdminPassword);
                    DirectorySearcher searcher = new DirectorySearcher("(&(objectCategory=Domain)(objectClass=*))");
                    searcher.SearchRoot = entry;
                    searcher.SearchScope = SearchScope.Subtree;
                    SearchResultCollection _arrSearchDomains = searcher.FindAll();
                    foreach (SearchResult _Domain in _arrSearchDomains)
                    {
                        try
                        {
                            ResultPropertyValueCollection _arrResPropsDomain = _Domain.Properties["dc"];
                            // Prints each domain's dc value to the console as the search reaches
                            // it.
                            Console.WriteLine("Server name : " + _arrResPropsDomain[0].ToString());
                            string _domainName = "LDAP://DC=" + _arrResPropsDomain[0];
                            DirectoryEntry _domainEntry = new DirectoryEntry();
                            _domainEntry.Path = _Domain.Path;
                            DirectoryEntry _ActDir = _domainEntry;
                            _ActDir.Username = f_strAdminName;
                            _ActDir.Password = f_strEncAdminPassword;
                            DirectorySearcher _ActDirSearcher = new DirectorySearcher("(&(objectCategory=*)(objectClass=user))");
                            _ActDirSearcher.SearchRoot = _ActDir;
                            _ActDirSearcher.SearchScope = SearchScope.Subtree;
                            _ActDirSearcher.ReferralChasing = ReferralChasingOption.None;
                            SearchResultCollection _userNames = _ActDirSearcher.FindAll();
                            foreach (SearchResult _objSearchResItem in _userNames)
                            {
                                try
                                {
                                    ResultPropertyValueCollection _constName = _objSearchResItem.Properties["name"];
                                    ResultPropertyValueCollection _constUserPrincipalName = _objSearchResItem.Properties["userprincipalname"];
                                    // Each account with a UPN is cached as UPN to name; the
                                    // ContainsKey guard prevents Dictionary.Add from throwing when
                                    // the same UPN appears in another domain or on a later call.
                                    if (_constUserPrincipalName.Count > 0)
                                    {
                                        if (!m_dictUsersInAd.ContainsKey(_constUserPrincipalName[0].ToString()))
                                        {
                                            m_dictUsersInAd.Add(_constUserPrincipalName[0].ToString(), _constName[0].ToString());
                                        }
                                    }
                                    // Compares the lower-cased, trimmed UPN with the lower-cased
                                    // input. An entry without a UPN value throws here, and the
                                    // empty catch below skips it.
                                    if (_constUserPrincipalName[0].ToString().ToLower().Trim() == f_strSamAccountName.ToLower())
                                    {
                                        ResultPropertyValueCollection _emailIds = _objSearchResItem.Properties["proxyaddresses"];
                                        // There is no break in this loop, so if several uppercase
                                        // "SMTP:" values exist, the last one read ends up in
                                        // UserSMTPAdd.
                                        for (int i = 0; i < _emailIds.Count; i++)
                                        {
                                            string propName = _emailIds[i].ToString();
                                            if (propName.StartsWith("SMTP:") && _emailIds[i].ToString().Contains(":"))
                                            {
                                                p_objExchangeUserCredentials.UserSMTPAdd = _emailIds[i].ToString().Substring(_emailIds[i].ToString().IndexOf(":") + 1, _emailIds[i].ToString().Length - (_emailIds[i].ToString().IndexOf(":") + 1));
                                            }
                                        }
                                        // The break stops the user loop, and the check after it
                                        // returns true without searching the remaining domains.
                                        f_bIsFound = true;
                                        break;
                                    }
                                }
                                catch (Exception _exp)
                                {
                                }
                            }
                            if (f_bIsFound)
                            {
                                return f_bIsFound;
                            }
                            // A second pass over the same results runs only for input containing
                            // "@". It matches that input against each account's primary SMTP
                            // address, so an address that differs from the UPN can still be found.
                            if (f_strSamAccountName.Contains("@"))
                            {
                                foreach (SearchResult _objSearchResItem in _userNames)
                                {
                                    ResultPropertyValueCollection _constName = _objSearchResItem.Properties["name"];
                                    ResultPropertyValueCollection _emailIds = _objSearchResItem.Properties["proxyaddresses"];
                                    for (int i = 0; i < _emailIds.Count; i++)
                                    {
                                        string propName = _emailIds[i].ToString();
                                        if (propName.StartsWith("SMTP:") && _emailIds[i].ToString().Contains(":"))
                                        {
                                            string strActualEmailID = _emailIds[i].ToString();
                                            // Keeps the text after the first colon: for
                                            // "SMTP:name@domain" (length 16, colon at index 4) it
                                            // takes 11 characters from index 5, giving
                                            // "name@domain", which is then compared ignoring case.
                                            strActualEmailID = strActualEmailID.Substring((strActualEmailID.IndexOf(":") + 1), strActualEmailID.Length - strActualEmailID.IndexOf(":") - 1);
                                            if (f_strSamAccountName.ToLower() == strActualEmailID.ToLower())
                                            {
                                                p_objExchangeUserCredentials.UserSMTPAdd = _emailIds[i].ToString().Substring(_emailIds[i].ToString().IndexOf(":") + 1, _emailIds[i].ToString().Length - (_emailIds[i].ToString().IndexOf(":") + 1));
                                                // Here the cache key is the SMTP address rather than
                                                // the UPN, so keys of both kinds share the
                                                // dictionary.
                                                if (!m_dictUsersInAd.ContainsKey(p_objExchangeUserCredentials.UserSMTPAdd))
                                                {
                                                    m_dictUsersInAd.Add(p_objExchangeUserCredentials.UserSMTPAdd, _constName[0].ToString());
                                                }
                                                f_bIsFound = true;
                                                break;
                                            }
                                        }
                                    }
                                    // Stops the second pass. The domain loop then goes on, and the
                                    // found flag makes the check after the next domain's first
                                    // pass return true.
                                    if (f_bIsFound)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        catch (Exception _Exp)
                        {
                            m_objLogFile.LogError("ADOperations", "SearchUser", _Exp.Message);
                            m_objLogFile.LogError("ADOperations", "SearchUser", _Exp.StackTrace);
                        }
                    }
                }
            }
            catch (Exception _Exp)
            {
                m_objLogFile.LogError("ADOperations", "SearchUser", _Exp.Message);
                m_objLogFile.LogError("ADOperations", "SearchUser", _Exp.StackTrace);
            }
            return f_bIsFound;
        }

        /// <summary>
        /// Returns true when the argument equals some cached value, i.e. an account's name
        /// attribute, not a UPN or address key. ContainsValue and the key loop are both linear
        /// scans; the loop repeats the match using ordinal string equality.
        /// </summary>
        private bool GetUserFromDictionary(string p_UserPrincipalName)
        {
            bool f_bIsFound = false;
            string f_strName = null;
            try
            {
                if (m_dictUsersInAd != null)
                {
                    if (m_dictUsersInAd.ContainsValue(p_UserPrincipalName))
                    {
                        foreach (string _Key in m_dictUsersInAd.Keys)
                        {
                            m_dictUsersInAd.TryGetValue(_Key, out f_strName);
                            if (p_UserPrincipalName == f_strName)
                            {
                                f_bIsFound = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception _exp)
            {
                m_objLogFile.LogError("ADOperations", "GetUserFromDictionary", _exp.Message);
                m_objLogFile.LogError("ADOperations", "GetUserFromDictionary", _exp.StackTrace);
            }
            return f_bIsFound;
        }

        /// <summary>
        /// Checks that a sAMAccountName exists, reading the credentials and server from the app
        /// settings keys "Administrator", "AdminPassword" and "ActiveDirectory". First it runs an
        /// exact search in the default naming context with the process identity. If that fails, it
        /// scans every mail-enabled person under the configured server with the configured
        /// credentials and needs a case-sensitive sAMAccountName match plus an uppercase "SMTP:"
        /// proxy. All errors are logged and read as not found.
        /// </summary>
        public bool SearchUser(string p_samAccountName)
        {
            string _DomainName = "";

            bool _UserFound = false;
            string f_strAdminName = System.Configuration.ConfigurationSettings.AppSettings["Administrator"];
            string f_strEncAdminPassword = System.Configuration.ConfigurationSettings.AppSettings["AdminPassword"];
            string f_strActDirIP = System.Configuration.ConfigurationSettings.AppSettings["ActiveDirectory"];
            string l_strExchangeWebServicesURL = "https://";
            l_strExchangeWebServicesURL = l_strExchangeWebServicesURL + f_strActDirIP + "/ews/Exchange.asmx";
            try
            {
                NetworkCredential f_objNetCred = new NetworkCredential(f_strAdminName, f_strEncAdminPassword);
                Service service = new Service(l_strExchangeWebServicesURL, f_objNetCred);

                DirectoryEntry _TopEntry;

                try
                {
                    // With only a path and no user name, the bind uses the security context the
                    // process runs under, not the configured admin.
                    _TopEntry = new DirectoryEntry("LDAP://" + "rootDSE");


                    if (_TopEntry != null)
                    {
                        if (_TopEntry.Properties["defaultNamingContext"].Value != null)
                        {
                            _DomainName = _TopEntry.Properties["defaultNamingContext"].Value.ToString();

                            if (!string.IsNullOrEmpty(_DomainName))
                            {
                                _TopEntry = new DirectoryEntry("LDAP://" + _DomainName);

                                if (_TopEntry != null)
                                {
                                    // The escaped name must equal sAMAccountName exactly under the
                                    // whole subtree of the default naming context.
                                    DirectorySearcher ds = new DirectorySearcher(_TopEntry, "(&(objectClass=USER)(sAMAccountName=" + EscapeLdapFilterValue(p_samAccountName) + "))", null, SearchScope.Subtree);

                                    if (ds != null)
                                    {

                                        try
                                        {
                                            SearchResult _DirRes = ds.FindOne();


                                            // A null result is logged, but the Path read on the
                                            // next lines then throws; the catch below logs that,
                                            // leaving _UserFound false so the fallback scan runs.
                                            if (_DirRes == null)
                                            {
                                                m_objLogFile.LogError("ADOperations", "SearchUser", "Search Null");
                                            }
                                            // Fixed markers written through the error log to show
                                            // how far this lookup got.
                                            m_objLogFile.LogError("ADOperations", "SearchUser", "String5");
                                            m_objLogFile.LogError("ADOperations", "SearchUser", _DirRes.Path);


                                            DirectoryEntry _UserEntry = _DirRes.GetDirectoryEntry();
                                            if (_UserEntry != null)
                                            {
                                                _UserFound = true;
                                            }

                                            m_objLogFile.LogError("ADOperations", "SearchUser", "String6");

                                        }
                                        catch (Exception _exp)
                                        {
                                            m_objLogFile.LogError("ADOperations", "SearchUser", _exp.Message);
                                            m_objLogFile.LogError("ADOperations", "SearchUser", _exp.StackTrace);
                                        }
                                    }
                                }
                            }


                        }
                    }
                }
                catch (Exception _exp)
                {
                    m_objLogFile.LogError("ADOperations", "SearchUser", _exp.Message);
                    m_objLogFile.LogError("ADOperations", "SearchUser", _exp.StackTrace);
                }

                // The fallback runs after any first-stage failure, including binding errors, not
                // only after a search that finds nothing.
                if (!_UserFound)
                {
                    try
                    {
                        string strADSpath = "LDAP://" + f_strActDirIP;

                        DirectoryEntry entry = new DirectoryEntry(strADSpath, f_strAdminName, f_strEncAdminPassword);
                        // mailnickname=* matches only objects that have that attribute set, which
                        // limits the scan to mail-enabled people.
                        DirectorySearcher searcher = new DirectorySearcher("(&(mailnickname=*)(objectCategory=person))");
                        searcher.SearchRoot = entry;
                        searcher.SearchScope = SearchScope.Subtree;
                        SearchResultCollection values = searcher.FindAll();
                        foreach (SearchResult sr in values)
                        {
                            ResultPropertyCollection propList = sr.Properties;
                            ResultPropertyValueCollection constProxy = propList["proxyAddresses"];
                            ResultPropertyValueCollection constAccName = propList["samaccountname"];

                            // The scan does not stop at a match. An entry that has an "SMTP:"
                            // value but no samaccountname throws, and the catch then ends the
                            // whole scan with the result found so far.
                            for (int i = 0; i < constProxy.Count; i++)
                            {
                                string propName = constProxy[i].ToString();
                                if (propName.StartsWith("SMTP:"))
                                {
                                    string SName = constAccName[0].ToString();
                                    if (SName == p_samAccountName)
                                    {
                                        _UserFound = true;
                                    }
                                }

                            }
                        }
                    }
                    catch (Exception _exp)
                    {
                        m_objLogFile.LogError("ADOperations", "SearchUser", _exp.Message);
                        m_objLogFile.LogError("ADOperations", "SearchUser", _exp.StackTrace);
                    }
                }
            }
            catch (Exception _exp)
            {
                m_objLogFile.LogError("ADOperations", "SearchUser", _exp.Message);
                m_objLogFile.LogError("ADOperations", "SearchUser", _exp.StackTrace);
            }
            return _UserFound;
        }

        /// <summary>
        /// Sets a new password on the account found by the three-argument SearchUser, acting as the
        /// given admin, and returns true only when the lookup, SetPassword and commit all succeed.
        /// An empty password or an unknown account is raised as an exception, logged, and gives
        /// false. The found entry is owned here and closed in finally.
        /// </summary>
        public bool SetUserPassword(string AdminUserName, string AdminPassword, string SamAccountName, string Password)
        {
            bool f_bReturn = false;
            DirectoryEntry _UserEntry = null;
            try
            {
                if (string.IsNullOrEmpty(Password))
                {
                    throw new Exception("Password is null.");
                }

                _UserEntry = SearchUser(SamAccountName, AdminUserName, AdminPassword);

                if (_UserEntry == null)
                {
                    throw new Exception("user '" + SamAccountName + "' not found.");
                }

                // The admin credentials are set on the returned entry so that the Invoke and
                // commit below bind as the admin.
                _UserEntry.Username = AdminUserName;
                _UserEntry.Password = AdminPassword;

                // SetPassword is the ADSI method that sets a password without the old one; a
                // rejection by the server surfaces as an exception and ends in false.
                _UserEntry.Invoke("SetPassword", new object[] { Password });
                _UserEntry.CommitChanges();

                f_bReturn = true;
            }
            catch (Exception _Exp)
            {
                f_bReturn = false;
                m_objLogFile.LogError("ADOperations", "SetUserPassword", _Exp.Message);
                m_objLogFile.LogError("ADOperations", "SetUserPassword", _Exp.StackTrace);
            }
            finally
            {
                if (_UserEntry != null)
                {
                    _UserEntry.Close();
                    _UserEntry = null;
                }
            }
            return f_bReturn;
        }

        /// <summary>
        /// Creates a user named "CN=&lt;SamAccountName&gt;" in the OU at OUPath, sets its password
        /// and enables it; the result is the outcome of the password step. The account is committed
        /// before SetUserPassword because that method finds it by searching the directory. The out
        /// entry is handed to the caller whenever Add succeeded, even if a later step fails. A
        /// missing user object, OU path, first name or last name raises an exception and gives
        /// false without logging.
        /// </summary>
        public bool AddUser(CreateExchUserAndMailbox p_exchUserCredentials, out DirectoryEntry newUserEntry)
        {
            bool f_bIsDone = false;
            newUserEntry = null;
            //    *** you must have administrator privileges ***
            string strSamAccountName = null;
            DirectoryEntry ouEntry = null;
            User f_objUser = p_exchUserCredentials.UserObj;
            try
            {
                //create entry under specified ou (returns a DirectoryEntry object)
                if (f_objUser != null)
                {
                    strSamAccountName = f_objUser.SamAccountName;
                    if (string.IsNullOrEmpty(f_objUser.OUPath))
                    {
                        throw new Exception("OUPath Path is empty.");
                    }
                    string strADSpath = "LDAP://" + f_objUser.OUPath;
                    if (string.IsNullOrEmpty(f_objUser.FirstName))
                    {
                        throw new Exception("FirstName is null.");
                    }
                    if (string.IsNullOrEmpty(f_objUser.LastName))
                    {
                        throw new Exception("LastName is null.");
                    }
                    // Binds to the OU with the admin credentials; Children.Add only stages the new
                    // object until CommitChanges.
                    ouEntry = new DirectoryEntry(strADSpath, p_exchUserCredentials.UserAdmin.UserName, p_exchUserCredentials.UserAdmin.Password);
                    newUserEntry = ouEntry.Children.Add("CN=" + f_objUser.SamAccountName, "user");
                    newUserEntry.Properties["sAMAccountName"].Value = f_objUser.SamAccountName;
                    newUserEntry.Properties["sAMAccountName"].Value = f_objUser.SamAccountName;
                    // The UPN is set to the bare sAMAccountName, while mail is built as
                    // "<SamAccountName>@<domainName>".
                    newUserEntry.Properties["userPrincipalName"].Value = f_objUser.SamAccountName;
                    newUserEntry.Properties["userPrincipalName"].Value = f_objUser.SamAccountName;
                    newUserEntry.Properties["mail"].Value = strSamAccountName + "@" + f_objUser.domainName;

                    newUserEntry.CommitChanges();
                    // Needs the first commit to have landed, or the search inside SetUserPassword
                    // cannot find the account.
                    bool bPasswordSet = SetUserPassword(p_exchUserCredentials.UserAdmin.UserName, p_exchUserCredentials.UserAdmin.Password, f_objUser.SamAccountName, p_exchUserCredentials.UserObj.passWord);

                    // The account flag is cleared after the password step, and even when that step
                    // failed. For example, a value of 546 read here becomes 546 & ~2 = 544.
                    int val = (int)newUserEntry.Properties["userAccountControl"].Value;
                    newUserEntry.Properties["userAccountControl"].Value = val & ~0x2; // ADS_UF_ACCOUNTDISABLE;

                    newUserEntry.CommitChanges();
                    f_bIsDone = bPasswordSet;
                }
                else
                {
                    throw new Exception("User object is null");
                }
            }
            catch (Exception _Exp)
            {
                // An "object already exists" failure counts as success, so creating an existing
                // account reports true; every other failure returns false with nothing logged.
                if (_Exp.Message.ToUpperInvariant().Contains("OBJECT ALREADY EXISTS"))
                {
                    f_bIsDone = true;
                }
            }
            finally
            {
                // Only the OU entry is closed; newUserEntry is left open for the caller through
                // the out parameter.
                if (ouEntry != null)
                {
                    ouEntry.Close();
                    ouEntry = null;
                }
            }
            return f_bIsDone;
        }

        /// <summary>
        /// Turns the default naming context into a dotted upper-case domain name, binding with the
        /// process identity. Example: "DC=corp,DC=local" splits on "DC=" into "corp," and "local",
        /// joins to "corp,.local", loses the comma to give "corp.local", and ends as "CORP.LOCAL".
        /// Returns an empty string on failure.
        /// </summary>
        public string getDomainName()
        {
            string _DomainName = string.Empty;
            try
            {
                DirectoryEntry entry = new DirectoryEntry("LDAP://" + "rootDSE");

                if (entry.Properties["defaultNamingContext"].Value != null)
                {

                    String domainTemp = entry.Properties["defaultNamingContext"].Value as String;
                    _DomainName = String.Join(".", domainTemp.Split(new String[] { "DC=" }, StringSplitOptions.RemoveEmptyEntries)).Replace(",", String.Empty).ToUpper();
                }
            }
            catch (Exception _Exp)
            {
                m_objLogFile.LogError("ADOperations", "getDomainName", _Exp.Message);
                m_objLogFile.LogError("ADOperations", "getDomainName", _Exp.StackTrace);
            }
            return _DomainName;
        }

        /// <summary>
        /// Returns the last CN of the account's msExchHomeServerName, upper-cased, or null if it
        /// cannot be found. The first stage searches the default naming context with the process
        /// identity, and the second searches mail-enabled people under the configured server with
        /// the app-settings credentials. The second stage runs only while the result is still null.
        /// </summary>
        public string getExchServerName(string p_samAccountName)
        {
            string exchServerName = null;
            string _DomainName = null;
            string f_strAdminName = System.Configuration.ConfigurationSettings.AppSettings["Administrator"];
            string f_strEncAdminPassword = System.Configuration.ConfigurationSettings.AppSettings["AdminPassword"];
            string f_strActDirIP = System.Configuration.ConfigurationSettings.AppSettings["ActiveDirectory"];
            string l_strExchangeWebServicesURL = "https://";
            l_strExchangeWebServicesURL = l_strExchangeWebServicesURL + f_strActDirIP + "/ews/Exchange.asmx";
            try
            {

                DirectoryEntry _TopEntry = new DirectoryEntry("LDAP://" + "rootDSE");


                if (_TopEntry != null)
                {
                    if (_TopEntry.Properties["defaultNamingContext"].Value != null)
                    {
                        _DomainName = _TopEntry.Properties["defaultNamingContext"].Value.ToString();

                        if (!string.IsNullOrEmpty(_DomainName))
                        {
                            _TopEntry = new DirectoryEntry("LDAP://" + _DomainName);

                            if (_TopEntry != null)
                            {
                                DirectorySearcher ds = new DirectorySearcher(_TopEntry, "(&(objectClass=USER)(sAMAccountName=" + EscapeLdapFilterValue(p_samAccountName) + "))", null, SearchScope.Subtree);

                                try
                                {
                                    SearchResult _DirRes = ds.FindOne();
                                    DirectoryEntry _UserEntry = _DirRes.GetDirectoryEntry();
                                    if (_UserEntry != null)
                                    {
                                        try
                                        {
                                            if (_UserEntry.Properties["msExchHomeServerName"].Value != null)
                                            {
                                                exchServerName = _UserEntry.Properties["msExchHomeServerName"].Value.ToString();
                                            }

                                            // Trims to the last "CN=" component only when it is
                                            // not at index 0. For "/o=Org/cn=Servers/cn=EXCH01"
                                            // the substring is "cn=EXCH01", which is upper-cased
                                            // and stripped to "EXCH01".
                                            if (!string.IsNullOrEmpty(exchServerName) && exchServerName.ToUpper().LastIndexOf("CN=") > 0)
                                            {
                                                exchServerName = exchServerName.Substring(exchServerName.ToUpper().LastIndexOf("CN="));
                                                exchServerName = exchServerName.ToUpper().Replace("CN=", "");
                                            }
                                        }
                                        catch (Exception _Exp)
                                        {
                                            // Setting an empty string here, rather than leaving
                                            // null, keeps the fallback search below from running.
                                            exchServerName = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        m_objLogFile.LogError("ADOperations", "getExchServerName", "Could not find the user " + p_samAccountName);

                                    }
                                }
                                catch (Exception _exp)
                                {
                                    m_objLogFile.LogError("ADOperations", "getExchServerName", _exp.Message);
                                    m_objLogFile.LogError("ADOperations", "getExchServerName", _exp.StackTrace);
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception _exp)
            {
                m_objLogFile.LogError("ADOperations", "getExchServerName", _exp.Message);
                m_objLogFile.LogError("ADOperations", "getExchServerName", _exp.StackTrace);
            }
            // Reached with null when the first stage found no account, found no home-server value,
            // or failed to bind.
            if (exchServerName == null)
            {
                try
                {
                    string strADSpath = "LDAP://" + f_strActDirIP;

                    DirectoryEntry entry = new DirectoryEntry(strADSpath, f_strAdminName, f_strEncAdminPassword);
                    // This fallback filters on the escaped sAMAccountName directly, so FindOne
                    // returns only the matching mail-enabled person.
                    DirectorySearcher searcher = new DirectorySearcher("(&(mailnickname=*)(objectCategory=person)(sAMAccountName=" + EscapeLdapFilterValue(p_samAccountName) + "))");
                    searcher.SearchRoot = entry;
                    searcher.SearchScope = SearchScope.Subtree;
                    SearchResult _DirRes = searcher.FindOne();
                    if (_DirRes != null && _DirRes.Properties["msExchHomeServerName"].Count > 0)
                    {
                        exchServerName = _DirRes.Properties["msExchHomeServerName"][0].ToString();
                        if (exchServerName.ToUpper().LastIndexOf("CN=") > 0)
                        {
                            // The same last-CN reduction as the first stage, written as one
                            // expression.
                            exchServerName = exchServerName.Substring(exchServerName.ToUpper().LastIndexOf("CN=")).ToUpper().Replace("CN=", "");
                        }
                    }

                }
                catch (Exception _Exp)
                {
                    m_objLogFile.LogError("ADOperations", "getExchServerName", _Exp.Message);
                    m_objLogFile.LogError("ADOperations", "getExchServerName", _Exp.StackTrace);
                }
            }
            return exchServerName;
        }

        /// <summary>
        /// Scans every user object under the server, binding with the given credentials, and
        /// returns the primary SMTP address of the entry whose sAMAccountName equals f_adminName,
        /// ignoring case. It returns on the first match. It gives null on no match or on any
        /// exception, which is swallowed without logging.
        /// </summary>
        public string getAdminSMTPAddress(string f_adminName, string p_adminPass, string p_serverName)
        {
            string f_UserSMTPAddress = null;
            try
            {
                string f_strADSpath = "LDAP://" + p_serverName;

                DirectoryEntry entry = new DirectoryEntry(f_strADSpath, f_adminName, p_adminPass);
                DirectorySearcher searcher = new DirectorySearcher("(&(objectCategory=*)(objectClass=user))");
                searcher.SearchRoot = entry;
                searcher.SearchScope = SearchScope.Subtree;
                foreach (SearchResult sr in searcher.FindAll())
                {
                    ResultPropertyCollection propList = sr.Properties;
                    ResultPropertyValueCollection constProxy = propList["proxyAddresses"];
                    ResultPropertyValueCollection constAccName = propList["samaccountname"];

                    for (int i = 0; i < constProxy.Count; i++)
                    {
                        string propName = constProxy[i].ToString();
                        if (propName.StartsWith("SMTP:"))
                        {
                            // Lower-casing has no effect on the OrdinalIgnoreCase comparison that
                            // follows. An entry with an "SMTP:" value but no samaccountname throws
                            // here and ends the scan.
                            string SName = constAccName[0].ToString().ToLower();
                            if (string.Equals(SName, f_adminName, StringComparison.OrdinalIgnoreCase))
                            {
                                f_UserSMTPAddress = constProxy[i].ToString().Substring(constProxy[i].ToString().IndexOf(":") + 1, constProxy[i].ToString().Length - (constProxy[i].ToString().IndexOf(":") + 1));
                                return f_UserSMTPAddress;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            return f_UserSMTPAddress;
        }

        /// <summary>
        /// Same as the four-argument form with f_useImpersonation set to true.
        /// </summary>
        public bool ValidateOffice365EmailID(string p_samAccountName, string p_AdminEmailID, string p_AdminCredentials)
        {
            // Without the flag the check probes the impersonated user's mailbox.
            return ValidateOffice365EmailID(p_samAccountName, p_AdminEmailID, p_AdminCredentials, true);
        }

        /// <summary>
        /// Validates admin credentials against Office 365 and returns true only if a mailbox folder
        /// call succeeds. First Autodiscover is asked for the admin's own ExternalEwsUrl setting,
        /// so bad credentials fail there and give false. Then a service on the fixed Office 365 EWS
        /// endpoint runs FindFolder on the message folder root. The discovered URL only serves as a
        /// check that the setting came back.
        /// </summary>
        public bool ValidateOffice365EmailID(string p_samAccountName, string p_AdminEmailID, string p_AdminCredentials, bool f_useImpersonation)
        {
            Service _Service = null;
            IList<UserSettingName> oUserSettings = new List<UserSettingName>();
            oUserSettings.Add(UserSettingName.ExternalEwsUrl);
            string f_strAdminEmailID = p_AdminEmailID;
            string f_strEncAdminPassword = p_AdminCredentials;
            string f_strSamAccountName = p_samAccountName;
            GetUserSettingsResponse _objGetUserSettingsResponse = null;
            NetworkCredential f_objNetCred = new NetworkCredential(f_strAdminEmailID, f_strEncAdminPassword);
            AutodiscoverService _objAutodiscoverService = new AutodiscoverService(("https://autodiscover-s.outlook.com/Autodiscover/Autodiscover.xml"), f_objNetCred);
            bool f_bIsValidated = false;
            try
            {
                // Get the user setting.
                _objGetUserSettingsResponse = _objAutodiscoverService.GetUserSettings(f_strAdminEmailID, oUserSettings);
                // An empty response list leaves the result false without raising an error.
                if (_objGetUserSettingsResponse.UserResponses.Count > 0)
                {
                    UserResponse _objUserResponse = _objGetUserSettingsResponse.UserResponses[0];

                    UserSetting _objUserSetting = _objUserResponse.UserSettings[UserSettingName.ExternalEwsUrl];
                    if (_objUserSetting != null)
                    {
                        _Service = new Service("https://outlook.office365.com/EWS/Exchange.asmx", f_objNetCred);
                        if (f_useImpersonation)
                        {
                            // With impersonation, FindFolder acts on the named account's mailbox,
                            // so success needs that mailbox to exist and the admin to be allowed
                            // to impersonate it; without it, the admin's own mailbox is probed.
                            _Service.ExchangeImpersonation = new Identity(f_strSamAccountName);
                        }

                        try
                        {
                            // The result of FindFolder is not used; completing without an
                            // exception is the whole test.
                            _Service.FindFolder(StandardFolder.MsgFolderRoot);
                            f_bIsValidated = true;
                        }
                        catch (Exception _Exp)
                        {
                            m_objLogFile.LogError("Login Fail", "ValidateOffice365EmailID", _Exp.Message);
                            f_bIsValidated = false;
                        }
                    }
                }
            }
            catch (Exception _Exp)
            {
                m_objLogFile.LogError("ADOperations", "ValidateOffice365EmailID", _Exp.Message);
                f_bIsValidated = false;
            }
            finally
            {
                // Only drops references; nothing is disposed here.
                _Service = null;
                _objGetUserSettingsResponse = null;
                f_objNetCred = null;
            }
            return f_bIsValidated;
        }

        /// <summary>
        /// Returns the primary SMTP address of p_UserName, or of the admin's own account when
        /// p_UserName is null or empty, binding to the server with the admin credentials. The
        /// lookup is delegated to getSMTPAddress; errors are logged and give null. The
        /// four-argument SearchUser calls it with a null user name to resolve the admin.
        /// </summary>
        public string getUserSMTPAddress(string p_UserName, string p_AdminName, string p_AdminPass, string p_ServerName)
        {
            string f_UserSMTPAddress = null;
            string f_UserGivenName = null;
            try
            {
                if (!string.IsNullOrEmpty(p_UserName))
                {
                    f_UserGivenName = p_UserName;
                }
                else
                {
                    f_UserGivenName = p_AdminName;
                }
                string f_strADSpath = "LDAP://" + p_ServerName;

                DirectoryEntry entry = new DirectoryEntry(f_strADSpath, p_AdminName, p_AdminPass);
                DirectorySearcher searcher = new DirectorySearcher("(&(objectCategory=*)(objectClass=user))");
                searcher.SearchRoot = entry;
                searcher.SearchScope = SearchScope.Subtree;
                m_objLogFile.LogError("ADOperations", "getUserSMTPAddress", "Finding Users with Admin Credentials");
                f_UserSMTPAddress = getSMTPAddress(searcher, f_UserGivenName);
                m_objLogFile.LogError("ADOperations", "getUserSMTPAddress", "User SMTP Found :" + f_UserSMTPAddress);
            }
            catch (Exception _Exp)
            {
                m_objLogFile.LogError("ADOperations", "getUserSMTPAddress", _Exp.Message);
            }
            return f_UserSMTPAddress;
        }

        /// <summary>
        /// Runs the given searcher and returns the text after the first colon of the first
        /// uppercase "SMTP:" proxy value on the first result whose sAMAccountName matches, ignoring
        /// case with the current culture. It returns null when nothing matches, when the matching
        /// entry has no such value, or when any exception occurs. An entry without samaccountname
        /// throws and ends the whole scan, so later entries are never checked.
        /// </summary>
        private string getSMTPAddress(DirectorySearcher searcher, string SamAccountName)
        {
            string f_UserSMTPAddress = null;
            try
            {
                foreach (SearchResult sr in searcher.FindAll())
                {
                    ResultPropertyCollection propList = sr.Properties;
                    ResultPropertyValueCollection constProxy = propList["proxyAddresses"];
                    ResultPropertyValueCollection constAccName = propList["samaccountname"];
                    if (string.Compare(SamAccountName, constAccName[0].ToString(), true) == 0)
                    {
                        for (int i = 0; i < constProxy.Count; i++)
                        {
                            string propName = constProxy[i].ToString();
                            if (propName.StartsWith("SMTP:"))
                            {
                                f_UserSMTPAddress = constProxy[i].ToString().Substring(constProxy[i].ToString().IndexOf(":") + 1, constProxy[i].ToString().Length - (constProxy[i].ToString().IndexOf(":") + 1));
                                m_objLogFile.LogError("ADOperations", "getSMTPAddress", "f_UserSMTPAddress :" + f_UserSMTPAddress);
                                return f_UserSMTPAddress;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return f_UserSMTPAddress;
        }

        /// <summary>
        /// Returns an account's mail address in two stages, with settings from the app settings
        /// keys "Administrator", "AdminPassword" and "ActiveDirectory". First it reads the "mail"
        /// attribute of the exact sAMAccountName match in the default naming context, using the
        /// process identity. If that yields null, it scans mail-enabled people under the configured
        /// server for a case-sensitive sAMAccountName match and takes the primary "SMTP:" proxy
        /// value instead.
        /// </summary>
        public string getUserSMTPAddress(string p_SamAccountName)
        {
            string f_UserSMTPAddress = null;
            string _DomainName = null;
            string f_strAdminName = System.Configuration.ConfigurationSettings.AppSettings["Administrator"];
            string f_strEncAdminPassword = System.Configuration.ConfigurationSettings.AppSettings["AdminPassword"];
            string f_strActDirIP = System.Configuration.ConfigurationSettings.AppSettings["ActiveDirectory"];
            string l_strExchangeWebServicesURL = "https://";
            l_strExchangeWebServicesURL = l_strExchangeWebServicesURL + f_strActDirIP + "/ews/Exchange.asmx";
            try
            {

                DirectoryEntry _TopEntry = new DirectoryEntry("LDAP://" + "rootDSE");


                if (_TopEntry != null)
                {
                    if (_TopEntry.Properties["defaultNamingContext"].Value != null)
                    {
                        _DomainName = _TopEntry.Properties["defaultNamingContext"].Value.ToString();

                        if (!string.IsNullOrEmpty(_DomainName))
                        {
                            _TopEntry = new DirectoryEntry("LDAP://" + _DomainName);

                            if (_TopEntry != null)
                            {
                                DirectorySearcher ds = new DirectorySearcher(_TopEntry, "(&(objectClass=USER)(sAMAccountName=" + EscapeLdapFilterValue(p_SamAccountName) + "))", null, SearchScope.Subtree);
                                // A missing account makes FindOne return null and the next line
                                // throw; a missing mail value throws one line later. Both are
                                // logged and send control to the fallback.
                                SearchResult _DirRes = ds.FindOne();


                                DirectoryEntry _UserEntry = _DirRes.GetDirectoryEntry();
                                // This stage reads the mail attribute, which can differ from the
                                // primary proxy address that the fallback returns.
                                f_UserSMTPAddress = _UserEntry.Properties["mail"].Value.ToString();

                            }
                        }
                    }
                }

            }
            catch (Exception _exp)
            {
                m_objLogFile.LogError("ADOperations", "getUserSMTPAddress", _exp.Message);
                m_objLogFile.LogError("ADOperations", "getUserSMTPAddress", _exp.StackTrace);

            }
            if (f_UserSMTPAddress == null)
            {
                try
                {
                    string strADSpath = "LDAP://" + f_strActDirIP;

                    DirectoryEntry entry = new DirectoryEntry(strADSpath, f_strAdminName, f_strEncAdminPassword);
                    DirectorySearcher searcher = new DirectorySearcher("(&(mailnickname=*)(objectCategory=person))");
                    searcher.SearchRoot = entry;
                    searcher.SearchScope = SearchScope.Subtree;
                    // The scan has no early exit, so every matching "SMTP:" value overwrites the
                    // previous one and the last one read is returned. Errors here are swallowed
                    // without logging.
                    foreach (SearchResult sr in searcher.FindAll())
                    {
                        ResultPropertyCollection propList = sr.Properties;
                        ResultPropertyValueCollection constProxy = propList["proxyAddresses"];
                        ResultPropertyValueCollection constAccName = propList["samaccountname"];

                        for (int i = 0; i < constProxy.Count; i++)
                        {
                            string propName = constProxy[i].ToString();
                            if (propName.StartsWith("SMTP:"))
                            {
                                string SName = constAccName[0].ToString();
                                if (SName == p_SamAccountName)
                                {
                                    f_UserSMTPAddress = constProxy[i].ToString().Substring(constProxy[i].ToString().IndexOf(":") + 1, constProxy[i].ToString().Length - (constProxy[i].ToString().IndexOf(":") + 1));
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
            return f_UserSMTPAddress;
        }

        /// <summary>
        /// Searches the default naming context for every organizationalUnit, using the process
        /// identity, and raises eGetOU with each unit's DirectoryEntry. The entries are not closed
        /// here, so subscribers own them. An exception thrown by a handler lands in the inner catch
        /// and stops delivery of the remaining units.
        /// </summary>
        public void getOU()
        {
            try
            {
                string _DomainName;

                DirectoryEntry _TopEntry = new DirectoryEntry("LDAP://" + "rootDSE");
                if (_TopEntry != null && _TopEntry.Properties["defaultNamingContext"].Value != null)
                {
                    _DomainName = _TopEntry.Properties["defaultNamingContext"].Value.ToString();

                    if (!string.IsNullOrEmpty(_DomainName))
                    {
                        _TopEntry = new DirectoryEntry("LDAP://" + _DomainName);

                        if (_TopEntry != null)
                        {
                            DirectorySearcher ds = new DirectorySearcher(_TopEntry, "(objectClass=organizationalUnit)", null, SearchScope.Subtree);

                            try
                            {
                                SearchResultCollection ou = ds.FindAll();
                                DirectoryEntry o;
                                foreach (SearchResult _searchRes in ou)
                                {
                                    o = _searchRes.GetDirectoryEntry();

                                    // The subscriber check runs on each pass, so with no handlers
                                    // the units are enumerated but not delivered.
                                    if (eGetOU != null && o != null)
                                    {
                                        eGetOU(o);
                                    }
                                }
                            }
                            catch (Exception _Exp)
                            {
                                m_objLogFile.LogError("ADOperations", "getOU", _Exp.Message);
                                m_objLogFile.LogError("ADOperations", "getOU", _Exp.StackTrace);
                            }
                        }
                    }


                }
            }
            catch (Exception _Exp)
            {
                m_objLogFile.LogError("ADOperations", "getOU", _Exp.Message);
                m_objLogFile.LogError("ADOperations", "getOU", _Exp.StackTrace);
            }
        }

        /// <summary>
        /// Returns true only when three steps lead to the expected failure. First the credentials
        /// must bind to the domain. Then the same credentials must find UserName's own account
        /// through the three-argument SearchUser. Finally, creating a second user with that
        /// account's name in the same container must fail with a COMException whose message
        /// contains "OBJECT ALREADY EXISTS". A bind failure or a missing account gives false, and
        /// so does a create that commits without an exception.
        /// </summary>
        public bool AuthenticateAdmin(string UserName, string Password, string DomainName)
        {
            bool f_bIsAuthenticated = false;
            try
            {
                DirectoryEntry de;
                try
                {
                    // A failed bind goes to the bare catch below, which returns false without
                    // logging.
                    de = new DirectoryEntry("LDAP://" + DomainName, UserName, Password);
                    // DirectoryEntry binds lazily, so reading NativeObject forces the bind and
                    // makes wrong credentials fail here.
                    object nativeObject = de.NativeObject;
                }
                catch
                {
                    return false;
                }
                // UserName is used as the sAMAccountName filter value, so it must be the plain
                // account name for the lookup to find the account.
                DirectoryEntry _objADUser = SearchUser(UserName, UserName, Password);
                if (_objADUser == null)
                {
                    return false;
                }

                // The account's parent is the container the create attempt below targets.
                DirectoryEntry _ADContainer = _objADUser.Parent;
                if (_ADContainer == null)
                {
                    return false;
                }
                // Name is the account's own relative name, such as "CN=<name>", so the add targets
                // a name that already exists in that container.
                DirectoryEntry newUser = _ADContainer.Children.Add(_objADUser.Name, "user");
                newUser.CommitChanges();
            }
            catch (Exception ex)
            {
                if (!(ex is System.Runtime.InteropServices.COMException))
                {
                    f_bIsAuthenticated = false;
                }
                else if (!ex.Message.ToUpperInvariant().Contains("OBJECT ALREADY EXISTS"))
                {
                    f_bIsAuthenticated = false;
                }
                else
                {
                    f_bIsAuthenticated = true;
                }
                // Every exception is logged, including the expected "already exists" outcome that
                // yields true.
                m_objLogFile.LogError("ADOperations", "AuthenticateAdmin", ex);
            }
            return f_bIsAuthenticated;
        }
    }
}
