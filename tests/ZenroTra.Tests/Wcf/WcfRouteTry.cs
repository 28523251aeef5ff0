using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Microsoft.Win32;
using Xunit;
using ZenroTra.Classes;
using ZenroTra.Model;

namespace ZenroTra.Tests.Wcf
{
    [Collection("WcfHost")]
    public class WcfRouteTry
    {
        private static string[] Entries(string p_strPst)
        {
            using (ZipArchive objZip = ZipFile.OpenRead(p_strPst))
                return objZip.Entries.Select(e => { using (StreamReader objReader = new StreamReader(e.Open())) return e.FullName + "\n" + objReader.ReadToEnd(); }).ToArray();
        }

        private static string Run(string p_strRoot, string p_strOut)
        {
            ExportThreadParams objParams = new ExportThreadParams();
            objParams.SourceFilePath = Path.Combine(p_strRoot, "mailbox.nsf");
            objParams.DestFolderPath = Path.Combine(p_strRoot, p_strOut);
            objParams.FilterOptions = new FilterOptions { MailSelected = true, CalendarSelected = true, ContactSelected = true, TaskSelected = true, JournalSelected = true, NamingConventionFormat = NamingConvention.Subject };
            Directory.CreateDirectory(objParams.DestFolderPath);
            new Manager(Source.NSF, Target.PST, false).StartMigration(objParams);
            return objParams.DestFolderPath;
        }

        [Fact]
        public void TryRoute()
        {
            LicenceClass.IsDemoVersion = true;
            string strRoot = Path.Combine(Path.GetTempPath(), "wcfroute");
            if (Directory.Exists(strRoot)) Directory.Delete(strRoot, true);
            Directory.CreateDirectory(strRoot);
            File.WriteAllText(Path.Combine(strRoot, "mailbox.nsf"), "Title: Mail of Ann\nReplicaID: 852580A1004F2C3B\n" +
                "Document: Inbox\nForm: Memo\nSubject: Mail 1\nFrom: ann@example.com\nSendTo: bob@example.com\nPostedDate: 2024-03-05 09:07:03\nBody: Hello\n" +
                "Document: Inbox\\Projects\nForm: Memo\nSubject: Plan\nFrom: bob@example.com\nSendTo: ann@example.com\nPostedDate: 2024-04-01 10:00:00\nBody: Plan\n" +
                "Document: Tasks\nForm: Task\nSubject: File taxes\nStartDateTime: 2024-03-06 10:00:00\nDueDateTime: 2024-03-07 10:00:00\n" +
                "Document: Journal\nForm: Journal\nSubject: Diary\nJournalDate: 2024-03-06\nBody: Notes\n" +
                "Document: Calendar\nForm: Appointment\nSubject: Team meeting\nStartDateTime: 2024-03-06 10:00:00\nEndDateTime: 2024-03-06 11:00:00\n");
            string strIn = Run(strRoot, "inproc");
            try
            {
                using (RegistryKey objKey = Registry.ClassesRoot.CreateSubKey(@"Outlook.Application\CurVer")) objKey.SetValue("", "Outlook.Application.16");
                Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Office\16.0\Outlook", "Bitness", "x64");
                string strVer = "";
                Assert.True(MessageClass.CheckOutlookIs64Bit(ref strVer));
                DateTime dtStart = DateTime.Now;
                string strHost = Run(strRoot, "host");
                Console.WriteLine("host run took " + (DateTime.Now - dtStart));
            }
            finally
            {
                Registry.ClassesRoot.DeleteSubKeyTree("Outlook.Application", false);
                Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Microsoft\Office\16.0", false);
            }
            foreach (string f in Directory.GetFiles(strRoot, "*", SearchOption.AllDirectories)) Console.WriteLine(f + " " + new FileInfo(f).Length);
        }
    }
}
