using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using MimeKit;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysMessagingItems.Common;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;

namespace ZenroTra.Tests.Writers2
{
    /// <summary>
    /// The ICS, MBOX and DOCX/DOC writers, each created as the engine creates it: the writer list
    /// names the DLL and factory, WriterManager loads them from the program folder.
    /// </summary>
    public class Writers2Tests : IDisposable
    {
        private readonly string m_strDir = Path.Combine(Path.GetTempPath(), "w2_" + Guid.NewGuid().ToString("N"));
        private readonly List<ItemInfo> m_lstFailed = new List<ItemInfo>();
        private readonly List<ItemInfo> m_lstDone = new List<ItemInfo>();

        public Writers2Tests() { Directory.CreateDirectory(m_strDir); }

        public void Dispose() { try { Directory.Delete(m_strDir, true); } catch (Exception) { } }

        #region Helpers
        private IWriter GetWriter(string p_strName, CreateWriterParams p_objParams)
        {
            IWriter objWriter = EngineWriter.Get(p_strName, p_objParams);
            objWriter.OnExportFailure += m_lstFailed.Add;
            objWriter.OnExportSuccess += m_lstDone.Add;
            return objWriter;
        }

        private static Folder NewFolder(string p_strName)
        {
            return new Folder
            {
                m_folderPath = @"\" + p_strName,
                m_strFolderName = p_strName,
                m_objFolderID = NewFolderID()
            };
        }

        private static FolderID NewFolderID()
        {
            return new FolderID { m_strFolderID = "F1", m_objMailboxId = new MailboxID { m_strReaderID = "R1" } };
        }

        /// <summary>Reads iCalendar text by RFC 5545 content lines: CRLF only, every unfolded line
        /// NAME[;PARAM=VALUE]*:VALUE, BEGIN/END nested in one VCALENDAR with nothing after it.
        /// Returns the lines of each VEVENT (its alarms included) as (name, parameters, value).</summary>
        private static List<List<Tuple<string, string, string>>> ReadEvents(string p_strText)
        {
            Assert.DoesNotContain("\n", p_strText.Replace("\r\n", ""));
            Assert.EndsWith("END:VCALENDAR\r\n", p_strText);
            Assert.Equal(1, Regex.Matches(p_strText, "^BEGIN:VCALENDAR\r$", RegexOptions.Multiline).Count);
            var lstEvents = new List<List<Tuple<string, string, string>>>();
            var stkOpen = new Stack<string>();
            foreach (string strLine in p_strText.Replace("\r\n ", "").TrimEnd('\r', '\n').Split(new[] { "\r\n" }, StringSplitOptions.None))
            {
                Match objMatch = Regex.Match(strLine, "^([A-Za-z0-9-]+)((?:;[A-Za-z0-9-]+=(?:\"[^\"]*\"|[^\";:,]*)(?:,(?:\"[^\"]*\"|[^\";:,]*))*)*):(.*)$");
                Assert.True(objMatch.Success, "not a content line: " + strLine);
                string strName = objMatch.Groups[1].Value, strValue = objMatch.Groups[3].Value;
                Assert.True(stkOpen.Count > 0 || strName == "BEGIN", "outside VCALENDAR: " + strLine);
                if (strName == "BEGIN")
                {
                    stkOpen.Push(strValue);
                    if (strValue == "VEVENT") lstEvents.Add(new List<Tuple<string, string, string>>());
                }
                else if (strName == "END")
                    Assert.Equal(stkOpen.Pop(), strValue);
                else if (stkOpen.Contains("VEVENT"))
                    lstEvents.Last().Add(Tuple.Create(strName, objMatch.Groups[2].Value, strValue));
            }
            Assert.Empty(stkOpen);
            return lstEvents;
        }

        private static string Value(List<Tuple<string, string, string>> p_lstEvent, string p_strName)
        {
            return p_lstEvent.Where(t => t.Item1 == p_strName).Select(t => t.Item3).SingleOrDefault();
        }

        private string WriteEml(string p_strName, string p_strSubject, DateTimeOffset p_dtDate, bool p_blnAttach)
        {
            var objBody = new BodyBuilder { TextBody = "Hello " + p_strSubject + "\r\nFrom the team" };
            if (p_blnAttach)
                objBody.Attachments.Add("report.txt", Encoding.ASCII.GetBytes("quarterly numbers"));
            var objMsg = new MimeMessage { Subject = p_strSubject, Date = p_dtDate, Body = objBody.ToMessageBody() };
            objMsg.From.Add(new MailboxAddress("Alice", "alice@example.com"));
            objMsg.To.Add(new MailboxAddress("Bob", "bob@example.com"));
            string strPath = Path.Combine(m_strDir, p_strName + ".eml");
            objMsg.WriteTo(strPath);
            return strPath;
        }

        private static Mail NewMail(string p_strSubject, string p_strEml)
        {
            return new Mail
            {
                m_objIPMClassType = IPMClassType.IPMNote,
                m_strEMLFilePath = p_strEml,
                m_objMailID = new MailID { m_strEntryID = p_strSubject, m_objFolderID = NewFolderID() },
                Subject = p_strSubject,
                SenderEmailAddress = "alice@example.com",
                To = "bob@example.com",
                Body = "Body of " + p_strSubject,
                ReceivedDateTime = new DateTime(2024, 3, 4, 8, 30, 0),
                Size = 100
            };
        }

        private static List<MimeMessage> ReadMbox(string p_strPath, List<string> p_lstMarkers)
        {
            var lstMessages = new List<MimeMessage>();
            using (FileStream objStream = File.OpenRead(p_strPath))
            {
                var objParser = new MimeParser(objStream, MimeFormat.Mbox);
                while (!objParser.IsEndOfStream)
                {
                    lstMessages.Add(objParser.ParseMessage());
                    p_lstMarkers.Add(objParser.MboxMarker);
                }
            }
            return lstMessages;
        }
        #endregion

        #region ICS
        private static AppointmentItem NewAppointment(string p_strSubject, DateTime p_dtStart, DateTime p_dtEnd)
        {
            AppointmentItem objAppt = new AppointmentItem();
            objAppt.Subject = p_strSubject;
            objAppt.Start = p_dtStart;
            objAppt.End = p_dtEnd;
            objAppt.TimeZone = objAppt.StartTimeZone = objAppt.EndTimeZone = "UTC";
            objAppt.StartTimeZoneOffset = objAppt.EndTimeZoneOffset = "+0000";
            objAppt.Location = "Room 1";
            objAppt.Body = "Agenda";
            objAppt.Organizer = "alice@example.com";
            objAppt.To = "bob@example.com";
            objAppt.BusyStatus = BusyStatus.Busy;
            return objAppt;
        }

        [Fact]
        public void Ics_RecurringAndAllDayAppointments_BecomeCalendarsThatParse()
        {
            IWriter objWriter = GetWriter("ICS", new CreateWriterParams { p_strPath = m_strDir + @"\cal\cal.ics", objMode = Mode.NEW });
            AppointmentItem objWeekly = NewAppointment("Weekly sync", new DateTime(2024, 3, 4, 9, 0, 0, DateTimeKind.Utc), new DateTime(2024, 3, 4, 10, 0, 0, DateTimeKind.Utc));
            objWeekly.ReminderMinutesBeforeStart = 15;
            objWeekly.IsRecurring = true;
            objWeekly.RecurrenceObject = new Recurrence { RecurrencePattern = RecType.Weekly, WeeklyRecurrence = new Weekly { Interval = 1, Occurrence = 4, WeekDays = "1;3" } };
            AppointmentItem objAllDay = NewAppointment("Holiday", new DateTime(2024, 5, 1), new DateTime(2024, 5, 2));
            objAllDay.AllDayEvent = true;
            objAllDay.Sensitivity = 2;

            // Both go under the same name, as two appointments of one subject would.
            Assert.True(objWriter.AddItem(NewFolder("Calendar"), new CreateParams { objGenericMsgItem = objWeekly, DestinationFolderPath = m_strDir, DestinationFileNameWithoutExtension = "appt" }));
            Assert.True(objWriter.AddItem(NewFolder("Calendar"), new CreateParams { objGenericMsgItem = objAllDay, DestinationFolderPath = m_strDir, DestinationFileNameWithoutExtension = "appt" }));

            var lstWeekly = ReadEvents(File.ReadAllText(Path.Combine(m_strDir, "appt.ics"))).Single();
            Assert.Equal("Weekly sync", Value(lstWeekly, "SUMMARY"));
            Assert.Equal("PUBLIC", Value(lstWeekly, "CLASS"));
            Assert.Equal("20240304T090000Z", Value(lstWeekly, "DTSTART"));
            Assert.Equal("mailto:alice@example.com", Value(lstWeekly, "ORGANIZER"));
            Assert.Equal("FREQ=WEEKLY;COUNT=4;INTERVAL=1;BYDAY=MO,WE", Value(lstWeekly, "RRULE"));
            Assert.Equal("-PT15M", Value(lstWeekly, "TRIGGER"));
            Assert.Equal("Agenda", Value(lstWeekly, "X-ALT-DESC"));
            Assert.Equal("mailto:bob@example.com", Value(lstWeekly, "ATTENDEE"));

            var lstHoliday = ReadEvents(File.ReadAllText(Path.Combine(m_strDir, "appt1.ics"))).Single();
            Assert.Equal("Holiday", Value(lstHoliday, "SUMMARY"));
            Assert.Equal("PRIVATE", Value(lstHoliday, "CLASS"));
            Assert.Contains(Tuple.Create("DTSTART", ";VALUE=DATE", "20240501"), lstHoliday);
            Assert.Null(Value(lstHoliday, "RRULE"));
        }

        [Fact]
        public void Ics_OverlongPath_IsCutToOneIcsExtension()
        {
            IWriter objWriter = GetWriter("ICS", new CreateWriterParams());
            string strName = new string('n', 240);
            Assert.True(objWriter.AddItem(NewFolder("Calendar"), new CreateParams { objGenericMsgItem = NewAppointment("Long", DateTime.UtcNow, DateTime.UtcNow.AddHours(1)), DestinationFolderPath = m_strDir, DestinationFileNameWithoutExtension = strName }));
            string strFile = Directory.GetFiles(m_strDir).Single();
            Assert.EndsWith("n.ics", strFile);
            Assert.Equal(150 + 4, (m_strDir + "/" + Path.GetFileName(strFile)).Length);
        }

        /// <summary>The converter's own entries for one appointment (no caller in the program):
        /// the ctor's item to a file, and any item to bytes.</summary>
        [Fact]
        public void Ics_ConverterForOneAppointment_WritesItsFileAndGivesItsBytes()
        {
            AppointmentItem objAppt = NewAppointment("Review", new DateTime(2024, 3, 4, 9, 0, 0, DateTimeKind.Utc), new DateTime(2024, 3, 4, 10, 0, 0, DateTimeKind.Utc));
            string strFile = new TORTEZA.ICSWriter.ConvertToICS(objAppt).str_CreateICSText(m_strDir + @"\review");
            Assert.Equal("20240304T090000Z", Value(ReadEvents(File.ReadAllText(strFile)).Single(), "DTSTART"));
            Assert.Equal("Review", Value(ReadEvents(Encoding.UTF8.GetString(new TORTEZA.ICSWriter.ConvertToICS().mainitem(objAppt))).Single(), "SUMMARY"));
        }
        #endregion

        #region MBOX
        [Fact]
        public void Mbox_MailsFromEml_ReadBackWithTheirAttachments()
        {
            string strPlain = WriteEml("plain", "Status", new DateTimeOffset(2024, 3, 4, 8, 30, 0, TimeSpan.Zero), false);
            string strAttach = WriteEml("attach", "Report", new DateTimeOffset(2024, 3, 5, 9, 15, 0, TimeSpan.Zero), true);
            IWriter objWriter = GetWriter("MBOX", new CreateWriterParams { p_strPath = m_strDir + @"\run\src.mbox", objMode = Mode.NEW, SizeLimit = 10 << 20 });
            Folder objFolder = NewFolder("Inbox");
            Assert.True(objWriter.AddFolder(objFolder));
            Assert.True(objWriter.AddItem(objFolder, new CreateParams { objGenericMsgItem = NewMail("Status", strPlain) }));
            Mail objMail = NewMail("Report", strAttach);
            objMail.Attachments = new ArrayList { new Attachment { FileName = "report.txt", AsArray = Encoding.ASCII.GetBytes("quarterly numbers") } };
            Assert.True(objWriter.AddItem(objFolder, new CreateParams { objGenericMsgItem = objMail }));
            objWriter.Release();

            var lstMarkers = new List<string>();
            var lstMessages = ReadMbox(Path.Combine(m_strDir, "run", "Inbox", "Inbox"), lstMarkers);
            Assert.Equal(new[] { "Status", "Report" }, lstMessages.Select(m => m.Subject));
            Assert.Equal("alice@example.com", ((MailboxAddress)lstMessages[0].From.Single()).Address);
            Assert.Contains("From the team", lstMessages[0].TextBody);
            Assert.Equal(new[] { "report.txt" }, lstMessages[1].Attachments.Select(a => ((MimePart)a).FileName));
            using (var objStream = new MemoryStream())
            {
                ((MimePart)lstMessages[1].Attachments.Single()).Content.DecodeTo(objStream);
                Assert.Equal("quarterly numbers", Encoding.ASCII.GetString(objStream.ToArray()));
            }
            Assert.Matches(@"^From alice@example\.com (Mon|Tue) Mar [45] \d\d:\d\d:\d\d 2024$", lstMarkers[0]);
            Assert.Equal(2, m_lstDone.Count);
        }

        [Fact]
        public void Mbox_MailWithoutEml_GetsTheReceivedDatesWeekdayInItsFromLine()
        {
            IWriter objWriter = GetWriter("MBOX", new CreateWriterParams { p_strPath = m_strDir + @"\run\src.mbox", objMode = Mode.NEW, SizeLimit = 10 << 20 });
            Folder objFolder = NewFolder("Sent");
            Assert.True(objWriter.AddItem(objFolder, new CreateParams { objGenericMsgItem = NewMail("Built", null) }));

            var lstMarkers = new List<string>();
            var objMessage = ReadMbox(Path.Combine(m_strDir, "run", "Sent", "Sent"), lstMarkers).Single();
            Assert.Equal("Built", objMessage.Subject);
            Assert.Equal("From alice@example.com Mon Mar 4 08:30:00 2024", lstMarkers.Single());
        }

        [Fact]
        public void Mbox_FileOverTheSizeLimit_GoesOnInANumberedFile()
        {
            IWriter objWriter = GetWriter("MBOX", new CreateWriterParams { p_strPath = m_strDir + @"\run\src.mbox", objMode = Mode.NEW, SizeLimit = 1000 });
            Folder objFolder = NewFolder("Inbox");
            Assert.True(objWriter.AddFolder(objFolder));
            Mail objBig = NewMail("One", null);
            objBig.Body = new string('x', 1000);
            foreach (Mail objMail in new[] { objBig, NewMail("Two", null), NewMail("Three", null) })
                Assert.True(objWriter.AddItem(objFolder, new CreateParams { objGenericMsgItem = objMail }));

            var lstMarkers = new List<string>();
            Assert.Equal(new[] { "One" }, ReadMbox(Path.Combine(m_strDir, "run", "Inbox", "Inbox"), lstMarkers).Select(m => m.Subject));
            Assert.Equal(new[] { "Two", "Three" }, ReadMbox(Path.Combine(m_strDir, "run", "Inbox", "Inbox(1)"), lstMarkers).Select(m => m.Subject));
        }

        [Fact]
        public void Mbox_UnreadableEml_IsReportedFailed()
        {
            IWriter objWriter = GetWriter("MBOX", new CreateWriterParams { p_strPath = m_strDir + @"\run\src.mbox", objMode = Mode.NEW, SizeLimit = 10 << 20 });
            Folder objFolder = NewFolder("Inbox");
            Assert.False(objWriter.AddItem(objFolder, new CreateParams { objGenericMsgItem = NewMail("Gone", Path.Combine(m_strDir, "missing.eml")) }));
            Assert.Equal("Gone", m_lstFailed.Single().Subject);
            Assert.Empty(m_lstDone);
        }

        [Fact]
        public void Mbox_NextFolderAfterASplit_StartsInItsOwnFile()
        {
            IWriter objWriter = GetWriter("MBOX", new CreateWriterParams { p_strPath = m_strDir + @"\run\src.mbox", objMode = Mode.NEW, SizeLimit = 1000 });
            Folder objInbox = NewFolder("Inbox"), objSent = NewFolder("Sent");
            Mail objBig = NewMail("One", null);
            objBig.Body = new string('x', 1000);
            Assert.True(objWriter.AddFolder(objInbox));
            Assert.True(objWriter.AddItem(objInbox, new CreateParams { objGenericMsgItem = objBig }));
            Assert.True(objWriter.AddItem(objInbox, new CreateParams { objGenericMsgItem = NewMail("Two", null) }));
            Assert.True(objWriter.AddFolder(objSent));
            Assert.True(objWriter.AddItem(objSent, new CreateParams { objGenericMsgItem = NewMail("Three", null) }));

            Assert.Equal(new[] { "Three" }, ReadMbox(Path.Combine(m_strDir, "run", "Sent", "Sent"), new List<string>()).Select(m => m.Subject));
        }

        [Fact]
        public void Mbox_FolderItems_GoIntoTheFoldersOwnFile()
        {
            Directory.CreateDirectory(Path.Combine(m_strDir, "run"));
            IWriter objWriter = GetWriter("MBOX", new CreateWriterParams { p_strPath = m_strDir + @"\run\src.mbox", objMode = Mode.NEW, SizeLimit = 10 << 20 });
            Assert.True(objWriter.AddFolderItems(NewFolder("Inbox"), new[] { new CreateParams { objGenericMsgItem = NewMail("Status", null) } }));

            Assert.Equal(new[] { "Status" }, ReadMbox(Path.Combine(m_strDir, "run", "Inbox", "Inbox"), new List<string>()).Select(m => m.Subject));
        }

        [Fact]
        public void Mbox_MailWithoutEmlAndWithAttachment_LeavesNoTemporaryCopy()
        {
            IWriter objWriter = GetWriter("MBOX", new CreateWriterParams { p_strPath = m_strDir + @"\run\src.mbox", objMode = Mode.NEW, SizeLimit = 10 << 20 });
            Mail objMail = NewMail("Report", null);
            objMail.Attachments = new ArrayList { new Attachment { FileName = "report.txt", AsArray = Encoding.ASCII.GetBytes("quarterly numbers") } };
            Assert.True(objWriter.AddItem(NewFolder("Sent"), new CreateParams { objGenericMsgItem = objMail }));

            Assert.Equal(new[] { "report.txt" }, ReadMbox(Path.Combine(m_strDir, "run", "Sent", "Sent"), new List<string>()).Single().Attachments.Select(a => ((MimePart)a).FileName));
            Assert.False(Directory.Exists(Path.Combine(m_strDir, "run", "Attach")));
        }
        #endregion

        #region DOCX/DOC
        [Fact]
        public void Docx_WithoutLicenceFile_RefusesTheMailAndWritesNoDocument()
        {
            string strEml = WriteEml("plain", "Status", new DateTimeOffset(2024, 3, 4, 8, 30, 0, TimeSpan.Zero), true);
            IWriter objWriter = GetWriter("DOCX", new CreateWriterParams { p_strPath = m_strDir + @"\run", objMode = Mode.NEW, objWriterSubTypes = WriterSubTypes.DOCUMNET_DOCX_Type });
            Folder objFolder = NewFolder("Inbox");
            Assert.True(objWriter.AddFolder(objFolder));
            Assert.True(Directory.Exists(Path.Combine(m_strDir, "run", "Inbox")));
            Assert.False(objWriter.AddItem(objFolder, new CreateParams { objGenericMsgItem = NewMail("Status", strEml), DestinationFolderPath = m_strDir + @"\run\" + objFolder.m_folderPath, DestinationFileNameWithoutExtension = "Status", pdfPageDetails = new PDFSettings() }));
            Assert.Equal("Fail To Export", m_lstFailed.Single().ErrorMsg);
            Assert.Empty(m_lstDone);
            Assert.Empty(Directory.GetFiles(m_strDir, "*.doc*", SearchOption.AllDirectories));
            Assert.Empty(Directory.GetFiles(Path.Combine(m_strDir, "run"), "report.txt", SearchOption.AllDirectories));
        }

        [Fact]
        public void Docx_AddFolderItems_ReportsEachItemOnce()
        {
            string strEml = WriteEml("plain", "Status", new DateTimeOffset(2024, 3, 4, 8, 30, 0, TimeSpan.Zero), true);
            IWriter objWriter = GetWriter("DOCX", new CreateWriterParams { p_strPath = m_strDir + @"\run", objMode = Mode.NEW, objWriterSubTypes = WriterSubTypes.DOCUMNET_DOCX_Type });
            Folder objFolder = NewFolder("Inbox");
            objWriter.AddFolder(objFolder);
            objWriter.AddFolderItems(objFolder, new[] { new CreateParams { objGenericMsgItem = NewMail("Status", strEml), DestinationFolderPath = m_strDir + @"\run\" + objFolder.m_folderPath, DestinationFileNameWithoutExtension = "Status", pdfPageDetails = new PDFSettings() } });
            Assert.Equal("Status", m_lstFailed.Single().Subject);
        }
        #endregion
    }
}
