using System;
using System.IO;
using System.Linq;
using MimeKit;
using TORTEZA.ADExchangeManager;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;
using ZenroTra.Classes;
using ZenroTra.Model;

namespace ZenroTra.Tests.Exchange
{
    /// <summary>
    /// Exports through Manager.StartMigration to Exchange and Office 365, with the credentials that
    /// SecondStepPresenter builds: the NSF reader reads a stand-in mailbox, the writer plug-in of
    /// XML\WriterList.xml (ExchangeWriter) writes into the Exchange stand-in's local mailbox store, and Active
    /// Directory is the LDAP stand-in.
    /// </summary>
    [Collection("MailboxStore")]
    public class ExchangeExportTests : IDisposable
    {
        private readonly LdapDirectory m_objDirectory;
        private readonly string m_strRoot = Path.Combine(Path.GetTempPath(), "ExchangeExport_" + Guid.NewGuid().ToString("N"));
        private readonly string m_strOldStore = Environment.GetEnvironmentVariable("EXCHANGE_MAILBOX_STORE");

        public ExchangeExportTests(LdapDirectory p_objDirectory)
        {
            m_objDirectory = p_objDirectory;
            foreach (string strMailbox in new[] { "administrator@corp.example", "alice@corp.example" })
                Directory.CreateDirectory(Path.Combine(m_strRoot, "store", strMailbox));
            Environment.SetEnvironmentVariable("EXCHANGE_MAILBOX_STORE", Path.Combine(m_strRoot, "store"));
            LicenceClass.IsDemoVersion = true;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("EXCHANGE_MAILBOX_STORE", m_strOldStore);
            Directory.Delete(m_strRoot, true);
        }

        private void Run(Target p_objTarget, ExchangeUserCredentials p_objUser, bool p_bImpersonation = false)
        {
            string strNsf = Path.Combine(m_strRoot, "mailbox.nsf");
            File.WriteAllText(strNsf, "Title: Mail of Ann\nReplicaID: 852580A1004F2C3B\n"
                + "Document: Inbox\nForm: Memo\nSubject: Hello\nFrom: ann@example.com\nSendTo: alice@corp.example\nPostedDate: 2024-03-05 09:07:03\nBody: Hello\n"
                + "Document: Inbox\\Projects\nForm: Memo\nSubject: Plan\nFrom: bob@example.com\nSendTo: alice@corp.example\nPostedDate: 2024-04-01 10:00:00\nBody: Plan\n"
                + "Document: Tasks\nForm: Task\nSubject: Call Bob\nStartDateTime: 2024-03-06 10:00:00\nDueDateTime: 2024-03-07 10:00:00\n");
            ExportThreadParams objParams = new ExportThreadParams
            {
                SourceFilePath = strNsf,
                DestFolderPath = m_strRoot,
                m_ISMaintainFolderHierarchy = true,
                FilterOptions = new FilterOptions { MailSelected = true, TaskSelected = true, NamingConventionFormat = ZenroTra.Classes.NamingConvention.Subject },
                m_objExchUsrCredentials = p_objUser,
                m_ISOffice365UserImpersonation = p_bImpersonation
            };
            new Manager(Source.NSF, p_objTarget, true).StartMigration(objParams);
        }

        /// <summary>Subjects of the items in a folder of the store ("mailbox/folder/..."), sorted.</summary>
        private string[] Items(string p_strFolder)
        {
            string strFolder = Path.Combine(m_strRoot, "store", p_strFolder);
            return Directory.Exists(strFolder) ? Directory.GetFiles(strFolder, "*.eml").Select(f => MimeMessage.Load(f).Subject).OrderBy(s => s).ToArray() : new string[0];
        }

        [Theory]
        [InlineData(ExchangeVersion.Exchange_Server_2010)]
        [InlineData(ExchangeVersion.Exchange_Server_2003)]
        public void Exchange_ExportsIntoTheUsersMailboxAndFolders(ExchangeVersion p_enmVersion)
        {
            ExchangeUserCredentials objUser = new ExchangeUserCredentials { ExchangeVersion = p_enmVersion };
            if (p_enmVersion == ExchangeVersion.Exchange_Server_2003)
                objUser.SamAccountName = "alice";
            else
            {
                objUser.UserAdmin = new Credentials(LdapDirectory.ADMIN, LdapDirectory.ADMIN_PASSWORD);
                objUser.ExchangeServerIP = "127.0.0.1";
                objUser.ExchangeActDirIP = m_objDirectory.Server;
                objUser.UseImpersonation = true;
                objUser.SamAccountName = "alice@corp.example";
                Assert.True(new ADOperations().SearchUser(ref objUser, false));
            }

            Run(Target.EXCHANGE, objUser);

            Assert.Equal(new[] { "Hello" }, Items("alice@corp.example/Inbox"));
            Assert.Equal(new[] { "Plan" }, Items("alice@corp.example/Inbox/Projects"));
            Assert.Equal(new[] { "Call Bob" }, Items("alice@corp.example/Tasks"));
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(m_strRoot, "store", "administrator@corp.example")));
        }

        [Theory]
        [InlineData(true, "secret", "alice@corp.example")]
        [InlineData(false, "secret", "administrator@corp.example")]
        [InlineData(false, "wrong", null)]
        public void Office365_WritesToTheImpersonatedOrTheLoginsMailbox(bool p_bImpersonation, string p_strPassword, string p_strMailbox)
        {
            File.WriteAllText(Path.Combine(m_strRoot, "store", "accounts.txt"), "administrator@corp.example:secret\n");
            ExchangeUserCredentials objUser = new ExchangeUserCredentials { UserAdmin = new Credentials("administrator@corp.example", p_strPassword) };
            if (p_bImpersonation)
                objUser.SamAccountName = "alice@corp.example";

            Run(Target.OFFICE365, objUser, p_bImpersonation);

            foreach (string strMailbox in new[] { "administrator@corp.example", "alice@corp.example" })
                Assert.Equal(strMailbox == p_strMailbox ? new[] { "Hello" } : new string[0], Items(strMailbox + "/Inbox"));
        }
    }
}
