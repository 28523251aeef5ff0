using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;
using MimeKit;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysMessagingItems.Common;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;

namespace ZenroTra.Tests.Writers3
{
    /// <summary>
    /// The HTML, PDF, MSG and PST writers, each created as the engine creates it: the writer list
    /// names the DLL and factory, WriterManager loads them from the program folder.
    /// </summary>
    public class Writers3Tests : IDisposable
    {
        private readonly string m_strDir = Path.Combine(Path.GetTempPath(), "w3_" + Guid.NewGuid().ToString("N"));
        private readonly List<ItemInfo> m_lstFailed = new List<ItemInfo>();
        private readonly List<ItemInfo> m_lstDone = new List<ItemInfo>();

        public Writers3Tests() { Directory.CreateDirectory(m_strDir); }

        public void Dispose() { try { Directory.Delete(m_strDir, true); } catch (Exception) { } }

        #region Helpers
        private IWriter GetWriter(string p_strName, CreateWriterParams p_objParams)
        {
            IWriter objWriter = EngineWriter.Get(p_strName, p_objParams);
            objWriter.OnExportFailure += m_lstFailed.Add;
            objWriter.OnExportSuccess += m_lstDone.Add;
            return objWriter;
        }

        private static CreateWriterParams Params(string p_strPath, Mode p_enmMode = Mode.NEW)
        {
            return new CreateWriterParams { p_strPath = p_strPath, objMode = p_enmMode };
        }

        private static Folder NewFolder(string p_strPath, string p_strID)
        {
            return new Folder
            {
                m_folderPath = p_strPath,
                m_strFolderName = p_strPath.Split('\\').Last(),
                m_objFolderID = new FolderID { m_strFolderID = p_strID, m_objMailboxId = new MailboxID { m_strReaderID = "R1" } }
            };
        }

        /// <summary>A mail as the NSF reader gives it: properties, attachments and its temp .eml.</summary>
        private Mail NewMail(string p_strSubject, string p_strBody, params Attachment[] p_objAttachments)
        {
            var objBody = new BodyBuilder { TextBody = p_strBody };
            foreach (Attachment objAttachment in p_objAttachments)
                objBody.Attachments.Add(objAttachment.FileName, objAttachment.AsArray);
            var objMsg = new MimeMessage { Subject = p_strSubject, Date = new DateTimeOffset(2024, 3, 5, 9, 30, 0, TimeSpan.Zero), Body = objBody.ToMessageBody() };
            objMsg.From.Add(new MailboxAddress("Alice Smith", "alice@example.com"));
            objMsg.To.Add(new MailboxAddress("Bob", "bob@example.com"));
            string strEml = Path.Combine(m_strDir, Guid.NewGuid().ToString("N") + ".eml");
            objMsg.WriteTo(strEml);
            return new Mail
            {
                m_objIPMClassType = IPMClassType.Email,
                m_strEMLFilePath = strEml,
                m_objMailID = new MailID { m_strEntryID = p_strSubject },
                Subject = p_strSubject,
                SenderName = "Alice Smith",
                SenderEmailAddress = "alice@example.com",
                To = "bob@example.com",
                SentOn = new DateTime(2024, 3, 5, 9, 30, 0),
                Body = p_strBody,
                Attachments = new ArrayList(p_objAttachments)
            };
        }

        private static Attachment NewAttachment(string p_strName, string p_strText)
        {
            return new Attachment { FileName = p_strName, DisplayName = p_strName, AsArray = Encoding.UTF8.GetBytes(p_strText) };
        }

        private static string Run(string p_strProgram, string p_strArgs)
        {
            using (Process objProcess = Process.Start(new ProcessStartInfo(p_strProgram, p_strArgs) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                string strOut = objProcess.StandardOutput.ReadToEnd();
                objProcess.WaitForExit();
                Assert.True(objProcess.ExitCode == 0, p_strProgram + " " + p_strArgs + " exited " + objProcess.ExitCode);
                return strOut;
            }
        }
        #endregion

        [Fact]
        public void Html_WritesAPagePerItemWithItsFields_AttachmentsBesideIt()
        {
            string strRoot = Path.Combine(m_strDir, "out");
            IWriter objWriter = GetWriter("HTML", Params(strRoot));
            Folder objInbox = NewFolder(@"\Inbox", "F1");
            Assert.True(objWriter.AddFolder(objInbox));
            Assert.True(Directory.Exists(Path.Combine(strRoot, "Inbox")));

            Mail objMail = NewMail("Budget <2024>", "Line one\r\nLine two", NewAttachment("notes.txt", "attached notes"));
            Assert.True(objWriter.AddItem(objInbox, new CreateParams { objGenericMsgItem = objMail, ShowInternetHeader = false,
                DestinationFolderPath = strRoot + @"\" + objInbox.m_folderPath, DestinationFileNameWithoutExtension = "Budget" }));
            var objTask = new TaskItem { Subject = "Call Bob", DueDate = new DateTime(2024, 4, 1), Body = "about the budget", Task_ID = new TaskID() };
            Assert.True(objWriter.AddItem(objInbox, new CreateParams { objGenericMsgItem = objTask, DestinationFileNameWithoutExtension = "Call Bob" }));
            objWriter.Release();

            string strPage = File.ReadAllText(Path.Combine(strRoot, "Inbox", "Budget.html"));
            Assert.Contains("<th>From:</th><td>Alice Smith &lt;alice@example.com&gt;</td>", strPage);
            Assert.Contains("<th>To:</th><td>bob@example.com</td>", strPage);
            Assert.Contains("<th>Subject:</th><td>Budget &lt;2024&gt;</td>", strPage);
            Assert.Contains("<th>Sent:</th><td>2024-03-05 09:30</td>", strPage);
            Assert.Contains("Line one\r\nLine two", strPage);
            Assert.Contains("href=\"Budget_Attachments/notes.txt\"", strPage);
            Assert.Equal("attached notes", File.ReadAllText(Path.Combine(strRoot, "Inbox", "Budget_Attachments", "notes.txt")));
            // A task has no engine folder path: it goes under the root by its folder.
            string strTask = File.ReadAllText(Path.Combine(strRoot, "Inbox", "Call Bob.html"));
            Assert.Contains("<th>Due Date:</th><td>2024-04-01 00:00</td>", strTask);
            Assert.Contains("about the budget", strTask);
            Assert.Equal(2, m_lstDone.Count);
            Assert.Empty(m_lstFailed);
        }

        [Fact]
        public void Html_FullMode_HandsThePageBackWithoutWritingAFile()
        {
            // As the document writer (DocxWriter Methods.ConverthtmlToDocument) uses it.
            var objWriter = new HtmlWriter2.HTMLWriter2Factory().CreateInstance(new CreateWriterParams { objMode = Mode.FullMode });
            var objParams = new CreateParams { objGenericMsgItem = NewMail("Hi", "full mode body"), TempStorageFolderPath = m_strDir, ShowInternetHeader = true };
            Assert.True(objWriter.AddItem(null, objParams));
            Assert.Contains("full mode body", objParams.HtmlContent);
            Assert.Contains("Subject: Hi", objParams.HtmlContent);
            Assert.Empty(Directory.GetFiles(m_strDir, "*.html", SearchOption.AllDirectories));
        }

        [Fact]
        public void Pdf_LaysOutTheMailWithSettings_BatesNumbersRunAcrossFiles()
        {
            if (!File.Exists("/usr/bin/pdftotext"))
                throw new InvalidOperationException("poppler-utils (pdftotext, pdftoppm) is not installed");
            string strRoot = Path.Combine(m_strDir, "pdf");
            CreateWriterParams objParams = Params(strRoot);
            objParams.bool_acrossPDFBatesNumbering = true;
            IWriter objWriter = GetWriter("PDF", objParams);
            Folder objInbox = NewFolder(@"\Inbox", "F1");
            objWriter.AddFolder(objInbox);
            var objSettings = new PDFSettings
            {
                Paper_Size = "Letter", Paper_Orientation = "Landscape", Top_Margin = "20", Bottom_Margin = "20", Left_Margin = "15", Right_Margin = "15",
                PageHeaderText = "Matter 42", PageFooterText = "Confidential", AppendAttachtoPdf = true, BatesNumbering = true,
                PdfBatesNum = new PdfBatesNum { PrefixText = "ZEN", BatesStartNo = "7", BatesNoOfDigit = "6", IncrementedBy = "1", ChkDateTime = true,
                    _DateTimeFormat = "yyyy-MM-dd", _BatesNumberPosition = Position.BOTTOM_RIGHT, _DateStampPosition = Position.TOP_RIGHT }
            };
            string strBody = string.Join("\r\n", Enumerable.Range(1, 60).Select(i => "Paragraph " + i + " of the quarterly budget discussion"));
            foreach (string strName in new[] { "First", "Second" })
                Assert.True(objWriter.AddItem(objInbox, new CreateParams { objGenericMsgItem = NewMail(strName + " mail", strBody, NewAttachment("minutes.txt", "Minutes of the meeting")),
                    pdfPageDetails = objSettings, ShowInternetHeader = false, DestinationFolderPath = strRoot + @"\Inbox", DestinationFileNameWithoutExtension = strName }));
            objWriter.Release();

            string strFirst = Path.Combine(strRoot, "Inbox", "First.pdf");
            string strInfo = Run("pdfinfo", "\"" + strFirst + "\"");
            Assert.Matches(@"Pages:\s+3\n", strInfo);
            Assert.Contains("792 x 612 pts (letter)", strInfo);
            string[] arrPages = Run("pdftotext", "-layout \"" + strFirst + "\" -").Split('\f');
            Assert.Contains("First mail", arrPages[0]);
            Assert.Contains("From: Alice Smith <alice@example.com>", arrPages[0]);
            Assert.Contains("Attachments: minutes.txt", arrPages[0]);
            Assert.Contains("Paragraph 1 of the quarterly budget discussion", arrPages[0]);
            Assert.Contains("Paragraph 60 of the quarterly budget discussion", arrPages[1]);
            Assert.Contains("Minutes of the meeting", arrPages[2]);
            for (int i = 0; i < 3; i++)
            {
                Assert.Contains("ZEN00000" + (7 + i), arrPages[i]);
                Assert.Contains("Matter 42", arrPages[i]);
                Assert.Contains("Confidential", arrPages[i]);
                Assert.Contains(DateTime.Now.ToString("yyyy-MM-dd"), arrPages[i]);
            }
            // The second file goes on from the first's last number.
            Assert.Contains("ZEN000010", Run("pdftotext", "-f 1 -l 1 \"" + Path.Combine(strRoot, "Inbox", "Second.pdf") + "\" -"));
            Run("pdftoppm", "-png -r 30 -f 1 -l 1 \"" + strFirst + "\" \"" + Path.Combine(m_strDir, "page") + "\"");
            Assert.NotEmpty(Directory.GetFiles(m_strDir, "page*.png"));
            // Appended attachments are not also saved beside the file.
            Assert.False(Directory.Exists(Path.Combine(strRoot, "Inbox", "First_Attachments")));
            Assert.Equal(2, m_lstDone.Count);
        }

        [Fact]
        public void Pdf_WithoutSettings_NumbersNothing_AndSavesAttachmentsBeside()
        {
            string strRoot = Path.Combine(m_strDir, "pdf");
            IWriter objWriter = GetWriter("PDF", Params(strRoot));
            var objContact = new ContactItem { FullName = "Carol King", Email1Address = "carol@example.com", Contact_ID = new ContactID(),
                Attachments = new ArrayList { NewAttachment("card.bin", "xyz") } };
            Assert.True(objWriter.AddItem(NewFolder(@"\Contacts", "F2"), new CreateParams { objGenericMsgItem = objContact, DestinationFileNameWithoutExtension = "Carol King" }));
            string strPdf = Path.Combine(strRoot, "Contacts", "Carol King.pdf");
            Assert.Contains("595 x 842 pts (A4)", Run("pdfinfo", "\"" + strPdf + "\""));
            string strText = Run("pdftotext", "\"" + strPdf + "\" -");
            Assert.Contains("E-mail: carol@example.com", strText);
            Assert.DoesNotContain("000001", strText);
            Assert.Equal("xyz", File.ReadAllText(Path.Combine(strRoot, "Contacts", "Carol King_Attachments", "card.bin")));
        }

        [Fact]
        public void Msg_WritesMailsAndOtherItemsAsOutlookMessages()
        {
            string strRoot = Path.Combine(m_strDir, "msg");
            IWriter objWriter = GetWriter("MSG", Params(strRoot));
            Folder objFolder = NewFolder(@"\Calendar", "F1");
            string strDest = strRoot + @"\" + objFolder.m_folderPath;
            Assert.True(objWriter.AddItem(objFolder, new CreateParams { objGenericMsgItem = NewMail("Plan", "mail body", NewAttachment("a.txt", "A")),
                DestinationFolderPath = strDest, DestinationFileNameWithoutExtension = "Plan" }));
            // The same name again gets "(1)".
            Assert.True(objWriter.AddItem(objFolder, new CreateParams { objGenericMsgItem = NewMail("Plan", "second"), DestinationFolderPath = strDest, DestinationFileNameWithoutExtension = "Plan" }));
            var objAppointment = new AppointmentItem { Subject = "Review", Location = "Room 4", Start = new DateTime(2024, 5, 2, 10, 0, 0), End = new DateTime(2024, 5, 2, 11, 0, 0),
                RequiredAttendees = "bob@example.com", Body = "agenda", Appointment_ID = new AppointmentID() };
            Assert.True(objWriter.AddItem(objFolder, new CreateParams { objGenericMsgItem = objAppointment, DestinationFolderPath = strDest, DestinationFileNameWithoutExtension = "Review" }));
            var objTask = new TaskItem { Subject = "Send slides", DueDate = new DateTime(2024, 5, 3), PercentComplete = 50, Owner = "Alice", Task_ID = new TaskID() };
            Assert.True(objWriter.AddItem(objFolder, new CreateParams { objGenericMsgItem = objTask, DestinationFolderPath = strDest, DestinationFileNameWithoutExtension = "Send slides" }));
            var objContact = new ContactItem { FullName = "Carol King", FirstName = "Carol", LastName = "King", Email1Address = "carol@example.com", CompanyName = "Acme", Contact_ID = new ContactID() };
            Assert.True(objWriter.AddItem(objFolder, new CreateParams { objGenericMsgItem = objContact, DestinationFolderPath = strDest, DestinationFileNameWithoutExtension = "Carol King" }));

            string strDir = Path.Combine(strRoot, "Calendar");
            using (var objMsg = new MsgReader.Outlook.Storage.Message(Path.Combine(strDir, "Plan.msg")))
            {
                Assert.Equal("Plan", objMsg.Subject);
                Assert.Contains("mail body", objMsg.BodyText);
                Assert.Equal("A", Encoding.ASCII.GetString(Assert.Single(objMsg.Attachments.OfType<MsgReader.Outlook.Storage.Attachment>()).Data));
            }
            using (var objMsg = new MsgReader.Outlook.Storage.Message(Path.Combine(strDir, "Plan(1).msg")))
                Assert.Contains("second", objMsg.BodyText);
            using (var objMsg = new MsgReader.Outlook.Storage.Message(Path.Combine(strDir, "Review.msg")))
            {
                Assert.Equal(MsgReader.Outlook.MessageType.Appointment, objMsg.Type);
                Assert.Equal("Review", objMsg.Subject);
                Assert.Equal("Room 4", objMsg.Appointment.Location);
                Assert.Equal(new DateTime(2024, 5, 2, 10, 0, 0), objMsg.Appointment.Start.Value.LocalDateTime);
            }
            using (var objMsg = new MsgReader.Outlook.Storage.Message(Path.Combine(strDir, "Send slides.msg")))
            {
                Assert.Equal(MsgReader.Outlook.MessageType.Task, objMsg.Type);
                Assert.Equal(0.5, objMsg.Task.PercentageComplete);
                Assert.Equal("Alice", objMsg.Task.Owner);
            }
            using (var objMsg = new MsgReader.Outlook.Storage.Message(Path.Combine(strDir, "Carol King.msg")))
            {
                Assert.Equal(MsgReader.Outlook.MessageType.Contact, objMsg.Type);
                Assert.Equal("King", objMsg.Contact.SurName);
                Assert.Equal("Acme", objMsg.Contact.Company);
                Assert.Equal("carol@example.com", objMsg.Contact.Email1EmailAddress);
            }
            Assert.Equal(5, m_lstDone.Count);
        }

        [Fact]
        public void Writer_ReportsAFailedItem()
        {
            string strRoot = Path.Combine(m_strDir, "msg");
            File.WriteAllText(m_strDir + "/blocked", "a file where the folder should be");
            IWriter objWriter = GetWriter("MSG", Params(strRoot));
            Assert.False(objWriter.AddItem(null, new CreateParams { objGenericMsgItem = NewMail("Plan", "body"), DestinationFolderPath = m_strDir + "/blocked" }));
            Assert.Equal("Plan", Assert.Single(m_lstFailed).Subject);
            Assert.Empty(m_lstDone);
        }

        #region PST
        private static Dictionary<string, byte[]> ReadPst(string p_strPath)
        {
            using (ZipArchive objZip = ZipFile.OpenRead(p_strPath))
                return objZip.Entries.ToDictionary(e => e.FullName, e =>
                {
                    using (Stream objStream = e.Open())
                    using (MemoryStream objCopy = new MemoryStream())
                    {
                        objStream.CopyTo(objCopy);
                        return objCopy.ToArray();
                    }
                });
        }

        [Fact]
        public void Pst_StandIn_HoldsEveryFolderAndItem()
        {
            string strPst = m_strDir + @"\mail.pst";
            IWriter objWriter = GetWriter("PST", Params(strPst));
            Folder objInbox = NewFolder(@"\Inbox", "F1"), objSub = NewFolder(@"\Inbox\Projects", "F2"), objEmpty = NewFolder(@"\Archive", "F3");
            foreach (Folder objFolder in new[] { objInbox, objSub, objEmpty })
                Assert.True(objWriter.AddFolder(objFolder));
            Assert.True(objWriter.AddItem(objInbox, new CreateParams { objGenericMsgItem = NewMail("Hello", "mail one"), DestinationFileNameWithoutExtension = "Hello" }));
            Assert.True(objWriter.AddItem(objInbox, new CreateParams { objGenericMsgItem = NewMail("Hello", "mail two"), DestinationFileNameWithoutExtension = "Hello" }));
            Assert.True(objWriter.AddItem(objSub, new CreateParams { objGenericMsgItem = new TaskItem { Subject = "Plan", Owner = "Alice", Task_ID = new TaskID(),
                Attachments = new ArrayList { NewAttachment("t.txt", "task file") } }, DestinationFileNameWithoutExtension = "Plan" }));
            Assert.True(objWriter.AddItem(objSub, new CreateParams { objGenericMsgItem = new JournalItem { Size = 5, Journal_ID = new JournalID() } }));
            objWriter.Release();

            Dictionary<string, byte[]> dicEntries = ReadPst(Path.Combine(m_strDir, "mail.pst"));
            Assert.Equal(new[] { "Archive/", "Inbox/", "Inbox/Hello(1).eml", "Inbox/Hello.eml", "Inbox/Projects/", "Inbox/Projects/NO_NAME.xml", "Inbox/Projects/Plan.xml" },
                dicEntries.Keys.OrderBy(k => k, StringComparer.Ordinal).ToArray());
            Assert.Contains("mail two", MimeMessage.Load(new MemoryStream(dicEntries["Inbox/Hello(1).eml"])).TextBody);
            XmlDocument objTask = new XmlDocument();
            objTask.LoadXml(Encoding.UTF8.GetString(dicEntries["Inbox/Projects/Plan.xml"]));
            Assert.Equal("TaskItem", objTask.DocumentElement.GetAttribute("Class"));
            Assert.Equal("Alice", objTask.DocumentElement["Owner"].InnerText);
            Assert.Equal("task file", Encoding.UTF8.GetString(Convert.FromBase64String(objTask.DocumentElement["Attachment"].InnerText)));
            Assert.Equal(4, m_lstDone.Count);
        }

        [Fact]
        public void Pst_StandIn_SplitsAtTheSizeLimit_AndMergeAppends()
        {
            string strPst = m_strDir + @"\PrinoVex.pst";
            CreateWriterParams objParams = Params(strPst);
            objParams.SizeLimit = 1500;
            IWriter objWriter = GetWriter("PST", objParams);
            Folder objInbox = NewFolder(@"\Inbox", "F1");
            objWriter.AddFolder(objInbox);
            for (int i = 0; i < 3; i++)
                Assert.True(objWriter.AddItem(objInbox, new CreateParams { objGenericMsgItem = NewMail("Mail " + i, new string('x', 900)), DestinationFileNameWithoutExtension = "Mail " + i }));
            objWriter.Release();
            Assert.Equal(new[] { "Inbox/", "Inbox/Mail 0.eml" }, ReadPst(Path.Combine(m_strDir, "PrinoVex.pst")).Keys.OrderBy(k => k).ToArray());
            Assert.Equal(new[] { "Inbox/", "Inbox/Mail 1.eml" }, ReadPst(Path.Combine(m_strDir, "PrinoVex_1.pst")).Keys.OrderBy(k => k).ToArray());
            Assert.Equal(new[] { "Inbox/", "Inbox/Mail 2.eml" }, ReadPst(Path.Combine(m_strDir, "PrinoVex_2.pst")).Keys.OrderBy(k => k).ToArray());

            // Merge: the next source appends to the same PST.
            objWriter = GetWriter("PST", Params(strPst, Mode.APPEND));
            objWriter.AddFolder(objInbox);
            Assert.True(objWriter.AddItem(objInbox, new CreateParams { objGenericMsgItem = NewMail("Mail 0", "again"), DestinationFileNameWithoutExtension = "Mail 0" }));
            objWriter.Release();
            Assert.Equal(new[] { "Inbox/", "Inbox/Mail 0(1).eml", "Inbox/Mail 0.eml" }, ReadPst(Path.Combine(m_strDir, "PrinoVex.pst")).Keys.OrderBy(k => k, StringComparer.Ordinal).ToArray());
        }
        #endregion
    }
}
