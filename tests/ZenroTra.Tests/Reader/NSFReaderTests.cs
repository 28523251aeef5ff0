using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using MimeKit;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace ZenroTra.Tests.Reader
{
    /// <summary>The NSF reader plug-in, loaded through ReaderManager the way MMReaderManager loads it.</summary>
    public class NSFReaderTests : IDisposable
    {
        private static readonly string[] ALL_EVENTS =
        {
            "mailbox 852580A1004F2C3B",
            @"folder \mailbox\Inbox", @"mail Quarterly report @\mailbox\Inbox", "done 1",
            @"folder \mailbox\Inbox\Projects", @"mail Re: Plan @\mailbox\Inbox\Projects", "done 1",
            @"folder \mailbox\Empty", "done 0",
            @"folder \mailbox\Calendar", @"calendar Team meeting @\mailbox\Calendar", "done 1",
            @"folder \mailbox\Contacts", @"contact Mary Lee @\mailbox\Contacts", @"group Team @\mailbox\Contacts", "done 2",
            @"folder \mailbox\Tasks", @"task Send invoices @\mailbox\Tasks", "done 1",
            @"folder \mailbox\Journal", @"journal  @\mailbox\Journal", "done 1"
        };

        private readonly string m_strTemp = Path.Combine(Path.GetTempPath(), "nsfreader_" + Guid.NewGuid().ToString("N"));
        private readonly List<string> m_objLog = new List<string>();
        private readonly Dictionary<string, string> m_objFolderPaths = new Dictionary<string, string>();
        private readonly List<object> m_objItems = new List<object>();
        private int m_iLastPercent = -1;

        public NSFReaderTests() { Directory.CreateDirectory(m_strTemp); }

        public void Dispose() { Directory.Delete(m_strTemp, true); }

        private static string SampleFile([CallerFilePath] string p_strSource = "", string p_strName = "mailbox.nsf")
        {
            return Path.Combine(Path.GetDirectoryName(p_strSource), p_strName);
        }

        private IReader2 GetReader(string p_strSource, bool p_bDemo)
        {
            var objParam = new NSFCreateParam { m_strSourcePath = p_strSource, m_strDestinationPath = m_strTemp, m_IsDemoVersion = p_bDemo };
            string strDll = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') + "\\" + "NSFReader.dll";
            var objReader = (IReader2)new TORTEZA.ReaderManager.ReaderManager().GetReader(strDll, "NSFFactory", new object[] { objParam, "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}" });
            objReader.eGetMailbox += o => m_objLog.Add("mailbox " + ((Mailbox)o).m_objMailboxID.m_strReaderID);
            objReader.eGetFolder += o => { var f = (Folder)o; m_objFolderPaths[f.m_objFolderID.m_strFolderID] = f.m_folderPath; m_objLog.Add("folder " + f.m_folderPath); };
            objReader.eGetMail += o => Item("mail " + ((Mail)o).Subject, ((Mail)o).m_objMailID, o);
            objReader.eventCalendarFound += a => Item("calendar " + a.Subject, a.Appointment_ID, a);
            objReader.eventContactFound += c => Item("contact " + c.FullName, c.Contact_ID, c);
            objReader.eventDistListFound += d => Item("group " + d.DLName, d.DistList_ID, d);
            objReader.eventTaskFound += t => Item("task " + t.Subject, t.Task_ID, t);
            objReader.eventJournalFound += j => Item("journal ", j.Journal_ID, j);
            objReader.eGetPercentage += p => m_iLastPercent = p;
            objReader.eFolderItemsCompletion += c => m_objLog.Add("done " + c.m_uiFolderItemsCnt);
            return objReader;
        }

        /// <summary>Logs the item with the path of the folder its ID points at, as the engine looks it up.</summary>
        private void Item(string p_strText, GenericItemID p_objID, object p_objItem)
        {
            m_objLog.Add(p_strText + " @" + m_objFolderPaths[p_objID.m_objFolderID.m_strFolderID]);
            m_objItems.Add(p_objItem);
        }

        private static ScanParams ScanParams(FilterOption p_objFilter)
        {
            return new ScanParams
            {
                m_objGetParams = new GetParams { AttachFilter = new AttachFilterOptions { ExcludeAll = false }, ObjectFilter = p_objFilter, m_NamesFilePath = "" },
                m_objMode = Mode.NSF,
                m_objScanType = ScanType.EMAIL
            };
        }

        private static FilterOption AllTypes()
        {
            return new FilterOption { ObjChkItemType = new CheckItemType { bCkhMail = true, bCkhCalendar = true, bCkhContact = true, bCkhJournal = true, bCkhTask = true } };
        }

        [Fact]
        public void ScanRaisesEventsInEngineOrderWithTheFilesValues()
        {
            FilterOption objFilter = AllTypes();
            objFilter.bIsSetSMTP = true;
            objFilter.SMTPFormat = "firstname.lastname@domainname";
            objFilter.DomainName = "acme.example";

            Assert.True(GetReader(SampleFile(), false).Scan(ScanParams(objFilter)));

            Assert.Equal(ALL_EVENTS, m_objLog);
            Assert.Equal(100, m_iLastPercent);
            Mail objMail = (Mail)m_objItems[0];
            Assert.Equal("Mary.Lee@acme.example;bob@example.com", objMail.To);
            Assert.Equal("Ann.Roe@acme.example", objMail.CC);
            Assert.Equal("John Smith", objMail.SenderName);
            Assert.Equal(new DateTime(2024, 3, 5, 9, 7, 3), objMail.SentOn);
            MimeMessage objEml = MimeMessage.Load(objMail.m_strEMLFilePath);
            Assert.Equal("Quarterly report", objEml.Subject);
            Assert.Equal("Hello Mary,\nthe report is attached.", objEml.TextBody.Replace("\r\n", "\n").TrimEnd());
            MimePart objAttachment = (MimePart)objEml.Attachments.Single();
            Assert.Equal("report.txt", objAttachment.FileName);
            using (var objStream = new MemoryStream())
            {
                objAttachment.Content.DecodeTo(objStream);
                Assert.Equal("report data", Encoding.ASCII.GetString(objStream.ToArray()));
            }
            Assert.Equal(new DateTime(2024, 3, 6, 11, 0, 0), ((AppointmentItem)m_objItems[2]).End);
            Assert.Equal("mary.lee@acme.example", ((ContactItem)m_objItems[3]).Email1Address);
            Assert.Equal("Mary.Lee@acme.example", ((DistListEntry)((DistListItem)m_objItems[4]).Members[0]).EmailID);
        }

        [Fact]
        public void FilterLeavesOutTypesDatesAndFoldersAndMapsNames()
        {
            FilterOption objFilter = AllTypes();
            objFilter.ObjChkItemType.bCkhContact = false;
            objFilter.bIsEmailFilter = true;
            objFilter.ObjDateMailFrom = new DateTime(2024, 3, 1);
            objFilter.ObjDateMailTo = new DateTime(2024, 3, 31);
            objFilter.bIsIncludeFolder = true;
            objFilter.IncludeFoldList = new List<string> { "Inbox", "contacts" };
            objFilter.bIsFolderMapping = true;
            objFilter.objMapFoldDictionary = new Dictionary<string, string> { { "Inbox", "Posteingang" } };
            objFilter.bIsAddCSV = true;
            objFilter.CSVDictionary = new Dictionary<string, string> { { "CN=Mary Lee/O=Acme", "mlee@corp.example" } };

            Assert.True(GetReader(SampleFile(), false).Scan(ScanParams(objFilter)));

            Assert.Equal(new[] { "mailbox 852580A1004F2C3B",
                @"folder \mailbox\Posteingang", @"mail Quarterly report @\mailbox\Posteingang", "done 1",
                @"folder \mailbox\Posteingang\Projects", "done 1", @"folder \mailbox\Contacts", "done 2" }, m_objLog);
            Assert.Equal("mlee@corp.example;bob@example.com", ((Mail)m_objItems[0]).To);
        }

        /// <summary>The five Advanced-settings options, ticked and unticked, on options.nsf.</summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AdvancedOptionsChangeWhatTheMailsCarry(bool p_bTicked)
        {
            FilterOption objFilter = AllTypes();
            objFilter.bAllDocument = objFilter.bInternetHeader = objFilter.bIsHTML = objFilter.bIsDockLink = objFilter.bIsEncryption = p_bTicked;

            Assert.True(GetReader(SampleFile(p_strName: "options.nsf"), false).Scan(ScanParams(objFilter)));

            Assert.Equal(p_bTicked, m_objLog.Contains(@"mail Unfiled @\options\All Documents"));
            MimeMessage objUrgent = MimeMessage.Load(((Mail)m_objItems[0]).m_strEMLFilePath);
            Assert.Equal(p_bTicked ? "Lotus Notes 9" : null, objUrgent.Headers["X-Mailer"]);
            Assert.Equal(p_bTicked, objUrgent.MessageId == "urgent@example.com");
            Assert.Equal(p_bTicked ? "<p>See the <b>plan</b></p>" : null, objUrgent.HtmlBody);
            Assert.Equal(p_bTicked, objUrgent.TextBody.Contains("Plan document <notes:///852580A1004F2C3C/0/4B7E0D5A9C1F2E3D4B7E0D5A9C1F2E3D>"));
            MimeMessage objSecret = MimeMessage.Load(((Mail)m_objItems[2]).m_strEMLFilePath);
            Assert.Equal(p_bTicked ? "The code is 1234" : "", objSecret.TextBody.TrimEnd());
            Assert.Equal(p_bTicked ? 1 : 0, objSecret.Attachments.Count());
        }

        [Fact]
        public void DemoScanExportsOnlyTheLimitFromEachFolder()
        {
            var objFile = new StringBuilder("Folder: Big\n");
            for (int i = 0; i < NSFReader.NSFReader.DEMO_ITEMS_PER_FOLDER + 2; i++)
                objFile.Append("Document: Big\nSubject: m" + i + "\n");
            objFile.Append("Document: Small\nSubject: last\n");
            string strFile = Path.Combine(m_strTemp, "demo.nsf");
            File.WriteAllText(strFile, objFile.ToString());

            Assert.True(GetReader(strFile, true).Scan(ScanParams(AllTypes())));

            Assert.Equal(NSFReader.NSFReader.DEMO_ITEMS_PER_FOLDER, m_objLog.Count(s => s.EndsWith(@"@\demo\Big")));
            Assert.Contains("done " + (NSFReader.NSFReader.DEMO_ITEMS_PER_FOLDER + 2), m_objLog);
            Assert.Equal(new[] { @"mail last @\demo\Small", "done 1" }, m_objLog.Skip(m_objLog.Count - 2));
        }

        [Fact]
        public void StopFromAnotherThreadEndsTheScanAndResetReadsOn()
        {
            IReader2 objReader = GetReader(SampleFile(), false);
            objReader.eventContactFound += c => Task.Run(() => objReader.StopProcess()).Wait();

            Assert.False(objReader.Scan(ScanParams(AllTypes())));
            Assert.Equal(ALL_EVENTS.Take(14), m_objLog);

            objReader.Reset();
            Assert.Equal(ALL_EVENTS, m_objLog);
        }
    }
}
