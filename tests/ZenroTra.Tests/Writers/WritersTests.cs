using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysMessagingItems.Common;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;

namespace ZenroTra.Tests.Writers
{
    /// <summary>
    /// The CSV, GoogleCSV, TXT and vCard writers, each built as the engine builds it: the writer list
    /// names DLL and factory, WriterManager loads them from the program folder. One folder holds a
    /// mail with an attachment, an appointment, a contact, a group and a task.
    /// </summary>
    public class WritersTests : IDisposable
    {
        private readonly string m_strDir = Path.Combine(Path.GetTempPath(), "w1_" + Guid.NewGuid().ToString("N"));
        private readonly Folder m_objFolder;

        public WritersTests()
        {
            Directory.CreateDirectory(m_strDir);
            m_objFolder = new Folder
            {
                m_folderPath = @"\Inbox",
                m_strFolderName = "Inbox",
                m_parentFolderID = null,
                m_strMailboxName = "mbox.nsf",
                m_objFolderID = new FolderID { m_strFolderID = "F1", m_objMailboxId = new MailboxID { m_strReaderID = "R1" } }
            };
        }

        public void Dispose() { try { Directory.Delete(m_strDir, true); } catch (Exception) { } }

        private static IWriter GetWriter(string p_strName, string p_strPath)
        {
            return EngineWriter.Get(p_strName, new CreateWriterParams { p_strPath = p_strPath, objMode = Mode.NEW });
        }

        /// <summary>The item as the engine hands it to a writer: destination is run folder + folder path.</summary>
        private CreateParams Params(string p_strRun, GenericMessageItem p_objItem, string p_strName)
        {
            return new CreateParams
            {
                DestinationFolderPath = p_strRun + @"\" + m_objFolder.m_folderPath,
                DestinationFileNameWithoutExtension = p_strName,
                objGenericMsgItem = p_objItem
            };
        }

        private FolderID FolderId() { return m_objFolder.m_objFolderID; }

        private Mail NewMail()
        {
            string strEml = Path.Combine(m_strDir, "mail.eml");
            File.WriteAllText(strEml, "From: Alice Sender <alice@example.com>\r\nTo: Bob Receiver <bob@example.com>\r\n" +
                "Cc: carol@example.com\r\nSubject: Quarterly report\r\nDate: Mon, 07 Dec 2026 10:00:00 +0000\r\n" +
                "MIME-Version: 1.0\r\nContent-Type: multipart/mixed; boundary=\"b1\"\r\n\r\n--b1\r\n" +
                "Content-Type: text/plain; charset=utf-8\r\n\r\nPlease find the figures attached.\r\n--b1\r\n" +
                "Content-Type: text/plain; name=\"figures.txt\"\r\nContent-Disposition: attachment; filename=\"figures.txt\"\r\n\r\n" +
                "Revenue 4711\r\n--b1--\r\n");
            return new Mail
            {
                m_objIPMClassType = IPMClassType.MAIL,
                m_strEMLFilePath = strEml,
                Subject = "Quarterly report",
                SenderName = "Alice Sender",
                Body = "Please find the figures attached.",
                SentOn = new DateTime(2026, 12, 7, 10, 0, 0),
                m_objMailID = new MailID { m_objFolderID = FolderId(), m_strEntryID = "M1" }
            };
        }

        private AppointmentItem NewAppointment()
        {
            AppointmentItem objAppt = new AppointmentItem();
            objAppt.m_objIPMClassType = IPMClassType.APPOINTMENT;
            objAppt.Subject = "Budget meeting";
            objAppt.Location = "Room 42";
            objAppt.Body = "Agenda: budget";
            objAppt.Start = new DateTime(2026, 12, 8, 9, 0, 0);
            objAppt.End = new DateTime(2026, 12, 8, 10, 0, 0);
            objAppt.Appointment_ID = new AppointmentID { m_objFolderID = FolderId(), m_strEntryID = "A1" };
            return objAppt;
        }

        private ContactItem NewContact(string p_strFirst, IPMClassType p_enumType)
        {
            return new ContactItem
            {
                m_objIPMClassType = p_enumType,
                FullName = p_strFirst + " Doe",
                FirstName = p_strFirst,
                LastName = "Doe",
                Email1Address = p_strFirst.ToLower() + "@example.com",
                Email2Address = "",
                Email5Address = "",
                CompanyName = "Acme",
                Department = "Sales",
                Body = "Met at fair",
                Contact_ID = new ContactID { m_objFolderID = FolderId(), m_strEntryID = "C" + p_strFirst }
            };
        }

        private TaskItem NewTask()
        {
            TaskItem objTask = new TaskItem();
            objTask.m_objIPMClassType = IPMClassType.TASK;
            objTask.Subject = "File taxes";
            objTask.Body = "Before March";
            objTask.Categories = "Finance";
            objTask.Owner = "Jane Doe";
            objTask.Task_ID = new TaskID { m_objFolderID = FolderId(), m_strEntryID = "T1" };
            return objTask;
        }

        private DistListItem NewGroup()
        {
            return new DistListItem
            {
                m_objIPMClassType = IPMClassType.CONTACT,
                DLName = "Team",
                Members = new ArrayList { new DistListEntry { Name = "Jane Doe", EmailID = "jane@example.com" },
                                          new DistListEntry { Name = "John Roe", EmailID = "john@example.com" } },
                DistList_ID = new DistListID { m_objFolderID = FolderId(), m_strEntryID = "D1" }
            };
        }

        private static string Read(string p_strPath) { Assert.True(File.Exists(p_strPath), p_strPath); return File.ReadAllText(p_strPath); }

        [Fact]
        public void Csv_WritesMailCalendarContactAndTaskRowsWithAttachment()
        {
            string strRun = Path.Combine(m_strDir, "csv");
            IWriter objWriter = GetWriter("CSV", strRun);
            Assert.True(objWriter.AddFolder(m_objFolder));
            Assert.True(objWriter.AddItem(m_objFolder, Params(strRun, NewMail(), "Quarterly report")));
            Assert.True(objWriter.AddItem(m_objFolder, Params(strRun, NewAppointment(), "Budget meeting")));
            Assert.True(objWriter.AddItem(m_objFolder, Params(strRun, NewContact("Jane", IPMClassType.CONTACT), "Jane Doe")));
            TaskItem objTask = NewTask();
            objTask.Categories = null;
            // A column that cannot be read fails the item, though its row is written.
            Assert.False(objWriter.AddItem(m_objFolder, Params(strRun, objTask, "File taxes")));
            objWriter.Release();

            string strFolder = Path.Combine(strRun, "Inbox");
            string strMails = Read(Path.Combine(strFolder, "Inbox_Mails.csv"));
            Assert.StartsWith("Subject,From,To,Cc,", strMails);
            Assert.Contains("Quarterly report,Alice Sender,", strMails);
            Assert.Contains("bob@example.com", strMails);
            Assert.Contains("Please find the figures attached.", strMails);
            Assert.Equal("Revenue 4711", Read(Path.Combine(strFolder, "Quarterly report", "figures.txt")).Trim());
            string strCal = Read(Path.Combine(strFolder, "Inbox_Calendars.csv"));
            Assert.Contains("Budget meeting,Room 42,", strCal);
            Assert.Contains("Agenda: budget", strCal);
            Assert.Contains(",Normal,", strCal);
            string[] arrTask = File.ReadAllLines(Path.Combine(strFolder, "Inbox_Tasks.csv"));
            Assert.Equal(2, arrTask.Length);
            Assert.StartsWith("File taxes,", arrTask[1]);
            Assert.Contains(",Normal,", arrTask[1]);
            // A column that cannot be read stays as an empty cell, so later cells keep their headers.
            Assert.Equal(arrTask[0].Split(',').Length, arrTask[1].Split(',').Length);
            Assert.Contains("Jane Doe,,", arrTask[1]);
            // The file path column names the file the row is in.
            Assert.Contains("Inbox_Tasks.csv", arrTask[1]);
            Assert.Contains("Jane Doe,Jane,,Doe,,Acme,Sales,,jane@example.com", Read(Path.Combine(strFolder, "Inbox_Contacts.csv")));
        }

        /// <summary>Attachment and file paths in the rows name the folder the attachments are saved in
        /// (after the destination file name), also on a network share.</summary>
        [Fact]
        public void Csv_PathColumnsNameTheSavedFilesAlsoOnANetworkShare()
        {
            string strRun = Path.Combine(m_strDir, "csv");
            IWriter objWriter = GetWriter("CSV", strRun);
            objWriter.AddFolder(m_objFolder);
            // A "\\host\share" path; Mono maps it onto this test's folder.
            string strShare = @"\" + strRun.Replace('/', '\\');
            AppointmentItem objAppt = NewAppointment();
            objAppt.Attachments = new ArrayList { new Attachment { FileName = "agenda.txt", AsArray = new byte[] { 65 } } };
            Assert.True(objWriter.AddItem(m_objFolder, Params(strShare, objAppt, "2026-12-08 Budget meeting")));
            TaskItem objTask = NewTask();
            objTask.Attachments = new ArrayList { new Attachment { FileName = "forms.txt", AsArray = new byte[] { 66 } } };
            Assert.True(objWriter.AddItem(m_objFolder, Params(strShare, objTask, "File taxes")));
            Assert.True(objWriter.AddItem(m_objFolder, Params(strShare, NewContact("Jane", IPMClassType.CONTACT), "Jane Doe")));
            objWriter.Release();

            string strFolder = Path.Combine(strRun, "Inbox");
            Assert.Equal("A", Read(Path.Combine(strFolder, "2026-12-08 Budget meeting", "agenda.txt")));
            Assert.Contains(strShare + @"\Inbox\2026-12-08 Budget meeting\agenda.txt", Read(Path.Combine(strFolder, "Inbox_Calendars.csv")));
            Assert.Contains(strShare + @"\Inbox\File taxes\forms.txt", Read(Path.Combine(strFolder, "Inbox_Tasks.csv")));
            Assert.Contains(strShare + @"\Inbox\Inbox_Contacts.csv", Read(Path.Combine(strFolder, "Inbox_Contacts.csv")));
        }

        public class ChatRecord : TORTEZA.MailExaminerCommon.GenericEntity { public string Text { get; set; } }
        public class CallRecord : TORTEZA.MailExaminerCommon.GenericEntity { public string Number { get; set; } }

        [Fact]
        public void Csv_GenericEntitiesOfEachTypeGoToTheirOwnFile()
        {
            string strRun = Path.Combine(m_strDir, "gen") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(strRun);
            var objParams = new CreateWriterParams { p_strPath = strRun, objMode = Mode.NEW };
            IWriter objWriter = EngineWriter.Get("CSV", objParams);
            objParams.csv_headers.Add(typeof(ChatRecord).FullName, new CSVParams { properties = new Dictionary<string, string> { { "Text", "Text" } } });
            objParams.csv_headers.Add(typeof(CallRecord).FullName, new CSVParams { properties = new Dictionary<string, string> { { "Number", "Number" } } });
            Assert.True(objWriter.AddItem(new Folder(), new CreateParams { objGenericItem = new ChatRecord { Text = "hello" } }));
            Assert.True(objWriter.AddItem(new Folder(), new CreateParams { objGenericItem = new CallRecord { Number = "555" } }));
            objWriter.Release();

            Assert.Equal(new[] { "Text,", "hello," }, File.ReadAllLines(strRun + typeof(ChatRecord).FullName + ".csv"));
            Assert.Equal(new[] { "Number,", "555," }, File.ReadAllLines(strRun + typeof(CallRecord).FullName + ".csv"));
        }

        [Fact]
        public void GoogleCsv_WritesContactUnderGoogleColumns()
        {
            string strRun = Path.Combine(m_strDir, "gcsv");
            IWriter objWriter = GetWriter("GoogleCSV", strRun);
            objWriter.AddFolder(m_objFolder);
            // The engine marks contacts for Google CSV before handing them on.
            Assert.True(objWriter.AddItem(m_objFolder, Params(strRun, NewContact("Jane", IPMClassType.GoogleCsvContact), "Jane Doe")));
            objWriter.Release();

            string[] arrLines = File.ReadAllLines(Path.Combine(strRun, "Inbox", "Inbox_Contacts.csv"));
            Assert.StartsWith("Name,Given Name,Additional Name,Family Name,", arrLines[0]);
            Assert.StartsWith("Jane Doe,Jane,,Doe,", arrLines[1]);
            Assert.Contains("jane@example.com", arrLines[1]);
        }

        [Fact]
        public void Txt_WritesOneTextFilePerItemWithAttachment()
        {
            string strRun = Path.Combine(m_strDir, "txt");
            IWriter objWriter = GetWriter("TXT", strRun);
            var lstSaved = new List<string>();
            objWriter.OnExportSuccess += p_objInfo => lstSaved.Add(p_objInfo.SavedFilePath);
            objWriter.AddFolder(m_objFolder);
            Assert.True(objWriter.AddItem(m_objFolder, Params(strRun, NewMail(), "Quarterly report")));
            Assert.EndsWith("Quarterly report.txt", lstSaved[0]);
            Assert.True(objWriter.AddItem(m_objFolder, Params(strRun, NewAppointment(), "Budget meeting")));
            Assert.True(objWriter.AddItem(m_objFolder, Params(strRun, NewContact("Jane", IPMClassType.CONTACT), "Jane Doe")));
            Assert.True(objWriter.AddItem(m_objFolder, Params(strRun, NewTask(), "File taxes")));
            objWriter.Release();

            string strFolder = Path.Combine(strRun, "Inbox");
            string strMail = Read(Path.Combine(strFolder, "Quarterly report.txt"));
            Assert.Contains("Alice Sender", strMail);
            Assert.Contains("bob@example.com", strMail);
            Assert.Contains("Please find the figures attached.", strMail);
            Assert.Equal("Revenue 4711", Read(Path.Combine(strFolder, "Quarterly report", "figures.txt")).Trim());
            string strAppt = Read(Path.Combine(strFolder, "Budget meeting.txt"));
            Assert.Contains("Room 42", strAppt);
            Assert.Contains("Agenda: budget", strAppt);
            string strContact = Read(Path.Combine(strFolder, "Jane Doe.txt"));
            Assert.Contains("jane@example.com", strContact);
            Assert.Contains("Acme", strContact);
            string strTask = Read(Path.Combine(strFolder, "File taxes.txt"));
            Assert.Contains("Before March", strTask);
            Assert.Contains("Finance", strTask);
        }

        /// <summary>An EML that the MIME libraries cannot parse still gives the mail's text file.</summary>
        [Fact]
        public void Txt_MailWhoseEmlCannotBeParsedStillGetsItsTextFile()
        {
            string strRun = Path.Combine(m_strDir, "txtempty");
            Mail objMail = NewMail();
            File.WriteAllText(objMail.m_strEMLFilePath, "");
            Assert.True(GetWriter("TXT", strRun).AddItem(m_objFolder, Params(strRun, objMail, "Quarterly report")));
            Assert.True(File.Exists(Path.Combine(strRun, "Inbox", "Quarterly report.txt")));
        }

        [Fact]
        public void Txt_MailWithHtmlAndPlainPartsWritesItsBodyOnceKeepingSpaces()
        {
            string strRun = Path.Combine(m_strDir, "txthtml");
            Mail objMail = NewMail();
            File.WriteAllText(objMail.m_strEMLFilePath, "From: alice@example.com\r\nSubject: Q\r\nMIME-Version: 1.0\r\n" +
                "Content-Type: multipart/alternative; boundary=\"b1\"\r\n\r\n--b1\r\nContent-Type: text/plain\r\n\r\nSee the figures\r\n" +
                "--b1\r\nContent-Type: text/html\r\n\r\n<p>See&nbsp;the&nbsp;figures</p>\r\n--b1--\r\n");
            Assert.True(GetWriter("TXT", strRun).AddItem(m_objFolder, Params(strRun, objMail, "Q")));
            string strText = Read(Path.Combine(strRun, "Inbox", "Q.txt"));
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(strText, "See the figures"));
            Assert.DoesNotContain("Seethe", strText);
        }

        /// <summary>A contact name with a backslash, or of dots only, names one attachment folder beside the text file.</summary>
        [Fact]
        public void Txt_ContactNameWithBackslashKeepsAttachmentsInItsFolder()
        {
            string strRun = Path.Combine(m_strDir, "txtname");
            ContactItem objContact = NewContact("Jane", IPMClassType.CONTACT);
            objContact.Attachments = new ArrayList { new Attachment { FileName = "card.txt", AsArray = new byte[] { 65 } } };
            Assert.True(GetWriter("TXT", strRun).AddItem(m_objFolder, Params(strRun, objContact, @"..\Jane Doe")));
            Assert.True(File.Exists(Path.Combine(strRun, "Inbox", ".._Jane Doe", "card.txt")));
            Assert.True(GetWriter("TXT", strRun).AddItem(m_objFolder, Params(strRun, objContact, "..")));
            Assert.True(File.Exists(Path.Combine(strRun, "Inbox", "__", "card.txt")));
        }

        /// <summary>A contact's file path printed on a network share keeps the share's leading backslashes.</summary>
        [Fact]
        public void Txt_ContactFilePathOnANetworkShareKeepsItsLeadingBackslashes()
        {
            string strRun = Path.Combine(m_strDir, "txtshare");
            // A "\\host\share" path; Mono maps it onto this test's folder.
            string strShare = @"\" + strRun.Replace('/', '\\');
            Assert.True(GetWriter("TXT", strRun).AddItem(m_objFolder, Params(strShare, NewContact("Jane", IPMClassType.CONTACT), "Jane Doe")));
            Assert.Contains(strShare + @"\Inbox\Jane Doe.txt", Read(Path.Combine(strRun, "Inbox", "Jane Doe.txt")));
        }

        /// <summary>An attachment that cannot be written (a folder holds its name) fails the item.</summary>
        [Fact]
        public void Txt_AttachmentThatCannotBeWrittenFailsTheItem()
        {
            string strRun = Path.Combine(m_strDir, "txtblocked");
            IWriter objWriter = GetWriter("TXT", strRun);
            foreach (GenericMessageItem objItem in new GenericMessageItem[] { NewAppointment(), NewContact("Jane", IPMClassType.CONTACT), NewTask() })
            {
                objItem.Attachments = new ArrayList { new Attachment { FileName = "figures.txt", AsArray = new byte[] { 65 } } };
                Directory.CreateDirectory(Path.Combine(strRun, "Inbox", "Item", "figures.txt"));
                Assert.False(objWriter.AddItem(m_objFolder, Params(strRun, objItem, "Item")));
            }
        }

        [Fact]
        public void Vcard_WritesContactAndGroup()
        {
            string strRun = Path.Combine(m_strDir, "vcf");
            IWriter objWriter = GetWriter("VCARD", strRun);
            CreateParams objContact = Params(strRun, NewContact("Jane", IPMClassType.CONTACT), "Jane Doe");
            objContact.vcardDetails = new VcardSetting { vcardVersion = VcardSetting.VcardVersion.Three };
            Assert.True(objWriter.AddItem(m_objFolder, objContact));
            Assert.True(objWriter.AddItem(m_objFolder, Params(strRun, NewGroup(), "Team")));

            string strCard = Read(Path.Combine(strRun, "Inbox", "Jane Doe.vcf"));
            Assert.Contains("VERSION:3.0", strCard);
            Assert.Contains("N:Doe;Jane;", strCard);
            Assert.Contains("FN:Jane Doe", strCard);
            Assert.Contains("EMAIL;PREF;INTERNET:jane@example.com", strCard);
            Assert.Contains("ORG:Acme;Sales", strCard);
            Assert.DoesNotContain("john@example.com", strCard);
            string strGroup = Read(Path.Combine(strRun, "Inbox", "Team.vcf"));
            Assert.Contains("jane@example.com", strGroup);
            Assert.Contains("john@example.com", strGroup);
        }

        [Fact]
        public void Vcard_GroupWithoutMembersFailsAndWritesNoFile()
        {
            string strRun = Path.Combine(m_strDir, "empty");
            IWriter objWriter = GetWriter("VCARD", strRun);
            var lstFailed = new List<ItemInfo>();
            objWriter.OnExportFailure += lstFailed.Add;
            DistListItem objGroup = NewGroup();
            objGroup.Members = new ArrayList();

            Assert.False(objWriter.AddItem(m_objFolder, Params(strRun, objGroup, "Team")));
            Assert.Single(lstFailed);
            Assert.False(File.Exists(Path.Combine(strRun, "Inbox", "Team.vcf")));
        }

        [Fact]
        public void Vcard_MergeModeAppendsContactsToOneFilePerMailbox()
        {
            string strRun = Path.Combine(m_strDir, "merge");
            IWriter objWriter = GetWriter("VCARD", strRun);
            foreach (string strFirst in new[] { "Jane", "John" })
            {
                CreateParams objParams = Params(strRun, NewContact(strFirst, IPMClassType.CONTACT), strFirst + " Doe");
                objParams.vcardDetails = new VcardSetting { MergeVcardContacts = true };
                Assert.True(objWriter.AddItem(m_objFolder, objParams));
            }

            string[] arrFiles = Directory.GetFiles(Path.Combine(strRun, "mbox"), "*.vcf");
            Assert.Single(arrFiles);
            string strText = File.ReadAllText(arrFiles[0]);
            Assert.Contains("FN:Jane Doe", strText);
            Assert.Contains("FN:John Doe", strText);
        }

        [Fact]
        public void Vcard_DepartmentWithoutCompanyIsTheOnlyOrgPart()
        {
            string strRun = Path.Combine(m_strDir, "org");
            IWriter objWriter = GetWriter("VCARD", strRun);
            ContactItem objContact = NewContact("Jane", IPMClassType.CONTACT);
            objContact.CompanyName = null;
            Assert.True(objWriter.AddItem(m_objFolder, Params(strRun, objContact, "Jane Doe")));

            Assert.Contains("ORG:  ;Sales" + Environment.NewLine, Read(Path.Combine(strRun, "Inbox", "Jane Doe.vcf")));
        }

        [Fact]
        public void Vcard_PlainFacebookNameKeepsTheContact()
        {
            string strRun = Path.Combine(m_strDir, "fb");
            IWriter objWriter = GetWriter("VCARD", strRun);
            ContactItem objContact = NewContact("Jane", IPMClassType.CONTACT);
            objContact.FaceBook = "jane.doe";
            Assert.True(objWriter.AddItem(m_objFolder, Params(strRun, objContact, "Jane Doe")));

            Assert.Contains("X-FACEBOOK:jane.doe" + Environment.NewLine, Read(Path.Combine(strRun, "Inbox", "Jane Doe.vcf")));
        }

        [Fact]
        public void Vcard_HomePoBoxIsTheFirstAddressPart()
        {
            string strRun = Path.Combine(m_strDir, "adr");
            IWriter objWriter = GetWriter("VCARD", strRun);
            ContactItem objContact = NewContact("Jane", IPMClassType.CONTACT);
            objContact.HomeAddressPostOfficeBox = "PO 7";
            objContact.HomeAddressStreet = "Main St 1";
            objContact.HomeAddressCity = "Springfield";
            Assert.True(objWriter.AddItem(m_objFolder, Params(strRun, objContact, "Jane Doe")));

            Assert.Contains("item2.ADR;TYPE=HOME:PO 7;;Main St 1;Springfield;", Read(Path.Combine(strRun, "Inbox", "Jane Doe.vcf")));
        }

        [Fact]
        public void Vcard_GroupsOfAMailboxEachGetTheirOwnFile()
        {
            string strRun = Path.Combine(m_strDir, "groups");
            IWriter objWriter = GetWriter("VCARD", strRun);
            foreach (string strName in new[] { "Team", "Board" })
            {
                DistListItem objGroup = NewGroup();
                objGroup.DLName = strName;
                Assert.True(objWriter.AddItem(m_objFolder, new CreateParamsEx(true, strRun) { objGenericMsgItem = objGroup }));
            }

            Assert.Contains("john@example.com", Read(Path.Combine(strRun, "Board.vcf")));
        }

        [Fact]
        public void Vcard_ContactWhoseFileCannotBeWrittenIsNotReportedSaved()
        {
            string strRun = Path.Combine(m_strDir, "busy");
            IWriter objWriter = GetWriter("VCARD", strRun);
            Assert.True(objWriter.AddItem(m_objFolder, Params(strRun, NewContact("John", IPMClassType.CONTACT), "John Doe")));
            Directory.CreateDirectory(Path.Combine(strRun, "Inbox", "Jane Doe.vcf"));

            Assert.False(objWriter.AddItem(m_objFolder, Params(strRun, NewContact("Jane", IPMClassType.CONTACT), "Jane Doe")));
        }

        /// <summary>Mailbox targets (OFFICE365, EXCHANGE) pass CreateMailboxWriterParams: the factory
        /// overload that takes them gets them.</summary>
        [Fact]
        public void WriterManager_HandsMailboxParamsToTheFactoryOverloadTakingThem()
        {
            CreateMailboxWriterParams objParams = new CreateMailboxWriterParams { PortNumber = 443 };
            object objWriter = new TORTEZA.WriterManager.WriterManager().GetWriter(typeof(MailboxFactory).Assembly.Location,
                "MailboxFactory", new object[] { objParams });
            Assert.Same(objParams, ((MailboxFactory.Writer)objWriter).Params);
        }

        public class MailboxFactory
        {
            public class Writer { public CreateMailboxWriterParams Params; }
            public IWriter CreateInstance(CreateWriterParams p_objParams) { throw new InvalidOperationException(); }
            public object CreateInstance(CreateMailboxWriterParams p_objParams) { return new Writer { Params = p_objParams }; }
        }

        /// <summary>
        /// The typed CSV writers open a new export on the folder's file for every row; once the file
        /// is at the size limit, later rows go on in one numbered file that starts with the header.
        /// </summary>
        [Fact]
        public void CsvExport_RowsAfterTheSizeLimitShareOneSplitFileWithHeader()
        {
            // The trailing separator keeps the file in this folder also where '\' is no separator.
            string strDest = m_strDir + Path.DirectorySeparatorChar;
            var dicHeader = new Dictionary<string, string> { { "Body", "Body" } };
            string strRow = new string('x', 300 * 1024);
            for (int i = 0; i < 6; i++)
            {
                var objExport = new CSVExport.CSVExport(new CSVExport.CSVExportParams { sDestinationPath = strDest, sFileName = "Inbox_Mails.csv" });
                if (File.Exists(Path.Combine(m_strDir, "Inbox_Mails.csv")))
                    objExport.appendCSVFile(dicHeader);
                else
                    objExport.AddCSVHeader(dicHeader);
                objExport.split_csv_ifMaxSize_exceed(1);
                Assert.True(objExport.AddEntry(new Dictionary<string, string> { { "Body", strRow } }));
            }

            Assert.Equal(2, Directory.GetFiles(m_strDir, "Inbox_Mails*.csv").Length);
            string[] arrSplit = File.ReadAllLines(Path.Combine(m_strDir, "Inbox_Mails(1).csv"));
            Assert.Equal(new[] { "Body,", strRow + ",", strRow + "," }, arrSplit);
        }

        [Fact]
        public void CsvExport_QuotedValuesKeepTheirTextAndStayOneField()
        {
            var objExport = new CSVExport.CSVExport(new CSVExport.CSVExportParams { sDestinationPath = m_strDir + Path.DirectorySeparatorChar, sFileName = "q.csv" });
            objExport.AddCSVHeader(new Dictionary<string, string> { { "A", "A" }, { "B", "B" } });
            Assert.True(objExport.AddEntry(new Dictionary<string, string> { { "A", "Re: \"Budget\", draft" }, { "B", "the \"Q1\" plan" } }));

            Assert.Equal("\"Re: \"\"Budget\"\", draft\",\"the \"\"Q1\"\" plan\",", File.ReadAllLines(Path.Combine(m_strDir, "q.csv"))[1]);
        }
    }
}
