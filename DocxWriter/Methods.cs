/*
 * Converts a mail message into a Word-family document (docx, doc or rtf) and saves the message's
 * attachments beside it. A set of path helpers keeps output paths unique and under a length limit.
 * ConvertEmail picks the target path from the export type and gives it a "(n)" suffix if it is
 * taken. It then renders the message to HTML and converts it through ConverthtmlToDocument, and on
 * success walks the MIME attachments through getAttachment and SaveAllAttachmentsToDestFolder.
 * Paths that grow too long are moved into an issue folder under a short folder path and cut one
 * character at a time; ProcessLongPath records the moved path in the shared static
 * MessageClass.IssueFilePath. Most methods catch and log or swallow their exceptions and return
 * null, false or a partly built value instead of throwing.
 */
namespace DocxWriter
{
    #region Import
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Threading;
    using System.IO;
    using MailBee.Mime;
    using Chilkat;
    using System.Windows.Forms;
    using System.Data;
    using DocumentFormat.OpenXml.Packaging;
    using DocumentFormat.OpenXml.Wordprocessing;
    using System.Text;
    using TORTEZA.Writer.SysWriterCommon;
    using DocumentFormat.OpenXml;
    using System.ComponentModel;
    using TORTEZA.Writer;
    using System.Linq;
    using global::DocxWriter.common;
    using CreateParams = TORTEZA.Writer.CreateParams;
    #endregion

    /// <summary>
    /// Holds the conversion and path helpers. An instance carries the encoding field that
    /// AssigningBody uses for text and HTML bodies, and an auto-reset event created in the
    /// constructor.
    /// </summary>
    internal class Methods
    {
        #region delegate
        public delegate void ExportDriveFullInfo();
        public event ExportDriveFullInfo eDriveFullInfo;

        /// <summary>
        /// Raised by GetValidPathName when a path over the length limit has no short folder to move
        /// into; the argument carries the path as first built and the path finally returned.
        /// </summary>
        public delegate void ExportFileNameChanged(ExportFileInfo p_exportFileNameChangedInfo);
        public event ExportFileNameChanged onExportFileNameChanged;
        #endregion
        #region Declarations
        /// <summary>
        /// Created unsignalled in the constructor; it stays null if creating it throws.
        /// </summary>
        public AutoResetEvent m_objAutoReset;
        /// <summary>
        /// Encoding that AssigningBody uses to turn TEXT and HTML bodies into bytes; the
        /// constructor sets it to null.
        /// </summary>
        Encoding f_objEncoding;
        string From_emailadress;
        string Subject;
        #endregion
        #region Constructor
        /// <summary>
        /// Constructor of class 
        /// </summary>
        public Methods()
        {
            // Both fields are reset first, so if creating the event throws they are left null
            // instead of an exception escaping the constructor.
            m_objAutoReset = null;
            f_objEncoding = null;
            try
            {
                m_objAutoReset = new AutoResetEvent(false);
            }
            catch (Exception)
            {
            }

        }

        #endregion

        #region login css
        /// <summary>
        /// Writes a stylesheet whose selectors name the ids of the header table, the header rows,
        /// captions and texts, the message body and the attachment table. Only the body rule sets
        /// anything, a Calibri or sans-serif font; the other rule sets are empty and only list the
        /// selectors. Passing false to CreateFile means a stylesheet already at that path is left
        /// untouched.
        /// </summary>
        internal void createCSSFile(string path)
        {
            #region ini Contents
            string Contents = @"body {
  font-family: Calibri, Sans-serif;
}
hr {
  
}
#header_table, #image_table {

}
#empty_cell {

}
#from_row, #header_row_odd {
  
}
#to_row, #header_row_even {

}
#cc_row {

}
#bcc_row {

}
#date_row {

}
#subject_row {

}
#attach_row {

}
#from_caption, #to_caption, #cc_caption, #bcc_caption, #date_caption, #subject_caption, #attach_caption {

}
#from_text, #to_text, #cc_text, #bcc_text, #date_text, #subject_text, #attach_text {

}
#msg_body {

}
#attach_table {

}";
            #endregion
            CreateFile(path, Contents, false);
        }

        #region createFile
        /// <summary>
        /// Creates a new file or over writes the existing file
        /// </summary>
        /// <param name="FilePath">Path of the file to create</param>
        /// <param name="Contents">Contents to be written in the file</param>
        /// <param name="OverwriteFileIfExists">Pass bool if the file presence flag</param>
        
        internal void CreateFile(string FilePath, string Contents, bool OverwriteFileIfExists)
        {
            // Any IO failure, such as a missing parent folder or denied access, is swallowed, so
            // the caller cannot tell whether the file was written.
            try
            {
                // With the flag false an existing file keeps its contents; with true it is
                // replaced by Contents.
                if (!OverwriteFileIfExists)
                {
                    if (!(File.Exists(FilePath)))
                    {
                        File.WriteAllText(FilePath, Contents);
                    }
                }
                else
                {
                    File.WriteAllText(FilePath, Contents);
                }
            }
            catch (Exception)
            {


            }
            finally
            {
                // Clearing the parameters only drops the local references; the caller's strings
                // are not affected.
                FilePath = null;
                Contents = null;
            }
        }

        #endregion
        #endregion
        #region RemoveInvalidCharsFromFileName
        /// <summary>
        /// This function is used to remove all invalid charaters from file name
        /// </summary>
        /// <param name="filename">filename in which invalid chars should be removed</param>
        /// <returns></returns>
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            // Each character the platform reports as invalid in a file name is replaced by an
            // underscore. On Windows this includes both slash kinds, the colon and the question
            // mark, so "a:b?c" becomes "a_b_c". A null filename makes Replace throw; the exception
            // is caught and null is returned.
            string sanitisedNamePart = filename;
            try
            {
                foreach (char c in Path.GetInvalidFileNameChars())
                {
                    sanitisedNamePart = sanitisedNamePart.Replace(c, '_');
                }
            }
            catch (Exception)
            {
            }
            return sanitisedNamePart;
        }
        #endregion

        #region CreateFolder
        /// <summary>
        /// This function creates folders if does not exists and returns the created folder path
        /// </summary>
        /// <param name="PathToCreateFolderIn">parent path where the child folder to be created</param>
        /// <param name="FolderName">Folder Name</param>
        /// <returns>Either Created or Existing Folder Path</returns>
        #region CreateFolder
        internal string CreateFolder(string PathToCreateFolderIn, string FolderName, out bool FolderCreated)
        {
            // Returns the combined path whether the folder was just made or already existed.
            // FolderCreated is true in both cases and false only when an exception was logged, in
            // which case null is returned.
            string ret = null;
            FolderCreated = false;
            try
            {
                // Path.Combine returns FolderName alone when FolderName is itself a rooted path,
                // so the parent is then ignored.
                string pathtoCreate = Path.Combine(PathToCreateFolderIn, FolderName);
                if (!Directory.Exists(pathtoCreate))
                {
                    Directory.CreateDirectory(pathtoCreate);
                    ret = pathtoCreate;
                    FolderCreated = true;
                }
                else
                {
                    ret = pathtoCreate;
                    FolderCreated = true;
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->CreateFolder :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                PathToCreateFolderIn = null;
                FolderName = null;
            }
            return ret;
        }
        #endregion
        #endregion
        #region ValidateParameters
        /// <summary>
        /// Validates the input parameters 
        /// </summary>
        /// <param name="DestinationFolderPath">Destination Folder path</param>
        /// <param name="DestinationFileName">Destination file name</param>
        /// <param name="objGenericMsgItem">generic message object</param>
        /// <returns>true/false</returns>
        internal bool ValidateParameters(string DestinationFolderPath, string DestinationFileName, TORTEZA.SysMessagingItems.GenericMessageItem objGenericMsgItem)
        {
            // Starts true, and each failing check sets it false without returning early. All three
            // checks always run, and any single empty path or a null item gives false.
            bool ValidParameters = true;
            try
            {
                if (string.IsNullOrEmpty(DestinationFolderPath))
                {
                    ValidParameters = false;
                }

                if (string.IsNullOrEmpty(DestinationFileName))
                {
                    ValidParameters = false;
                }

                if (objGenericMsgItem == null)
                {
                    ValidParameters = false;
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                DestinationFolderPath = null;
                DestinationFileName = null;
                objGenericMsgItem = null;
            }
            return ValidParameters;
        }
        #endregion
        #region GetValidPathName
        /// <summary>
        /// This function is used to deal with the files/attachment names which are 
        /// exceeding the max file path  
        /// </summary>
        /// <param name="DestinationFolderPath">Destination Folder path</param>
        /// <param name="DestinationFileName">Destination file name</param>
        /// <param name="ShortFolderPath">Short Folder Path</param>
        /// <returns>file path</returns>
        internal string GetValidPathName(string DestinationFolderPath, string DestinationFilePath, string ShortFolderPath, bool saveAttachInNativeFormat, bool SaveFileDirectlyInShortFolderPath,out bool FileNameChanged)
        {
            // Builds a cleaned destination path and decides whether it must be moved into the
            // short folder. The returned path and the FileNameChanged flag tell the caller where
            // the file will actually go.
            string DestFileExt = string.Empty;
            string currFileName = string.Empty;
            string newDestPath = string.Empty;
            string OrigFileName = string.Empty;
            string OriginalFilePath = string.Empty;
            string DirectoryPath = string.Empty;
            int loopcount = 0;
            FileNameChanged = false;
            try
            {

                // The whole path is cleaned first and then split at its last dot and last
                // backslash. For example, "C:\out\Re: hi?.docx" becomes "C:\out\Re_ hi_.docx",
                // giving extension ".docx", folder "C:\out" and base name "Re_ hi_". A path with
                // no dot makes LastIndexOf return -1, so Substring throws; the exception is
                // swallowed and an empty string is returned.
                DestinationFilePath = RemoveInvalidCharsFromFilePath(DestinationFilePath);
                DestFileExt = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf("."));
                currFileName = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
                DirectoryPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf("\\"));
                OrigFileName = currFileName.Substring(0, currFileName.LastIndexOf('.')).Trim();
                // Dots at either end of the base name are trimmed before the extension is added
                // back. For example, "report..docx" first yields "report." and then "report", so
                // the result is "report.docx" rather than "report..docx".
                OrigFileName = OrigFileName.Trim(new char[] { '.' });
                OrigFileName = RemoveInvalidCharsFromFileName(OrigFileName);
                string originalFileName = currFileName;
                if (DestFileExt.ToLower() == ".html" || DestFileExt.ToLower() == ".htm")
                {
                    newDestPath = DirectoryPath + "\\" + OrigFileName + DestFileExt;
                }
                else
                {
                    newDestPath = DirectoryPath + "\\" + OrigFileName + DestFileExt;
                }
                // Saved before any move so the name-changed event can report the path as first
                // built.
                string originalFilePath = newDestPath;
                // The file goes through ProcessLongPath into the issue folder, whatever its
                // length, when SaveFileDirectlyInShortFolderPath is set or the target folder does
                // not exist. Otherwise only paths over 254 characters, as judged by
                // IsLongFilePath, are moved.
                if (!SaveFileDirectlyInShortFolderPath)
                {
                    if (CheckIfFolderIsPresent(newDestPath))
                    {
                        bool isLongPath = false;
                        isLongPath = IsLongFilePath(newDestPath);
                        if (isLongPath)
                        {
                            FileNameChanged = true;
                            if (IsLongFilePath(newDestPath))
                            {
                                // With no short folder, the long path is returned unchanged and
                                // subscribers are notified through onExportFileNameChanged; both
                                // names in the event are then the same path.
                                if (!string.IsNullOrEmpty(ShortFolderPath))
                                {
                                    newDestPath = ProcessLongPath(ShortFolderPath, newDestPath, DestFileExt, saveAttachInNativeFormat);
                                }
                                else
                                {
                                    ExportFileInfo objinfo = new ExportFileInfo();
                                    objinfo.OriginalFileName = originalFilePath;
                                    objinfo.ChangedFileName = newDestPath;
                                    onExportFileNameChanged?.Invoke(objinfo);
                                }

                            }
                            else
                            {
                                ExportFileInfo objinfo = new ExportFileInfo();
                                objinfo.OriginalFileName = originalFilePath;
                                objinfo.ChangedFileName = newDestPath;
                                onExportFileNameChanged?.Invoke(objinfo);
                            }
                        }
                    }
                    else
                    {
                        FileNameChanged = true;
                        newDestPath = ProcessLongPath(ShortFolderPath, newDestPath, DestFileExt, saveAttachInNativeFormat);
                    }

                }
                else
                {
                    FileNameChanged = true;
                    newDestPath = ProcessLongPath(ShortFolderPath, newDestPath, DestFileExt, saveAttachInNativeFormat);
                }

            }
            catch (Exception)
            {

            }
            return newDestPath;
        }
        #endregion

        #region GetShortFilePath
        /// <summary>
        /// This function is used to retrun shortened path of the input path
        /// </summary>
        /// <param name="ShortFolderPath">shortened file path</param>
        /// <param name="FileNameWithoutExtension">file name which need to be trimmed</param>
        /// <returns>shortened file path</returns>
        internal string GetShortFilePath(string ShortFolderPath, string FileNameWithoutExtension, string FileExtension)
        {
            // Builds folder plus name without extension. While that exceeds 242 characters, it
            // cuts one character off the end of the name, always keeping at least one. For
            // example, a 230-character folder and a 20-character name give 251 characters, so 9
            // are cut and an 11-character name remains. The extension is added only at the end, so
            // the result can exceed 242 by the extension's length.
            string ret = null;
            try
            {
                ret = ShortFolderPath.TrimEnd('\\') + "\\" + FileNameWithoutExtension;
                int length = FileNameWithoutExtension.Length;
                if (ret.Length > 242)
                {
                    while (ret.Length > 242)
                    {
                        if (length == 1)
                        {
                            break;
                        }
                        else
                        {
                            ret = ShortFolderPath.TrimEnd('\\') + "\\" + FileNameWithoutExtension.Substring(0, length - 1);
                            length = length - 1;
                        }
                    }
                }
                else
                {
                    // Already short enough: returned at once, skipping the uniqueness check below.
                    return ret + FileExtension;
                }

                #region Continous truncation
                //After Executing above step, the file path length will be <= 242 char.
                //Update the file path with file name and check if its already present, if present then
                //get the new file name,
                //if the new file name exceeds the path length then take the file name from the path and 
                //truncate it by removing 
                string OrigFileName = ret.Substring(ret.LastIndexOf("\\") + 1);
                string orig = OrigFileName;
                // The truncated name may match an existing file. GetNewFileName finds a free "(n)"
                // variant in the same folder and returns a bare file name with extension, which is
                // compared with the truncated name to learn whether a suffix was added.
                string NewFilePath = GetNewFileName(ret + FileExtension,false);
                bool isFileRenamed = false;
                if (OrigFileName + FileExtension != NewFilePath)
                {
                    isFileRenamed = true;
                }
                string shortDirPath = ret.Substring(0, ret.LastIndexOf("\\"));
                string currFileName = NewFilePath.Substring(0, NewFilePath.LastIndexOf(FileExtension));
                ret = shortDirPath.TrimEnd('\\') + "\\" + currFileName;
                // The "(n)" suffix can push the path back over 242 characters. When it does and a
                // suffix was added, the suffix is placed on the truncated name shortened by the
                // suffix's length.
                if (ret.Length > 242)
                {
                    if (isFileRenamed)
                    {
                        string underscoreAndCount = NewFilePath.Substring(NewFilePath.LastIndexOf("("), NewFilePath.LastIndexOf(")"));
                        string actualFilename = orig;
                        // When the name is no longer than the suffix, the truncated name without
                        // any suffix is kept.
                        if (orig.Length <= underscoreAndCount.Length)
                        {

                        }
                        else
                        {
                            actualFilename = orig.Substring(0, orig.Length - underscoreAndCount.Length);
                            actualFilename += underscoreAndCount;
                        }
                        ret = shortDirPath.TrimEnd('\\') + "\\" + actualFilename;
                    }
                    else
                    {
                        // Reached only when truncation stopped at a one-character name and no
                        // suffix was needed; the path is returned as built, still over the limit.
                        return ret + FileExtension;
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetShortFilePath :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            finally
            {
                ShortFolderPath = null;
                FileNameWithoutExtension = null;
            }
            // On an exception ret keeps its last value and the extension is still appended. A null
            // ShortFolderPath throws before ret is first set, so the result is then just
            // FileExtension.
            return ret + FileExtension;
        }
        #endregion

        #region ProcessLongPath
        /// <summary>
        /// This function is used to Process the long file path
        /// create issue folder
        /// process path
        /// </summary>
        /// <param name="ShortFolderPath">Short folder path</param>
        /// <param name="FilePath">File path to be processed</param>
        /// <param name="Extension">File type extension</param>
        /// <param name="saveAttachInNativeFormat">bool flag to save attachment in native format</param>
        /// <returns>returns long processed path file path</returns>
        private string ProcessLongPath(string ShortFolderPath, string FilePath, string Extension, bool saveAttachInNativeFormat)
        {
            // Moves a path into the issue folder. CreateIssueFileFolder resolves the folder,
            // GetNewFileName picks a free name there, and GetShortFilePath cuts the path to the
            // length limit. MessageClass.IssueFilePath is assigned twice, first the plain target
            // and then the uniquely named one, so it ends holding the unique name before any
            // truncation.
            string FolderNameTemp = null;
            string retFilePath = FilePath;

            try
            {
                ExportFileInfo fileinfo = new ExportFileInfo();
                fileinfo.OriginalFileName = retFilePath;

                ShortFolderPath = CreateIssueFileFolder(ShortFolderPath, retFilePath);
                FolderNameTemp = retFilePath.Substring(retFilePath.LastIndexOf("\\") + 1).Trim();
                MessageClass.IssueFilePath = ShortFolderPath + "\\" + FolderNameTemp;

                string NewFileName = GetNewFileName(MessageClass.IssueFilePath, saveAttachInNativeFormat);
                MessageClass.IssueFilePath = ShortFolderPath + "\\" + NewFileName;
                //Get file name without extension
                string FileNameWithoutExtension = GetFileNameWithoutExtension(NewFileName);
                // The extension passed in, not the one on the new name, is what GetShortFilePath
                // puts back on.
                retFilePath = GetShortFilePath(ShortFolderPath, FileNameWithoutExtension, Extension);
                fileinfo.ChangedFileName = retFilePath;
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MailToPDFConvertor Class -> GetValidPathName() :: " + ex.Message); ;
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);

            }
            // On an exception the incoming FilePath is returned unchanged.
            return retFilePath;
        }
        #endregion

        #region CreateIssueFileFolder
        /// <summary>
        /// This function will create issue file folder if doesn't exists in Shortfolder path recieved.
        /// </summary>
        /// <param name="ShortFolderPath">shortened folder path</param>
        /// <param name="DestinationFilePath">longer file path</param>
        /// <returns>The Newly created or existing Issue file folder</returns>
        internal string CreateIssueFileFolder(string ShortFolderPath, string DestinationFilePath)
        {
            // With no short folder, the destination file's own directory is returned and nothing
            // is created. Otherwise the subfolder named by MessageClass.IssueFileFolderName is
            // created under the short folder if needed, and its path is returned. Trailing
            // backslashes on the short folder are trimmed so exactly one separator joins the two,
            // e.g. "D:\s\" gives "D:\s\" followed by the folder name.
            string path = null;
            try
            {
                if (string.IsNullOrEmpty(ShortFolderPath))
                {
                    ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                }

                else
                {
                    if (!Directory.Exists(ShortFolderPath.TrimEnd('\\') + "\\" + MessageClass.IssueFileFolderName))
                    {
                        Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + "\\" + MessageClass.IssueFileFolderName);
                        ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + MessageClass.IssueFileFolderName;
                    }
                    else
                    {
                        ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + MessageClass.IssueFileFolderName;
                    }
                }
                path = ShortFolderPath;

            }
            catch (IOException ex)
            {
                // Every IOException, disk full or not, is swallowed here and leaves path null;
                // only other exceptions reach the logger.
                if (ex.Message.Contains("There is not enough space on the disk"))
                {

                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->CreateIssueFileFolder :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            finally
            {
                DestinationFilePath = null;
            }
            return path;
        }
        #endregion
       
        #region ConverthtmlToDocument
        /// <summary>
        /// Renders the message as HTML and saves it as a document at the destination path.
        /// </summary>
        /// <param name="SavedFilePath">saved file path</param>
        /// <param name="objParam">writer parameters holding the message</param>
        /// <param name="DestPath">destination document path</param>
        /// <returns>true if the document was converted</returns>
        /// 
        internal bool ConverthtmlToDocument(string SavedFilePath, CreateParams objParam, string DestPath)
        {
            // Runs the HTML writer on the message inside a uniquely suffixed temporary folder. It
            // then converts objParam.HtmlContent straight to DestPath when the license check
            // passes, and deletes the temporary folder. Returns true only when that conversion
            // call completed without throwing.
            string path = string.Empty;
            path = Path.GetDirectoryName(Application.ExecutablePath) + "\\Mail_template.dotx";
            CreateWriterParams objCWparams = new CreateWriterParams();
            objCWparams.objMode = Mode.FullMode;
            HtmlWriter2.HTMLWriter2Factory objHWFactory = new HtmlWriter2.HTMLWriter2Factory();
            HtmlWriter2.HtmlWriter2 objwriter = (HtmlWriter2.HtmlWriter2)objHWFactory.CreateInstance(objCWparams);
            Random rand = null;
            string tempFolderPath = string.Empty;
            TORTEZA.SysMessagingItems.Folder objMsgFolder = null;
            bool chkConvertdoc = false;
            try
            {
                rand = new Random();
                // A random number in parentheses is appended to the temp path and written back
                // into objParam, e.g. "C:\tmp\work" becomes "C:\tmp\work(1234567)". The writer and
                // the cleanup below then share one fresh folder. Because objParam keeps the
                // suffixed value, a second call with the same objParam appends again, as in
                // "work(123)(456)".
                tempFolderPath = objParam.TempStorageFolderPath + "(" + rand.Next().ToString() + ")";
                objParam.TempStorageFolderPath = null;
                objParam.TempStorageFolderPath = tempFolderPath;
                // Creation is tried here and again below if the directory is still missing; IO
                // errors from both attempts are ignored.
                if (!File.Exists(tempFolderPath))
                {
                    try
                    {
                        Directory.CreateDirectory(tempFolderPath);
                    }
                    catch (IOException oex)
                    {

                    }
                }
                tempFolderPath = objParam.TempStorageFolderPath;

                if (!Directory.Exists(tempFolderPath))
                {
                    try
                    {
                        Directory.CreateDirectory(tempFolderPath);
                    }
                    catch (IOException oex)
                    {

                    }

                }
                try
                {

                    // The writer gets a null folder and the parameter set holding the message and
                    // the new temporary folder; HtmlContent is checked only after this call.
                    objwriter.AddItem(objMsgFolder, objParam);
                    if (objParam.HtmlContent != null)
                    {
                        // With an invalid license the conversion is skipped and false is returned.
                        if (new DocxManager().isValidateLicense())
                        {
                           // The converter takes the HTML text, "." as the base for resolving
                           // relative references, DOC save options and the output path.
                           Aspose.Html.Converters.Converter.ConvertHTML(objParam.HtmlContent, ".", new Aspose.Html.Saving.DocSaveOptions(), DestPath);
                           chkConvertdoc = true;
                        }
                        // HtmlContent is cleared whether or not the license allowed conversion, so
                        // the rendered HTML is not carried into a later use of the same objParam.
                        objParam.HtmlContent = null;
                    }
                    // The temporary folder is deleted recursively whether or not conversion
                    // happened; a failed delete is ignored.
                    if (Directory.Exists(tempFolderPath))
                    {
                        try
                        {
                            Directory.Delete(tempFolderPath, true);
                        }
                        catch (Exception)
                        {

                        }
                    }


                }
                catch (Exception ex)
                {
                    // Failures while rendering or converting are logged here and leave the result
                    // false.
                    MessageClass.ObjLogger.Error("Methods->WriteTemplate :: " + ex.Message);
                    MessageClass.ObjLogger.Error("StackTrace ::" + ex.StackTrace);
                }

            }
            finally
            {

            }
            return chkConvertdoc;
        }

        #endregion

        #region ConvertEmail
        /// <summary>
        /// Convert Email to DOC
        /// </summary>
        /// <param name="p_SourceFilePath">source message file path</param>
        /// <param name="objParam">writer parameters</param>
        /// <param name="SavedFilePath">saved file path</param>
        /// <param name="p_ExportType">document type to export</param>
        /// <param name="p_diskFullInfo">disk full flag</param>
        /// <returns>true if the message was converted</returns>
        internal bool ConvertEmail(string p_SourceFilePath, CreateParams objParam, out string SavedFilePath, string p_ExportType, bool p_diskFullInfo)
        {

            string tempstoragefolderpath = objParam.TempStorageFolderPath;

            bool diskspaceinfo = false;
            SavedFilePath = string.Empty;
            bool Success = false;
            string DestPath = string.Empty;
            string htmltext = string.Empty;
            string AttachName = string.Empty;
            string DestPath_temp = string.Empty;
            TORTEZA.SysMessagingItems.Folder objMsgFolder = null;
            // objGenericMsgItem must be a Mail or null. Any other type throws InvalidCastException
            // here, before the try block, so that exception leaves the method.
            TORTEZA.SysMessagingItems.Mail objMail = (TORTEZA.SysMessagingItems.Mail)objParam.objGenericMsgItem;
            Chilkat.Email objChilkatEmail = new Chilkat.Email();
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            MailToRtfConverter objconvert = null;
            List<string> sourceAtch = new List<string>();
            FileStream fstream = null;
            TORTEZA.SysMessagingItems.Mail Mail_item = (TORTEZA.SysMessagingItems.Mail)objParam.objGenericMsgItem;
            CreateWriterParams objCWparams = new CreateWriterParams();
            objCWparams.objMode = Mode.FullMode;

            try
            {

                #region create document file
                // DocumentType maps the export-type key to a .docx, .doc or .rtf path in the
                // destination folder; an unrecognised key leaves DestPath_temp empty.
                DestPath_temp = DocumentType(objParam, p_ExportType, DestPath_temp);
                // An existing file is never overwritten. The path gets a "(n)" suffix, and the new
                // base name is written back to objParam so the attachment folder built later
                // matches it. For example, with "Report.docx" present, the output is
                // "Report(1).docx" and attachments go under "Report(1)".
                if (File.Exists(DestPath_temp))
                {
                    DestPath_temp = GetNewFilePathIfFileAlreadyExists(DestPath_temp, false);
                    objParam.DestinationFileNameWithoutExtension = GetFileNameWithoutExtension(DestPath_temp);
                }
                // The same path is passed as both saved path and destination; the document is
                // written to the destination argument.
                Success = ConverthtmlToDocument(DestPath_temp, objParam, DestPath_temp);
                if (Success)
                {
                    SavedFilePath = DestPath_temp;
                    // Attachments are extracted only after a successful conversion. Their outcome
                    // does not change the result: if getAttachment throws, the exception is logged
                    // and Success stays true.
                    getAttachment(p_SourceFilePath, Mail_item, objParam, p_diskFullInfo);
                }
                #endregion

            }
            catch (Exception ex)
            {

                MessageClass.ObjLogger.Error("DOCMethodClass ->ConvertEmailToDoc", ex);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            finally
            {
                // The outcome is logged at Error level with the message subject, for both success
                // and failure.
                if (Success)
                {
                    if (objParam.objGenericMsgItem != null)
                    {
                        TORTEZA.SysMessagingItems.Mail objEmail = (TORTEZA.SysMessagingItems.Mail)objParam.objGenericMsgItem;
                        MessageClass.ObjLogger.Error("MAIL SUCCESS ->" + objEmail.Subject);
                    }
                }
                else
                {
                    if (objParam.objGenericMsgItem != null)
                    {
                        TORTEZA.SysMessagingItems.Mail objEmail = (TORTEZA.SysMessagingItems.Mail)objParam.objGenericMsgItem;
                        MessageClass.ObjLogger.Error("MAIL FAILED ->" + objEmail.Subject);
                    }
                }

            }
            return Success;
        }

        /// <summary>
        /// Reloads the source file with MailBee to get its MIME attachments and saves each one
        /// through SaveAllAttachmentsToDestFolder. An attachment named exactly "winmail.dat" is
        /// skipped. The loop count starts from the item's own attachment list but is replaced by
        /// the MIME count whenever that is non-zero.
        /// </summary>
        private void getAttachment(string p_SourceFilePath, TORTEZA.SysMessagingItems.Mail objMail, CreateParams objParam, bool p_diskFullInfo)
        {
            int Totalcount;
            MailBee.Mime.MailMessage objMimeMail = null;
            MailBee.Mime.Attachment objattach = null;
            objMimeMail = new MailBee.Mime.MailMessage();
            objMimeMail.LoadMessage(p_SourceFilePath);
            ArrayList attachmentLists = new ArrayList();
            // The item's attachment list is wrapped in a one-element ArrayList and taken straight
            // back out, so itemAttachments is that same list cast to ArrayList.
            attachmentLists.Add(objMail.Attachments);
            ArrayList itemAttachments = (ArrayList)attachmentLists[0];
            Totalcount = 0;
            AttachmentCollection Attach = objMimeMail.Attachments;
            if (itemAttachments != null && itemAttachments.Count > 0)
                Totalcount = itemAttachments.Count;
            // When both lists have entries the MIME count wins; e.g. 3 item attachments and 2 MIME
            // attachments give 2 iterations.
            if (Attach != null && Attach.Count > 0)
                Totalcount = Attach.Count;
            TORTEZA.SysMessagingItems.Attachment objItemAttachment = null;
            if (Totalcount > 0)
            {
                for (int cnt = 0; cnt < Totalcount; cnt++)
                {
                    string attachmentname = null;
                    // Totalcount equals the MIME count whenever that is non-zero, so this index
                    // stays within the MIME collection.
                    if (Attach.Count > 0 && Attach.Count > cnt)
                        objattach = Attach[cnt];
                    string ext = Path.GetExtension(objattach.Filename);
                    // A missing file name falls back to "Attach".
                    if (!string.IsNullOrEmpty(objattach.Filename))
                        attachmentname = objattach.Filename;
                    else
                        attachmentname = "Attach";


                    if ((Path.GetExtension(objattach.Filename) == null) || (Path.GetExtension(objattach.Filename) == ""))
                    {
                        if ((ext != null) && (attachmentname != null))
                        {
                            if (!string.IsNullOrEmpty(attachmentname))
                            {
                                if (string.IsNullOrEmpty(Path.GetExtension(attachmentname)) && !string.IsNullOrEmpty(ext))
                                    attachmentname += ext;
                            }
                            else
                                attachmentname = "Attach.eml";

                        }
                    }

                    // The comparison is ordinal and case-sensitive, so only the exact name
                    // "winmail.dat" is skipped.
                    if (string.Compare(attachmentname, "winmail.dat") == 0)
                    {

                    }
                    else
                    {
                        string dotext = Path.GetExtension(objattach.Filename);
                        string attachname;
                        // Names whose length minus 4 exceeds 100 are cut to their first 96
                        // characters plus the text from the last dot. For example, a 120-character
                        // name ending ".pdf" gives 116 > 100, so it becomes 96 characters followed
                        // by ".pdf", 100 in all.
                        if ((attachmentname.Length - 4) > 100)
                        {
                            string attachfilenamelen = attachmentname;
                            string dotextstr = string.Empty;
                            if (attachfilenamelen.Contains("."))
                                dotextstr = attachfilenamelen.Substring(attachfilenamelen.LastIndexOf("."));
                            attachmentname = attachmentname.Substring(0, 96) + dotextstr;
                        }
                        attachname = string.Format("{0}\\{1}", "tempFolder", attachmentname);
                        // The name built above is not passed on. SaveAllAttachmentsToDestFolder
                        // names the file from the attachment itself, and its out value replaces
                        // attachname.
                        SaveAllAttachmentsToDestFolder(objParam, out attachname, objattach, p_diskFullInfo);
                    }
                }
            }
        }
        #endregion

        #region

        /// <summary>
        /// Saves one attachment into a folder named after the exported document's base name inside
        /// the destination folder, e.g. "D:\out\Report(1)\invoice.pdf". The path is cleaned,
        /// shortened and de-duplicated first. p_AttachName receives a name relative to that
        /// folder's parent, such as "Report(1)\invoice.pdf".
        /// </summary>
        private bool SaveAllAttachmentsToDestFolder(CreateParams p_Params, out string p_AttachName, MailBee.Mime.Attachment p_attach, bool p_diskFullInf)
        {
            p_diskFullInf = true;
            bool diskfullinfo = true;
            string destinationFolder = null;
            p_AttachName = null;
            string strattachmentcreatedpath = null;
            string attachcreatepath = null;
            bool IsLongPath = false;

            try
            {

                // The flag is forced true above, and every path through the body ends in a break,
                // so the body runs exactly once.
                while (p_diskFullInf)
                {
                    try
                    {
                        try
                        {
                            destinationFolder = p_Params.DestinationFolderPath.TrimEnd('\\');
                            attachcreatepath = destinationFolder + "\\" + p_Params.DestinationFileNameWithoutExtension;
                            // A folder path over 242 characters is moved under the issue folder of
                            // the short folder path and cut to fit before it is cleaned and
                            // created.
                            IsLongPath = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref attachcreatepath);
                            attachcreatepath = RemoveInvalidCharsFromFilePath(attachcreatepath);
                            if (!Directory.Exists(attachcreatepath))
                            {
                                Directory.CreateDirectory(attachcreatepath);
                            }
                        }
                        catch (IOException ex2)
                        {
                            // An IO error while creating the folder is swallowed, and the save
                            // below is still attempted into the path computed above.
                            bool diskfullcheck = true;
                            int iDiskFull = System.Runtime.InteropServices.Marshal.GetHRForException(ex2) & 65535;
                        }
                        catch (Exception)
                        {
                            // Any other failure falls back to an "Attach" folder directly inside
                            // the destination folder.
                            attachcreatepath = p_Params.DestinationFolderPath.TrimEnd('\\') + "\\Attach";
                            if (!Directory.Exists(attachcreatepath))
                                Directory.CreateDirectory(attachcreatepath);
                        }
                        if (p_attach != null)
                        {
                            // The attachment's Name is preferred over its Filename; with neither,
                            // the file is called "Attachment".
                            if (!string.IsNullOrEmpty(p_attach.Name))
                                strattachmentcreatedpath = attachcreatepath + "\\" + RemoveInvalidCharsFromFileName(p_attach.Name);
                            else if (!string.IsNullOrEmpty(p_attach.Filename))
                                strattachmentcreatedpath = attachcreatepath + "\\" + RemoveInvalidCharsFromFileName(p_attach.Filename);
                            else
                                strattachmentcreatedpath = attachcreatepath + "\\Attachment";

                            strattachmentcreatedpath = RemoveInvalidCharsFromFilePath(strattachmentcreatedpath);
                            // The full file path gets the same length check as the folder, so a
                            // long name can move the file alone into the issue folder.
                            IsLongPath = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref strattachmentcreatedpath);
                            // A second attachment of the same name gets a "(n)" suffix, so the
                            // overwrite flag below never replaces an earlier one.
                            if (File.Exists(strattachmentcreatedpath))
                                strattachmentcreatedpath = GetNewFilePathIfFileAlreadyExists(strattachmentcreatedpath, false);
                            p_attach.Save(strattachmentcreatedpath, true);
                            // The saved file's folder is reduced to its last component, e.g.
                            // "D:\out\Report(1)" gives "Report(1)".
                            attachcreatepath = Path.GetDirectoryName(strattachmentcreatedpath);
                            strattachmentcreatedpath = attachcreatepath.Remove(0, attachcreatepath.LastIndexOf("\\") + 1);
                            // For any folder other than "CDTPL" the out name is that folder name
                            // plus the cleaned attachment name. For "CDTPL" with a Name set, the
                            // full folder path is used instead.
                            if (strattachmentcreatedpath != "CDTPL")
                            {
                                if (!string.IsNullOrEmpty(p_attach.Name))
                                    p_AttachName = strattachmentcreatedpath + "\\" + RemoveInvalidCharsFromFileName(p_attach.Name);
                                else
                                    p_AttachName = strattachmentcreatedpath + "\\" + RemoveInvalidCharsFromFileName(p_attach.Filename);
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(p_attach.Name))
                                    p_AttachName = attachcreatepath + "\\" + RemoveInvalidCharsFromFileName(p_attach.Name);
                                else
                                    p_AttachName = strattachmentcreatedpath + "\\" + RemoveInvalidCharsFromFileName(p_attach.Filename);

                            }
                        }
                        break;
                    }
                    catch (Exception ex)
                    {
                        // Any failure in the save, disk full or not, ends the loop, leaving
                        // p_AttachName null unless it was already set.
                        string errormsg = ex.Message;
                        if (errormsg.Contains("There is not enough space on the disk"))
                        {
                            break;
                        }
                        break;
                    }
                }

            }
            catch (Exception)
            {
                // Inner failures are all caught inside the loop, so a failed save still returns
                // true; false comes only from an exception escaping the loop.
                diskfullinfo = false;
            }
            return diskfullinfo;
        }

        #region
        /// <summary>
        /// This function is used to get the filename if file already exists
        /// </summary>
        /// <param name="p_filepath"></param>
        /// <returns></returns>
        private string GetFileNameifAlreadyExists(string p_filepath)
        {
            // Returns a full path in the same folder whose file name is not yet taken, creating
            // the folder if needed. The name is cleaned of invalid characters and numbered "(1)",
            // "(2)" and so on from the base name. For example, "D:\a\x.txt" with x.txt and
            // x(1).txt present gives "D:\a\x(2).txt". Null or empty input returns null.
            string strNewFilePath = null;
            int intCount = 0;
            string strFolderPath = string.Empty;
            string strFileName = string.Empty;
            string strFileExtension = string.Empty;
            string strNewFileName = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(p_filepath))
                {
                    strFolderPath = Path.GetDirectoryName(p_filepath);
                    //Check if the file path exists,save file and return the path
                    if (!Directory.Exists(strFolderPath))
                        Directory.CreateDirectory(strFolderPath);
                    strFileName = Path.GetFileNameWithoutExtension(p_filepath);
                    strFileName = RemoveInvalidCharsFromFileName(strFileName);
                    strFileExtension = Path.GetExtension(p_filepath);
                    strNewFileName = strFileName;
                    strNewFilePath = strFileName;
                    while (File.Exists(strFolderPath.TrimEnd('\\') + "\\" + strNewFileName + strFileExtension))
                    {
                        intCount++;
                        strNewFileName = strFileName + "(" + intCount.ToString() + ")";
                    }
                    strNewFilePath = strFolderPath + Path.DirectorySeparatorChar + strNewFileName + strFileExtension;
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MethodsGetFileNameifAlreadyExists", ex);
            }
            return strNewFilePath;
        }
        #endregion

        #region GetShortFilePathIfExceedsLongPath
        /// <summary>
        /// Returns true and rewrites DestinationFilePath when the path exceeds 242 characters. The
        /// name without extension is moved under the issue folder of ShortFolderPath, or kept in
        /// its own folder when none is given. It is then cut one character at a time to at most 242
        /// characters, keeping at least one, and the extension is put back. Shorter paths are left
        /// as they are and false is returned.
        /// </summary>
        internal bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath, ref string DestinationFilePath)
        {
            bool retPath = false;
            string finalPath = DestinationFilePath;
            string finalFileName = null;
            string finalFileExt = null;
            try
            {
                if (!string.IsNullOrEmpty(finalPath))
                {
                    if (File.Exists(finalPath))
                    {
                        finalPath = DestinationFilePath;
                    }
                    finalFileName = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
                    // When the path has no dot at all, both lookups throw and are swallowed. This
                    // leaves the full name and a null extension, which adds nothing when
                    // concatenated; folder paths such as the attachment folder usually take this
                    // route.
                    try
                    {
                        finalFileName = finalFileName.Substring(0, finalFileName.LastIndexOf('.'));
                    }
                    catch (Exception ex)
                    {

                    }
                    try
                    {
                        finalFileExt = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                    }
                    catch (Exception ex)
                    {

                    }
                    if (DestinationFilePath.Length > 242)
                    {
                        retPath = true;
                    }
                    if (retPath)
                    {
                        if (string.IsNullOrEmpty(ShortFolderPath))
                        {
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));

                        }
                        else
                        {
                            if (!Directory.Exists(ShortFolderPath.TrimEnd('\\') + "\\" + MessageClass.IssueFileFolderName))
                            {
                                Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + "\\" + MessageClass.IssueFileFolderName);
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + MessageClass.IssueFileFolderName;
                            }
                            else
                            {
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + MessageClass.IssueFileFolderName;
                            }
                        }
                        // For example, a name that leaves the moved path at 251 characters is cut
                        // by 9 characters so the path, before the extension, is exactly 242.
                        finalPath = ShortFolderPath.TrimEnd('\\') + "\\" + finalFileName;
                        int length = finalFileName.Length;
                        if (finalPath.Length > 242)
                        {
                            while (finalPath.Length > 242)
                            {
                                if (length == 1)
                                {
                                    break;
                                }
                                else
                                {
                                    finalPath = ShortFolderPath.TrimEnd('\\') + "\\" + finalFileName.Substring(0, length - 1);
                                    length = length - 1;
                                }
                            }
                        }
                        else
                        {
                            DestinationFilePath = finalPath + finalFileExt;
                        }
                        // Every moved path gets its extension here; the earlier assignment in the
                        // else branch is overwritten below.
                        finalPath = finalPath + finalFileExt;

                    }
                    else
                    {
                        finalPath = DestinationFilePath;
                    }
                }

                // Without a long path this writes back the unchanged input, and null or empty
                // input also stays as passed.
                DestinationFilePath = finalPath;
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetShortFilePathIfExceedsLongPath :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            return retPath;
        }

        #endregion
        /// <summary>
        /// Matches the export-type key strings exactly as spelled and builds the path from the
        /// destination folder and base name. Any other key returns the DestPath passed in, which
        /// ConvertEmail supplies as empty.
        /// </summary>
        private static string DocumentType(CreateParams objParam, string p_ExportType, string DestPath)
        {
            if (p_ExportType == "DOCUMNET_DOCX_Type")
                DestPath = objParam.DestinationFolderPath.TrimEnd('\\') + "\\" + objParam.DestinationFileNameWithoutExtension + ".docx";
            if (p_ExportType == "DOCUMNET_DOC_Type")
                DestPath = objParam.DestinationFolderPath.TrimEnd('\\') + "\\" + objParam.DestinationFileNameWithoutExtension + ".doc";
            if (p_ExportType == "DOCUMNET_RTF_Type")
            {
                DestPath = objParam.DestinationFolderPath.TrimEnd('\\') + "\\" + objParam.DestinationFileNameWithoutExtension + ".rtf";
            }
            return DestPath;
        }

        #endregion

        #region GetNewFilePathIfFileAlreadyExists
        /// <summary>
        /// Joins the input's folder to the first free name from GetNewFileName. For example,
        /// "D:\out\Report.docx" with that file present gives "D:\out\Report(1).docx". Null or empty
        /// input returns null.
        /// </summary>
        private string GetNewFilePathIfFileAlreadyExists(string DestinationFilePath, bool SaveAttachmentInNativeFormat)
        {
            string RetFilePath = null;
            try
            {
                string OriginalDestinationFilePath = DestinationFilePath;
                if (string.IsNullOrEmpty(DestinationFilePath))
                {
                    return null;
                }
                string NewFileName = GetNewFileName(OriginalDestinationFilePath, SaveAttachmentInNativeFormat);
                RetFilePath = OriginalDestinationFilePath.Substring(0, OriginalDestinationFilePath.LastIndexOf('\\'));
                RetFilePath = RetFilePath + "\\" + NewFileName;

                bool isLongPath = IsLongFilePath(RetFilePath);
                if (isLongPath)
                {
                    RetFilePath = OriginalDestinationFilePath.Substring(0, OriginalDestinationFilePath.LastIndexOf('\\'));
                    RetFilePath = RetFilePath + "\\" + NewFileName;
                    NewFileName = GetNewFileName(RetFilePath, SaveAttachmentInNativeFormat);
                    RetFilePath = OriginalDestinationFilePath.Substring(0, OriginalDestinationFilePath.LastIndexOf('\\'));
                    RetFilePath = RetFilePath + "\\" + NewFileName;
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetNewFilePathIfFileAlreadyExists :: ", ex);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            return RetFilePath;
        }

        #endregion

        #region GetNewFileName
        /// <summary>
        /// Returns only a file name with extension, not a path: the first of "name.ext",
        /// "name(1).ext", "name(2).ext" and so on that does not exist in the path's folder. The
        /// counter always appends to the original name, so suffixes never stack; with name.ext and
        /// name(1).ext present it returns "name(2).ext". A path without a backslash throws in
        /// Substring, and null is returned.
        /// </summary>
        private string GetNewFileName(string FilePath, bool saveAttachInNativeFormat)
        {
            string newFilePath = null;
            int intCount = 0;
            string FolderPath = null;
            try
            {
                FolderPath = FilePath.Substring(0, FilePath.LastIndexOf('\\'));
                FolderPath = FolderPath.TrimEnd('\\');
                string origFileName = System.IO.Path.GetFileNameWithoutExtension(FilePath);
                string extension = System.IO.Path.GetExtension(FilePath);
                if (!string.IsNullOrEmpty(extension))
                {
                    if (!extension.Contains("."))
                    {
                        extension = "." + extension;
                    }
                }



                string currFileName = origFileName;
                newFilePath = origFileName;
                string shortpath = FolderPath.TrimEnd('\\') + "\\" + currFileName + extension;

                while (File.Exists(shortpath))
                {
                    intCount++;
                    currFileName = origFileName + "(" + intCount.ToString() + ")";
                    shortpath = FolderPath.TrimEnd('\\') + "\\" + currFileName + extension;
                }
                newFilePath = currFileName + extension;

            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetNewFileName :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: ", ex);
            }
            return newFilePath;
        }
        #endregion

        #region AssigingProperties
        /// <summary>
        /// This funtion is used to populate the properties data to generated doc file
        /// </summary>
        /// <param name="p_MailObj">TORTEZA.SysMessagingItems.Mail p_MailObj </param>
        /// <param name="p_Body_Encoding">Chilkat.Email p_Body_Encoding</param>
        /// <param name="p_AttachDictionary">Dictionary<string, string> p_AttachDictionary</param>
        /// <param name="p_destinationpath">string p_destinationpath</param>
        /// <param name="p_encodingtype">System.Text.Encoding p_encodingtype</param>
        /// <param name="p_temppath"> string p_temppath</param>
        private void AssigingProperties(TORTEZA.SysMessagingItems.Mail p_MailObj, Chilkat.Email p_Body_Encoding,
            Dictionary<string, string> p_AttachDictionary, string p_destinationpath, Encoding p_encodingtype, string p_temppath)
        {
            // Opens an existing Word file for editing and fills the header placeholders through
            // AssigingheaderProperties. It then appends the message body through AssigningBody.
            // Disposing the document at the end of the using block writes the changes back to the
            // file.
            string image_name = string.Empty;
            string image_path = string.Empty;
            string emblem = string.Empty;

            try
            {
                // Open the document for editing.
                using (WordprocessingDocument doc = WordprocessingDocument.Open(p_destinationpath, true))
                {
                    // This id links the import part AssigningBody adds to the altChunk element
                    // that refers to it.
                    string altChunkId = "myId12345890";
                    Body body = doc.MainDocumentPart.Document.Body;
                    AssigingheaderProperties(p_MailObj, body);
                    MainDocumentPart mainDocPart = doc.MainDocumentPart;
                    AssigningBody(p_MailObj, p_Body_Encoding, p_AttachDictionary, p_temppath, "AssigingProperties", ref image_name, ref image_path, altChunkId, mainDocPart);
                }

            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->AssigingPropertiesp_MailObj.Body :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: ", ex);
            }
        }

        #endregion
        #region AssigningBody
        /// <summary>
        /// Assigning the type of body format to the headerabstract image
        /// </summary>
        /// <param name="p_MailObj">TORTEZA.SysMessagingItems.Mail p_MailObj</param>
        /// <param name="p_Body_Encoding">Chilkat.Email p_Body_Encoding</param>
        /// <param name="p_AttachDictionary">Dictionary<string, string> p_AttachDictionary</param>
        /// <param name="p_temppath">string p_temppath</param>
        /// <param name="METHOD_NAME">string METHOD_NAME</param>
        /// <param name="p_image_name">ref string p_image_name</param>
        /// <param name="p_image_path">ref string p_image_path</param>
        /// <param name="altChunkId">string altChunkId</param>
        /// <param name="mainDocPart">MainDocumentPart mainDocPart</param>
        private void AssigningBody(TORTEZA.SysMessagingItems.Mail p_MailObj, Chilkat.Email p_Body_Encoding,
            Dictionary<string, string> p_AttachDictionary, string p_temppath, string METHOD_NAME, ref string p_image_name, ref string p_image_path,
            string altChunkId, MainDocumentPart mainDocPart)
        {
            // Create a new chunk of alternative format content. 
            if (p_MailObj.BodyFormat != TORTEZA.SysMessagingItems._BodyFormat.MHTML && p_MailObj.BodyFormat != TORTEZA.SysMessagingItems._BodyFormat.OFT)
            {
                // An RTF, TEXT or HTML body is fed into an alternative-format import part of the
                // matching type and referenced by an altChunk appended at the end of the body;
                // Word converts that content when it opens the file. MHTML and OFT are excluded by
                // the check above, and any other format adds nothing.
                switch (p_MailObj.BodyFormat)
                {
                    case TORTEZA.SysMessagingItems._BodyFormat.RTF:
                        try
                        {
                            if (!string.IsNullOrEmpty(p_MailObj.RTFBody))
                            {
                                // RTF text is turned into bytes with the platform's default
                                // encoding.
                                MemoryStream stream = new MemoryStream(Encoding.Default.GetBytes(p_MailObj.RTFBody));
                                AlternativeFormatImportPart formatImportPart = mainDocPart.AddAlternativeFormatImportPart(AlternativeFormatImportPartType.Rtf, altChunkId);
                                formatImportPart.FeedData(stream);
                                AltChunk altChunk = new AltChunk();
                                altChunk.Id = altChunkId;
                                // Insert the new chunk after the last paragraph. 
                                mainDocPart.Document.Body.Append(altChunk);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageClass.ObjLogger.Error("Methods->" + METHOD_NAME + "p_MailObj.Body :: ", ex);
                            MessageClass.ObjLogger.Error("StackTrace :: ", ex);
                        }
                        break;
                    case TORTEZA.SysMessagingItems._BodyFormat.TEXT:
                        try
                        {
                            if (!string.IsNullOrEmpty(p_MailObj.Body))
                            {
                                // Plain text is turned into bytes with f_objEncoding.
                                MemoryStream stream = new MemoryStream(f_objEncoding.GetBytes(p_MailObj.Body));
                                AlternativeFormatImportPart formatImportPart = mainDocPart.AddAlternativeFormatImportPart(AlternativeFormatImportPartType.TextPlain, altChunkId);
                                formatImportPart.FeedData(stream);
                                AltChunk altChunk = new AltChunk();
                                altChunk.Id = altChunkId;
                                // Insert the new chunk after the last paragraph. 
                                mainDocPart.Document.Body.Append(altChunk);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageClass.ObjLogger.Error("Methods->" + METHOD_NAME + "p_MailObj.Body :: ", ex);
                            MessageClass.ObjLogger.Error("StackTrace :: ", ex);
                        }
                        break;
                    case TORTEZA.SysMessagingItems._BodyFormat.HTML:
                        try
                        {
                            // The HTML body is wrapped in an XHTML shell whose meta tag declares
                            // UTF-8, while the bytes themselves come from f_objEncoding.
                            string bodyPart = "<!DOCTYPE html ''http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'> <html xmlns=\"http://www.w3.org/1999/xhtml\"> <head> <title></title> <meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\"> </head> <body>";
                            bodyPart = bodyPart + p_MailObj.HTMLBody;
                            bodyPart = bodyPart + "</body> </html>";
                            MemoryStream msAltPart = new MemoryStream(f_objEncoding.GetBytes(bodyPart));
                            AlternativeFormatImportPart formatImportPart = mainDocPart.AddAlternativeFormatImportPart(AlternativeFormatImportPartType.Html, altChunkId);
                            formatImportPart.FeedData(msAltPart);
                            AltChunk altChunk = new AltChunk();
                            altChunk.Id = altChunkId;
                            // Insert the new chunk after the last paragraph. 
                            mainDocPart.Document.Body.Append(altChunk);
                        }
                        catch (Exception ex)
                        {
                            MessageClass.ObjLogger.Error("Methods->" + METHOD_NAME + "p_MailObj.HTMLBody :: ", ex);
                            MessageClass.ObjLogger.Error("StackTrace :: ", ex);
                        }
                        break;

                }
            }
            try
            {
                // After the body, a file named "CDTEXT" plus the signature-image extension is
                // looked for: next to each attachment key when there are attachments, otherwise in
                // the temp folder. The first match sets the header-abstract image name and its
                // path in the temp folder through the ref parameters.
                if (p_AttachDictionary != null && p_AttachDictionary.Count > 0)
                {


                    foreach (KeyValuePair<string, string> kvp in p_AttachDictionary)
                    {
                        if (File.Exists(Path.GetDirectoryName(kvp.Key) + "\\CDTEXT" + ApplicationConstants.EXT_SIGNATUREEXTACTEDIMAGE))
                        {
                            p_image_name = ApplicationConstants.FILENAME_HEADERABSTRACTIMAGE;
                            p_image_path = p_temppath + "\\" + p_image_name;
                            break;
                        }
                    }
                }
                else
                {
                    if (File.Exists(p_temppath + "\\CDTEXT" + ApplicationConstants.EXT_SIGNATUREEXTACTEDIMAGE))
                    {
                        p_image_name = ApplicationConstants.FILENAME_HEADERABSTRACTIMAGE;
                        p_image_path = p_temppath + "\\" + p_image_name;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->" + METHOD_NAME + "p_MailObj.Body 2 :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: ", ex);
            }
        }
        #endregion

        #region Localisation
        /// <summary>
        /// Replaces placeholder words in each text element of the body's top-level paragraphs.
        /// "tovalues", "subject", "Carbon Copy", "Sender address" and "blind" become the To,
        /// Subject, CC, sender address and BCC values. Paragraphs inside tables are not visited,
        /// and a placeholder split across runs is not matched.
        /// </summary>
        private static void AssigingheaderProperties(TORTEZA.SysMessagingItems.Mail p_MailObj, Body body)
        {
            try
            {
                foreach (Paragraph paragraph in body.Elements<Paragraph>())
                {
                    foreach (Run run in paragraph.Elements<Run>())
                    {
                        foreach (Text text in run.Elements<Text>())
                        {
                            if (text.Text.Contains("tovalues") && !string.IsNullOrEmpty(p_MailObj.To))
                                text.Text = text.Text.Replace("tovalues", p_MailObj.To);
                            // Unlike the other placeholders, this one is replaced even when
                            // Subject is empty; a null subject removes the word from the text.
                            if (text.Text.Contains("subject"))
                                text.Text = text.Text.Replace("subject", p_MailObj.Subject);
                            if (text.Text.Contains("Carbon Copy") && !string.IsNullOrEmpty(p_MailObj.CC))
                                text.Text = text.Text.Replace("Carbon Copy", p_MailObj.CC); ;
                            if (text.Text.Contains("Sender address") && !string.IsNullOrEmpty(p_MailObj.SenderEmailAddress))
                                text.Text = text.Text.Replace("Sender address", p_MailObj.SenderEmailAddress);
                            // When BCC is null, a text element containing "blind" is blanked
                            // entirely. The CC blanking is an else branch of the BCC checks, so it
                            // runs only when neither BCC case applied to that element.
                            if (text.Text.Contains("blind") && !string.IsNullOrEmpty(p_MailObj.BCC))
                                text.Text = text.Text.Replace("blind", p_MailObj.BCC);
                            else if (string.IsNullOrEmpty(p_MailObj.BCC) && p_MailObj.BCC == null && text.Text.Contains("blind"))
                            {
                                text.Text = "";
                            }
                            else if (string.IsNullOrEmpty(p_MailObj.CC) && p_MailObj.CC == null && text.Text.Contains("Carbon Copy"))
                            {
                                text.Text = "";
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                MessageClass.ObjLogger.Error("Methods->AssigingheaderProperties :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
        }

        #endregion

        #region GetPlainTextFromRtfScript
        /// <summary>
        /// To convert rtf script to plain text
        /// </summary>
        /// <param name="RtfScript">Rtf Script content</param>
        /// <returns>returns plain text</returns>
        internal string GetPlainTextFromRtfScript(string RtfScript)
        {
            // Loads the RTF into a RichTextBox and reads its Text property as plain text. Null or
            // empty input, or RTF the control rejects, returns null.
            string RetValue = null;
            try
            {
                if (!string.IsNullOrEmpty(RtfScript))
                {
                    using (RichTextBox rtb = new RichTextBox())
                    {
                        rtb.Rtf = RtfScript;
                        RetValue = rtb.Text;
                    }
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                RtfScript = null;
            }
            return RetValue;
        }

        #endregion

        #region IsLongFilePath
        /// <summary>
        /// this function will tell if its a long file path or not
        /// </summary>
        /// <param name="DestinationFilePath">file path to check</param>
        /// <returns></returns>
        internal bool IsLongFilePath(string DestinationFilePath)
        {
            // True only for non-empty paths longer than 254 characters; e.g. a 255-character path
            // is long, a 254-character one is not. Truncation elsewhere in this class uses 242
            // instead.
            bool returnval = false;
            try
            {

                //if the parameter is not empty
                if (!string.IsNullOrEmpty(DestinationFilePath))
                {
                    //if the file name is greater than max value of 254
                    if (DestinationFilePath.Length > 254)
                    {
                        returnval = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->IsLongFilePath :: ", ex);
            }
            finally
            {
                DestinationFilePath = null;
            }
            return returnval;
        }

        #endregion

        #region GetFileNameWithoutExtension
        /// <summary>
        /// To get the File name without file extension from a file path
        /// </summary>
        /// <param name="FilePath">File Path</param>
        /// <returns>Filename</returns>

        internal string GetFileNameWithoutExtension(string FilePath)
        {
            // Takes the text after the last backslash and drops everything from its last dot. For
            // example, "D:\a\b.c.docx" gives "b.c" and "D:\a\readme" gives "readme". Null or empty
            // input returns null.
            string fileName = null;
            try
            {
                if (!string.IsNullOrEmpty(FilePath))
                {
                    fileName = FilePath.Substring(FilePath.LastIndexOf('\\') + 1);
                    if (fileName.Contains("."))
                    {
                        fileName = fileName.Substring(0, fileName.LastIndexOf('.'));
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetFileNameWithoutExtension :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return fileName;
        }

        #endregion

        #region CheckIfFolderIsPresent
        /// <summary>
        /// Checks directory path if present
        /// </summary>
        /// <param name="DestinationFilePath">Destination file path</param>
        /// <returns></returns>
        private bool CheckIfFolderIsPresent(string DestinationFilePath)
        {
            // True when the directory part before the last backslash exists. A path with no
            // backslash throws in Substring, which is logged, and false is returned.
            bool retValue = false;
            try
            {
                if (!string.IsNullOrEmpty(DestinationFilePath))
                {
                    string DestinationDirectoryPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf("\\"));

                    if (Directory.Exists(DestinationDirectoryPath))
                    {
                        retValue = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MailToPDFConvertor Class -> GetValidPathName() :: " + ex.Message); ;
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            return retValue;
        }

        #endregion

        #region
        ///<summary>
        ///Removes Invalid Chars From FilePath
        ///</summary>
        public string RemoveInvalidCharsFromFilePath(string p_strFilePath)
        {
            // Splits at the first backslash so the drive prefix, e.g. "C:", keeps its colon, and
            // cleans only the rest. For example, "C:\out\Re: hi?" gives "C:\out\Re_ hi_". A path
            // with no backslash makes Substring throw, and the method returns an empty string, the
            // concatenation of two nulls, after logging.
            string ret = p_strFilePath;
            string DriveLetter = null;
            string RestPath = null;
            try
            {
                DriveLetter = p_strFilePath.Substring(0, p_strFilePath.IndexOf(@"\", 0));
                RestPath = p_strFilePath.Substring(p_strFilePath.IndexOf(@"\", 0));

                foreach (char c in Path.GetInvalidPathChars())
                {
                    RestPath = RestPath.Replace(c, '_');
                }
                // The backslash is not replaced, so the folder separators in the rest of the path
                // survive.
                RestPath = RestPath.Replace("*", "_");
                RestPath = RestPath.Replace("\"", "_");
                RestPath = RestPath.Replace("?", "_");
                RestPath = RestPath.Replace("/", "_");
                RestPath = RestPath.Replace(">", "_");
                RestPath = RestPath.Replace("<", "_");
                RestPath = RestPath.Replace(":", "_");
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->RemoveInvalidCharsFromFilePath :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace ::" + ex.StackTrace);
            }
            return DriveLetter + RestPath;
        }
        #endregion

        #region ConvertHTMLToDocFromAspose
        /// <summary>
        /// Wraps the fragment in an html element and loads it with Aspose.Words from a UTF-8
        /// stream. Every section is set to portrait A4 with the same margin on all four sides, and
        /// the document is saved to Destination, whose extension selects the output format. Any
        /// failure returns false after logging the stack trace.
        /// </summary>
        public bool ConvertHTMLToDocFromAspose(string html, string Destination, CreateParams objWriterParam)
        {
            string stackTrace = "ConvertHTMLToDocFromAspose";
            bool retValue = false;
            Aspose.Words.Document objDoc = null;
            Aspose.Words.PageSetup objPageSetup = null;
            try
            {
                using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(@"<html>" + html + @"</html>")))
                {
                    objDoc = new Aspose.Words.Document(stream);
                    //- Set Page margins and orientation
                    foreach (Aspose.Words.Section objSection in objDoc.Sections)
                    {
                        objPageSetup = objSection.PageSetup;
                        objPageSetup.BottomMargin = 11.3385888;
                        objPageSetup.LeftMargin = 11.3385888;
                        objPageSetup.RightMargin = 11.3385888;
                        objPageSetup.TopMargin = 11.3385888;
                        objPageSetup.Orientation = Aspose.Words.Orientation.Portrait;
                        objPageSetup.PaperSize = Aspose.Words.PaperSize.A4;
                    }
                }

                objDoc.Save(Destination);

                retValue = true;
            }
            catch (Exception ex)
            {
                retValue = false;
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            finally
            {
                if (html != null)
                    html = null;
                if (objDoc != null)
                    objDoc = null;
                if (objPageSetup != null)
                    objPageSetup = null;
            }
            return retValue;
        }
        #endregion
        #region _FormatHtmlTag
        /// <summary>
        ///Formats HTML tags
        /// </summary>
        /// <param name="src">source content</param>
        /// <returns>formateed source</returns>
        private string _FormatHtmlTag(string src)
        {
            // Escapes angle brackets so markup shows as text, e.g. "<b>" becomes "&lt;b&gt;";
            // ampersands are left as they are, and a null src throws out of the method.
            src = src.Replace(">", "&gt;");
            src = src.Replace("<", "&lt;");
            return src;
        }
        #endregion
        private string ProcessTags(string html)
        {
            // Inserts a slash before the closing bracket of META and then IMG tags, e.g. "<meta
            // charset=x>" becomes "<meta charset=x/>". The loops run while the remaining text
            // still contains the uppercase word, while the tag search ignores case. endIndex
            // carries over from the META pass, so the IMG search starts after the last META
            // position. An exception returns html with the slashes added so far.
            string slash = @"/";
            // Sometimes get an error due to tag inside a tag <META
            string temp = html;
            int startIndex = 0;
            int endIndex = 0;

            try
            {
                if (string.IsNullOrEmpty(html))
                    return html;

                while (temp.Contains("META"))
                {
                    startIndex = html.IndexOf("meta", endIndex, StringComparison.OrdinalIgnoreCase);
                    endIndex = html.IndexOf(">", startIndex, StringComparison.OrdinalIgnoreCase);

                    temp = html.Substring(endIndex);

                    html = html.Insert(endIndex, slash);
                }
                // Sometimes get an error due to tag inside a tag <IMG
                temp = html;
                while (temp.Contains("IMG"))
                {
                    startIndex = html.IndexOf("IMG", endIndex, StringComparison.OrdinalIgnoreCase);
                    endIndex = html.IndexOf(">", startIndex, StringComparison.OrdinalIgnoreCase);

                    temp = html.Substring(endIndex);

                    html = html.Insert(endIndex, slash);
                }
            }
            catch (Exception ex)
            {

            }
            return html;
        }

        /// <summary>
        ///Class containg details of Properties
        /// </summary>
        internal class PropertyDetails
        {
            /// <summary>
            /// Propety Name
            /// </summary>
            public string Name;
            /// <summary>
            /// Displayed Name
            /// </summary>
            public string DisplayName;
            /// <summary>
            /// Show in PDF or not
            /// </summary>
            public bool ShowInPDF;
            /// <summary>
            /// Consructor of class
            /// </summary>
            public PropertyDetails()
            {
                this.Name = null;
                this.DisplayName = null;
                // ShowInPDF defaults to true, so a new entry is shown unless it is explicitly
                // cleared.
                this.ShowInPDF = true;
            }
        }


        #region
        internal void ConvertHTMLtoword()
        {

        }
        #endregion
    }
}
