/*
 * Serializable description of an Exchange user to create, together with the ExchangeVersion enum.
 * Most string properties guard a backing field and throw a plain Exception naming the property
 * when given null or empty text. FirstName, LastName and exchServerName are plain fields without
 * that check. With no constructor, every value starts null, so the guard stops only explicit bad
 * assignments, not missing ones. Code in the same assembly can also set the internal fields
 * directly.
 */
using System;

namespace TORTEZA.Writer.SysWriterCommon
{
    /// <summary>
    /// Members are numbered from 0 in newest-first order, so a numeric comparison ranks later
    /// Exchange releases as smaller values, and an unset field reads as Exchange_Server_2016.
    /// </summary>
    public enum ExchangeVersion
    {
        Exchange_Server_2016,
        Exchange_Server_2013,
        Exchange_Server_2010,
        Exchange_Server_2007,
        Exchange_Server_2003
    }


    [Serializable]
    public class User
    {
        public string FirstName;
        public string LastName;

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

        internal string m_OUPath;
        public string OUPath
        {
            get { return m_OUPath; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    throw new Exception("OUPath is null");
                m_OUPath = value;
            }
        }
        //exchServerName 
        public string exchServerName;

        //for Creating User at Exchange
        internal string m_domainName;
        public string domainName
        {
            get { return m_domainName; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    throw new Exception("domainName is null");
                m_domainName = value;
            }
        }

        internal string m_passWord;
        public string passWord
        {
            get { return m_passWord; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    throw new Exception("passWord is null");
                m_passWord = value;
            }
        }

        internal string m_pathOfMailStore;
        public string pathOfMailStore
        {
            get { return m_pathOfMailStore; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    throw new Exception("pathOfMailStore is null");
                m_pathOfMailStore = value;
            }
        }

        internal string m_MSExchangeServerPath;
        public string MSExchangeServerPath
        {
            get { return m_MSExchangeServerPath; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    throw new Exception("MSExchangeServerPath is null");
                m_MSExchangeServerPath = value;
            }
        }
    }
}
