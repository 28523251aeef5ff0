namespace TORTEZA.ADExchangeManager
{
    /// <summary>
    /// One Active Directory user as listed by ADOperations.GetAllUsers: display name, Exchange home
    /// server, primary SMTP address (from proxyAddresses) and user principal name.
    /// </summary>
    public class UserInfo
    {
        public string f_strUserName;
        public string f_strmsExchHomeServerName;
        public string f_strProxyAddresse;
        public string f_strUserPrincipalName;
    }
}
