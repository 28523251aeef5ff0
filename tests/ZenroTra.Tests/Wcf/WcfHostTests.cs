using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using MailMigrationWCFManager;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysMessagingItems.Common;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;

namespace ZenroTra.Tests.Wcf
{
    /// <summary>
    /// The out-of-process writer route: WCFSeviceManager starts MailMigrationWCFServiceHost.exe from
    /// the program folder, as Manager does, and the PST writer created in the host writes what the
    /// same writer writes in this process.
    /// </summary>
    [Collection("WcfHost")]
    public class WcfHostTests : IDisposable
    {
        private readonly string m_strDir = Path.Combine(Path.GetTempPath(), "wcf_" + Guid.NewGuid().ToString("N"));
        private readonly string m_strExeDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);

        public WcfHostTests() { Directory.CreateDirectory(m_strDir); }

        public void Dispose() { try { Directory.Delete(m_strDir, true); } catch (Exception) { } }

        /// <summary>One folder with a mail (attachment object included), an appointment, a contact and a task.</summary>
        private void Export(Func<Folder, bool> p_objAddFolder, Func<Folder, CreateParams, bool> p_objAddItem, string p_strRun)
        {
            FolderID objFolderId = new FolderID { m_strFolderID = "F1", m_objMailboxId = new MailboxID { m_strReaderID = "R1" } };
            Folder objFolder = new Folder { m_folderPath = @"\Inbox", m_strFolderName = "Inbox", m_parentFolderID = "ROOT", m_strMailboxName = "mbox.nsf", m_objFolderID = objFolderId };
            string strEml = Path.Combine(m_strDir, "mail.eml");
            File.WriteAllText(strEml, "From: Alice Sender <alice@example.com>\r\nTo: Bob <bob@example.com>\r\nSubject: Quarterly report\r\n" +
                "Date: Mon, 07 Dec 2026 10:00:00 +0000\r\nMIME-Version: 1.0\r\nContent-Type: multipart/mixed; boundary=\"b1\"\r\n\r\n--b1\r\n" +
                "Content-Type: text/plain\r\n\r\nFigures attached.\r\n--b1\r\nContent-Type: text/plain; name=\"figures.txt\"\r\n" +
                "Content-Disposition: attachment; filename=\"figures.txt\"\r\n\r\nRevenue 4711\r\n--b1--\r\n");
            Mail objMail = new Mail { m_objIPMClassType = IPMClassType.MAIL, m_strEMLFilePath = strEml, Subject = "Quarterly report", SenderName = "Alice Sender",
                Body = "Figures attached.", SentOn = new DateTime(2026, 12, 7, 10, 0, 0), m_objMailID = new MailID { m_objFolderID = objFolderId, m_strEntryID = "M1" },
                Attachments = new ArrayList { new Attachment { FileName = "figures.txt", AsArray = new byte[] { 82, 101 } } } };
            AppointmentItem objAppt = new AppointmentItem { m_objIPMClassType = IPMClassType.APPOINTMENT, Subject = "Budget meeting", Location = "Room 42", Body = "Agenda",
                Start = new DateTime(2026, 12, 8, 9, 0, 0), End = new DateTime(2026, 12, 8, 10, 0, 0), Appointment_ID = new AppointmentID { m_objFolderID = objFolderId, m_strEntryID = "A1" } };
            ContactItem objContact = new ContactItem { m_objIPMClassType = IPMClassType.CONTACT, FullName = "Jane Doe", FirstName = "Jane", LastName = "Doe",
                Email1Address = "jane@example.com", Email2Address = "", Email5Address = "", CompanyName = "Acme", Department = "Sales", Body = "Met at fair", Contact_ID = new ContactID { m_objFolderID = objFolderId, m_strEntryID = "C1" } };
            TaskItem objTask = new TaskItem { m_objIPMClassType = IPMClassType.TASK, Subject = "File taxes", Body = "Before March", Task_ID = new TaskID { m_objFolderID = objFolderId, m_strEntryID = "T1" } };

            Assert.True(p_objAddFolder(objFolder));
            foreach (GenericMessageItem objItem in new GenericMessageItem[] { objMail, objAppt, objContact, objTask })
                Assert.True(p_objAddItem(objFolder, new CreateParams { DestinationFolderPath = p_strRun + @"\" + objFolder.m_folderPath, DestinationFileNameWithoutExtension = "item", objGenericMsgItem = objItem }));
        }

        private static bool HostListens()
        {
            try { using (new TcpClient("localhost", 8733)) return true; }
            catch (SocketException) { return false; }
        }

        /// <summary>Entry name and content of every entry of the PST stand-in's container.</summary>
        private static string[] Entries(string p_strPst)
        {
            using (ZipArchive objZip = ZipFile.OpenRead(p_strPst))
                return objZip.Entries.Select(e => { using (StreamReader objReader = new StreamReader(e.Open())) return e.FullName + "\n" + objReader.ReadToEnd(); }).ToArray();
        }

        [Fact]
        public void PstWriterInHost_WritesSameOutputAsInProcess_AndStopTwiceEndsHost()
        {
            // As Manager: the PST entry of the writer list, the DLL beside the program.
            string strDll = m_strExeDir + @"\PSTWriter.dll", strFactory = "PSTWriterFactory";
            object[] arrInProc = { new CreateWriterParams { p_strPath = Path.Combine(m_strDir, "inproc.pst"), objMode = Mode.NEW } };
            IWriter objWriter = (IWriter)new TORTEZA.WriterManager.WriterManager().GetWriter(strDll, strFactory, arrInProc);
            Export(objWriter.AddFolder, objWriter.AddItem, Path.Combine(m_strDir, "run"));
            objWriter.Release();

            WCFSeviceManager objManager = new WCFSeviceManager();
            objManager.StartWCFService(m_strExeDir + @"\MailMigrationWCFServiceHost.exe");
            try
            {
                // Manager waits a fixed 30 s for the host; here the first call is retried until it serves.
                object[] arrHost = { new CreateWriterParams { p_strPath = Path.Combine(m_strDir, "host.pst"), objMode = Mode.NEW } };
                Stopwatch objWatch = Stopwatch.StartNew();
                while (!objManager.CreateWriterObj(strDll, strFactory, arrHost))
                {
                    Assert.True(objWatch.Elapsed < TimeSpan.FromSeconds(40), "host did not serve");
                    Thread.Sleep(500);
                }
                Export(objManager.AddFolder, objManager.AddItem, Path.Combine(m_strDir, "run"));
                objManager.CloseWriterObj();
            }
            finally
            {
                objManager.StopWCFService();
            }
            objManager.StopWCFService();
            Assert.False(HostListens());

            string[] arrExpected = Entries(Path.Combine(m_strDir, "inproc.pst"));
            Assert.Equal(5, arrExpected.Length);
            Assert.Equal(arrExpected, Entries(Path.Combine(m_strDir, "host.pst")));
        }
    }
}
