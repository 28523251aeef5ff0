using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using Xunit;
using ZenroTra.Classes;
using ZenroTra.Model;

namespace ZenroTra.Tests.Wcf
{
    /// <summary>
    /// The out-of-process writer route: with a 64-bit Outlook in the registry, Manager starts
    /// MailMigrationWCFServiceHost.exe and writes the PST through it (WCFSeviceManager), then stops
    /// the host twice. In "LicenceState" with the other Manager runs, which the registry value
    /// would otherwise divert.
    /// </summary>
    [Collection("LicenceState")]
    public class WcfHostTests : IDisposable
    {
        private readonly string m_strRoot = Path.Combine(Path.GetTempPath(), "Wcf_" + Guid.NewGuid().ToString("N"));

        public WcfHostTests()
        {
            Directory.CreateDirectory(m_strRoot);
            LicenceClass.IsDemoVersion = true;
            File.WriteAllText(Path.Combine(m_strRoot, "mailbox.nsf"), "Title: Mail of Ann\nReplicaID: 852580A1004F2C3B\n" +
                "Document: Inbox\nForm: Memo\nSubject: Budget\nFrom: ann@example.com\nSendTo: bob@example.com\nPostedDate: 2024-03-05 09:07:03\nBody: Budget\n" +
                "Document: Inbox\\Projects\nForm: Memo\nSubject: Plan\nFrom: bob@example.com\nSendTo: ann@example.com\nPostedDate: 2024-04-01 10:00:00\nBody: Plan\n" +
                "Document: Tasks\nForm: Task\nSubject: Send invoices\nDueDateTime: 2024-03-10\n" +
                "Document: Journal\nForm: Journal\nJournalDate: 2024-03-05\n");
        }

        public void Dispose() { try { Directory.Delete(m_strRoot, true); } catch (Exception) { } }

        /// <summary>The endpoint of the host's .exe.config answers.</summary>
        private static bool HostListens()
        {
            try { using (new TcpClient("localhost", 8733)) return true; }
            catch (SocketException) { return false; }
        }

        /// <summary>Exports to PST; returns the PST's entries (the reader's own Message-Id left out)
        /// and whether the host served while the first mail was counted.</summary>
        private string[] Run(string p_strOut, out bool p_bHostServed)
        {
            ExportThreadParams objParams = new ExportThreadParams { SourceFilePath = Path.Combine(m_strRoot, "mailbox.nsf"), DestFolderPath = Path.Combine(m_strRoot, p_strOut) };
            objParams.FilterOptions = new FilterOptions { MailSelected = true, TaskSelected = true, JournalSelected = true, NamingConventionFormat = NamingConvention.Subject };
            Directory.CreateDirectory(objParams.DestFolderPath);
            Manager objManager = new Manager(Source.NSF, Target.PST, true);
            bool bServed = false;
            objManager.eUpdateCount += (iCount, strColumn, strFile, lSeconds) => bServed |= HostListens();
            objManager.StartMigration(objParams);
            p_bHostServed = bServed;
            using (ZipArchive objZip = ZipFile.OpenRead(Path.Combine(objParams.DestFolderPath, "mailbox.pst")))
                return objZip.Entries.Select(e => { using (StreamReader objReader = new StreamReader(e.Open())) return e.FullName + "\n" + Regex.Replace(objReader.ReadToEnd(), "Message-Id: .*", ""); }).ToArray();
        }

        [Fact]
        public void Outlook64Bit_PstGoesThroughHostWithSameOutput_AndHostIsStopped()
        {
            string[] arrInProcess = Run("inproc", out bool bServedInProcess);
            Assert.False(bServedInProcess);
            Assert.Equal(8, arrInProcess.Length);

            string strVersion = "";
            try
            {
                using (RegistryKey objKey = Registry.ClassesRoot.CreateSubKey(@"Outlook.Application\CurVer"))
                    objKey.SetValue("", "Outlook.Application.16");
                using (RegistryKey objKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Office\16.0\Outlook"))
                    objKey.SetValue("Bitness", "x64");
                Assert.True(MessageClass.CheckOutlookIs64Bit(ref strVersion));

                Assert.Equal(arrInProcess, Run("host", out bool bServed));
                Assert.True(bServed);
                Assert.False(HostListens());
            }
            finally
            {
                Registry.ClassesRoot.DeleteSubKeyTree("Outlook.Application", false);
                Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Microsoft\Office\16.0", false);
            }
            Assert.Equal("16.0", strVersion);
        }
    }
}
