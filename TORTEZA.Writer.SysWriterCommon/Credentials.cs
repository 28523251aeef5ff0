/*
 * Serializable user name and password pair whose setters throw a plain Exception on null or empty
 * text, so constructing it with a missing argument also throws.
 */
using System;

namespace TORTEZA.Writer.SysWriterCommon
{
    [Serializable]
    public class Credentials
    {
        internal string m_UserName;
        internal string m_Password;

        /// <summary>
        /// UserName is assigned first, so a bad user name throws before the password is checked.
        /// </summary>
        public Credentials(string p_UserName, string p_Password)
        {
            UserName = p_UserName;
            Password = p_Password;
        }

        public string UserName
        {
            get { return m_UserName; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    throw new Exception("UserName is null");
                m_UserName = value;
            }
        }
        public string Password
        {
            get { return m_Password; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    throw new Exception("Password is null");
                m_Password = value;
            }
        }
    }
}
