using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.Reader
{
    #region Delegates
    /// <summary>Raised once per source with its Mailbox (m_objMailboxID.m_strReaderID = replica ID).</summary>
    public delegate void MailboxFound(object p_objMailbox);
    /// <summary>Raised with a Folder before the folder's items.</summary>
    public delegate void FolderFound(object p_objFolder);
    /// <summary>Raised with a Mail whose m_strEMLFilePath names a temporary .eml file.</summary>
    public delegate void MailFound(object p_objMail);
    public delegate void TaskFound(TaskItem p_objTask);
    public delegate void JournalFound(JournalItem p_objJournal);
    public delegate void DistributionListFound(DistListItem p_objDistList);
    public delegate void ContactFound(ContactItem p_objContact);
    public delegate void CalendarFound(AppointmentItem p_objAppointment);
    /// <summary>Share of the source's documents read so far, 0-100.</summary>
    public delegate void UpdatePercentage(int p_iPercentage);
    /// <summary>Raised after the last item of a folder.</summary>
    public delegate void FolderItemsCompletion(ClsFolderCompletion p_objFolderCompletion);
    #endregion

    /// <summary>Names of the readers in the reader list XML.</summary>
    public static class ReaderNames
    {
        public const string NSFReader = "NSFReader";
    }

    /// <summary>What a reader is created with: the source, its temp folder and the demo flag.</summary>
    public class CreateParam
    {
        public string m_strSourcePath;
        /// <summary>Folder for the reader's working files (the temporary .eml files).</summary>
        public string m_strDestinationPath;
        /// <summary>A demo copy: the reader exports only a limited number of items per folder.</summary>
        public bool m_IsDemoVersion;
    }

    /// <summary>Opens an NSF file locally or a mailbox on a Domino server.</summary>
    public class NSFCreateParam : CreateParam
    {
        public bool IsDominoServer;
        public string DominoServerName;
        public string DominoClientPassword;

        public NSFCreateParam()
        {
            this.IsDominoServer = false;
            this.DominoServerName = string.Empty;
            this.DominoClientPassword = string.Empty;
        }

        public NSFCreateParam(bool p_bIsDominoServer, string p_strServerName, string p_strClientPassword)
        {
            this.IsDominoServer = p_bIsDominoServer;
            this.DominoServerName = p_strServerName;
            this.DominoClientPassword = p_strClientPassword;
        }
    }
}

namespace TORTEZA.Reader.Reader2
{
    /// <summary>
    /// A reader plug-in. Scan blocks until the source has been read and raises the events on the
    /// calling thread; StopProcess (from any thread) makes it return early, and Reset clears the
    /// stop and reads on from where it stopped.
    /// </summary>
    public interface IReader2
    {
        event TORTEZA.Reader.MailboxFound eGetMailbox;
        event TORTEZA.Reader.FolderFound eGetFolder;
        event TORTEZA.Reader.MailFound eGetMail;
        event TORTEZA.Reader.TaskFound eventTaskFound;
        event TORTEZA.Reader.JournalFound eventJournalFound;
        event TORTEZA.Reader.DistributionListFound eventDistListFound;
        event TORTEZA.Reader.ContactFound eventContactFound;
        event TORTEZA.Reader.CalendarFound eventCalendarFound;
        event TORTEZA.Reader.UpdatePercentage eGetPercentage;
        event TORTEZA.Reader.FolderItemsCompletion eFolderItemsCompletion;

        bool Scan(ScanParams p_objScanParams);
        void StopProcess();
        void Reset();
    }
}

namespace TORTEZA.Reader2
{
    /// <summary>
    /// Base of a reader plug-in's factory class, which ReaderManager finds by its simple name in
    /// the plug-in DLL and asks for the reader.
    /// </summary>
    public abstract class IReaderFactory
    {
        /// <summary>p_objArgs[0] is the CreateParam.</summary>
        public abstract TORTEZA.Reader.Reader2.IReader2 CreateInstance(object[] p_objArgs);
    }
}
