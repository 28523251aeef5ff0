using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;
using ZenroTra.Classes;
using ZenroTra.Model;

namespace ZenroTra.Tests.Engine
{
    /// <summary>
    /// One export through Manager.StartMigration, as SecondStepPresenter runs it: the NSF reader
    /// plug-in reads a stand-in mailbox, the writer plug-ins listed in XML\WriterList.xml write.
    /// Shares LicenceClass's static flags with the licence tests, so they run one at a time.
    /// </summary>
    [Collection("LicenceState")]
    public class EngineTests : IDisposable
    {
        private readonly string m_strRoot = Path.Combine(Path.GetTempPath(), "EngineTests_" + Guid.NewGuid().ToString("N"));
        private readonly Dictionary<string, int> m_dictCounts = new Dictionary<string, int>();
        private readonly List<bool> m_lstRecords = new List<bool>();

        public EngineTests()
        {
            Directory.CreateDirectory(m_strRoot);
            LicenceClass.IsDemoVersion = true;
        }

        public void Dispose()
        {
            Directory.Delete(m_strRoot, true);
        }

        /// <summary>A mailbox with p_iMails mails in Inbox, one in Inbox\Projects, an appointment and a contact.</summary>
        private string WriteMailbox(int p_iMails, string p_strExtra)
        {
            StringBuilder objText = new StringBuilder("Title: Mail of Ann\nReplicaID: 852580A1004F2C3B\n");
            for (int i = 1; i <= p_iMails; i++)
                objText.Append("Document: Inbox\nForm: Memo\nSubject: Mail " + i + "\nFrom: ann@example.com\nSendTo: bob@example.com\nPostedDate: 2024-03-05 09:07:03\nBody: Hello " + i + "\n");
            objText.Append("Document: Inbox\\Projects\nForm: Memo\nSubject: Plan\nFrom: bob@example.com\nSendTo: ann@example.com\nPostedDate: 2024-04-01 10:00:00\nBody: Plan\n");
            objText.Append("Document: Calendar\nForm: Appointment\nSubject: Team meeting\nStartDateTime: 2024-03-06 10:00:00\nEndDateTime: 2024-03-06 11:00:00\n");
            objText.Append("Document: Contacts\nForm: Person\nFirstName: Mary\nLastName: Lee\nMailAddress: mary.lee@example.com\n");
            objText.Append(p_strExtra);
            string strPath = Path.Combine(m_strRoot, "mailbox.nsf");
            File.WriteAllText(strPath, objText.ToString());
            return strPath;
        }

        private Manager Run(Target p_objTarget, bool p_bDemo, int p_iMails, Action<Manager> p_objOnFirstMail = null, string p_strExtra = "", Action<FilterOptions> p_objOptions = null)
        {
            ExportThreadParams objParams = new ExportThreadParams();
            objParams.SourceFilePath = WriteMailbox(p_iMails, p_strExtra);
            objParams.DestFolderPath = Path.Combine(m_strRoot, "out");
            objParams.FilterOptions = new FilterOptions { MailSelected = true, CalendarSelected = true, ContactSelected = true, NamingConventionFormat = NamingConvention.Subject };
            p_objOptions?.Invoke(objParams.FilterOptions);
            Directory.CreateDirectory(objParams.DestFolderPath);
            Manager objManager = new Manager(Source.NSF, p_objTarget, p_bDemo);
            objManager.eUpdateCount += (iCount, strColumn, strFile, lSeconds) =>
            {
                m_dictCounts[strColumn] = iCount;
                if (strColumn == "FinalRepMails" && iCount == 1 && p_objOnFirstMail != null)
                    p_objOnFirstMail(objManager);
            };
            objManager.eUpdateFileRecord += (strFile, lSeconds, fSize, bExported) => m_lstRecords.Add(bExported);
            objManager.StartMigration(objParams);
            return objManager;
        }

        private string[] Output(string p_strPattern)
        {
            return Directory.GetFiles(Path.Combine(m_strRoot, "out"), p_strPattern, SearchOption.AllDirectories);
        }

        private int Count(string p_strColumn)
        {
            return m_dictCounts.TryGetValue(p_strColumn, out int iCount) ? iCount : 0;
        }

        [Theory]
        [InlineData(Target.MBOX, "Inbox")]
        [InlineData(Target.EML, "*.eml")]
        [InlineData(Target.CSV, "*.csv")]
        [InlineData(Target.GoogleCSV, "*.csv")]
        [InlineData(Target.TXT, "*.txt")]
        public void ExportWritesTargetFilesReportAndRecord(Target p_objTarget, string p_strPattern)
        {
            Run(p_objTarget, true, 3);

            Assert.Equal(4, Count("FinalRepMails"));
            Assert.Equal(1, Count("FinalRepCalendars"));
            Assert.Equal(1, Count("FinalRepContacts"));
            Assert.Equal(new[] { true }, m_lstRecords);
            Assert.NotEmpty(Output(p_strPattern).Where(f => !Path.GetFileName(f).StartsWith("mailbox.nsf_")));
            string strReport = Assert.Single(Output("mailbox.nsf_*.csv"));
            Assert.Contains(File.ReadAllLines(strReport), l => l.Contains("Inbox") && l.Split(',')[2] == "3");
        }

        [Fact]
        public void GoogleCsvWritesTasks()
        {
            Run(Target.GoogleCSV, true, 1, null, "Document: Tasks\nForm: Task\nSubject: Call the bank\nDueDateTime: 2024-03-08 12:00:00\n", o => o.TaskSelected = true);

            Assert.Equal(1, Count("FinalRepTasks"));
            Assert.Contains(Output("*.csv"), f => File.ReadAllText(f).Contains("Call the bank"));
        }

        [Fact]
        public void CalendarAndContactsGoToIcsAndVcardWriters()
        {
            Run(Target.MBOX, true, 1);

            Assert.Single(Output("*.ics"));
            Assert.NotEmpty(Output("*.vcf"));
        }

        [Fact]
        public void DemoRunStopsAtTheReadersLimit()
        {
            Run(Target.EML, true, 30);

            Assert.Equal(25 + 1, Count("FinalRepMails"));
        }

        [Fact]
        public void StopReaderStopsTheRunWithoutFinalRecord()
        {
            Run(Target.EML, true, 20, m => m.StopReader());

            Assert.True(Count("FinalRepMails") < 21);
            Assert.Empty(m_lstRecords);
        }

        [Fact]
        public void DuplicateFolderAndTrailingBackslashKeepEveryLetter()
        {
            Run(Target.EML, true, 1, null, "Document: Archive\\Inbox\nForm: Memo\nSubject: Budget\\\nFrom: ann@example.com\nBody: B\n");

            Assert.Single(Output("Budget.eml"));
            Assert.Equal("Archive_Inbox", Path.GetFileName(Path.GetDirectoryName(Output("Budget.eml")[0])));
        }

        [Fact]
        public void IncludeFolderListAndChosenDuplicateFieldReachTheExport()
        {
            Run(Target.MBOX, true, 2, null, "Document: Contacts\nForm: Person\nFirstName: Mary\nLastName: Lee\nMailAddress: mlee@example.org\n", o =>
            {
                o.bIsIncludeFold = true;
                o.IncludeFolderList = new List<string> { "Contacts" };
                o.IsExcludDupContacts = true;
                o.DupContactFields = new System.Collections.ArrayList { "FullName" };
            });

            Assert.Equal(0, Count("FinalRepMails"));
            Assert.Empty(Output("*.ics"));
            Assert.Single(Output("*.vcf").SelectMany(File.ReadAllLines).Where(l => l.StartsWith("BEGIN:VCARD")));
        }

        [Fact]
        public void DateNamingConventionJoinsEveryPartWithUnderscores()
        {
            Run(Target.EML, true, 1, null, "", o => o.NamingConventionFormat = NamingConvention.Date_YYYY_MM_DD_HH_MM_SS_Subject);

            Assert.Contains(Output("*.eml"), f => Path.GetFileName(f) == "2024_3_5_9_7_3_Mail 1.eml");
        }

        [Fact]
        public void CopyWithoutVerifiedLicenceStopsTheScanAtTheMailbox()
        {
            LicenceClass.IsDemoVersion = false;
            MMReaderManager.QuotaFullpromptcnt = 1;

            Run(Target.EML, false, 3);

            Assert.Equal(0, Count("FinalRepMails"));
            Assert.Empty(Output("*.eml"));
        }

        /// <summary>Importance, a contact's phones and an appointment's time zone (the document's, else this
        /// machine's) as the reader hands them to the writers, read from Reader\options.nsf.</summary>
        [Theory]
        [InlineData(Target.CSV, "*_Mails.csv", ",High,|,Low,")]
        [InlineData(Target.TXT, "*.txt", "Delivery Priority: High|Delivery Priority: Low|Business Number: +1 555 0100|Mobile Number: +1 555 0199")]
        [InlineData(Target.MBOX, "*.ics", "TZID:W. Europe\r\nBEGIN:STANDARD\r\nDTSTART:16010101T000000\r\nTZOFFSETFROM:+0100\r\nTZOFFSETTO:+0100")]
        public void ReadValuesReachTheExport(Target p_objTarget, string p_strPattern, string p_strExpected)
        {
            string strSample = File.ReadAllText(Path.Combine(ZenroTra.Tests.Exchange.LdapDirectory.RepoRoot(), "tests", "ZenroTra.Tests", "Reader", "options.nsf"));
            Run(p_objTarget, true, 0, null, strSample.Substring(strSample.IndexOf("Document:")));

            string strOutput = string.Join("\n", Output(p_strPattern).Select(File.ReadAllText));
            foreach (string strExpected in p_strExpected.Split('|'))
                Assert.Contains(strExpected, strOutput);
            Assert.DoesNotContain("TZID:\r\n", strOutput);
        }

        [Theory]
        [InlineData(Target.EMLX, "*.emlx")]
        [InlineData(Target.DOCX, "*.doc*")]
        public void UnlicensedFormatEndsAtItsLicenceCheckAndReportsTheFailures(Target p_objTarget, string p_strPattern)
        {
            Run(p_objTarget, true, 2);

            Assert.Empty(Output(p_strPattern));
            Assert.Equal(3, Count("FinalFailCount"));
            Assert.Single(Output("*_Report.csv"));
        }
    }
}
