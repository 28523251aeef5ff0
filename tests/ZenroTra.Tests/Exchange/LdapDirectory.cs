using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using Xunit;

namespace ZenroTra.Tests.Exchange
{
    /// <summary>
    /// The Active Directory stand-in (slapd with stubs/ldap's schema and data) in a temporary folder,
    /// on the loopback port that the setting ActiveDirectory names; stopped by its process id.
    /// </summary>
    public sealed class LdapDirectory : IDisposable
    {
        public const string ADMIN = "cn=Administrator,ou=Users,dc=corp,dc=example";
        public const string ADMIN_PASSWORD = "secret";
        public readonly string Server = ConfigurationManager.AppSettings["ActiveDirectory"];
        private readonly string m_strDir = Path.Combine(Path.GetTempPath(), "ldap_" + Guid.NewGuid().ToString("N"));

        public LdapDirectory()
        {
            int iPort = int.Parse(Server.Split(':')[1]);
            using (Process objStart = Process.Start(new ProcessStartInfo("/bin/sh", "\"" + Path.Combine(RepoRoot(), "stubs", "ldap", "start-slapd.sh") + "\" \"" + m_strDir + "\" " + iPort) { UseShellExecute = false }))
            {
                objStart.WaitForExit();
                if (objStart.ExitCode != 0)
                    throw new InvalidOperationException("slapd did not start on port " + iPort + " (install slapd; is the port taken?)");
            }
            for (int i = 0; ; i++)
            {
                try { using (new TcpClient("127.0.0.1", iPort)) break; }
                catch (SocketException) when (i < 50) { Thread.Sleep(100); }
            }
        }

        /// <summary>The checkout these tests were built from.</summary>
        public static string RepoRoot([CallerFilePath] string p_strSource = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(p_strSource), "..", "..", ".."));
        }

        public void Dispose()
        {
            using (Process objSlapd = Process.GetProcessById(int.Parse(File.ReadAllText(Path.Combine(m_strDir, "slapd.pid")).Trim())))
            {
                objSlapd.Kill();
                objSlapd.WaitForExit(5000);
            }
            Directory.Delete(m_strDir, true);
        }
    }

    /// <summary>Tests that use the mailbox store (EXCHANGE_MAILBOX_STORE) and the directory run one at a time.</summary>
    [CollectionDefinition("MailboxStore")]
    public class MailboxStoreCollection : ICollectionFixture<LdapDirectory> { }
}
