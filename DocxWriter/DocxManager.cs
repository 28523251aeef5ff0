/*
 * Writes exported mail items to document files on disk, rebuilding the source folder paths under a
 * destination folder. The constructor that takes a path and a document type builds a folder and
 * name helper and a mail converter. It forwards their drive-full and file-name events to the base
 * class events, checks a license and, only if the check passes, starts the worker threads.
 * AddFolder creates the folder tree, and AddItem and AddFolderItems save each item at once through
 * SaveMail, which raises one success or failure event per item. EnqueMail and the worker loop
 * share a queue guarded by m_QueueLock, and Release waits for that queue to drain before stopping
 * the workers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TORTEZA;
using TORTEZA.Writer;
using System.IO;
using System.Windows;
using TORTEZA.SysMessagingItems;
using TORTEZA.MailExaminerCommon;
using System.Threading;
using TORTEZA.Writer.SysWriterCommon;

namespace DocxWriter
{
    /// <summary>
    /// Derives from the abstract DocxWriter, whose Raise methods deliver the export, failure,
    /// drive-full and file-name events fired here.
    /// </summary>
    internal class DocxManager : DocxWriter
    {
        #region Member Variables
        /// <summary>
        /// Mail to document converter.
        /// </summary>
        private MailToDocxConverter m_objMailToDocConverter;
        private MailToRtfConverter m_objMailToRtfConverter;

        /// <summary>
        /// Holds the CreateParams waiting for the worker threads. Only StartDequeu creates it, so
        /// it stays null when the license check fails or another constructor is used; every Enqueue
        /// and Dequeue happens while m_QueueLock is held.
        /// </summary>
        Queue m_MailQueue;
        /// <summary>
        /// The one lock shared by EnqueMail, DequeMails and Release for both the queue and the stop
        /// flag.
        /// </summary>
        object m_QueueLock;
        /// <summary>
        /// Set by Release to end the loop in DequeMails; each worker sees it on its next pass,
        /// after its one-second sleep.
        /// </summary>
        bool m_iscompleted;
        /// <summary>
        /// Highest worker index rather than a count: StartDequeu loops from 0 to this value
        /// inclusive, so 3 starts four threads.
        /// </summary>
        int m_MaxCount;
        
        string m_DestinationFolderPath;
        /// <summary>
        /// Document subtype name handed to the converter on every save; the factory fills it from
        /// the writer subtype.
        /// </summary>
        public string m_DocumentType;
     
        Methods m_objMethods;
        static string Temp_Directory = string.Empty;
        /// <summary>
        /// Identifies this writer through GetWriterID; only the path-and-type constructor assigns
        /// it, so the other constructors leave it as Guid.Empty.
        /// </summary>
        private Guid m_guid;
        Queue queueitmems;
        CreateWriterParams m_objCreateParam;
       
        #endregion
        
        #region Constructor & Destructor
        /// <summary>
        /// Only resets fields. With no converter, helper, queue or destination, later calls that
        /// save or create folders reach their catch blocks and only log.
        /// </summary>
        public DocxManager()
        {
            m_objMailToDocConverter = null;
            m_objMailToRtfConverter = null;
            m_MailQueue = null;
            m_QueueLock = new object();
            m_iscompleted = false;
            m_MaxCount = 3;
            m_DestinationFolderPath = null;
            m_DocumentType = string.Empty;
            m_objMethods = null;
            queueitmems = new Queue();
        }

        public DocxManager(string DestinationFolderPath, string p_ExportDcoumentType)
        {
            m_objMailToDocConverter = null;
            m_objMailToRtfConverter = null;
            m_MailQueue = null;
            m_QueueLock = new object();
            m_iscompleted = false;
            m_MaxCount = 3;
            m_DestinationFolderPath = null;
            m_DocumentType = string.Empty;
            m_objMethods = null;
            queueitmems = new Queue();
            try
            {

                m_DestinationFolderPath = DestinationFolderPath;
                m_DocumentType = p_ExportDcoumentType;
                m_objMethods = new Methods();
                // Helper events are forwarded so that subscribers to this writer also hear the
                // drive-full and renamed-file events raised by the helper.
                m_objMethods.eDriveFullInfo += new Methods.ExportDriveFullInfo(m_objMethods_eDriveFullInfo);
                m_objMethods.onExportFileNameChanged += new Methods.ExportFileNameChanged(m_objMethods_onExportFileNameChanged);

                m_objMailToDocConverter = new MailToDocxConverter();
                m_objMailToDocConverter.eDriveFullInfo += new MailToDocxConverter.ExportDriveFullInfo(m_objMailToDocxConverter_eDriveFullInfo);
                m_objMailToDocConverter.onExportFileNameChanged += new MailToDocxConverter.ExportFileNameChanged(m_objMailToDocxConverter_onExportFileNameChanged);

                m_guid = Guid.NewGuid();
                // A failed check throws into the catch below, which only logs. The instance is
                // still built, but StartDequeu is skipped, leaving m_MailQueue null and no workers
                // running.
                if (!ValidateLic())
                {
                    throw new Exception();
                }

                // Workers start last, once the converter and helper that SaveMail uses are in
                // place.
                StartDequeu();
            }
            catch (Exception exp)
            {
                MessageClass.ObjLogger.Error("DOCManager->DocxManager :: " + exp.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + exp.StackTrace);
            }
        }

        /// <summary>
        /// Ignores p_objCreateParam and only resets fields, like the parameterless constructor.
        /// </summary>
        public DocxManager(CreateWriterParams p_objCreateParam)
        {
            m_objMailToDocConverter = null;
            m_objMailToRtfConverter = null;
            m_MailQueue = null;
            m_QueueLock = new object();
            m_iscompleted = false;
            m_MaxCount = 3;
            m_DestinationFolderPath = null;
            m_DocumentType = string.Empty;
            m_objMethods = null;
            queueitmems = new Queue();
        }
        #endregion

        #region Internal Functions
        /// <summary>
        /// Checks a license file in the application's startup folder through FileProtection. Any
        /// exception is logged and the result is false.
        /// </summary>
        public bool isValidateLicense()
        {
            FileProtection objFileprot = new FileProtection();
            string licFilePath = null;
            string message = null;

            bool isLic = false;

            try
            {
                licFilePath = System.Windows.Forms.Application.StartupPath + "\\unis000.dat";
                isLic = objFileprot.IsValidAsposeLicense(licFilePath);
            }
            catch (Exception exp)
            {
                MessageClass.ObjLogger.Error("DOCManager ===>  ValidateLic  :: " + exp.Message);
            }
            return isLic;
        }

        /// <summary>
        /// Static license check called by the constructor against a file in the startup folder; an
        /// exception during the check is logged and gives false.
        /// </summary>
        internal static bool ValidateLic()
        {
            FileProtectionAsposePDF objFileprot = new FileProtectionAsposePDF();
            string licFilePath = null;
            string message = null;

            bool isLic = false;

            try
            {
                licFilePath = System.Windows.Forms.Application.StartupPath + "\\Aspose.Total.NET.lic";
                isLic = objFileprot.IsValidAsposeLicense(licFilePath);
            }
            catch (Exception exp)
            {
                MessageClass.ObjLogger.Error("DOCManager ===>  ValidateLic  :: " + exp.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + exp.StackTrace);
            }
            return isLic;
        }

        /// <summary>
        /// Creates the shared queue and starts m_MaxCount + 1 background threads named "0", "1" and
        /// so on, each running DequeMails. A failure while starting is swallowed, and any threads
        /// already started keep running.
        /// </summary>
        internal void StartDequeu()
        {
            try
            {
                m_MailQueue = new Queue();
                // Inclusive bound: with m_MaxCount of 3, i runs 0, 1, 2, 3.
                for (int i = 0; i <= m_MaxCount; i++)
                {
                    // Background threads: they run until Release and never keep the process
                    // alive.
                    Thread thread = new Thread(DequeMails);
                    thread.Name = i.ToString();
                    thread.IsBackground = true;

                    thread.Start();
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Each handler here forwards a converter or helper event to this writer's subscribers
        /// through the base class Raise methods, so callers need subscribe only to the writer.
        /// </summary>
        void m_objMailToDocxConverter_onExportFileNameChanged(ExportFileInfo p_objExportFileInfo)
        {
            RaiseOnFileNameChanged(p_objExportFileInfo);
        }

        void m_objJournalToDocxConverter_onExportFileNameChanged(TORTEZA.Writer.ExportFileInfo p_objExportFileInfo)
        {
            RaiseOnFileNameChanged(p_objExportFileInfo);
        }

        void m_objTaskToDocxConverter_onExportFileNameChanged(TORTEZA.Writer.ExportFileInfo p_objExportFileInfo)
        {
            RaiseOnFileNameChanged(p_objExportFileInfo);
        }

        void m_objStickyNoteToDocxConverter_onExportFileNameChanged(TORTEZA.Writer.ExportFileInfo p_objExportFileInfo)
        {
            RaiseOnFileNameChanged(p_objExportFileInfo);
        }

        void m_objMethods_onExportFileNameChanged(ExportFileInfo p_exportFileNameChangedInfo)
        {
            RaiseOnFileNameChanged(p_exportFileNameChangedInfo);
        }

        void m_objMethods_eDriveFullInfo()
        {
            RaiseOnExportDriveFull();
        }

        void m_objCalToDocxConverter_eDriveFullInfo()
        {
            RaiseOnExportDriveFull();
        }

        void m_objStickyNoteToDocxConverter_eDriveFullInfo()
        {
            RaiseOnExportDriveFull();
        }

        void m_objJournalItem_eDriveFullInfo()
        {
            RaiseOnExportDriveFull();
        }

        void m_objTaskToDocxConverter_eDriveFullInfo()
        {
            RaiseOnExportDriveFull();
        }

        void m_objContactToDocxConverter_eDriveFullInfo()
        {
            RaiseOnExportDriveFull();
        }

        /// <summary>
        /// An exception from a subscriber is swallowed here, so it does not propagate back into the
        /// converter that raised the event.
        /// </summary>
        void m_objMailToDocxConverter_eDriveFullInfo()
        {
            try
            {
                RaiseOnExportDriveFull();
            }
            catch (Exception exp)
            {
            }
        }
        #endregion

        #region IWriter Implementation
        /// <summary>
        /// Add given folder to the writer.
        /// </summary>
        /// <param name="p_objFolder">Indicates the folder to be added.</param>
        public override bool AddFolder(Folder p_objFolder)
        {
            /// <summary>
            /// Delare function name.
            /// </summary>
            string FunctionName = "AddFolder";
            // Holds the created flag from the last CreateFolder call only, so the result reflects
            // the deepest folder, not every level.
            bool l_blnIsFolderCreated = false;
            string[] folderpath = null;
            string FolderPath = null;
           
            // FORMAT: Export Main Folder\Node 1\Node123\Node12345
            try
            {
                if (p_objFolder == null)
                {
                    MessageClass.ObjLogger.Error("DOCManager->" + FunctionName + " :: " + MessageClass.ErrMsg_FoderObject_Is_Null);
                }
                else
                {
                    try
                    {
                        if (string.IsNullOrEmpty(p_objFolder.m_folderPath) == false)
                        {
                            // Some Times Folder containe last char as '\\' (OutLook PST Journal)
                            FolderPath = p_objFolder.m_folderPath.Trim(new char[] { '\\' });

                            // Split the Folderpath and create directory in "m_DestinationFolderPath"
                            folderpath = FolderPath.Split(new char[] { '\\' });

                           // Each path returned by CreateFolder becomes the parent for the next
                           // segment.
                           string l_NewDirectoryName = m_DestinationFolderPath;
                            l_NewDirectoryName = l_NewDirectoryName.TrimEnd('\\');
                            
                            string[] CheckDrivepath = m_DestinationFolderPath.Split(new char[] { '\\' });
                           // A destination with no backslash, such as "D:", gets a separator
                           // appended and becomes "D:\", so the tree starts at the drive root
                           // instead of the drive's current directory.
                           if (CheckDrivepath.Length == 1)
                           {
                               l_NewDirectoryName = l_NewDirectoryName + System.IO.Path.DirectorySeparatorChar;
                           }


                            // Worked trace: the folder path "Inbox\Project\" trims to
                            // "Inbox\Project" and splits into "Inbox" and "Project". Inbox is
                            // created under the destination, then Project under the path
                            // CreateFolder returned for Inbox.
                            for (int i = 0; i < folderpath.Length; i++)
                            {
                                try
                                {
                                    string l_FolderName= m_objMethods.RemoveInvalidCharsFromFileName(folderpath[i]);

                                    // If this call throws, l_NewDirectoryName keeps its previous
                                    // value, so later segments are created under the last folder
                                    // that succeeded.
                                    l_NewDirectoryName = m_objMethods.CreateFolder(l_NewDirectoryName, l_FolderName, out l_blnIsFolderCreated);
                                }
                                catch (Exception exp)
                                {
                                    MessageClass.ObjLogger.Error("DOCManager->" + FunctionName + " :: " + MessageClass.ErrMsg_FolderCreation_Failed);
                                }
                            }
                        }
                        else
                        {
                            MessageClass.ObjLogger.Error("DOCManager->" + FunctionName + " :: " + MessageClass.ErrMsg_FolderPath_Is_Null);
                        }
                    }
                    catch (Exception exp)
                    {
                        MessageClass.ObjLogger.Error("DOCManager->" + FunctionName + " :: " + exp.Message);
                    }
                }
            }
            catch (Exception exp)
            {
                MessageClass.ObjLogger.Error("DOCManager->" + FunctionName + " :: " + exp.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + exp.StackTrace);
            }
            finally
            {
                p_objFolder = null;
                folderpath = null;
                FolderPath = null;
            }

            // False when the folder or its path is null or empty; otherwise the flag from the
            // final segment.
            return l_blnIsFolderCreated;
        }

        /// <summary>
        /// Add item to the given folder.
        /// </summary>
        /// <param name="p_objFolder">Indicates the folder to add item.</param>
        /// <param name="p_Params">Indicates the item parameters.</param>
        /// <returns>True if item is added to the folder.</returns>
        public override bool AddItem(Folder p_objFolder, CreateParams p_Params)
        {
            // Passed by ref as both flags of Add, which sets it from SaveMail's result.
            bool Added = false;
            ItemInfo iteminfo = new ItemInfo();
            
            try
            {
                // Creates the item's destination folder first; a failure is logged and the save is
                // still attempted.
                if (!System.IO.Directory.Exists(p_Params.DestinationFolderPath))
                {
                    Directory.CreateDirectory(p_Params.DestinationFolderPath);
                }
            }
            catch (Exception)
            {
                MessageClass.ObjLogger.Error("DOCManager->AddItem :: " + "Temp path no created");
            }

           // Saves synchronously on the calling thread, without going through the worker queue.
           Added  = Add(p_Params ,ref Added, ref Added, ref iteminfo);
            p_objFolder = null;
            p_Params = null;
            iteminfo = null;
            return Added;
        }

        /// <summary>
        /// Producer side of the queue: while more than four items wait, it polls once a second,
        /// then adds the item under m_QueueLock. The count is read without the lock, so with a
        /// single producer the queue holds at most five items. Any exception, including one from a
        /// null queue when the workers never started, is swallowed.
        /// </summary>
        internal void EnqueMail(TORTEZA.Writer.CreateParams p_Params)
        {
            try
            {
                if (m_MailQueue.Count > 4)
                {
                    while (m_MailQueue.Count > 4)
                    {
                        Thread.Sleep(1000);
                    }
                }
                lock (m_QueueLock)
                {
                    m_MailQueue.Enqueue(p_Params);
                }
            }
            catch (Exception exp)
            {
            }
        }

        /// <summary>
        /// Worker loop: once a second it takes at most one item and saves it while still holding
        /// m_QueueLock. Saves from the four workers therefore run one at a time, and EnqueMail
        /// waits for the lock during each save. Exceptions are logged and the loop continues until
        /// m_iscompleted is set.
        /// </summary>
        internal void DequeMails()
        {
            /// <summary>
            /// Delare function name.
            /// </summary>
            string FunctionName = "DequeMails";
            while (!m_iscompleted)
            {
                try
                {
                    System.Threading.Thread.Sleep(1000);
                    TORTEZA.Writer.CreateParams l_Params = new CreateParams();
                    lock (m_QueueLock)
                    {
                        if (m_MailQueue != null && m_MailQueue.Count > 0)
                        {
                            try
                            {
                                l_Params = (CreateParams)m_MailQueue.Dequeue();
                                // Saving inside the lock lets Release, by taking the same lock,
                                // wait for a save in progress to finish.
                                SaveMail(l_Params);
                            }
                            catch (Exception exp)
                            {
                                MessageClass.ObjLogger.Error("DOCManager->" + FunctionName + " :: " + exp.Message);
                                MessageClass.ObjLogger.Error("StackTrace :: " + exp.StackTrace);
                            }
                        }
                    }
                }
                catch (Exception exp)
                {
                    MessageClass.ObjLogger.Error("DOCManager->" + FunctionName + " :: " + exp.Message);
                    MessageClass.ObjLogger.Error("StackTrace :: " + exp.StackTrace);
                }
            }
        }

        /// <summary>
        /// Saves one mail with the converter, then builds an ItemInfo from the message and raises
        /// OnExportSuccess or OnExportFailure with it. The converter's result is returned.
        /// </summary>
        internal bool SaveMail(TORTEZA.Writer.CreateParams p_Params)
        {
            string FuctionName = "SaveMail";
            bool Saved = false;
            string l_strSavedMailPath = null;
            bool l_CreatedPageStatus;
            // Read once per save, so a change to DiskFullContinue affects only later saves.
            bool diskfullstatus = DiskFullContinue; 
            ItemInfo l_iteminfo = null;
            bool l_MailWriter = true;

            TORTEZA.SysMessagingItems.Mail l_objMail = null;
            try
            {
                string l_strActualFilePath = null;
                // Expected output path, recorded as OriginalFilePath, left null when the params,
                // folder or base name are missing. Example: folder "C:\Out\" and name "Report"
                // give "C:\Out\Report" followed by MessageClass.FileExtension.
                if ((p_Params != null) && !String.IsNullOrEmpty(p_Params.DestinationFolderPath) && !String.IsNullOrEmpty(p_Params.DestinationFileNameWithoutExtension))
                {
                    l_strActualFilePath = p_Params.DestinationFolderPath.TrimEnd('\\') + "\\" + p_Params.DestinationFileNameWithoutExtension + MessageClass.FileExtension;
                }
                // Returns the written path through l_strSavedMailPath, which is stored as
                // SavedFilePath below.
                Saved = m_objMailToDocConverter.SaveMail(p_Params,
                    out l_strSavedMailPath, out l_CreatedPageStatus, m_DocumentType, diskfullstatus);


                if (Saved == false && DiskFullContinue)
                {
                if (Saved == false)
               {
                        l_MailWriter = false;
               }
                }
                // The message must be a Mail. Any other type throws here, is logged by the catch
                // and raises no event, even after the converter has already run. A null p_Params
                // also ends in that catch.
                l_objMail = (TORTEZA.SysMessagingItems.Mail)p_Params.objGenericMsgItem;
                l_iteminfo = new ItemInfo();
                l_iteminfo.Subject = l_objMail.Subject;
                l_iteminfo.Type = ItemType.Mail;
                l_iteminfo.EmlPath = l_objMail.m_strEMLFilePath;
                l_iteminfo.SavedFilePath = l_strSavedMailPath;
                l_iteminfo.OriginalFilePath = l_strActualFilePath;
                l_iteminfo.ReaderID = l_objMail.m_objMailID.m_objFolderID.m_objMailboxId.m_strReaderID;
                l_iteminfo.MD5 = l_objMail.MD5;
                l_iteminfo.SHA1 = l_objMail.SHA1;
                l_iteminfo.FolderPath = l_objMail.FolderPath;
                l_iteminfo.ExportedEntryID = l_objMail.m_objMailID.GetUniqueID();

                // Each item that gets this far raises exactly one of the two events.
                if (Saved)
                {
                    RaiseOnExportSuccess(l_iteminfo);
                }
                else
                {
                    l_iteminfo.ErrorMsg = "Fail To Export";
                    RaiseOnExportFailure(l_iteminfo);
                }
            }
            catch (Exception exp)
            {
                MessageClass.ObjLogger.Error("DOCManager->" + FuctionName + " :: " + exp.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + exp.StackTrace);
            }

            return Saved;
        }

        /// <summary>
        /// Only the itemCreated flag is set; created and p_InfoObj are accepted but left as they
        /// are.
        /// </summary>
        private bool Add(CreateParams p_Params, ref bool itemCreated, ref bool created, ref ItemInfo p_InfoObj)
        {
            #region Function Declaration
            // Function name for exception logging
            string FunctionName = "Add";
            #endregion Function Declaration
            // Only wraps SaveMail, whose result is stored through itemCreated and also returned.
            try
            {
                    itemCreated = SaveMail(p_Params);
            }
            catch (Exception exp)
            {
                MessageClass.ObjLogger.Error("DOCManager->" + FunctionName + " EnqueMail:: " + exp.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + exp.StackTrace);
            }

            return itemCreated;
        }

        /// <summary>
        /// Add items to the given folder.
        /// </summary>
        /// <param name="p_objFolder">Indicates the folder to add item.</param>
        /// <param name="p_objItems">Indicates the message items.</param>
        /// <returns>True if items added to the folder.</returns>
        public override bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            // This overload does no work and always reports false.
            return false;
        }

        /// <summary>
        /// Add items to the given folder.
        /// </summary>
        /// <param name="p_objFolder">Indicates the folder to add item.</param>
        /// <param name="p_Params">Indicates the create params object.</param>
        /// <returns>True if items added to the folder.</returns>
        public override bool AddFolderItems(Folder p_objFolder, CreateParams[] p_Params)
        {
            string FunctionName = "AddFolderItems";
            string FolderPath = string.Empty;
            // Passed to Add as its created flag, which Add leaves alone. It therefore stays true
            // unless an exception escapes the loop, such as from a null p_Params array; failed
            // saves do not change it.
            bool l_blnStatus = true;
            ItemInfo l_objItemInfoMSG = null;
            bool l_blnIsItemCreated = false;

            try
            {
                // A null element throws on the check inside the try, is logged, and is then
                // reported as failed by the finally block.
                for (int itemcount = 0; itemcount < p_Params.Length; itemcount++)
                {
                    try
                    {
                        l_objItemInfoMSG = new ItemInfo();
                        // Items without a message are skipped; the finally block below reports
                        // them as failed.
                        if (p_Params[itemcount].objGenericMsgItem != null)
                        {
                            // Per-item results are not collected; each item's outcome reaches
                            // callers only through the events raised in SaveMail.
                            Add(p_Params[itemcount], ref l_blnIsItemCreated, ref l_blnStatus, ref l_objItemInfoMSG);
                        }
                    }
                    catch (Exception exp)
                    {
                        MessageClass.ObjLogger.Error("DOCManager->" + FunctionName + " :: " + exp.Message);
                        MessageClass.ObjLogger.Error("StackTrace :: " + exp.StackTrace);
                    }
                    finally
                    {
                        // SaveMail has already reported each item it was given, so only a skipped
                        // item is reported here. The info sent here has only ErrorMsg set.
                        if (p_Params[itemcount] == null || p_Params[itemcount].objGenericMsgItem == null)
                        {
                            l_objItemInfoMSG.ErrorMsg = "Fail To Export";
                            RaiseOnExportFailure(l_objItemInfoMSG);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                l_blnStatus = false;
                MessageClass.ObjLogger.Error("DOCManager->" + FunctionName + " :: " + exp.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + exp.StackTrace);
            }
            finally
            {
                p_objFolder = null;
                p_Params = null;
            }
       
            return l_blnStatus;
        }

        /// <summary>
        /// Get the unique id of this writer.
        /// </summary>
        /// <returns>Indicates unique ID</returns>
        public override Guid GetWriterID()
        {
            return m_guid;
        }

        /// <summary>
        /// Wait until the queued items are processed.
        /// </summary>
        public override void Release()
        {
            /// <summary>
            /// Delare function name.
            /// </summary>
            string FunctionName = "Release(): ";
           
            // If m_MailQueue is null, reading its count throws and the empty catch swallows it, so
            // m_iscompleted is left unset.
            try
            {
               // Waits until the queue is empty, then for the lock that a worker holds while it
               // saves the last item it took; the workers then stop.
               while (m_MailQueue.Count > 0 )
                {

                    // Polls once a second; items added by EnqueMail in the meantime extend the
                    // wait.
                    Thread.Sleep(1000);
                }
                lock (m_QueueLock)
                {
                    // Release returns once the flag is set; it does not wait for the threads to
                    // leave their loops.
                    m_iscompleted = true;
                }
            }
            catch (Exception exp)
            {
            }
        }
        #endregion IWriter Implementation

      #region Functions

        /// <summary>
        /// Deletes a directory tree bottom-up. Files go first, after clearing attributes such as
        /// read-only that would block File.Delete; then each subdirectory is removed by recursion,
        /// then the now-empty directory itself.
        /// </summary>
        public static void DeleteDirectory(string target_dir)
        {

            try
            {
                string[] files = Directory.GetFiles(target_dir);
                string[] dirs = Directory.GetDirectories(target_dir);

                foreach (string file in files)
                {
                    File.SetAttributes(file, FileAttributes.Normal);
                    File.Delete(file);
                }

                foreach (string dir in dirs)
                {
                    DeleteDirectory(dir);
                }

                // Non-recursive: anything still inside makes this throw, which leads to the
                // fallback below.
                Directory.Delete(target_dir, false);
            }
            catch (Exception exp)
            {
                Thread.Sleep(0);
                // Fallback recursive delete; an exception from it is not caught and reaches the
                // caller.
                Directory.Delete(target_dir, true);
            }
        }

        #endregion Functions

    }
}
