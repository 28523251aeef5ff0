/*
 * Exports mail items into mbox files on disk, one file per mail folder under a destination
 * directory. AddFolder and AddItem turn a folder into a file path, create the directory, and open
 * that file through the two createMboxFile overloads. For each mail, AddItem either reloads a
 * stored EML file (addEMLFromPath) or builds a MIME message from the item's fields
 * (addEMLFromMIME). Each message is written as a "From " separator line, the MIME text and a blank
 * line, all as UTF-8 bytes. The open stream, writer, NewFileCreated flag and file index are shared
 * across calls. Because of them, the first open of a folder picks the file and later opens append
 * to it, or to a numbered "(n)" file once the size limit is passed. The stream is closed after
 * every folder or item call.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using Microsoft.Win32.SafeHandles;

using Chilkat;
using TORTEZA.SysMessagingItems;
using TORTEZA.MessagingHelper;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Logger;

namespace TORTEZA.MboxWriter
{
    /// <summary>
    /// Writer that puts each mail message into an mbox file through the base MboxWriter's Add* and
    /// Release entry points, raising its success, failure and drive-full events.
    /// </summary>
    class MboxWriterExecution : MboxWriter
    {
        #region Variables
        
        /// <summary>
        /// Directory part of the path given at construction; folder files, the temporary Attach
        /// folder and the long-path fallback folders are all built beneath it.
        /// </summary>
        private string m_DestinationFolder;
        /// <summary>
        /// Byte limit that the open stream's length is compared against in
        /// CheckIfMBOXExceedMaxSize.
        /// </summary>
        private long m_Size = 0;
        private bool m_IsHTML;
     
        private ExceptionLogger m_LogFileObj;
        private System.Collections.Hashtable m_CreatedFolders = new System.Collections.Hashtable();
        /// <summary>
        /// Created once per instance and returned by GetWriterID.
        /// </summary>
        private Guid m_guid;
        /// <summary>
        /// Chooses between truncating (Overwrite) and appending (Append) when a file is first
        /// opened by the one-argument createMboxFile.
        /// </summary>
        private Mode m_Mode;
        /// <summary>
        /// The currently open mbox stream; set by createMboxFile and closed and nulled again in the
        /// finally blocks of AddFolder and AddItem.
        /// </summary>
        internal FileStream oMBoxFile;
        /// <summary>
        /// Wraps oMBoxFile; all message bytes go through it, so it must be non-null before
        /// addEMLFromPath, addEMLFromMIME or WriteBinary write.
        /// </summary>
        internal BinaryWriter mboxBinaryWriter;

        /// <summary>
        /// When true, the folder's file is placed one directory level up from the folder's
        /// directory path instead of inside it.
        /// </summary>
        private bool m_blMboxWriterAsThunderbird = false;
        #endregion Variables
        #region Constructor

        /// <summary>
        /// constructor for intialization.
        /// </summary>
        /// <param name="p_objCreateParam"></param>
        public MboxWriterExecution(CreateWriterParams p_objCreateParam)
        {
            // Starts empty so that a failure while reading the parameters leaves a non-null
            // destination; the failure is only logged.
            this.m_DestinationFolder = string.Empty;
            m_LogFileObj = new ExceptionLogger("SysFolderHierarchyView");

            try
            {
                // The given path is treated as a file path and only its directory is kept, e.g. a
                // path of Out\export.mbox gives Out as the destination.
                m_DestinationFolder = Path.GetDirectoryName(p_objCreateParam.p_strPath);
                m_Mode = p_objCreateParam.objMode;
                m_Size = p_objCreateParam.SizeLimit;               
                m_IsHTML = p_objCreateParam.IsHtml;
                this.m_guid = Guid.NewGuid();
                m_blMboxWriterAsThunderbird = p_objCreateParam.UseMboxWriterForThunderbird;
            }
            catch (Exception exp)
            {
                m_LogFileObj.LogError("SysFolderHierarchyView", "MboxWriter (constructor)", exp.Message);
            }
        }
        #endregion Constructor
        #region Methods
        
        /// <summary>
        /// Opens p_FilePath according to m_Mode and wraps it in mboxBinaryWriter. If the normal
        /// FileStream open throws, it retries through a native handle.
        /// </summary>
        private void createMboxFile(string p_FilePath) 
        {
           try
            {
                // Overwrite uses FileMode.Create, which truncates an existing file; Append uses
                // FileMode.Append, which adds to its end.
                if (m_Mode == Mode.Overwrite)
                {
                        oMBoxFile = new FileStream(p_FilePath, FileMode.Create);
                    }
                if (m_Mode == Mode.Append)
                {
                        oMBoxFile = new FileStream(p_FilePath, FileMode.Append, FileAccess.Write);
                    }
                    mboxBinaryWriter = new BinaryWriter(oMBoxFile);
                // Records that a file has been opened, so later calls to the two-argument overload
                // reopen this file instead of looking for a new numbered name.
                NewFileCreated = true;
            }
            catch(Exception)
            {
                // Any exception from the first attempt leads here. The "\\?\" prefix is the
                // Windows extended-length path form, which is not held to the usual path-length
                // limit.
                try
                {
                    //Path has more than 256 characters, long path; append mode keeps the file's mails
                    SafeFileHandle hFile = FilePathCreation.CreateFile("\\\\?\\" + p_FilePath, FilePathCreation.EFileAccess.GenericWrite,
                                FilePathCreation.EFileShare.None, IntPtr.Zero, m_Mode == Mode.Append ? FilePathCreation.ECreationDisposition.OpenAlways : FilePathCreation.ECreationDisposition.CreateAlways, FilePathCreation.EFileAttributes.Normal, IntPtr.Zero);
                    // An invalid handle is only logged; the stream and writer are then left as
                    // they were, and later writes fail inside the callers' own try blocks.
                    if (hFile.IsInvalid)
                    {
                        m_LogFileObj.LogError("SysFolderHierarchyView", "createMboxFile", "File handle is invalid.");
                    }
                    else
                    {
                        if (m_Mode == Mode.Overwrite)
                        {
                                oMBoxFile = new FileStream(hFile, FileAccess.Write);
                            }
                        if (m_Mode == Mode.Append)
                        {
                                oMBoxFile = new FileStream(hFile, FileAccess.Write);
                                // OpenAlways opens an existing file at position 0, so the stream
                                // is moved to the end to keep earlier messages and append after
                                // them.
                                oMBoxFile.Seek(0, SeekOrigin.End);
                            }
                            mboxBinaryWriter = new BinaryWriter(oMBoxFile);
                        }

                }
                catch (Exception exp)
                {
                    m_LogFileObj.LogError("SysFolderHierarchyView", "createMboxFile", exp.Message);
                    
                }
            }
        }
        /// <summary>
        /// Creates the folder's directory and mbox file without writing any message, then closes
        /// the file again. It returns true for a non-null folder unless an exception escapes.
        /// </summary>
        public override bool  AddFolder(Folder p_objFolder)
        {
            bool blResult = false;
            string filePath = string.Empty;
            try
            {
                if (p_objFolder != null)
                {
                    // Joins destination and folder path, e.g. Out plus "\Inbox\Work" gives
                    // Out\Inbox\Work; the leading backslash is trimmed so no empty segment
                    // appears.
                    string mboxPath = m_DestinationFolder + Path.DirectorySeparatorChar + p_objFolder.m_folderPath.TrimStart('\\');

                    // The sanitized name is written back into the caller's Folder, so later calls
                    // with the same Folder object see the changed name.
                    if (!string.IsNullOrEmpty(p_objFolder.m_strFolderName))
                    {
                        p_objFolder.m_strFolderName = RemoveInvalidCharsFromFileName(p_objFolder.m_strFolderName);
                    }
                    else
                    {
                        p_objFolder.m_strFolderName = "LongPathMailStore";
                    }
                    //for Long path
                    if (mboxPath.Length > 258)
                    {
                        // On paths past 258 characters, a name longer than 64 characters is
                        // shortened to its first 20 plus "LongPathFile" and moved under
                        // LongPathMailsFolder. For example, a 70-character name keeps characters 1
                        // to 20 followed by "LongPathFile".
                        if (!string.IsNullOrEmpty(p_objFolder.m_strFolderName))
                        {
                            if (p_objFolder.m_strFolderName.Length > 64)
                            {
                                p_objFolder.m_strFolderName = p_objFolder.m_strFolderName.Substring(0, 20) + "LongPathFile";
                                mboxPath = m_DestinationFolder + "\\LongPathMailsFolder\\" + p_objFolder.m_strFolderName;
                            }
                        }
                        else
                        {
                            mboxPath = m_DestinationFolder + "\\LongPathMailsFolder\\LongPathMailStore";
                        }
                    }
                    // A failure to create the directory is logged only; opening the file below
                    // then fails and is logged inside createMboxFile.
                    try
                    {
                        if (!Directory.Exists(mboxPath))
                        {
                            Directory.CreateDirectory(mboxPath);
                        }
                    }
                    catch (Exception exp)
                    {
                        m_LogFileObj.LogError("SysFolderHierarchyView", "AddFolder", exp.Message);
                    }

                    // The same 64-character rule also applies on short paths, so the file name
                    // never exceeds 20 plus 12 characters once it is over 64.
                    if (p_objFolder.m_strFolderName.Length > 64)
                    {
                        p_objFolder.m_strFolderName = p_objFolder.m_strFolderName.Substring(0, 20) + "LongPathFile";
                    }
                    filePath = string.Empty;
                    // In this mode the last segment is cut from the directory path and the file
                    // named after the folder goes into the parent directory; otherwise the file
                    // goes inside the folder's own directory.
                    if (m_blMboxWriterAsThunderbird)
                    {
                        mboxPath = mboxPath.Substring(0, mboxPath.LastIndexOf("\\"));//remove last to folder name from path
                        filePath = (mboxPath.TrimEnd('\\')) + Path.DirectorySeparatorChar + p_objFolder.m_strFolderName;
                    }
                    else
                    {
                        filePath = (mboxPath.TrimEnd('\\')) + "\\" + p_objFolder.m_strFolderName;
                    }
                    // A new base file resets the "(n)" counter and opens with m_Mode. An existing
                    // one goes to the two-argument overload, which appends if this writer has
                    // already opened a file and otherwise picks the next free numbered name.
                    if (!File.Exists(filePath))
                    {
                        f_fileIndexGenerator = 0;
                        createMboxFile(filePath);
                    }
                    else
                    {
                        createMboxFile(filePath, true);
                    }
                    blResult = true;
                }
                else
                {
                    blResult = false;
                }  
            }
            catch (Exception exp)
            {
                m_LogFileObj.LogError("SysFolderHierarchyView", "AddFolder", exp.Message);
            }
            finally
            {
                // Closing here means AddFolder leaves nothing open; AddItem opens the file again
                // for each message.
                if (mboxBinaryWriter != null)
                {
                    mboxBinaryWriter.Close();
                    mboxBinaryWriter = null;
                }
                if (oMBoxFile != null)
                {
                    oMBoxFile.Close();
                    oMBoxFile.Dispose();
                    oMBoxFile = null;
                }
            }
            return blResult;
        }
        /// <summary>
        /// This overload is not supported and always throws NotSupportedException.
        /// </summary>
        public override bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objGenericItem)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// for adding adding all mails under specified folder.
        /// </summary>
        /// <param name="p_objFolder">folder name under which items has to be added</param>
        /// <param name="p_objCreateParamsItem">array of mails and other items</param>
        /// <returns></returns>
        public override bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objCreateParamsItem)
        {
            // The folder's file is opened and closed first, so NewFileCreated is set before the
            // items are added and each item then appends to that same file.
            bool blResult = false;
            try
            {
                if (p_objFolder != null)
                {
                    // The folder's file is made where AddItem writes, and closed again.
                    AddFolder(p_objFolder);
                }
                // blResult keeps only the last item's result, e.g. results false then true return
                // true. An empty array returns false, and a null array throws inside the try, is
                // logged and returns false.
                foreach (CreateParams obj in p_objCreateParamsItem)
                {
                    blResult = AddItem(p_objFolder, obj);
                }
            }
            catch (Exception exp)
            {
                m_LogFileObj.LogError("SysFolderHierarchyView", "AddFolderItems", exp.Message);
            }
            return blResult;
        }
        /// <summary>
        /// Compares the free space on the destination's drive with the item size. When space is
        /// short it raises the drive-full event and sets m_ExportFaildDueToDriveFullError, which
        /// AddItem reads and then clears.
        /// </summary>
        public void checkIfMinimumSpaceAvailableAtDestination(string DestinationFolderPath, int f_SizeOfOBJ)
        {
            try
            {
                // An empty path leaves strRoot null, so the DriveInfo constructor throws; that is
                // logged and the flag is left unchanged.
                string strRoot = null;
                if (!string.IsNullOrEmpty(DestinationFolderPath))
                {
                    strRoot = Path.GetPathRoot(DestinationFolderPath);
                }
                DriveInfo driveInfo = new DriveInfo(strRoot);
                // Example: 5,000 bytes free and a 10,000-byte mail raises the event and sets the
                // flag; with 20,000 bytes free nothing happens.
                if (driveInfo.AvailableFreeSpace < f_SizeOfOBJ)
                {
                    RaiseOnExportDriveFull();
                    m_ExportFaildDueToDriveFullError = true;
                }
            }
            catch (Exception exp)
            {
                m_LogFileObj.LogError("SysFolderHierarchyView", "checkIfMinimumSpaceAvailableAtDestination", exp.Message);
            }
        }
        /// <summary>
        /// adding individual items to folder.
        /// </summary>
        /// <param name="p_objFolder">specified folder</param>
        /// <param name="p_objItems">instance of mail or other item</param>
        /// <returns></returns>
        public override bool AddItem(Folder p_objFolder, CreateParams p_objItems)
        {
            // Opens the folder's file, writes one mail into it and reports the outcome through the
            // success or failure event. The file is flushed and closed in finally.
            bool blResult = false;
            Mail objMail = null;
            ItemInfo itemInfo = new ItemInfo();
            GenericMessageItem item = p_objItems.objGenericMsgItem;
            string filePath = string.Empty;

            try
            {
                if (p_objFolder != null)
                {
                    // Unlike AddFolder, each segment of the folder path is sanitized here, e.g.
                    // "\Inbox\A:B" becomes Out\Inbox\A_B.
                    string mboxPath = m_DestinationFolder + "\\" + RemoveInvalidChar(p_objFolder.m_folderPath).TrimStart('\\');
                    if (!string.IsNullOrEmpty(p_objFolder.m_strFolderName))
                    {
                        p_objFolder.m_strFolderName = RemoveInvalidCharsFromFileName(p_objFolder.m_strFolderName);
                    }
                    else
                    {
                        p_objFolder.m_strFolderName = "LongPathMailStore";
                    }
                    //for Long path
                    if (mboxPath.Length > 248)
                    {
                        // Past 248 characters the name is cut to at most 20 characters (Math.Min
                        // keeps short names whole) and the directory moves under a fixed subfolder
                        // of the destination.
                        if (!string.IsNullOrEmpty(p_objFolder.m_strFolderName))
                        {
                            p_objFolder.m_strFolderName = p_objFolder.m_strFolderName.Substring(0, Math.Min(20, p_objFolder.m_strFolderName.Length));
                            mboxPath = m_DestinationFolder + "\\CDTPL\\" + p_objFolder.m_strFolderName;
                        }
                        else
                        {
                            mboxPath = m_DestinationFolder + "\\CDTPL\\LongPathMailStore";
                        }
                    }
                    // Directory errors are ignored here without logging; opening the file below is
                    // where a failure would show.
                    try
                    {
                        if (!Directory.Exists(mboxPath))
                        {
                            Directory.CreateDirectory(mboxPath);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    if (p_objFolder.m_strFolderName.Length > 64)
                    {
                        p_objFolder.m_strFolderName = p_objFolder.m_strFolderName.Substring(0, 20) + "LongPathFile";
                    }
                    filePath = string.Empty;
                    if (m_blMboxWriterAsThunderbird)
                    {
                        mboxPath = mboxPath.Substring(0, mboxPath.LastIndexOf("\\"));//remove last to folder name from path
                        filePath = (mboxPath.TrimEnd('\\')) + Path.DirectorySeparatorChar + p_objFolder.m_strFolderName;
                    }
                    else
                    {
                        filePath = (mboxPath.TrimEnd('\\')) + Path.DirectorySeparatorChar + p_objFolder.m_strFolderName;
                    }

                    // Same open rule as AddFolder. After AddFolder has run, NewFileCreated is
                    // true, so an existing file is reopened in append mode rather than replaced by
                    // a numbered one.
                    if (!File.Exists(filePath))
                    {
                        f_fileIndexGenerator = 0;
                        createMboxFile(filePath);
                    }
                    else
                    {
                        createMboxFile(filePath, true);
                    }
                    // Checked after opening, so the current message goes into a new numbered file
                    // when the existing one is already over m_Size.
                    CheckIfMBOXExceedMaxSize(filePath);
                }
                blResult = false;
                objMail = null;
                itemInfo = new ItemInfo();
                // A null folder is dereferenced here; the exception is caught below, logged and
                // false is returned.
                itemInfo.FolderPath = p_objFolder.m_folderPath;
                itemInfo.ReaderID = p_objFolder.m_objFolderID.m_objMailboxId.m_strReaderID.ToString();
                {
                    // Only items of class IPMNote are written. A null item or any other class
                    // skips writing and events and returns true.
                    if (item != null && item.m_objIPMClassType == IPMClassType.IPMNote)
                    {
                        // The drive check runs on the whole destination drive, using the mail's
                        // Size as the needed byte count.
                        this.checkIfMinimumSpaceAvailableAtDestination(this.m_DestinationFolder, ((Mail)p_objItems.objGenericMsgItem).Size);
                        // When the drive is full nothing is written, blResult stays false, and the
                        // failure event fires with only the folder path and reader ID filled in.
                        if (!m_ExportFaildDueToDriveFullError)
                        {
                            objMail = (Mail)item;
                            // A stored EML file is preferred because it carries the full original
                            // MIME; without one, the message is rebuilt from the Mail fields.
                            if (!string.IsNullOrEmpty(objMail.m_strEMLFilePath))
                            {
                                blResult = addEMLFromPath(objMail.m_strEMLFilePath, objMail);
                            }
                            else
                            {
                                blResult = addEMLFromMIME(objMail);
                            }
                            itemInfo.Subject = objMail.Subject;
                            itemInfo.Type = ItemType.Mail;
                            itemInfo.ExportedEntryID = objMail.m_objMailID.GetUniqueID();
                        }
                        // Cleared after each mail so the next item is checked afresh.
                        m_ExportFaildDueToDriveFullError = false;
                        if (blResult)
                        {
                            RaiseOnExportSuccess(itemInfo);
                        }
                        else
                        {
                            RaiseOnExportFailure(itemInfo);
                            return false;
                        }
                    }

                }
                return true;
            }
            catch (Exception exp)
            {
                m_LogFileObj.LogError("SysFolderHierarchyView", "AddItem", exp.Message);
                return false;
            }
            finally
            {
                // Flushing and closing after every item puts each message on disk before AddItem
                // returns; the next call reopens the file in append mode.
                if (mboxBinaryWriter != null)
                {
                    mboxBinaryWriter.Flush();
                }
                if (mboxBinaryWriter != null)
                {
                    mboxBinaryWriter.Close();
                    mboxBinaryWriter = null;
                }
                if (oMBoxFile != null)
                {
                    oMBoxFile.Close();
                    oMBoxFile.Dispose();
                    oMBoxFile = null;
                }
            }
        }

        /// <summary>
        /// Rolls over to a new numbered file when the open stream is larger than m_Size. With no
        /// open writer the lifted comparison is false and nothing changes.
        /// </summary>
        private void CheckIfMBOXExceedMaxSize(string f_FilePath)
        {
            string f_strFunName = "CheckIfMBOXExceedMaxSize";
            try
            {
                // A limit of zero makes any non-empty file roll over, since its length is then
                // greater than the limit.
                if (mboxBinaryWriter?.BaseStream?.Length > m_Size)
                {
                    mboxBinaryWriter.Close();
                    NewFileCreated = false;
                    // With NewFileCreated cleared, the two-argument overload searches for the next
                    // free "(n)" name and opens it with m_Mode.
                    createMboxFile(f_FilePath, true);
                }              
            }
            catch (Exception exp)
            {
                m_LogFileObj.LogError("SysFolderHierarchyView", f_strFunName, exp.Message);
            }
        }

        /// <summary>
        /// Sanitizes each backslash-separated segment separately so the separators themselves
        /// survive. Empty segments are dropped, so "\\a\\\\b" gives "a\b". Any exception, such as a
        /// null input at Split, is swallowed and gives back what was built so far.
        /// </summary>
        public static string RemoveInvalidChar(string strString)
        {
            string str = "";
            try
            {
                string[] strtemp = strString.Split('\\');
                for (int i =0;i<strtemp.Length;i++)
                {
                    if(!string.IsNullOrEmpty(strtemp[i]))
                    {
                         foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                         {
                             strtemp[i] = strtemp[i].Replace(c, '_');
                         }
                         // Each kept segment is prefixed with a backslash; the leading one is
                         // trimmed at the return.
                         str = str + "\\" + strtemp[i];
                }
                }
              
            }
            catch(Exception)
            {
            }
            return str.TrimStart('\\');
        }


         /// <summary>
         /// Replaces every invalid file-name character with '_' and cuts the result to 240
         /// characters. A null name throws here, and each caller's own catch handles it.
         /// </summary>
         private string RemoveInvalidCharsFromFileName(string filename)
        {
            string safe = filename;

            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
            {
                safe = safe.Replace(c, '_');
            }

            if (safe.Length > 240)
            {
                safe = safe.Substring(0, 240);
            }

            return safe;
        } 

        /// <summary>
        /// removing invalid characters from the string 
        /// </summary>
        /// <param name="strString">string containing to be sanitized from invalid characters </param>
        /// <returns></returns>
        private string removeInvalidChar(string strString)
        {
            // Replaces slash, asterisk, question mark, double quote, angle brackets, pipe and
            // space with '_'. Backslash and colon are kept, so drive and directory separators pass
            // through unchanged.
            string strSanitized;
            try
            {
                //Removing invalid characters from the path.
                if (strString.Contains("/"))
                {
                    strString = strString.Replace("/", "_");
                }
                if (strString.Contains("//"))
                {
                    strString = strString.Replace("//", "_");
                }
                if (strString.Contains("*"))
                {
                    strString = strString.Replace("*", "_");
                }
                if (strString.Contains("?"))
                {
                    strString = strString.Replace("?", "_");
                }
                if (strString.Contains("\""))
                {
                    strString = strString.Replace("\"", "_");
                }
                if (strString.Contains("<"))
                {
                    strString = strString.Replace("<", "_");
                }
                if (strString.Contains(">"))
                {
                    strString = strString.Replace(">", "_");
                }
                if (strString.Contains("|"))
                {
                    strString = strString.Replace("|", "_");
                }
                if (strString.Contains(" "))
                {
                    strString = strString.Replace(" ", "_");
                }

                strSanitized = strString;

            }
            catch (Exception exp)
            {
                // On failure null is returned, not the input, so a caller must check for null.
                m_LogFileObj.LogError("SysFolderHierarchyView", "removeInvalidChar()", exp.Message + exp.StackTrace);
                return null;
            }
            //return the sanitized string
            return strSanitized;
        }

        /// <summary>
        /// Current "(n)" suffix for the folder's file: 0 means the base name, e.g. 2 means Name(2).
        /// It is reset to 0 whenever the base file does not exist yet.
        /// </summary>
        private int f_fileIndexGenerator = 0;
        /// <summary>
        /// True once the one-argument createMboxFile has opened a file on its normal path; cleared
        /// by CheckIfMBOXExceedMaxSize to force a new numbered file.
        /// </summary>
        private bool NewFileCreated = false;
        /// <summary>
        /// Chooses the actual file for a path whose base file exists. Before any open (or after a
        /// rollover) it steps the counter until an unused "(n)" name is found and opens that.
        /// Otherwise it appends to the file matching the current counter.
        /// </summary>
        private void createMboxFile(string p_FilePath,bool p_AlreadyExistFlag)
        {
            try
            {
                string f_FilePathWithoutSubFileIndex = null;
                string f_SubFileName = Path.GetFileNameWithoutExtension(p_FilePath);
                if (!NewFileCreated)
                {
                    // The counter continues from its current value, e.g. with the counter at 1 and
                    // the base file present, the next name tried is Name(2); the loop stops at the
                    // first name that does not exist.
                    while (File.Exists(p_FilePath))
                    {
                        f_FilePathWithoutSubFileIndex = p_FilePath.Substring(0, p_FilePath.LastIndexOfAny(new[] { '\\', Path.DirectorySeparatorChar }) + 1);
                        f_fileIndexGenerator++;
                        p_FilePath = f_FilePathWithoutSubFileIndex + f_SubFileName + "(" + f_fileIndexGenerator + ")";
                    }
                    createMboxFile(p_FilePath);
                }
                else
                {
                    // Rebuilds the name that the last rollover chose, so appends continue in
                    // Name(n) rather than the base file.
                    if (f_fileIndexGenerator > 0)
                    {
                        f_FilePathWithoutSubFileIndex = p_FilePath.Substring(0, p_FilePath.LastIndexOfAny(new[] { '\\', Path.DirectorySeparatorChar }) + 1);
                        p_FilePath = f_FilePathWithoutSubFileIndex + f_SubFileName + "(" + f_fileIndexGenerator + ")";                        
                    }
                    // Opened only when nothing is open. This path always appends regardless of
                    // m_Mode, so Overwrite truncates only on the first open of a file.
                    if (oMBoxFile == null)
                    {
                        oMBoxFile = new FileStream(p_FilePath, FileMode.Append, FileAccess.Write);
                    }
                    if (mboxBinaryWriter == null)
                    {
                        mboxBinaryWriter = new BinaryWriter(oMBoxFile);
                    }
                    
                }
                
            }
            catch (Exception exp)
            {
                m_LogFileObj.LogError("SysFolderHierarchyView", "createMboxFile", exp.Message + exp.StackTrace);
            }
        }
        #region IProvider Members

        /// <summary>
        /// checks the existance of mail and other items in sys and call the downstream method
        /// </summary>
        /// <param name="sEMLPath"></param>
        /// <param name="p_objMail"></param>
        /// <returns></returns>
        public bool addEMLFromPath(string sEMLPath, Mail p_objMail)
        {
            // Loads an EML file with the Chilkat Email class and replaces its attachments with
            // those held by the Mail object. It escapes body lines that begin with "From" and
            // writes a separator line plus the MIME text to the open mbox. It returns false on
            // load failure or when the raw-file fallback was used after a MIME failure.
            Chilkat.Email mail_t = null;
            string strMessage = "";
            string strEML = null;
            bool success = false;
            string strFolderName = "CDTPL";
            // Temporary EML files for embedded messages are written under the user's
            // application-data folder and deleted after use.
            string strProductDataPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + strFolderName + "\\PrinoVex Exchange Recovery";
            MailManipulator objMailManipulator = new MailManipulator();
            Mail objMail = null;
            string strEmailPath = null;
            try
            {
                mail_t = new Chilkat.Email();
                // A thrown exception gets one more load attempt; a false result becomes an
                // exception with the library's error text, caught by the outer handler.
                try
                {
                    success = mail_t.LoadEml(sEMLPath);
                }
                catch (Exception)
                {
                    success = mail_t.LoadEml(sEMLPath);
                }
                if (success != true)
                {
                    throw new Exception(mail_t.LastErrorText);
                }
                // Builds the mbox separator "From <sender> Ddd Mmm d hh:mm:ss year", e.g. "From
                // <sender> Tue Mar 5 14:07:09" followed by the year. Day names come from
                // DayOfWeek, month names from the current culture, and the day is not zero-padded.
                StringBuilder strSender = new StringBuilder("From ");
                string Sender = this.formatSenderEmailAddress(mail_t.FromAddress);
                try
                {
                    strSender = strSender.Append(Sender).Append(" ").Append(mail_t.LocalDate.DayOfWeek.ToString().Substring(0, 3)).Append(" ");
                    strSender = strSender.Append(mail_t.LocalDate.ToString("MMMM").Substring(0, 3)).Append(" ").Append(mail_t.LocalDate.Day).Append(" ").Append(mail_t.LocalDate.TimeOfDay.ToString()).Append(" ").Append(mail_t.LocalDate.Year);
              
                }
                catch (Exception) { }
                try
                {
                    string strFilePath = null;
                    // When the Mail carries an attachment list, every attachment parsed from the
                    // EML is dropped and rebuilt from the Mail's own attachments.
                    if (p_objMail.Attachments != null)
                    {

                        mail_t.DropAttachments();
                        for (int i = 0; i < p_objMail.Attachments.Count; i++)
                        {
                            try
                            {
                                Attachment objAttachment = (Attachment)p_objMail.Attachments[i];

                                strFilePath = m_DestinationFolder;
                                strFilePath = strFilePath + Path.DirectorySeparatorChar + "Attach";
                                if (!System.IO.Directory.Exists(strFilePath))
                                {
                                    System.IO.Directory.CreateDirectory(strFilePath);
                                }
                                objAttachment.FileName = RemoveInvalidCharsFromFileName(objAttachment.FileName);
                                // Names of 200 characters or more are cut to their first 100.
                                if (objAttachment.FileName.Length >= 200)
                                {
                                    objAttachment.FileName=objAttachment.FileName.Substring(0, 100);
                                }
                                strFilePath = (strFilePath.TrimEnd('\\')) + Path.DirectorySeparatorChar + objAttachment.FileName;//Remove\\ from end,concat filename
                                // An embedded message with no byte content is first converted to
                                // an EML file under a new GUID name and read back as that
                                // attachment's bytes.
                                if (objAttachment.AsArray == null && objAttachment.IsEmbeded && objAttachment.EmbeddedMessage != null)
                                {
                                    objMailManipulator = new MailManipulator();
                                    objMail = (Mail)objAttachment.EmbeddedMessage;
                                    string strGuid = Guid.NewGuid().ToString();
                                    strEmailPath = (strProductDataPath);
                                    
                                   
                                    if (!System.IO.Directory.Exists(strEmailPath))
                                    {
                                        System.IO.Directory.CreateDirectory(strEmailPath);
                                    }
                                    strEML = (strEmailPath + "\\" + strGuid + ".eml");
                                    
                                    
                                    objMailManipulator.convertEmailItemToEml(ref objMail, strEML, strEmailPath);

                                    objAttachment.AsArray = File.ReadAllBytes(strEML);
                                    
                                }
                                byte[] objBufferAttachment = objAttachment.AsArray;
                                try
                                {
                                    // AddFileAttachment takes a file path, so the bytes are first
                                    // written to disk and the file is deleted straight after.
                                    System.IO.File.WriteAllBytes(strFilePath, objBufferAttachment);
                                    mail_t.AddFileAttachment(strFilePath);
                                }
                                catch (Exception exp)
                                {
                                    m_LogFileObj.LogError("SysFolderHierarchyView", "test3", exp.Message);
                                }
                                System.IO.File.Delete(strFilePath);
                                if (System.IO.File.Exists(strEML))
                                {
                                    File.Delete(strEML);
                                }
                            }
                            catch (Exception exp)
                            {
                                m_LogFileObj.LogError("SysFolderHierarchyView", "test2", exp.Message);
                                m_LogFileObj.LogError("SysFolderHierarchyView", "addEMLFromPath", exp.Message);
                            }
                        }
                    }
                    strFilePath = m_DestinationFolder;
                    // Deletes the whole temporary Attach folder recursively; if it does not exist
                    // the exception is ignored by the catch below.
                    System.IO.Directory.Delete(strFilePath + Path.DirectorySeparatorChar + "Attach", true);
                }
                catch (Exception)
                {
                }
                try
                {
                    if (mail_t.HasHtmlBody())
                    {
                        // A body line starting with "From" would be read as a message separator in
                        // mbox, so a space is added after the newline, e.g. "\nFrom here" becomes
                        // "\n From here". Only these two casings are handled.
                        string strBodyForHTMLMail = mail_t.GetHtmlBody().Replace("\nFrom", "\n From").Replace("\nfrom", "\n from");
                        mail_t.SetHtmlBody(strBodyForHTMLMail);
                    }
                    else
                    {
                        mail_t.Body = mail_t.Body.Replace("\nFrom", "\n From").Replace("\nfrom", "\n from");
                    }
                    try
                    {
                        strMessage = null;
                        strMessage = mail_t.GetMime();
                    }
                    catch (Exception exp)
                    {
                        try
                        {
                            // If MIME output fails, the raw EML file is copied instead and false
                            // is returned, so AddItem reports a failure for this item.
                            WriteBinary(sEMLPath, strSender);
                            return false;
                        }
                        catch (Exception) 
                        { 
                            m_LogFileObj.LogError("SysFolderHierarchyView", "addEMLFromPath", exp.Message); 
                        }
                        
                    }
                }

                catch (Exception exp)
                {
                    m_LogFileObj.LogError("SysFolderHierarchyView", "addEMLFromPath", exp.Message);
                }
                //Write the message to the MBOX file.
                try
                {
                    // One trailing CRLF is removed and "\r\n\r\n" appended, so each message ends
                    // with exactly one blank line before the next separator. A null or too-short
                    // string throws here and falls back to WriteBinary.
                    if (strMessage.Substring(strMessage.Length - 2, 2) == "\r\n")
                    {
                        strMessage = strMessage.Substring(0, strMessage.Length - 2);
                    }
                    strEML = strSender.ToString() + "\r\n" + strMessage + "\r\n\r\n";
                    // BinaryWriter.Write(byte[]) writes the bytes with no length prefix, which is
                    // why the text is encoded first rather than passed as a string.
                    mboxBinaryWriter.Write(System.Text.Encoding.UTF8.GetBytes(strEML));

                }
                catch (Exception)
                {
                    try
                    {
                        WriteBinary(sEMLPath, strSender);
                    }
                    catch (Exception exp)
                    {
                        m_LogFileObj.LogError("SysFolderHierarchyView", "addEMLFromPath", exp.Message);
                        return false;
                    }
                }
            }
            catch (Exception exp)
            {
                m_LogFileObj.LogError("SysFolderHierarchyView", "addEMLFromPath", exp.Message);
                return false;
            }
            finally
            {
                if (mail_t != null)
                {
                    mail_t.Dispose();
                    mail_t = null;
                }
                if(objMail!=null)
                {
                    objMail.Dispose();
                    objMail=null;
                }
                if (objMailManipulator != null)
                {
                    objMailManipulator = null;
                }
                strMessage = null;
                strEML = null;
                // A full collection is forced after every message, freeing large MIME strings and
                // library objects before the next item.
                System.GC.Collect();
            }

            return true;
        }

        /// <summary>
        /// Fallback writer that copies an EML file line by line after the separator, ending every
        /// line with CRLF whatever the file used. No "From" escaping is applied here. Errors are
        /// logged and rethrown so the caller decides the result.
        /// </summary>
        private void WriteBinary(string sEMLPath, StringBuilder sEML)
        {
            try
            {
                StringBuilder strMessage = new StringBuilder();
                mboxBinaryWriter.Write(System.Text.Encoding.UTF8.GetBytes(sEML.ToString()));
                mboxBinaryWriter.Write(System.Text.Encoding.UTF8.GetBytes("\r\n"));
                string line;
                StreamReader sr1 = new StreamReader(sEMLPath);
                while ((line = sr1.ReadLine()) != null)
                {
                    mboxBinaryWriter.Write(System.Text.Encoding.UTF8.GetBytes(line + "\r\n"));

                }
                sr1.Close();
                sr1.Dispose();
                mboxBinaryWriter.Write(System.Text.Encoding.UTF8.GetBytes("\r\n\r\n"));

            }
            catch (Exception exp)
            {
                m_LogFileObj.LogError("SysFolderHierarchyView", "WriteBinary", exp.Message);
                throw;

            }
            finally
            {
                System.GC.Collect();
            }
        }
        /// <summary>
        /// adding an item to the specified folder
        /// </summary>
        /// <param name="p_objMail">Object for Mail class</param>
        /// <returns></returns>
        private bool addEMLFromMIME(Mail p_objMail)
        {
            // Builds a message from the Mail's recipients, subject, sender, dates, body and
            // attachments. It writes the MIME text with a separator line to the open mbox and
            // returns false on any exception.
            string strMessage = string.Empty, strEML = string.Empty, strBody = string.Empty;
            Chilkat.Email myEmail = null;

            try
            {
                myEmail = new Chilkat.Email();
                if (!string.IsNullOrEmpty(p_objMail.To))
                {
                    myEmail.AddMultipleTo(p_objMail.To);
                }

                if (!string.IsNullOrEmpty(p_objMail.CC))
                {
                    myEmail.AddMultipleCC(p_objMail.CC);
                }

                if (!string.IsNullOrEmpty(p_objMail.BCC))
                {
                    myEmail.AddMultipleBcc(p_objMail.BCC);
                }
                if (!string.IsNullOrEmpty(p_objMail.Subject))
                {
                    myEmail.Subject = p_objMail.Subject;
                }

                // The From header receives a placeholder when the sender is missing or has no '@';
                // the separator line below uses the address as stored.
                myEmail.FromAddress = formatSenderEmailAddress(p_objMail.SenderEmailAddress);

                StringBuilder strSender = new StringBuilder("From ");
                strSender = strSender.Append(p_objMail.SenderEmailAddress).Append(" ").Append(p_objMail.ReceivedDateTime.DayOfWeek.ToString().Substring(0, 3)).Append(" ");
                strSender = strSender.Append(p_objMail.ReceivedDateTime.ToString("MMMM").Substring(0, 3)).Append(" ").Append(p_objMail.ReceivedDateTime.Day).Append(" ").Append(p_objMail.ReceivedDateTime.TimeOfDay.ToString()).Append(" ").Append(p_objMail.ReceivedDateTime.Year);
                // HTML body is preferred; with neither body set, strBody stays empty and no body
                // is set on the message.
                if (!string.IsNullOrEmpty(p_objMail.HTMLBody))
                {
                    strBody = p_objMail.HTMLBody;
                }
                else if (!string.IsNullOrEmpty(p_objMail.Body))
                {
                    strBody = p_objMail.Body;
                }
                // Both library date fields take the received time, the same value shown in the
                // separator line.
                myEmail.EmailDate = p_objMail.ReceivedDateTime;
                myEmail.LocalDate = p_objMail.ReceivedDateTime;

                //Attachments
                if (p_objMail.Attachments != null)
                {
                    for (int i = 0; i < p_objMail.Attachments.Count; i++)
                    {
                        try
                        {
                            Attachment objAttachment = (Attachment)p_objMail.Attachments[i];

                            string strFilePath = m_DestinationFolder;
                            strFilePath = strFilePath + Path.DirectorySeparatorChar + "Attach";
                            if (!System.IO.Directory.Exists(strFilePath))
                            {
                                System.IO.Directory.CreateDirectory(strFilePath);
                            }
                            strFilePath = (strFilePath.TrimEnd('\\')) + Path.DirectorySeparatorChar + RemoveInvalidCharsFromFileName(objAttachment.FileName);//Remove\\ from end,concat filename
                            byte[] objBufferAttachment = objAttachment.AsArray;

                            // Hidden attachments are treated as inline images and linked by
                            // content ID. Embedded items that are not hidden are neither written
                            // nor attached. Every other attachment becomes an ordinary file
                            // attachment.
                            if (objAttachment.Hidden)
                            {
                                strBody = processingInlineImages(strBody, myEmail, objAttachment, strFilePath, objBufferAttachment);
                            }
                            else if (!objAttachment.IsEmbeded)
                            {
                                try
                                {
                                    System.IO.File.WriteAllBytes(strFilePath, objBufferAttachment);
                                    myEmail.AddFileAttachment(strFilePath);
                                }
                                catch (Exception exp)
                                {
                                    m_LogFileObj.LogError("SysFolderHierarchyView", "test3", exp.Message);
                                }
                            }
                            // The mail holds the file's bytes now; the temporary copy goes.
                            System.IO.File.Delete(strFilePath);
                        }


                        catch (Exception exp)
                        {
                            m_LogFileObj.LogError("SysFolderHierarchyView", "test2", exp.Message);
                            m_LogFileObj.LogError("SysFolderHierarchyView", "addEMLFromMIME", exp.Message);
                        }
                    }
                    try
                    {
                        // Non-recursive delete: it only succeeds when the folder is empty, and any
                        // failure is ignored.
                        System.IO.Directory.Delete(m_DestinationFolder + Path.DirectorySeparatorChar + "Attach");
                    }
                    catch (Exception)
                    {
                    }
                }
                // Runs after all inline images, so the body set on the message already has its src
                // values rewritten to "cid:" references.
                strBody = formatBody(p_objMail, strBody, myEmail);
                strMessage = null;
                
                strMessage = myEmail.GetMime();
                // Same trailing CRLF handling as addEMLFromPath; here a MIME failure goes straight
                // to the catch and returns false, since there is no EML file to fall back on.
                if (strMessage.Substring(strMessage.Length - 2, 2) == "\r\n")
                {
                    strMessage = strMessage.Substring(0, strMessage.Length - 2);
                }
                strEML = strSender.ToString() + "\r\n" + strMessage + "\r\n\r\n";
                mboxBinaryWriter.Write(System.Text.Encoding.UTF8.GetBytes(strEML));
            }
            catch (Exception exp)
            {
                m_LogFileObj.LogError("SysFolderHierarchyView", "addEMLFromMIME", exp.Message);
                return false;
            }
            finally
            {
                if (myEmail != null)
                {
                    myEmail.Dispose();
                    myEmail = null;
                }
                System.GC.Collect();
            }
            return true;
        }

        /// <summary>
        /// Concatenates three arrays in order, e.g. lengths 2, 3 and 1 give 6 bytes with a2 at
        /// offset 2 and a3 at offset 5. A null argument throws.
        /// </summary>
        private byte[] Combine(byte[] a1, byte[] a2, byte[] a3)
        {
            byte[] ret = new byte[a1.Length + a2.Length + a3.Length];
            System.Array.Copy(a1, 0, ret, 0, a1.Length);
            System.Array.Copy(a2, 0, ret, a1.Length, a2.Length);
            System.Array.Copy(a3, 0, ret, a1.Length + a2.Length, a3.Length);
            return ret;
        }

        /// <summary>
        /// Returns the address unchanged when it contains '@', and a fixed placeholder when it is
        /// null, empty or has no '@', e.g. "Postmaster" becomes the placeholder.
        /// </summary>
        private string formatSenderEmailAddress(string p_SenderEmailAddress)
        {
            try
            {
                string strIP = p_SenderEmailAddress;
                if (string.IsNullOrEmpty(p_SenderEmailAddress))
                {
                    strIP = "???@???.com";
                }
                else
                {
                    if (!p_SenderEmailAddress.Contains("@"))
                    {
                        strIP = "???@???.com";
                    }
                }
                return strIP;
            }
            catch (Exception exp)
            {
                m_LogFileObj.LogError("SysFolderHierarchyView", "formatSenderEmailAddress", exp.Message);
                return string.Empty;
            }
        }
        /// <summary>
        /// Applies the same "From" escaping as addEMLFromPath and sets the text as HTML or plain
        /// body. The choice follows which Mail field is non-empty, matching addEMLFromMIME's choice
        /// of strBody.
        /// </summary>
        private string formatBody(Mail p_objMail, string f_Body, Chilkat.Email oEmail)
        {
            try
            {
              
                if (!string.IsNullOrEmpty(p_objMail.HTMLBody))
                {
                    f_Body = f_Body.Replace("\nFrom", "\n From").Replace("\nfrom", "\n from");
                    oEmail.SetHtmlBody(f_Body);
                }
                else if (!string.IsNullOrEmpty(p_objMail.Body))
                {
                    f_Body = f_Body.Replace("\nFrom", "\n From").Replace("\nfrom", "\n from");
                    oEmail.Body = f_Body;
                }
            }
            catch (Exception exp)
            {
                m_LogFileObj.LogError("SysFolderHierarchyView", "formatBody", exp.Message);
            }

            return f_Body;
        }

        /// <summary>
        /// Writes the image to AttachPath, adds it as a related part and rewrites matching src
        /// attributes in the body to "cid:" plus the returned content ID. The caller deletes
        /// AttachPath afterwards.
        /// </summary>
        private string processingInlineImages(string f_Body, Chilkat.Email oEmail, Attachment p_Attachmnt, string AttachPath, byte[] f_Data)
        {
            try
            {
                System.IO.File.WriteAllBytes(AttachPath, f_Data);
            }
            catch (Exception)
            { }
            string ATTACHCIDTemp = oEmail.AddRelatedFile(AttachPath);
            System.Text.RegularExpressions.Regex RegularMatch = new System.Text.RegularExpressions.Regex("src=");
            System.Text.RegularExpressions.MatchCollection mathesCol = RegularMatch.Matches(f_Body);
            if (mathesCol.Count > 0)
            {
                foreach (System.Text.RegularExpressions.Match Matches in mathesCol)
                {
                    try
                    {
                        int Startsrc = Matches.Index;
                        // For a double-quoted attribute this yields the text between the quotes.
                        // Example: "src=" at index 5 puts the opening quote at 9; with a closing
                        // quote at 15, srcposiTotal is 15-2-9 = 4, so Substring(10, 5) is the
                        // five-character value.
                        int srcposiTotal = f_Body.IndexOf("\"", Startsrc + 5) - 2 - (Startsrc + 4);
                        string Orignalsrc = f_Body.Substring(Startsrc + 5, srcposiTotal + 1);
                        // Every occurrence of that src text in the body is replaced, not only the
                        // matched one. A missing closing quote gives a negative length, which
                        // throws and is logged for that match only.
                        if (Orignalsrc.Contains(p_Attachmnt.FileName))
                        {
                            string ReplaceString = f_Body.Replace(Orignalsrc, "cid:" + ATTACHCIDTemp);
                            f_Body = "";
                            f_Body = ReplaceString;
                        }
                    }
                    catch (Exception exp) { m_LogFileObj.LogError("SysFolderHierarchyView", "processingInlineImages", exp.Message); }
                    
                }
            }
            return f_Body;
        }

        /// <summary>
        /// Returns the GUID created in the constructor, identifying this writer instance.
        /// </summary>
        public override Guid GetWriterID()
        {
            return m_guid;
        }

        /// <summary>
        /// Close the opened mbox file.
        /// </summary>
        public void SaveMBox()
        {
            // Closes the open stream, if any, and clears the reference; with no open stream
            // nothing happens.
            try
            {
                if (oMBoxFile != null)
                {
                    oMBoxFile.Close();
                    oMBoxFile = null;
                }
            }
            catch (Exception exp)
            {
                m_LogFileObj.LogError("SysFolderHierarchyView", "SaveMBox", exp.Message);
            }
        }

        /// <summary>
        /// Close all the open resources.
        /// </summary>
        public override void Release()
        {
            // Only the mbox stream is closed on release; AddFolder and AddItem already close it
            // after each call.
            SaveMBox();
        }
        /// <summary>
        /// Set by the free-space check when the drive lacks room for an item, and cleared by
        /// AddItem after each mail.
        /// </summary>
        public bool m_ExportFaildDueToDriveFullError { get; set; }
        #endregion
        #endregion
    }
}
