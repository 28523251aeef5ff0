using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;
using ZenroTra.Classes;
using ZenroTra.Model;
using NamingConvention = ZenroTra.Classes.NamingConvention;

namespace ZenroTra.Tests.Writers3
{
    /// <summary>
    /// HTML, PDF, MSG and PST exports through Manager.StartMigration on a stand-in mailbox.
    /// </summary>
    [Collection("LicenceState")]
    public class Writers3EngineTests : IDisposable
    {
        private readonly string m_strRoot = Path.Combine(Path.GetTempPath(), "W3Engine_" + Guid.NewGuid().ToString("N"));

        public Writers3EngineTests()
        {
            Directory.CreateDirectory(m_strRoot);
            LicenceClass.IsDemoVersion = true;
        }

        public void Dispose() { try { Directory.Delete(m_strRoot, true); } catch (Exception) { } }

        /// <summary>Exports the mailbox (3 mails, an appointment, a contact, a task, a journal entry,
        /// an empty folder) to the target; returns the run's output folder.</summary>
        private string Run(Target p_objTarget)
        {
            string strSource = Path.Combine(m_strRoot, "mailbox.nsf"), strOut = Path.Combine(m_strRoot, p_objTarget.ToString());
            File.WriteAllText(strSource, "Title: Mail of Ann\nReplicaID: 852580A1004F2C3B\nFolder: Empty\n" +
                "Document: Inbox\nForm: Memo\nSubject: Budget\nFrom: ann@example.com\nSendTo: bob@example.com\nPostedDate: 2024-03-05 09:07:03\nBody: Budget for March\n$FILE: report.txt|cmVwb3J0IGRhdGE=\n" +
                "Document: Inbox\nForm: Memo\nSubject: Lunch\nFrom: bob@example.com\nSendTo: ann@example.com\nPostedDate: 2024-03-06 12:00:00\nBody: Lunch at noon\n" +
                "Document: Inbox\\Projects\nForm: Memo\nSubject: Plan\nFrom: bob@example.com\nSendTo: ann@example.com\nPostedDate: 2024-04-01 10:00:00\nBody: The plan\n" +
                "Document: Calendar\nForm: Appointment\nSubject: Team meeting\nLocation: Room 1\nStartDateTime: 2024-03-06 10:00:00\nEndDateTime: 2024-03-06 11:00:00\n" +
                "Document: Contacts\nForm: Person\nFirstName: Mary\nLastName: Lee\nMailAddress: mary.lee@example.com\n" +
                "Document: Tasks\nForm: Task\nSubject: Send invoices\nDueDateTime: 2024-03-10\n" +
                "Document: Journal\nForm: Journal\nJournalDate: 2024-03-05\n");
            Directory.CreateDirectory(strOut);
            ExportThreadParams objParams = new ExportThreadParams { SourceFilePath = strSource, DestFolderPath = strOut, m_ISMaintainFolderHierarchy = true };
            objParams.FilterOptions = new FilterOptions { MailSelected = true, CalendarSelected = true, ContactSelected = true, TaskSelected = true, JournalSelected = true,
                NamingConventionFormat = NamingConvention.Subject };
            objParams.FilterOptions.pdfPageDetails = new PDFSettings { BatesNumbering = true, PdfBatesNum = new PdfBatesNum { PrefixText = "ANN", BatesStartNo = "1", BatesNoOfDigit = "4" } };
            new Manager(Source.NSF, p_objTarget, true).StartMigration(objParams);
            return strOut;
        }

        private static string[] Files(string p_strDir, string p_strPattern)
        {
            return Directory.GetFiles(p_strDir, p_strPattern, SearchOption.AllDirectories).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void Export_WritesHtmlPdfMsgAndPst()
        {
            string strHtml = Run(Target.HTML);
            Assert.Equal(new[] { "Budget.html", "Journal entry.html", "Lunch.html", "Mary Lee.html", "Plan.html", "Send invoices.html", "Team meeting.html" }, Files(strHtml, "*.html"));
            Assert.Contains("Budget for March", File.ReadAllText(Directory.GetFiles(strHtml, "Budget.html", SearchOption.AllDirectories).Single()));
            Assert.Equal(new[] { "report.txt" }, Files(strHtml, "*.txt"));

            string strPdf = Run(Target.PDF);
            Assert.Equal(7, Files(strPdf, "*.pdf").Length);
            string strBudget = Directory.GetFiles(strPdf, "Budget.pdf", SearchOption.AllDirectories).Single();
            Process objProcess = Process.Start(new ProcessStartInfo("pdftotext", "\"" + strBudget + "\" -") { UseShellExecute = false, RedirectStandardOutput = true });
            string strText = objProcess.StandardOutput.ReadToEnd();
            objProcess.WaitForExit();
            Assert.Contains("Budget for March", strText);
            Assert.Contains("ANN0001", strText);

            string strMsg = Run(Target.MSG);
            Assert.Equal(7, Files(strMsg, "*.msg").Length);
            using (var objMsg = new MsgReader.Outlook.Storage.Message(Directory.GetFiles(strMsg, "Lunch.msg", SearchOption.AllDirectories).Single()))
                Assert.Contains("Lunch at noon", objMsg.BodyText);

            // PST: mails, task and journal (appointments and contacts go to the ICS and vCard writers).
            string strPst = Run(Target.PST);
            using (ZipArchive objZip = ZipFile.OpenRead(Path.Combine(strPst, "mailbox.pst")))
            {
                string[] arrEntries = objZip.Entries.Select(e => e.FullName).ToArray();
                Assert.Contains("Empty/", arrEntries);
                Assert.Contains("Inbox/Projects/Plan.eml", arrEntries);
                Assert.Equal(3, arrEntries.Count(e => e.EndsWith(".eml")));
                Assert.Equal(2, arrEntries.Count(e => e.EndsWith(".xml")));
            }
            Assert.Single(Files(strPst, "*.ics"));
        }
    }
}
