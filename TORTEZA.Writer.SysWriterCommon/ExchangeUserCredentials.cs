/*
 * Serializable Exchange connection record derived from GenericUserInfo, so it can sit in a
 * writer's userInfo field. Each string property guards its backing field: assigning null or empty
 * text throws a plain Exception naming the value. Code in the same assembly can still write the
 * internal fields directly, bypassing that check. With no constructor, every string starts null
 * and its getter returns null until set, so the guard stops only explicit bad assignments, not
 * missing ones.
 */
using System;

namespace TORTEZA.Writer.SysWriterCommon
{
    [Serializable]
    public class ExchangeUserCredentials : GenericUserInfo
    {
        /// <summary>
        /// Not validated and null unless assigned.
        /// </summary>
        public Credentials UserAdmin;

        internal string m_SamAccountName;
        public string SamAccountName
        {
            get { return m_SamAccountName; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    throw new Exception("SamAccountName is null");
                m_SamAccountName = value;
            }
        }
        //exchServerName 
        internal string m_exchServerName;
        public string exchServerName
        {
            get { return m_exchServerName; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    throw new Exception("exchServerName is null");
                m_exchServerName = value;
            }
        }

        //UserSMTPAdd 
        internal string m_UserSMTPAdd;
        public string UserSMTPAdd
        {
            get { return m_UserSMTPAdd; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    throw new Exception("User SMTP Address is null");
                m_UserSMTPAdd = value;
            }
        }
        /// <summary>
        /// A public field with no check; left unset it holds the enum's zero value,
        /// Exchange_Server_2016.
        /// </summary>
        public ExchangeVersion ExchangeVersion;

        internal string m_ExchangeServerIP;
        public string ExchangeServerIP
        {
            get 
            { 
                return m_ExchangeServerIP; 
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                    throw new Exception("Exchange server IP is null");
                m_ExchangeServerIP = value;
            }
        }

        internal string m_ExchangeActDirIP;
        public string ExchangeActDirIP
        {
            get { return m_ExchangeActDirIP; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    throw new Exception("Active Directory IP is null");
                m_ExchangeActDirIP = value;
            }
        }

        /// <summary>
        /// Plain flags with no validation; both default to false.
        /// </summary>
        internal bool m_UseImpersonation;
        public bool UseImpersonation
        {
            get { return m_UseImpersonation; }

            set { m_UseImpersonation = value; }
        }

        internal bool m_SearchInSubDomain;
        public bool SearchInSubDomain
        {
            get { return m_SearchInSubDomain; }

            set { m_SearchInSubDomain = value; }
        }

    }
}
