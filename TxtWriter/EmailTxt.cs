/*
 * Exports one email as a plain text file. SaveMail takes the EML path from the Mail item in
 * CreateParams and passes it to generateEmailTxtWithMailObject. That method loads the EML with
 * MailBee, Aspose and Chilkat and builds header lines and body text; in "TXT" mode it saves each
 * attachment through saveAttachmentToDisk. writeFileToDisk then writes the text. Paths longer than
 * 242 characters go through GetShortFilePathIfExceedsLongPath, which can move them into a short
 * folder and raise eExportFileNameChanged; disk-full failures raise eExportDriveFull. The
 * ExportType field links SaveMail to the attachment branch, and the static helpers build unique or
 * trimmed file names.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Collections;
using TORTEZA.Writer;
using System.Runtime.InteropServices;
using TORTEZA.SysMessagingItems;
using Message = TxtWriter.Message;
using Chilkat;
namespace TxtWriter
{
    /// <summary>
    /// Keeps per-instance export state: the ExportType mode and the helper passed to the
    /// constructor, used for name cleaning, collision handling and body conversion.
    /// </summary>
    class EmailTxt
    {
        /// <summary>
        /// Raised through raiseEvent when a write or folder creation fails because the disk is
        /// full; it carries no details, and the caller only learns that the drive ran out of space.
        /// </summary>
        public delegate void ExportDriveFull();
        /// <summary>
        /// Raised by GetShortFilePathIfExceedsLongPath when a long path is moved under the short
        /// folder; the ExportFileInfo holds the original path and the folder it was redirected to.
        /// </summary>
        public delegate void ExportFileNameChanged(ExportFileInfo p_ObjFileInfo);
        public event ExportDriveFull eExportDriveFull;
        public event ExportFileNameChanged eExportFileNameChanged;
        /// <summary>
        /// Set only to "TXT" in SaveMail and never cleared, so once one call has used an empty temp
        /// storage folder, every later call on the same instance takes the attachment branch that
        /// saves through saveAttachmentToDisk.
        /// </summary>
        string ExportType = string.Empty;
        /// <summary>
        /// Supplies file-name collision handling, importance text and HTML/RTF-to-text conversion;
        /// every method that touches it needs it to be non-null.
        /// </summary>
        Helper m_objHelper = null;
        bool m_isRaiseLongFilePath = true;
        /// <summary>
        /// The helper is stored as given; nothing here checks it for null.
        /// </summary>
        public EmailTxt(Helper p_objHelper)
        {
            m_objHelper = p_objHelper;
        }




        /// <summary>
        /// Returns the result of writing the text file; an exception before the write gives false.
        /// SavedFilePath and FileNameChanged give the path written and whether it was shortened.
        /// </summary>
        internal bool SaveMail(CreateParams p_objParams, out string SavedFilePath, out bool FileNameChanged, bool f_diskFullInfo)
        {
            bool isSaved = true;
            // Built before the temp folder may be renamed below; generateEmailTxtWithMailObject
            // overwrites it through its out parameter with an empty string.
            string strTxtFilePath = p_objParams.TempStorageFolderPath + "\\Sys_Txt.txt";
            SavedFilePath = null;
            FileNameChanged = false;

            string emlFilePath = string.Empty;

            string DestinationFilePath = string.Empty;
            string newFileName = string.Empty;
            bool ShortPathChanged = false;

            string strMailContent = string.Empty;
            TORTEZA.SysMessagingItems.Mail mailObject = null;            
            Random random = null;
            string TempFolderPath = string.Empty;

            try
            {                
                // Invalid file-name characters become '_'; the result goes into the destination
                // folder with a ".txt" extension, e.g. folder "D:\Out\" and name "Re: hi" give
                // "D:\Out\Re_ hi.txt".
                newFileName = m_objHelper.RemoveInvalidCharsFromFileName(p_objParams.DestinationFileNameWithoutExtension);
                DestinationFilePath = (p_objParams.DestinationFolderPath.TrimEnd('\\')) + "\\" + newFileName + ".txt";


                // The item is cast straight to Mail; an item of another type throws
                // InvalidCastException, which the outer catch turns into a false result.
                if (p_objParams != null)
                {
                    mailObject = (TORTEZA.SysMessagingItems.Mail)p_objParams.objGenericMsgItem;
                    emlFilePath = ((TORTEZA.SysMessagingItems.Mail)p_objParams.objGenericMsgItem).m_strEMLFilePath;
                }

                // With no temp storage folder the export switches to "TXT" mode, and attachments
                // later go next to the text file instead of into temp storage.
                if (string.IsNullOrEmpty(p_objParams.TempStorageFolderPath))
                {
                    ExportType = "TXT";
                    random = new Random();
                    // The folder name becomes "(" plus a random non-negative number plus ")", a
                    // relative path because the prefix is empty; the same value is kept in
                    // TempFolderPath so it can be deleted at the end.
                    TempFolderPath = p_objParams.TempStorageFolderPath + "(" + random.Next().ToString() + ")";
                    p_objParams.TempStorageFolderPath = TempFolderPath;
                }

                // With no EML file on disk the content stays empty, and an empty text file is
                // still written below.
                if (!string.IsNullOrEmpty(emlFilePath) && File.Exists(emlFilePath))
                    strMailContent = generateEmailTxtWithMailObject(out strTxtFilePath, p_objParams, f_diskFullInfo, emlFilePath, p_objParams.TempStorageFolderPath, true);

                //Change the destination file path if length of file path is > MAXPATH
                ShortPathChanged = GetShortFilePathIfExceedsLongPath(p_objParams.ShortFolderPath, ref DestinationFilePath);
                //save the content to destination folder
                isSaved = writeFileToDisk(DestinationFilePath, f_diskFullInfo, strMailContent);
                // Set only after the write attempt, so on an exception before this point the out
                // values stay null and false.
                SavedFilePath = DestinationFilePath;
                FileNameChanged = ShortPathChanged;


                // TempFolderPath is non-empty only when the random folder was made above; deletion
                // is recursive, and any failure is ignored so it cannot change the result.
                if (Directory.Exists(TempFolderPath))
                {
                    try
                    {
                        Directory.Delete(TempFolderPath, true);
                    }
                    catch (Exception ex)
                    { }
                }
            }
            catch (Exception ex)
            {
                // Any exception here, including one from the first EML load in
                // generateEmailTxtWithMailObject, becomes a logged false result.
                isSaved = false;
                Message.m_objLogger.Error("EmailTxt->SaveMail :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return isSaved;
        }

        /// <summary>
        /// Saves one MailBee attachment under a folder named after the destination file.
        /// p_AttachName gets the saved path relative to the destination folder, or the full path
        /// when the folder name equals "BRASATRO". Nothing is saved when p_diskFullInfo is false:
        /// the loop is skipped and the method returns true.
        /// </summary>
        private bool saveAttachmentToDisk(CreateParams p_Params, out string p_AttachName, MailBee.Mime.Attachment p_attach, bool p_diskFullInfo)
        {
            bool isAttachmentSaved = true;
            string DestinationFileFolderPath = null;
            p_AttachName = null;
            string AttachFilePath = null;
            string TempDestinationFileFolderPath = null;
            bool ShortPathChanged = false;
            m_isRaiseLongFilePath = false;

            try
            {


                // The loop body runs at most once: every path through it ends in break, so it acts
                // as a guarded single attempt rather than a retry.
                while (p_diskFullInfo)
                {
                    try
                    {


                        try
                        {
                            // The attachment folder is named after the destination file without
                            // extension, e.g. "D:\Out" and "Mail 1" give "D:\Out\Mail 1", then
                            // shortened and cleaned before it is created.
                            DestinationFileFolderPath = (p_Params.DestinationFolderPath.TrimEnd('\\'));
                            TempDestinationFileFolderPath = DestinationFileFolderPath + "\\" + m_objHelper.RemoveInvalidCharsFromFileName(p_Params.DestinationFileNameWithoutExtension);
                            ShortPathChanged = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref TempDestinationFileFolderPath);
                            // Runs after shortening, so characters the short-path logic carried
                            // over are also replaced; the drive part before the first backslash is
                            // kept as is.
                            TempDestinationFileFolderPath = RemoveInvalidCharsFromFilePath(TempDestinationFileFolderPath);

                            if (!Directory.Exists(TempDestinationFileFolderPath))
                            {
                                Directory.CreateDirectory(TempDestinationFileFolderPath);
                            }
                        }
                        catch (IOException ioExc)
                        {
                            bool isLongFilePath = true;
                            // The low 16 bits of the HRESULT hold the Windows error code; codes 39
                            // and 112 are treated as a full drive and raise eExportDriveFull. The
                            // folder path keeps its last value, and saving is still attempted.
                            int errorCode = Marshal.GetHRForException(ioExc) & 0xFFFF;
                            if (errorCode == 39 || errorCode == 112)
                            {
                                raiseEvent();
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any other failure falls back to a fixed "Attach" folder directly
                            // under the destination folder.
                            TempDestinationFileFolderPath = ((p_Params.DestinationFolderPath).TrimEnd('\\') + "\\" + "Attach");
                            if (!Directory.Exists(TempDestinationFileFolderPath))
                                Directory.CreateDirectory(TempDestinationFileFolderPath);
                        }
                        // A null attachment saves nothing, leaves p_AttachName null and still
                        // counts as success.
                        if (p_attach != null)
                        {
                            if (!string.IsNullOrEmpty(p_attach.Name))
                                AttachFilePath = TempDestinationFileFolderPath + "\\" + RemoveInvalidCharsFromFileName(p_attach.Name);
                            else if (!string.IsNullOrEmpty(p_attach.Filename))
                                AttachFilePath = TempDestinationFileFolderPath + "\\" + RemoveInvalidCharsFromFileName(p_attach.Filename);
                            else
                                AttachFilePath = TempDestinationFileFolderPath + "\\" + "Attachment";
                                                        
                            AttachFilePath = RemoveInvalidCharsFromFilePath(AttachFilePath);
                            // The full attachment path is shortened separately from the folder,
                            // because the file name can push it past 242 characters even when the
                            // folder fits.
                            ShortPathChanged = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref AttachFilePath);

                            // Adds "(1)", "(2)", ... when the name is taken, so the overwrite flag
                            // on Save below replaces a file only when collision handling returned
                            // the same path.
                            AttachFilePath = GetNewFilePathIfFileAlreadyExists(AttachFilePath);

                            // Save creates the file on disk; a failure here is caught below and
                            // the method returns false.
                            p_attach.Save(AttachFilePath, true);
                            TempDestinationFileFolderPath = System.IO.Path.GetDirectoryName(AttachFilePath);
                            // The link names the file as saved, "(n)" suffix and trimming included.
                            string strSavedName = AttachFilePath.Substring(AttachFilePath.LastIndexOf('\\') + 1);
                            // Keeps only the last folder segment, e.g. "D:\Out\Mail 1\a.pdf" gives
                            // "Mail 1" and p_AttachName "Mail 1\a.pdf".
                            AttachFilePath = TempDestinationFileFolderPath.Remove(0, TempDestinationFileFolderPath.LastIndexOf("\\") + 1);
                            if (AttachFilePath != "BRASATRO")
                                p_AttachName = AttachFilePath + "\\" + strSavedName;
                            else
                                p_AttachName = TempDestinationFileFolderPath + "\\" + strSavedName;

                           
                        }
                        isAttachmentSaved = true;
                        break;
                    }
                    catch (Exception ex)
                    {
                        Message.m_objLogger.Error("EmailTxt->SaveAllAttachmentsToDestFolder :: ", ex);
                        Message.m_objLogger.Error(" StackTrace:: " + ex.StackTrace);
                        // The full-disk check matches the exception message text; only that
                        // message raises eExportDriveFull, and both branches return false.
                        if (ex.Message.Contains("There is not enough space on the disk"))
                        {
                            raiseEvent();
                            isAttachmentSaved = false;
                            break;
                        }
                        else
                        {
                            isAttachmentSaved = false;
                            break;
                        }


                    }
                }
            }
            catch (Exception exs)
            {
                isAttachmentSaved = false;
                Message.m_objLogger.Error("EmailTxt->SaveAllAttachmentsToDestFolder :: ", exs);
                Message.m_objLogger.Error(" StackTrace:: " + exs.StackTrace);
            }
            return isAttachmentSaved;
        }

        // -----------------------------Common to EmailWriter --------------------------------------------- //

        /// <summary>
        /// Function to remove Invalid Characters from File Name.
        /// </summary>
        /// <param name="filename">File Name</param>
        /// <returns>Returns a string after validating the file name</returns>
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            // A null name makes Replace throw; the exception is logged and null is returned.
            string sanitisedNameFile = filename;
            try
            {
                foreach (char invalidFileNameChar in System.IO.Path.GetInvalidFileNameChars())
                {
                    // Each invalid character becomes '_', e.g. "a:b?.pdf" gives "a_b_.pdf".
                    sanitisedNameFile = sanitisedNameFile.Replace(invalidFileNameChar, '_');
                }
            }
            catch (Exception e)
            {
                Message.m_objLogger.Error("EmailTxt->RemoveInvalidCharsFromFileName :: ", e);
                Message.m_objLogger.Error("StackTrace :: " + e.StackTrace);
            }
            return sanitisedNameFile;
        }

        /// <summary>
        /// Function to remove Invalid Characters from File Path
        /// </summary>
        /// <param name="p_strFilePath">File Path</param>
        /// <returns>Returns a string after validating the file path</returns>
        public string RemoveInvalidCharsFromFilePath(string p_strFilePath)
        {
            string sanitisedFilePath = p_strFilePath;
            string destinationDriveName = null;
            string destinationFilePath = null;
            try
            {
                // Splits at the first backslash so the drive part such as "C:" keeps its colon
                // while the rest is cleaned. A path with no backslash makes Substring throw, and
                // the method then returns an empty string because both parts are still null.
                destinationDriveName = p_strFilePath.Substring(0, p_strFilePath.IndexOf(@"\", 0));
                destinationFilePath = p_strFilePath.Substring(p_strFilePath.IndexOf(@"\", 0));
                // GetInvalidPathChars does not cover wildcard and colon characters, so those are
                // replaced separately below; e.g. "C:\a?b\c:d.txt" becomes "C:\a_b\c_d.txt".
                foreach (char invalidFileNameChar in System.IO.Path.GetInvalidPathChars())
                {
                    destinationFilePath = destinationFilePath.Replace(invalidFileNameChar, '_');
                }
                //Added to replace other special characters
                destinationFilePath = destinationFilePath.Replace("*", @"_");
                destinationFilePath = destinationFilePath.Replace("\"", @"_");
                destinationFilePath = destinationFilePath.Replace("?", @"_");
                destinationFilePath = destinationFilePath.Replace("/", @"_");
                destinationFilePath = destinationFilePath.Replace(">", @"_");
                destinationFilePath = destinationFilePath.Replace("<", @"_");
                destinationFilePath = destinationFilePath.Replace(":", @"_");
            }
            catch (Exception e)
            {
                Message.m_objLogger.Error("EmailTxt->RemoveInvalidCharsFromFilePath :: " + e.Message);
                Message.m_objLogger.Error("StackTrace ::" + e.StackTrace);
            }
            // The drive part is joined back unchanged in front of the cleaned remainder.
            return destinationDriveName + destinationFilePath;
        }

        /// <summary>
        /// Trims a file path if Long Path
        /// </summary>
        /// <param name="NewFilePath">File Path</param>
        /// <returns>Trimmed File Path</returns>
        internal static string TrimFilePath(string NewFilePath)
        {
            string NewLongFilePath = null;
            string extension = null;
            string FileFolderPath = null;
            string Filename = null;
            int len = 0;

            try
            {
                // Path.GetExtension returns the extension with its leading dot, or an empty string
                // when there is none.
                extension = Path.GetExtension(NewFilePath);
                if (!string.IsNullOrEmpty(extension))
                {
                    if (!extension.Contains("."))
                    {
                        extension = "." + extension;
                    }
                }
                // The name is made unique first, so a trimmed path does not land on an existing
                // file name, e.g. "rep.pdf" may become "rep(1).pdf".
                Filename = EmailTxt.GetNewFileName(NewFilePath);
                // Needs a '.' in the unique name; without one Substring throws and the method
                // returns null.
                Filename = Filename.Substring(0, Filename.LastIndexOf('.'));
                FileFolderPath = NewFilePath.Substring(0, NewFilePath.LastIndexOf('\\'));
                len = (FileFolderPath + "\\" + Filename).Length;

                // Only folder, separator and base name count toward the 242 limit, so the result
                // can exceed it by the extension length. E.g. a 235-character folder and
                // "quarterly" (245) lose three characters to "quarte" (242). A folder of 242 or
                // more empties the name, and the next Remove throws, giving null.
                while (len > 242)
                {
                    Filename = Filename.Remove(Filename.Length - 1, 1);
                    len = (FileFolderPath + "\\" + Filename).Length;
                }
                NewLongFilePath = (FileFolderPath + "\\" + Filename + extension);
            }
            catch (Exception e)
            {
                Message.m_objLogger.Error("EmailTxt->TrimFilePath :: ", e);
                Message.m_objLogger.Error("StackTrace :: ", e);
            }
            return NewLongFilePath;

        }

        /// <summary>
        /// Get New File Path, if the given path already exists
        /// </summary>
        /// <param name="DestinationFilePath">Destination File Path</param>
        /// <returns>New File Path</returns>
        internal static string GetNewFilePathIfFileAlreadyExists(string DestinationFilePath)
        {
            string NewDestFilePath = null;

            try
            {
                string DestFilePath = DestinationFilePath;
                string DestFilename;
                // GetNewFileName returns a bare name with extension, not a path, so the folder is
                // taken from the input and joined back below.
                DestFilename = EmailTxt.GetNewFileName(DestFilePath);

                NewDestFilePath = DestFilePath.Substring(0, DestFilePath.LastIndexOf('\\'));
                NewDestFilePath = NewDestFilePath + "\\" + DestFilename;
                bool isLongFilePath = EmailTxt.IsLongFilePath(NewDestFilePath);

                // A collision suffix can push a path that fitted over 242 characters; only then is
                // the name trimmed.
                if (isLongFilePath)
                {

                    // Trims as many characters as the suffix added, e.g. 3 for "(1)". Because the
                    // suffix sits at the end of the base name, this can strip it again, so
                    // uniqueness is checked once more below.
                    DestFilename = EmailTxt.TrimNCharsInFileName(DestFilename, (NewDestFilePath.Length) - (DestFilePath.Length));
                    NewDestFilePath = DestFilePath.Substring(0, DestFilePath.LastIndexOf('\\'));
                    NewDestFilePath = NewDestFilePath + "\\" + DestFilename;
                    // The trimmed name may itself exist, so a fresh unique name is computed for
                    // it.
                    DestFilename = EmailTxt.GetNewFileName(NewDestFilePath);
                    NewDestFilePath = DestFilePath.Substring(0, DestFilePath.LastIndexOf('\\'));
                    NewDestFilePath = NewDestFilePath + "\\" + DestFilename;

                    // Still too long after trimming: TrimFilePath cuts the base name down to the
                    // 242 limit, measured without the extension.
                    if (EmailTxt.IsLongFilePath(NewDestFilePath))
                    {
                        NewDestFilePath = EmailTxt.TrimFilePath(NewDestFilePath);
                    }
                }
            }
            catch (Exception e)
            {
                Message.m_objLogger.Error("EmailTxt->GetNewFilePathIfFileAlreadyExists::" + e.Message);
                Message.m_objLogger.Error("Stack Strace :: " + e.StackTrace);
            }
            return NewDestFilePath;
        }

        /// <summary>
        /// Checks whether a given Destination File Path is Long Path
        /// </summary>
        /// <param name="DestinationFilePath">Destination File Path</param>
        /// <returns>Is Long File Path</returns>
        internal static bool IsLongFilePath(string DestinationFilePath)
        {
            bool isLongFilePath = false;

            try
            {
                if (!string.IsNullOrEmpty(DestinationFilePath))
                {
                    // The limit is strict: a 242-character path is not long and a 243-character
                    // one is; null or empty paths count as not long.
                    if (DestinationFilePath.Length > 242)
                    {
                        isLongFilePath = true;
                    }
                }
            }
            catch (Exception e)
            {
                Message.m_objLogger.Error("EmailTxt->IsLongFilePath :: ", e);
            }
            finally
            {
                DestinationFilePath = null;
            }
            return isLongFilePath;
        }

        /// <summary>
        /// Get New File Name, if the given file already exists
        /// </summary>
        /// <param name="FilePath">File/Folder Path</param>
        /// <returns>New File Name</returns>
        internal static string GetNewFileName(string FilePath)
        {
            string NewFilename = null;
            int idx = 0;
            string dir = null;
            try
            {
                // Needs a backslash in the path; without one Substring throws and null is
                // returned.
                dir = FilePath.Substring(0, FilePath.LastIndexOf('\\'));
                dir = dir.TrimEnd('\\');
                string filename = System.IO.Path.GetFileNameWithoutExtension(FilePath);
                string extension = System.IO.Path.GetExtension(FilePath);
                if (!string.IsNullOrEmpty(extension))
                {
                    if (!extension.Contains("."))
                    {
                        extension = "." + extension;
                    }
                }
                string filenameToUse = filename;
                NewFilename = filename;
                string path = dir.TrimEnd('\\') + "\\" + filenameToUse + extension;
                // Only files are checked, not folders; e.g. with "a.txt" and "a(1).txt" present in
                // the folder, the loop stops at idx 2.
                while (File.Exists(path))
                {
                    idx++;
                    filenameToUse = (filename + "(" + idx.ToString() + ")");
                    path = dir.TrimEnd('\\') + "\\" + filenameToUse + extension;
                }
                // Returns only the file name, e.g. "a(2).txt", and the bare name when there was no
                // collision.
                NewFilename = (filenameToUse + extension);
            }
            catch (Exception e)
            {
                Message.m_objLogger.Error("EmailTxt->GetNewFileName :: ", e);
                Message.m_objLogger.Error("StackTrace :: ", e);
            }
            return NewFilename;
        }

        /// <summary>
        /// Trims a number of characters in given file name
        /// </summary>
        /// <param name="FileName">File Name</param>
        /// <param name="NumOfCharsToTrim">number of characters to be trimmed</param>
        /// <returns>Trimmed File Name</returns>
        internal static string TrimNCharsInFileName(string FileName, int NumOfCharsToTrim)
        {
            string TrimmedFilename = null;

            try
            {
                if (!string.IsNullOrEmpty(FileName))
                {
                    // Splits at the last '.', so a name without a dot throws and null is returned.
                    string extension = FileName.Substring(FileName.LastIndexOf('.'));
                    string FilenameWitoutExt = FileName.Substring(0, FileName.LastIndexOf('.'));
                    // Cuts from the end of the base name and keeps the extension, e.g.
                    // ("longname.txt", 4) gives "long.txt". A base name no longer than the cut
                    // count is left whole.
                    if (FilenameWitoutExt.Length > NumOfCharsToTrim)
                        FileName = FilenameWitoutExt.Substring(0, FilenameWitoutExt.Length - (NumOfCharsToTrim));
                    TrimmedFilename = (FileName + extension);
                }
            }
            catch (Exception e)
            {
                Message.m_objLogger.Error("EmailTxt -> TrimNCharsInFileName :: Error due to  " + e.Message);
                Message.m_objLogger.Error("Stack Strace :: " + e.StackTrace);
            }

            return TrimmedFilename;
        }
        //------------------------------------------------------------------------------------



        private string generateEmailTxtWithMailObject(out string txtFileName, CreateParams p_CreateParam, bool p_DiskFullInfo, string emlFile, string tempFolder, bool p_Mailbee)
        {
            // Collects the whole text file content; on any exception inside the try, the text
            // built so far is returned.
            StringBuilder EmailData = new StringBuilder();
            TORTEZA.SysMessagingItems.Mail mailObject = null;
            bool result = true;
            StringBuilder AttachmentsName = null;
            Random random = new Random();
            txtFileName = string.Empty;

            char[] delimiterChars = { ';' };

            // Three parsers read the same EML: MailBee for attachments and the HTML body, Chilkat
            // for recipients, receipt, signing and header, and Aspose for sender, plain body and
            // priority.
            MailBee.Mime.MailMessage objMessage = new MailBee.Mime.MailMessage();
            StringBuilder sbAttachmentLinks = new StringBuilder();
            TORTEZA.SysMessagingItems.Mail emailMessageItem = (TORTEZA.SysMessagingItems.Mail)p_CreateParam.objGenericMsgItem;
            p_CreateParam.AttachmentsName = new ArrayList();
            MailBee.Mime.Attachment attach = null;
            Chilkat.Email objChilkatMessage = new Chilkat.Email();
            Aspose.Email.MailMessage objAsposeMessage = new Aspose.Email.MailMessage();
            Aspose.Email.Mime.HeaderCollection emailHeaderCollection = null;


            // This load is outside the try, so a failure here reaches SaveMail's catch and ends
            // the export with false.
            objMessage.LoadMessage(emlFile);
            string htmlBody = objMessage.BodyHtmlText;
            try
            {
                if (!string.IsNullOrEmpty(emlFile) && File.Exists(emlFile))
                    objMessage.LoadMessage(emlFile);
                // Aspose's Load returns a new message, replacing the empty one created above.
                objAsposeMessage = Aspose.Email.MailMessage.Load(emlFile);
                objChilkatMessage.LoadEml(emlFile);
                mailObject = p_CreateParam.objGenericMsgItem as TORTEZA.SysMessagingItems.Mail;
                int i = 0;
                string toemaillist = string.Empty;
                // Chilkat returns null past the last recipient, which ends the loop. Each entry
                // gets a leading space, so two entries A and B give " A B".
                while (objChilkatMessage.GetTo(i) != null)
                {
                    toemaillist = toemaillist + " " + objChilkatMessage.GetTo(i);
                    i++;
                }
                // Semicolons inside an entry become ", ", so grouped addresses read as a comma
                // list.
                toemaillist = toemaillist.Replace(";", ", ");
                i = 0;
                string ccemaillist = string.Empty;
                while (objChilkatMessage.GetCC(i) != null)
                {
                    ccemaillist = ccemaillist + " " + objChilkatMessage.GetCC(i);
                    i++;
                }
                ccemaillist = ccemaillist.Replace(";", ", ");


                i = 0;
                string bccemaillist = string.Empty;
                while (objChilkatMessage.GetBcc(i) != null)
                {
                    bccemaillist = bccemaillist + " " + objChilkatMessage.GetBcc(i);
                    i++;
                }
                bccemaillist = bccemaillist.Replace(";", ", ");

                ArrayList Attachments = new ArrayList();

                // The item's attachment list is wrapped in an ArrayList and taken back out at
                // index 0, so itemAttachments is the same list or null.
                Attachments.Add(emailMessageItem.Attachments);
                ArrayList itemAttachments = (ArrayList)Attachments[0];
                int attachments_count = 0;

                MailBee.Mime.AttachmentCollection attachmentCollection = objMessage.Attachments;

                if (itemAttachments != null && itemAttachments.Count > 0)
                    attachments_count = itemAttachments.Count;

                // A non-empty MailBee collection sets the count, overriding the item's count; the
                // loop below reads attachments only from MailBee.
                if (attachmentCollection != null && attachmentCollection.Count > 0)
                    attachments_count = attachmentCollection.Count;

                TORTEZA.SysMessagingItems.Attachment itemattachment = null;

                if (attachments_count > 0)
                {
                    if (!Directory.Exists(tempFolder))
                        Directory.CreateDirectory(tempFolder);

                    // attach is assigned only while the index lies inside the MailBee collection;
                    // that holds on every pass when MailBee has attachments, since their number
                    // set attachments_count.
                    for (int attachs = 0; attachs < attachments_count; attachs++)
                    {
                        string fileName = null;
                        // The first check is already covered by the second, because a positive
                        // index requires a non-empty collection.
                        if (attachmentCollection.Count > 0 && attachmentCollection.Count > attachs)
                            attach = attachmentCollection[attachs];


                        string ext = Path.GetExtension(attach.Filename);
                        if (!string.IsNullOrEmpty(attach.Filename))
                            fileName = RemoveInvalidCharsFromFileName(attach.Filename);

                        else
                            fileName = "Attach";
                        if (Path.GetExtension(attach.Filename) == null || Path.GetExtension(attach.Filename) == "")
                        {
                            if (ext != null && fileName != null)
                            {
                                if (!string.IsNullOrEmpty(fileName))
                                {
                                    if (string.IsNullOrEmpty((Path.GetExtension(fileName))) && (!string.IsNullOrEmpty(ext)))
                                        fileName = fileName + ext;
                                }
                                else
                                    fileName = "Attach.eml";
                            }

                        }

                        // Exact, case-sensitive match: a TNEF container named "winmail.dat" is
                        // skipped and leaves no link; "WINMAIL.DAT" is not skipped.
                        if (string.Compare(fileName, "winmail.dat") == 0)
                        {
                            continue;
                        }
                        string attachfileext = Path.GetExtension(attach.Filename);
                        string attachmentPath;
                        // Names longer than 104 characters keep their first 96 plus the part from
                        // the last '.', e.g. a 120-character "....docx" becomes 101 characters.
                        if (fileName.Length - 4 > 100)
                        {
                            string longFileName = fileName;
                            string extensions = string.Empty;
                            if (longFileName.Contains("."))
                                extensions = longFileName.Substring(longFileName.LastIndexOf("."));
                            fileName = fileName.Substring(0, 96) + extensions;
                        }
                        attachmentPath = string.Format("{0}\\{1}", tempFolder, fileName);
                        // "TXT" mode saves every attachment next to the destination; other modes
                        // save into temp storage and record the path in AttachmentsName.
                        if (ExportType == "TXT")
                        {


                            // attachmentPath is replaced with the relative name from
                            // saveAttachmentToDisk, or null when nothing was saved, such as when
                            // p_DiskFullInfo is false.
                            saveAttachmentToDisk(p_CreateParam, out attachmentPath, attach, p_DiskFullInfo);

                            if (attachs == attachments_count - 1)
                                sbAttachmentLinks.Append("<a href='" + attachmentPath + "'>" + "<font color='blue'><u>" + Path.DirectorySeparatorChar + Path.GetFileName(attachmentPath) + "</u></font></a>");
                            else
                                sbAttachmentLinks.Append("<a href='" + attachmentPath + "'>" + "<font color='blue'><u>" + Path.DirectorySeparatorChar + Path.GetFileName(attachmentPath) + "</u></font></a>");
                        }

                        else
                        {
                            // Outside "TXT" mode only inline parts and file attachments with an
                            // image content type are written, yet every path is still added to
                            // AttachmentsName.
                            if (attach != null && (attach.IsInline || (attach.IsFile && attach.ContentType.Contains("image"))))
                                attach.Save(attachmentPath, true);

                            p_CreateParam.AttachmentsName.Add(attachmentPath);

                            // Every entry except the last gets a trailing comma.
                            if (attachs == attachments_count - 1)
                                sbAttachmentLinks.Append("<font color='blue'><u>" + fileName + "\n</u></font>");
                            else
                                sbAttachmentLinks.Append("<font color='blue'><u>" + fileName + "\n</u></font>,");
                        }

                        if (attach != null && !string.IsNullOrEmpty(attach.ContentID) && attach.ContentID.Length > 0)
                        {
                            htmlBody = htmlBody.Replace("cid:" + attach.ContentID, attachmentPath);
                        }
                        else
                            if (attach != null && string.Compare(attach.ContentType, 0, "image/", 0,
                               "image/".Length, true) == 0)
                        {

                            htmlBody += string.Format("<hr><img src=\"{0}\">",
                                "'" + attachmentPath + "'");
                        }

                    }

                }

                // Prefixing "Body :" keeps the MailBee HTML body from being empty, so the
                // conversion further down always runs.
                objMessage.BodyHtmlText = objMessage.BodyHtmlText.Insert(0, "Body :");


                // Uses the layout "{0,-12} {1,-46}": the label padded to 12 and the value to 46.
                // StringBuilder.Replace works on the whole builder, which at this point holds only
                // this line, so only quotes in the From value are removed.
                if (!string.IsNullOrEmpty(mailObject.SenderName))
                    EmailData.AppendFormat(getFormattedValue(), "From:", objAsposeMessage.From).Replace("\"","").AppendLine();

                if (!string.IsNullOrEmpty(mailObject.SentOn.ToString()))
                    EmailData.AppendFormat(getFormattedValue(), "SentOn:", mailObject.SentOn.ToString()).AppendLine();

                if (!string.IsNullOrEmpty(mailObject.ReceivedDateTime.ToString()))
                    EmailData.AppendFormat(getFormattedValue(), "ReceivedDateTime:", mailObject.ReceivedDateTime).AppendLine();

                if (!string.IsNullOrEmpty(mailObject.CreationTime.ToString()))
                    EmailData.AppendFormat(getFormattedValue(), "CreationTime:", mailObject.CreationTime).AppendLine();

                if (!string.IsNullOrEmpty(mailObject.FlagStatus.ToString()))
                    EmailData.AppendFormat(getFormattedValue(), "FlagStatus:", mailObject.FlagStatus).AppendLine();

                if (!string.IsNullOrEmpty(toemaillist))
                    EmailData.AppendFormat(getFormattedValue(), "To:", toemaillist).AppendLine();

                if (!string.IsNullOrEmpty(ccemaillist))
                    EmailData.AppendFormat(getFormattedValue(), "Cc:", ccemaillist).AppendLine();

                // The test reads Aspose's Bcc collection while the value printed is the Chilkat
                // list built above.
                if (!string.IsNullOrEmpty(objAsposeMessage.Bcc.ToString()))
                    EmailData.AppendFormat(getFormattedValue(), "Bcc:", bccemaillist).AppendLine();

                if (!string.IsNullOrEmpty(mailObject.Subject))
                    EmailData.AppendFormat(getFormattedValue(), "Subject:", mailObject.Subject).AppendLine();

                if (!string.IsNullOrEmpty(objChilkatMessage.ReturnReceipt.ToString()))
                    EmailData.AppendFormat(getFormattedValue(), "ReturnReceipt:", objChilkatMessage.ReturnReceipt).AppendLine();

                if (!string.IsNullOrEmpty(mailObject.UnRead.ToString()))
                    EmailData.AppendFormat(getFormattedValue(), "Unread:", (mailObject.UnRead)).AppendLine();

                if (!string.IsNullOrEmpty(mailObject.Sensitivity.ToString()))
                    EmailData.AppendFormat(getFormattedValue(), "Sensitivity:", (mailObject.Sensitivity)).AppendLine();

                if (!string.IsNullOrEmpty(objAsposeMessage.IsEncrypted.ToString()))
                    EmailData.AppendFormat(getFormattedValue(), "IsEncrypted:", (objAsposeMessage.IsEncrypted)).AppendLine();

                if (!string.IsNullOrEmpty(objChilkatMessage.SendSigned.ToString()))
                    EmailData.AppendFormat(getFormattedValue(), "SendSigned:", (objChilkatMessage.SendSigned)).AppendLine();

                if (!string.IsNullOrEmpty(objAsposeMessage.Priority.ToString()))
                    EmailData.AppendLine("Delivery Priority: " + objAsposeMessage.Priority.ToString());

                if (!string.IsNullOrEmpty(mailObject.Importance.ToString()))
                    EmailData.AppendFormat(getFormattedValue(), "Importance:", m_objHelper.getImportance(mailObject.Importance.ToString())).AppendLine();


                // attach still refers to the last attachment handled in the loop, so at most one
                // "Attachment Path" line is written.
                if (!string.IsNullOrEmpty(attach?.SavedAs))
                    EmailData.AppendLine("Attachment Path: " + attach.SavedAs);

                // The MailBee HTML, with its "Body :" prefix, is converted to text by the helper
                // using the HTML extension; the blocks below can add further renderings of the
                // body.
                if (!string.IsNullOrEmpty(objMessage.BodyHtmlText))
                    EmailData.AppendFormat("{0,-12}", m_objHelper.getHtmlBodyToTxtFormat(objMessage.BodyHtmlText, p_CreateParam.TempStorageFolderPath, Message.HtmlFileExtension)).AppendLine().AppendLine();

                // When Aspose finds no HTML body, the plain body is also converted, so a
                // plain-text mail can show both this and the MailBee rendering.
                if (string.IsNullOrEmpty(objAsposeMessage.HtmlBody) && !string.IsNullOrEmpty(objAsposeMessage.Body))
                    EmailData.AppendFormat("{0,-12}", m_objHelper.getHtmlBodyToTxtFormat(objAsposeMessage.Body, p_CreateParam.TempStorageFolderPath, Message.HtmlFileExtension)).AppendLine().AppendLine().AppendLine();


                if (string.IsNullOrEmpty(objAsposeMessage.HtmlBody) && !string.IsNullOrEmpty(mailObject.RTFBody))
                    EmailData.AppendFormat("{0,-12}", m_objHelper.getHtmlBodyToTxtFormat(mailObject.RTFBody, p_CreateParam.TempStorageFolderPath, Message.RtfFileExtension)).AppendLine().AppendLine().AppendLine();


                // The raw Aspose body is added unconverted only when there is no HTML, no RTF and
                // Chilkat reports an empty body.
                if (string.IsNullOrEmpty(objAsposeMessage.HtmlBody) && string.IsNullOrEmpty(mailObject.RTFBody) && string.IsNullOrEmpty(objChilkatMessage.Body))
                    EmailData.AppendFormat("{0,-12}", objAsposeMessage.Body).AppendLine().AppendLine().AppendLine();

                // The full Internet header comes last, after every body rendering.
                if (!string.IsNullOrEmpty(objChilkatMessage.Header.ToString()))
                    EmailData.AppendFormat(getFormattedValue(), "Internet Header:", objChilkatMessage.Header).AppendLine();
            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error("EmailTxt->generateEmailTxtWithMailObject :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            { }

            // The out file name is left empty; the caller decides where the text is written.
            return EmailData.ToString();
        }

        private bool writeFileToDisk(string SavedFilePath, bool p_diskFullInfo, string p_strMailContent)
        {
            bool isFileSaved = false;
            // The flag is forced to true, so the argument never stops the write; the break at the
            // end of the loop keeps it to a single attempt.
            p_diskFullInfo = true;
            while (p_diskFullInfo)
            {
                try
                {
                    // WriteAllText creates or overwrites the file, so an existing file at this
                    // path is replaced.
                    File.WriteAllText(SavedFilePath, p_strMailContent);
                    isFileSaved = true;
                }
                catch (Exception exs)
                {
                    Message.m_objLogger.Error("EmailTxt->writeFileToDisk :: ", exs);
                    Message.m_objLogger.Error("StackTrace :: " + exs.StackTrace);
                    // Only an exception whose message contains the English disk-full text raises
                    // eExportDriveFull; other failures are logged and return false.
                    if (exs.Message.Contains("There is not enough space on the disk"))
                    {
                        raiseEvent();
                        isFileSaved = false;
                        break;
                    }
                    else
                    {
                        isFileSaved = false;
                    }
                }
                // Ends the loop after one pass whether or not the write succeeded.
                break;
            }
            return isFileSaved;
        }

        private void raiseEvent()
        {
            // With no subscriber the call does nothing.
            if (eExportDriveFull != null)
                eExportDriveFull();
        }

        private static String getFormattedValue()
        {
            // Labels are left-aligned in 12 characters and values in 46. A longer label such as
            // "ReceivedDateTime:" (17) is not cut, it just gets no padding.
            return "{0,-12} {1,-46}";
        }

        /// <summary>
        /// Changes the file path if length is more than 242 characters
        /// </summary>
        /// <param name="ShortFolderPath">Folder for shortened paths</param>
        /// <param name="DestinationFilePath">Long Destination File Path, replaced by the short one</param>
        /// <returns>Whether the file path was changed</returns>
        public bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath, ref string DestinationFilePath)
        {
            bool fileNameChanged = false;
            string actualPath = DestinationFilePath;
            string fileNameWithoutExt = null;
            string fileExt = null;

            try
            {
                if (!string.IsNullOrEmpty(actualPath))
                {
                    // An existing file gets a new path from the helper before any length check, so
                    // the length test applies to that new path.
                    if (System.IO.File.Exists(actualPath))
                    {
                        DestinationFilePath = m_objHelper.CreateNewFileIfFileExistAlready(actualPath);
                        actualPath = DestinationFilePath;
                    }

                    // The name is taken after the last backslash, and the extension from the last
                    // '.' in the whole path.
                    fileNameWithoutExt = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
                    try
                    {
                        // A name without '.' leaves fileNameWithoutExt as the whole name and fileExt as null, so
                        // no extension is added back.
                        fileNameWithoutExt = fileNameWithoutExt.Substring(0, fileNameWithoutExt.LastIndexOf('.'));
                        fileExt = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                    }
                    catch (Exception E)
                    {
                    }

                    // Same limit as IsLongFilePath: more than 242 characters counts as long, and
                    // only then is the path changed.
                    if (DestinationFilePath.Length > 242)
                        fileNameChanged = true;

                    if (fileNameChanged)
                    {
                        // Without a short folder the file stays in its own folder, and only the
                        // name is trimmed.
                        if (string.IsNullOrEmpty(ShortFolderPath))
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                        else
                        {
                            // The IssueFileFolderName subfolder is created on first use; both
                            // branches point ShortFolderPath at it and report the redirect.
                            if (!Directory.Exists(ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName))
                            {
                                Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName);
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;
                                // ChangedFileName receives the folder, not the final file path.
                                ExportFileInfo objFileInfo = new ExportFileInfo();
                                objFileInfo.OriginalFileName = actualPath;
                                objFileInfo.ChangedFileName = ShortFolderPath;
                                if (eExportFileNameChanged != null)
                                    eExportFileNameChanged(objFileInfo);
                            }

                            else
                            {
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;

                                ExportFileInfo objFileInfo = new ExportFileInfo();
                                objFileInfo.OriginalFileName = actualPath;
                                objFileInfo.ChangedFileName = ShortFolderPath;
                                if (eExportFileNameChanged != null)
                                    eExportFileNameChanged(objFileInfo);

                            }
                        }

                        // The base name is trimmed one character at a time, leaving at least one.
                        // E.g. a 240-character folder and "document" (249 total) trim down to "d",
                        // which gives 242.
                        actualPath = ShortFolderPath.TrimEnd('\\') + "\\" + fileNameWithoutExt;
                        int length = fileNameWithoutExt.Length;
                        if (actualPath.Length > 242)
                        {
                            // The extension is not counted, so the final path can exceed 242 by
                            // its length.
                            while (actualPath.Length > 242)
                            {
                                if (length == 1)
                                {
                                    break;
                                }
                                else
                                {
                                    actualPath = ShortFolderPath.TrimEnd('\\') + "\\" + fileNameWithoutExt.Substring(0, (length - 1));
                                    length = length - 1;
                                }
                            }
                        }
                        else
                            DestinationFilePath = (actualPath + fileExt);


                        string newDestFilePath = actualPath + fileExt;

                        // The shortened name may collide with an existing file, so the helper
                        // supplies another path; otherwise the extension is appended.
                        if (File.Exists(newDestFilePath))
                        {
                            newDestFilePath = m_objHelper.CreateNewFileIfFileExistAlready(newDestFilePath);
                            actualPath = newDestFilePath;
                        }
                        else
                        {
                            actualPath = (actualPath + fileExt);
                        }

                    }
                    else
                    {
                        actualPath = DestinationFilePath;

                    }

                }
                // Writes the result back through the ref parameter; for an empty input the path
                // stays as it was.
                DestinationFilePath = actualPath;
            }
            catch (Exception e)
            {
                Message.m_objLogger.Error("EmailTxt->GetShortFilePathIfExceedsLongPath :: ", e);
                Message.m_objLogger.Error("StackTrace :: " + e.StackTrace);
            }
            // True means the path went over 242 and was rewritten; an exception logs and keeps the
            // flag value reached so far.
            return fileNameChanged;
        }

    }
}
