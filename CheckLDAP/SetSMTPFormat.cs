/*
 * Converts a recipient string, such as a directory-style name or a semicolon-separated list, into
 * SMTP addresses. checkLDAPAddress is the entry point. It strips angle brackets and returns a
 * well-formed plain address as it is. Otherwise it splits the input on ';' and converts each entry
 * in one of two ways: when a format or domain is set, SetSMTPAddress builds an address from the
 * name; otherwise getSMTPAddress looks the entry up in the case-insensitive dictionary. The
 * constructor used therefore chooses the path, and the static logger records every error instead
 * of letting it propagate.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using log4net;

namespace CheckLDAP
{
    public class SetSMTPFormat
    {
        /// <summary>
        /// Shared by every instance and set once by the static constructor; each method logs its
        /// caught exceptions here instead of rethrowing.
        /// </summary>
        public static ILog m_objLogFile;
        /// <summary>
        /// Matched exactly and case-sensitively by the switch in SetSMTPAddress; a non-null format
        /// or domain sends name entries to address building instead of dictionary lookup.
        /// </summary>
        string m_strSMTPFormat;
        string m_strSMTPDomainName;
        /// <summary>
        /// When false, checkLDAPAddress returns its input untouched; the parameterless constructor
        /// leaves it false.
        /// </summary>
        bool m_bLDAPCheck;
        string m_strCSVFilePath;
        /// <summary>
        /// Keys compare with ordinal ignore-case, so "CN=John Smith" and "cn=john smith" find the
        /// same entry.
        /// </summary>
        Dictionary<string, string> m_objDictionary;

        //----------------------------------------------------------------------------------------
        static SetSMTPFormat()
        {
            m_objLogFile = LogManager.GetLogger("SeySMTPFormat class");
            
        }
        //---------------------------------------------------------------------
        public SetSMTPFormat()
        {
            m_objDictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }
        //---------------------------------------------------------------------
        public SetSMTPFormat(Dictionary<string, string> p_objDictionary, bool LDAPCheck)
        {
            m_bLDAPCheck = LDAPCheck;
            // Copying into a new ignore-case dictionary means source keys differing only by case
            // collide, and the Dictionary copy constructor throws ArgumentException for such
            // duplicates.
            m_objDictionary = new Dictionary<string, string>(p_objDictionary, StringComparer.OrdinalIgnoreCase);
        }
        //------------------------------------------------------------------------------------------
        public SetSMTPFormat(string p_SMTPFormat,string p_DomainName,bool LDAPCheck)
        {
            m_strSMTPFormat = p_SMTPFormat;
            // In this mode the dictionary stays empty, so the lookup branches of checkLDAPAddress
            // find nothing and names are built from the format instead.
            m_objDictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            m_strSMTPDomainName = p_DomainName;
            m_bLDAPCheck = LDAPCheck;
        }
        //----------------------------------------------------------------------------------------
        public string checkLDAPAddress(string p_emailAddress)
        {
            //Split Email address and checking LDAP address
            string strSMTPAddress = "";
            string[] aRecipients = null;
            try
            {
                // The flag is checked before the null test, so with checking off even null is
                // returned unchanged.
                if (!m_bLDAPCheck) return p_emailAddress;
                if (string.IsNullOrEmpty(p_emailAddress)) return p_emailAddress;

                string strEmailAddress = p_emailAddress;
                if (strEmailAddress.StartsWith("<") || strEmailAddress.EndsWith(">"))
                {
                    strEmailAddress = strEmailAddress.Trim('<');
                    strEmailAddress = strEmailAddress.Trim('>');
                }
                strEmailAddress = strEmailAddress.Trim();
                // Anchored at both ends with \A and \Z; the local part is dot-separated atoms and
                // the domain is one or more dotted labels. IgnoreCase lets capitals match the a-z
                // ranges.
                string emailRegex = @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z";
                Regex objRegex = new Regex(emailRegex, RegexOptions.IgnoreCase);

                if (objRegex.IsMatch(strEmailAddress) == true)
                {
                    // A match always contains '@', so only '%' decides here: a valid-looking
                    // address holding '%' is not returned but falls through to the '%' decoding
                    // below.
                    if (!(strEmailAddress.Contains("%") && strEmailAddress.Contains("@")))
                        return strEmailAddress;
                }
                // Each piece is converted separately and its result is appended followed by ';';
                // the trailing separators are trimmed after the loop.
                aRecipients = strEmailAddress.Split(';');
                if (aRecipients != null)
                { 
                    foreach (string strRecipient in aRecipients)
                    {
                        try
                        {
                            //SMTP Common addresses => CN=FirstName LastName,OU=AAA,OU=CCC,DC=XXX,DC=local
                            if (strRecipient.ToUpper().Contains("CN="))
                            {
                                // Found case-insensitively, consistent with the ToUpper test
                                // above.
                                int iCNIndex = strRecipient.IndexOf("CN=", StringComparison.OrdinalIgnoreCase);
                                if (strRecipient.Contains("/") || strRecipient.Contains(","))
                                {
                                    //CN=FirstName LastName,OU=AAA,OU=CCC,DC=XXX,DC=local
                                    int iSeparatorIndex = strRecipient.Contains("/") ? strRecipient.IndexOf("/") : strRecipient.IndexOf(",");
                                    // Takes the text between "CN=" and the first "/" (without one,
                                    // the first ","), so "CN=John Smith/O=Org" and "CN=John
                                    // Smith,OU=Org" yield "John Smith". If "/" comes before "CN="
                                    // the length is negative, Substring throws, and the catch
                                    // below logs and skips this recipient.
                                    string strCommonName = strRecipient.Substring(iCNIndex + 3, iSeparatorIndex - iCNIndex - 3);
                                    // An empty common name, as in "CN=,OU=Org", appends the whole
                                    // trimmed input with no ';' separator instead of a converted
                                    // address.
                                    if (strCommonName != "")
                                    {
                                        // Format mode wins over the dictionary: the common name is
                                        // turned into an address, and continue skips the lookups
                                        // below.
                                        if (m_strSMTPFormat != null || m_strSMTPDomainName != null)
                                        {
                                            strCommonName = SetSMTPAddress(strCommonName);
                                            strSMTPAddress = strSMTPAddress + strCommonName + ";";
                                            continue;
                                        }

                                        if (m_objDictionary.Count > 0)
                                        {
                                            // Lookups are tried in order on the whole entry, on
                                            // the entry minus its last '@' part, and then on that
                                            // with commas removed. For example "CN=John
                                            // Smith,OU=Org@host" tries "CN=John Smith,OU=Org" and
                                            // then "CN=John SmithOU=Org". A final miss returns the
                                            // original input and discards what earlier entries
                                            // produced.
                                            if (m_objDictionary.ContainsKey(strRecipient))
                                                strSMTPAddress = strSMTPAddress + getSMTPAddress(strRecipient) + ";";
                                            else if (strRecipient.Contains("@"))
                                            {
                                                // Remove from LastIndexOf drops the last '@' and
                                                // everything after it.
                                                string strrecip = strRecipient.Remove(strRecipient.LastIndexOf('@'));
                                                if (m_objDictionary.ContainsKey(strrecip))
                                                {
                                                    strSMTPAddress = strSMTPAddress + getSMTPAddress(strrecip) + ";";
                                                }
                                                else if (strRecipient.Contains(","))
                                                {
                                                    strrecip = strrecip.Replace(",", "");
                                                    if (m_objDictionary.ContainsKey(strrecip))
                                                        strSMTPAddress = strSMTPAddress + getSMTPAddress(strrecip) + ";";
                                                    else
                                                        return p_emailAddress;
                                                }
                                            }
                                            else 
                                                return p_emailAddress;
                                        }
                                        else
                                            return p_emailAddress;
                                    }
                                    else
                                        strSMTPAddress += strEmailAddress;
                                    // An entry with "CN=" but neither "/" nor "," matches no
                                    // branch here and adds nothing to the result.
                                    continue;
                                }
                            }
                            else
                            {
                                // Handles entries without "CN=", such as "John Smith/Org",
                                // "John_Smith/Org%host" or "a%b_com".
                                string newstrRecipient = null;
                                if (m_strSMTPFormat != null || m_strSMTPDomainName != null)
                                {
                                    // Only the text before the first '/' is used as the name, so
                                    // "John Smith/Org" gives "John Smith"; an entry without '/'
                                    // leaves this null and adds nothing.
                                    if (strRecipient.Contains("/"))
                                        newstrRecipient = strRecipient.Substring(0, strRecipient.IndexOf('/'));

                                    if (!string.IsNullOrEmpty(newstrRecipient))
                                        strSMTPAddress = strSMTPAddress + SetSMTPAddress(newstrRecipient) + ";";
                                }
                                else
                                {
                                    if (strRecipient.Contains("/"))
                                    {
                                        // Rebuilds the distinguished-name key, turning each '/'
                                        // into "/O=": "John Smith/Org@host" becomes "CN=John
                                        // Smith/O=Org@host", and its '@' part is then removed.
                                        newstrRecipient = "CN=" + strRecipient;
                                        newstrRecipient = newstrRecipient.Replace("/", "/O=");

                                        if (newstrRecipient.Contains("@"))
                                            newstrRecipient = newstrRecipient.Remove(newstrRecipient.LastIndexOf('@'));
                                        if (newstrRecipient.Contains("%"))
                                        {
                                            // Cuts from the last '%' and turns underscores into
                                            // spaces: "CN=John_Smith/O=Org%x" becomes "CN=John
                                            // Smith/O=Org".
                                            newstrRecipient = newstrRecipient.Remove(newstrRecipient.LastIndexOf('%'));
                                            newstrRecipient = newstrRecipient.Replace("_", " ");
                                        }

                                        // The converted key is tried first, then the raw entry; if
                                        // both miss, this entry contributes nothing.
                                        if (m_objDictionary.Count > 0 && m_objDictionary.ContainsKey(newstrRecipient))
                                            strSMTPAddress = strSMTPAddress + getSMTPAddress(newstrRecipient) + ";";
                                        else if (m_objDictionary.Count > 0 && m_objDictionary.ContainsKey(strRecipient))
                                            strSMTPAddress = strSMTPAddress + getSMTPAddress(strRecipient) + ";";
                                    }
                                    else if (strRecipient.Contains("%"))
                                    {
                                        //a%b_com
                                        newstrRecipient = "CN=" + strRecipient;
                                        // Underscores become spaces before '%' becomes '@', so
                                        // "a%b_com" yields the key "CN=a@b com".
                                        newstrRecipient = newstrRecipient.Replace("_", " ");
                                        newstrRecipient = newstrRecipient.Replace("%", "@");
                                        if (m_objDictionary.Count > 0 && m_objDictionary.ContainsKey(newstrRecipient))
                                        {
                                            strSMTPAddress = strSMTPAddress + getSMTPAddress(newstrRecipient) + ";";
                                        }
                                    }
                                    else if (m_objDictionary.Count > 0 && m_objDictionary.ContainsKey(strRecipient))
                                        strSMTPAddress = strSMTPAddress + getSMTPAddress(strRecipient) + ";";
                                }
                                // The fallback fires only while nothing has been gathered, so once
                                // an earlier entry produced an address, later unmatched entries
                                // are silently dropped.
                                if (string.IsNullOrEmpty(strSMTPAddress))
                                    strSMTPAddress += strEmailAddress;
                                continue;
                            }
                        }
                        catch (Exception p_objEx)
                        {
                            // A failure in one entry is logged and the loop moves on to the next
                            // entry.
                            m_objLogFile.Error("checkLDAPAddress -> " + p_objEx.Message);
                            m_objLogFile.Error("Stack Strace :: " + p_objEx.StackTrace);
                        }
                    }
                    // Removes leading and trailing separators: "a@x;b@x;" becomes "a@x;b@x".
                    strSMTPAddress = strSMTPAddress.Trim(';');
                }
            }
            catch (Exception p_objEx)
            {
                // Any failure outside the per-entry loop is logged, and the method then falls
                // through to return the original input.
                m_objLogFile.Error("checkLDAPAddress -> " + p_objEx.Message);
                m_objLogFile.Error("Stack Strace :: " + p_objEx.StackTrace);
            }
            
            // An empty result means nothing was converted, so the caller gets back the original,
            // untrimmed input.
            if (strSMTPAddress != null && strSMTPAddress != "") return strSMTPAddress;

            return p_emailAddress;
        }
        //-------------------------------------------------------------
        public string SetSMTPAddress(string p_emailAddress)
        {
           string strSMTPAddress = "";
            string str_FirstName = "";
            string str_LastName = "";
            string[] arrNames;
            try
            {
                // Split with no arguments splits on whitespace; a single-piece name like
                // "John_Smith" is split again on '_'.
                arrNames = p_emailAddress.Split();
                if (arrNames.Length <= 1 && p_emailAddress.Contains("_"))
                    arrNames = p_emailAddress.Split('_');
                
                // The first piece is the first name and the last piece is the last name, so middle
                // names are ignored: "John Paul Smith" gives John and Smith.
                str_FirstName = arrNames[0];
                if (arrNames.Length > 1)
                { 
                    str_LastName = arrNames[arrNames.Length - 1];
                }
                else if (!string.IsNullOrEmpty(str_FirstName))
                {
                    // A single name serves as both first and last name, so "John" under
                    // "firstname.lastname@domainname" gives "John.John@" plus the domain.
                    str_LastName = str_FirstName;
                }
                else
                {
                    // Reached for empty input, where Split yields one empty piece; the input is
                    // returned as it is.
                    return p_emailAddress;
                }
            }
             catch (Exception p_objEx)
            {
                // After a logged failure, both names stay empty strings and the switch below still
                // runs.
                m_objLogFile.Error("str_LDAPreplace -> " + p_objEx.Message);
                m_objLogFile.Error("Stack Strace :: " + p_objEx.StackTrace);
            }

            switch (m_strSMTPFormat)
            {
                case "firstname@domainname":
                    strSMTPAddress = strSMTPAddress + str_FirstName + "@" + m_strSMTPDomainName;
                    break;
                case "lastname@domainname":
                    strSMTPAddress = strSMTPAddress + str_LastName + "@" + m_strSMTPDomainName;
                    break;
                case "FI.lastname@domainname":
                    strSMTPAddress = strSMTPAddress + str_FirstName[0].ToString() + "." + str_LastName + "@" + m_strSMTPDomainName;
                    break;
                case "FIlastname@domainname":
                    strSMTPAddress = strSMTPAddress + str_FirstName[0].ToString() + str_LastName + "@" + m_strSMTPDomainName;
                    break;
                case "LI.firstname@domainname":
                    strSMTPAddress = strSMTPAddress + str_LastName[0].ToString() + "." + str_FirstName + "@" + m_strSMTPDomainName;
                    break;
                case "firstname.LI@domainname":
                    strSMTPAddress = strSMTPAddress + str_FirstName + "." + str_LastName[0].ToString() + "@" + m_strSMTPDomainName;
                    break;
                case "firstnameLI@domainname":
                    strSMTPAddress = strSMTPAddress + str_FirstName + str_LastName[0].ToString() + "@" + m_strSMTPDomainName;
                    break;
                case "lastname.FI@domainname":
                    strSMTPAddress = strSMTPAddress + str_LastName + "." + str_FirstName[0].ToString() + "@" + m_strSMTPDomainName;
                    break;
                case "firstname.lastname@domainname":
                    strSMTPAddress = strSMTPAddress + str_FirstName + "." + str_LastName + "@" + m_strSMTPDomainName;
                    break;
                case "firstnamelastname@domainname":
                    strSMTPAddress = strSMTPAddress + str_FirstName + str_LastName + "@" + m_strSMTPDomainName;
                    break;
                case "lastname.firstname@domainname":
                    strSMTPAddress = strSMTPAddress + str_LastName + "." + str_FirstName + "@" + m_strSMTPDomainName;
                    break;
                // An unrecognised or null format yields an empty string, which checkLDAPAddress
                // appends as a bare ";".
                default:
                    break;   
            }

            return strSMTPAddress;
        }
        //-------------------------------------------------------------
        public string getSMTPAddress(string p_emailAddress)
        {
            try
            {
                m_objLogFile.Debug("getSMTPAddress for " + p_emailAddress);
                // The lookup is case-insensitive; on a miss the key itself is returned, and the
                // callers in checkLDAPAddress test ContainsKey before calling.
                if (m_objDictionary.ContainsKey(p_emailAddress))
                {
                    m_objLogFile.Debug("getSMTPAddress for found" + p_emailAddress);
                    return m_objDictionary[p_emailAddress];
                }
            }
            catch(Exception p_objEx)
            {
                m_objLogFile.Error("getSMTPAddress ->" + p_objEx.Message);
                m_objLogFile.Error("Stack Strace :: " + p_objEx.StackTrace);

            }
            return p_emailAddress;
            
        }
    }
}
