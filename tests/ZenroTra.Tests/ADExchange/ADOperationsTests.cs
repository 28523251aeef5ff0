using System;
using System.IO;
using TORTEZA.ADExchangeManager;
using Xunit;

namespace ZenroTra.Tests.ADExchange
{
    /// <summary>
    /// The Office 365 mailbox check of ADOperations (Autodiscover, then an impersonated probe)
    /// against the Exchange stand-in's local mailbox store, which EXCHANGE_MAILBOX_STORE points at.
    /// Tests that set that variable share this collection so they do not run at the same time.
    /// </summary>
    [Collection("MailboxStore")]
    public class ADOperationsTests
    {
        [Fact]
        public void ValidateOffice365EmailID_AcceptsOnlyAnImpersonatedMailboxThatExists()
        {
            string strStore = Path.Combine(Path.GetTempPath(), "mbxstore_" + Guid.NewGuid().ToString("N"));
            string strOld = Environment.GetEnvironmentVariable("EXCHANGE_MAILBOX_STORE");
            try
            {
                Directory.CreateDirectory(Path.Combine(strStore, "admin@corp.example"));
                Directory.CreateDirectory(Path.Combine(strStore, "alice@corp.example"));
                File.WriteAllText(Path.Combine(strStore, "accounts.txt"), "admin@corp.example:secret\n");
                Environment.SetEnvironmentVariable("EXCHANGE_MAILBOX_STORE", strStore);
                ADOperations objAD = new ADOperations();

                Assert.True(objAD.ValidateOffice365EmailID("alice@corp.example", "admin@corp.example", "secret", true));
                Assert.False(objAD.ValidateOffice365EmailID("bob@corp.example", "admin@corp.example", "secret", true));
                Assert.False(objAD.ValidateOffice365EmailID("alice@corp.example", "admin@corp.example", "wrong", true));
                Assert.False(objAD.ValidateOffice365EmailID("bob@corp.example", "admin@corp.example", "secret"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("EXCHANGE_MAILBOX_STORE", strOld);
                Directory.Delete(strStore, true);
            }
        }

        /// <summary>Looked up in the directory stand-in (the setting ActiveDirectory) that this collection starts.</summary>
        [Fact]
        public void GetExchServerName_ReturnsTheUsersHomeServer()
        {
            Assert.Equal("EXCH01", new ADOperations().getExchServerName("alice"));
        }
    }
}
