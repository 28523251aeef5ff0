// Part of the stand-in for Independentsoft's EWS client (Independentsoft.Exchange; not served by any
// registry). The Exchange server is a host and is not rebuilt: the client works on a local mailbox
// store instead. The store is a folder whose root is named by the environment variable
// EXCHANGE_MAILBOX_STORE, else by appSettings "ExchangeMailboxStore"; each mailbox is a sub-folder
// named by its SMTP address, mail folders are folders below it and items are .eml files. When the
// root holds "accounts.txt" (lines "user:password"), only those logins are accepted. Service URLs are
// not used.
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;

namespace Independentsoft.Exchange
{
    internal static class MailboxStore
    {
        internal const string ROOT_VARIABLE = "EXCHANGE_MAILBOX_STORE";
        internal const string ROOT_SETTING = "ExchangeMailboxStore";

        /// <summary>The store root, after checking the login; fails like an unreachable server when no store is set.</summary>
        internal static string Open(NetworkCredential p_objCredential)
        {
            string strRoot = Environment.GetEnvironmentVariable(ROOT_VARIABLE);
            if (string.IsNullOrEmpty(strRoot))
                strRoot = ConfigurationManager.AppSettings[ROOT_SETTING];
            if (string.IsNullOrEmpty(strRoot) || !Directory.Exists(strRoot))
                throw new WebException("Unable to connect to the remote server: no mailbox store (" + ROOT_VARIABLE + " / appSettings " + ROOT_SETTING + ").", WebExceptionStatus.ConnectFailure);
            string strAccounts = Path.Combine(strRoot, "accounts.txt");
            if (File.Exists(strAccounts) && !File.ReadAllLines(strAccounts).Any(l => l.IndexOf(':') > 0
                && string.Equals(l.Substring(0, l.IndexOf(':')), p_objCredential.UserName, StringComparison.OrdinalIgnoreCase)
                && l.Substring(l.IndexOf(':') + 1) == p_objCredential.Password))
                throw new UnauthorizedAccessException("The request failed with HTTP status 401: Unauthorized.");
            return strRoot;
        }

        /// <summary>The folder of the named mailbox (case-insensitive), or null.</summary>
        internal static string FindMailbox(string p_strRoot, string p_strSmtpAddress)
        {
            return Directory.GetDirectories(p_strRoot).FirstOrDefault(d => string.Equals(Path.GetFileName(d), p_strSmtpAddress, StringComparison.OrdinalIgnoreCase));
        }
    }
}
