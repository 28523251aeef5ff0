using System;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;
using ZenroTra.View;

namespace ZenroTra.Tests.Exchange
{
    /// <summary>
    /// The Exchange mailbox grid: typing a mailbox runs the check (Active Directory lookup on the
    /// LDAP stand-in, then an impersonated Inbox probe on the mailbox store) and marks the row.
    /// </summary>
    [Collection("MailboxStore")]
    public class ExchangeUsrCntrlTests : IDisposable
    {
        private readonly LdapDirectory m_objDirectory;
        private readonly string m_strStore = Path.Combine(Path.GetTempPath(), "mbxstore_" + Guid.NewGuid().ToString("N"));
        private readonly string m_strOldStore = Environment.GetEnvironmentVariable("EXCHANGE_MAILBOX_STORE");

        public ExchangeUsrCntrlTests(LdapDirectory p_objDirectory)
        {
            m_objDirectory = p_objDirectory;
            Directory.CreateDirectory(Path.Combine(m_strStore, "alice@corp.example"));
            File.WriteAllText(Path.Combine(m_strStore, "accounts.txt"), LdapDirectory.ADMIN + ":" + LdapDirectory.ADMIN_PASSWORD + "\n");
            Environment.SetEnvironmentVariable("EXCHANGE_MAILBOX_STORE", m_strStore);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("EXCHANGE_MAILBOX_STORE", m_strOldStore);
            Directory.Delete(m_strStore, true);
        }

        [Fact]
        public void MailboxGridMarksAKnownUserValidAndAnUnknownOneInvalid()
        {
            DataTable objNsfFiles = new DataTable();
            objNsfFiles.Columns.Add("NSF Name");
            objNsfFiles.Rows.Add("ann.nsf");
            objNsfFiles.Rows.Add("joe.nsf");
            ExchangeUserCredentials objAdmin = new ExchangeUserCredentials { UserAdmin = new Credentials(LdapDirectory.ADMIN, LdapDirectory.ADMIN_PASSWORD), ExchangeVersion = ExchangeVersion.Exchange_Server_2010 };
            objAdmin.ExchangeServerIP = "127.0.0.1";
            objAdmin.ExchangeActDirIP = m_objDirectory.Server;
            using (Form objForm = new Form())
            {
                ExchangeUsrCntrl objControl = new ExchangeUsrCntrl(objNsfFiles, objAdmin, false);
                objForm.Controls.Add(objControl);
                objForm.Show();
                string[] arrMailboxes = { "alice@corp.example", "nobody@corp.example" };
                for (int iRow = 0; iRow < arrMailboxes.Length; iRow++)
                {
                    objControl.MailboxGridView.CurrentCell = objControl.MailboxGridView[1, iRow];
                    objControl.MailboxGridView.BeginEdit(true);
                    objControl.MailboxGridView.EditingControl.Text = arrMailboxes[iRow];
                    objControl.MailboxGridView.EndEdit();
                    DateTime dtEnd = DateTime.Now.AddSeconds(30);
                    while (objControl.m_objAuthorisedMailbox.Count <= iRow && DateTime.Now < dtEnd)
                    {
                        Application.DoEvents();
                        Thread.Sleep(20);
                    }
                }

                Assert.True(objControl.m_objAuthorisedMailbox["ann.nsf"]);
                Assert.False(objControl.m_objAuthorisedMailbox["joe.nsf"]);
            }
        }
    }
}
