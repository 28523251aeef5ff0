/*
 * Exports a task item as a plain-text file and writes its attachments into a folder beside it.
 * SaveTask drives the work: it builds the .txt path from the destination folder and a cleaned
 * name, and formats the task's fields through getTasksFormattedTxt using the key list the Helper
 * supplies. It then passes the path through GetShortFilePathIfExceedsLongPath and calls
 * writeFileToDisk and saveAttachmentToDisk. The Helper given to the constructor is used across
 * these steps for name cleaning, body conversion and renaming. Disk-full failures are reported
 * through eExportDriveFull, and paths moved under the issue-file folder through
 * eExportFileNameChanged.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;

using TORTEZA;
using TORTEZA.Writer;
using TORTEZA.SysMessagingItems;
using TORTEZA.MessagingHelper;

namespace TxtWriter
{
    class TaskTxt
    {
        #region private members
        /// <summary>
        /// Prefix for the error log entries this class writes; the method name follows it.
        /// </summary>
        string CLASS_NAME = "TaskTxt";
        /// <summary>
        /// Carries the path that was going to be written and the replacement folder when a long
        /// path is moved under the issue-file folder.
        /// </summary>
        public delegate void ExportFileNameChanged(ExportFileInfo p_ObjFileInfo);
        /// <summary>
        /// Signals that a write failed for lack of disk space; it has no arguments, so handlers
        /// can't tell which file was affected.
        /// </summary>
        public delegate void ExportDriveFull();
        #endregion

        #region Delegate Events
        /// <summary>
        /// Raised from GetShortFilePathIfExceedsLongPath only when an over-long path is relocated
        /// under a given short folder; it is not raised when the file's own folder is used instead.
        /// </summary>
        public event ExportFileNameChanged eExportFileNameChanged;
        /// <summary>
        /// Raised through raiseEvent from both write methods; having no subscriber is allowed.
        /// </summary>
        public event ExportDriveFull eExportDriveFull;
        #endregion

        #region private members
        /// <summary>
        /// Supplies the field key list, name cleaning, body conversion, attachment names, backslash
        /// folding and replacement paths for existing files; it is set once by the constructor and
        /// is used without null checks.
        /// </summary>
        Helper m_objHelper = null;
        bool m_isRaiseLongFilePath = true;
        #endregion

        #region private events
        /// <summary>
        /// Invokes eExportDriveFull only if something subscribed; callers stop writing after
        /// calling it.
        /// </summary>
        private void raiseEvent()
        {
            if (eExportDriveFull != null)
                this.eExportDriveFull();
        }
        #endregion

        #region constructors
        public TaskTxt(Helper p_objHelper)
        {
            this.m_objHelper = p_objHelper;
        }
        #endregion

        #region internal members
        /// <summary>
        /// Writes the task as a .txt file and then its attachments. The return value is true only
        /// when both succeed; attachments are attempted even when that write fails. Any exception is
        /// logged and yields false.
        /// </summary>
        internal bool SaveTask(CreateParams p_objParams, out string SavedFilePath, out bool FileNameChanged, bool f_diskFullInfo)
        {
            bool result = false;
            SavedFilePath = string.Empty;
            FileNameChanged = false;
            string strTxtMessage = string.Empty;
            bool isLongfileName = false;
            string strFileName = string.Empty;
            try
            {
                // Only the file name is cleaned here; the folder path is used as given.
                // saveAttachmentToDisk cleans the same raw name again, so the attachment folder
                // shares this stem.
                strFileName = m_objHelper.RemoveInvalidCharsFromFileName(p_objParams.DestinationFileNameWithoutExtension);
                // TrimEnd prevents a doubled separator: "D:\Out\" and "T1" give "D:\Out\T1.txt".
                SavedFilePath = p_objParams.DestinationFolderPath.TrimEnd('\\') + "\\" + strFileName + ".txt";
                // The text is built from p_objParams alone, so its path lines show the requested
                // destination even if the next step renames the file.
                strTxtMessage = getTasksFormattedTxt(p_objParams);
                // May rewrite SavedFilePath, either to the path the Helper returns for a file that
                // already exists or to a shortened one when it exceeds 242 characters; only the
                // second case returns true, and that is what FileNameChanged reports.
                isLongfileName = GetShortFilePathIfExceedsLongPath(p_objParams.ShortFolderPath, ref SavedFilePath);
                FileNameChanged = isLongfileName;
                // When f_diskFullInfo is false nothing is written and false comes back, because
                // writeFileToDisk's loop only runs while that flag is true.
                result = writeFileToDisk(SavedFilePath, f_diskFullInfo, strTxtMessage);
                result = saveAttachmentToDisk(p_objParams, SavedFilePath, f_diskFullInfo) && result;
            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->SaveTask :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return result;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Builds the text by walking the Helper's key list in order. Each key is read as a
        /// property of the task by reflection, keys whose data lives under another property are
        /// remapped, and one aligned "Key: value" line is appended per non-null value. Body forms
        /// and attachments are written as separate blocks. The task itself is changed: Body gets a
        /// label prefix and Categories is normalized.
        /// </summary>
        private string getTasksFormattedTxt(CreateParams p_objParams)
        {
            string strMethod = "getTasksFormattedTxt";
            StringBuilder sbTxtFormat = null;
            string key = string.Empty;
            object value = null;
            TaskItem objTask = null;
            System.Reflection.PropertyInfo[] arrPropInfo;
            bool isFirstBody = true;
            try
            {
                // A non-task item makes objTask null and the next line throws; the catch logs it,
                // but the builder is still null, so the ToString at the end throws into SaveTask's
                // catch.
                objTask = p_objParams.objGenericMsgItem as TaskItem;
                arrPropInfo = objTask.GetType().GetProperties();
                sbTxtFormat = new StringBuilder();
                // This changes the task itself, so formatting the same item twice adds the label
                // twice; the label ends up in the plain Body block below.
                objTask.Body = objTask.Body.Insert(0, "Body :");
                foreach (string strKey in m_objHelper.m_ObjTaskList)
                {
                    key = strKey;
                    try
                    {
                        // Keys such as "Delivery Report" or "NotifyMe" match no property, so
                        // GetProperty gives null and GetValue throws. That exception is ignored
                        // and value keeps its earlier contents until a remapping branch below
                        // replaces it.
                        value = objTask.GetType().GetProperty(key).GetValue(objTask);
                    }
                    catch (Exception) { }
                    // The isFirstBody flag lets only one body form be written: whichever of HTMLBody,
                    // RTFBody or Body comes first in the key list with a non-null value.
                    if (key == "HTMLBody" && value != null && isFirstBody)
                    {
                        // Two blank lines separate a body block from the field lines before it.
                        sbTxtFormat.AppendLine().AppendLine();
                        // The Helper turns the HTML into text using the temp folder and the HTML
                        // extension; {0,-12} only pads short results and never truncates.
                        sbTxtFormat.AppendFormat("{0,-12}", m_objHelper.getHtmlBodyToTxtFormat(value.ToString(), p_objParams.TempStorageFolderPath, Message.HtmlFileExtension)).AppendLine();
                        isFirstBody = false;
                    }
                    // Removes line breaks and leading or trailing commas, e.g. "Red,\r\nBlue,"
                    // becomes "Red,Blue". Repeating it on every key changes nothing further, and
                    // because it runs on the first pass, the Categories line shows the cleaned
                    // text unless Categories is the very first key.
                    objTask.Categories = objTask.Categories.Replace("\r\n", "").Replace("\r", "").Trim(',');
                    if (key == "RTFBody" && value != null && isFirstBody)
                    {
                        sbTxtFormat.AppendLine().AppendLine();
                        // RTF goes through the same Helper conversion, with the RTF extension
                        // instead.
                        sbTxtFormat.AppendFormat("{0,-12}", m_objHelper.getHtmlBodyToTxtFormat(value.ToString(), p_objParams.TempStorageFolderPath, Message.RtfFileExtension)).AppendLine();
                        isFirstBody = false;
                    }
                    if (key == "Body" && value != null && isFirstBody)
                    {
                        sbTxtFormat.AppendLine().AppendLine();
                        // Plain Body is written as it is, already carrying the "Body :" label.
                        sbTxtFormat.AppendFormat("{0,-12}", value.ToString()).AppendLine();
                        isFirstBody = false;
                    }
                    // The branches below map list keys to the task properties that hold their data
                    // and override whatever reflection returned, e.g. "MarkPrivate" prints Private
                    // and "Owner" prints SenderName.
                    if (key == "Encrypt")
                    {
                        value = objTask.Encrypt;
                    }
                    if (key == "MarkPrivate")
                    {
                        value = objTask.Private;
                    }
                    if (key == "Sign")
                    {
                        value = objTask.Sign;
                    }
                    if (key == "PreventCounter")
                    {
                        value = objTask.PreventCounter;
                    }
                    if (key == "PreventDelegate")
                    {
                        value = objTask.PreventDelegate;
                    }
                    if (key == "NotifyMe")
                    {
                        value = objTask.ReminderSet;
                    }
                    if (key == "MailNotificationRecipients")
                    {
                        value = objTask.AlarmSendTo;
                    }
                    if (key == "Owner")
                    {
                        value = objTask.SenderName;
                    }
                    if (key == "Delivery Report")
                    {
                        value = objTask.DeliveryReport;
                    }
                    if (key == "Delivery Priority")
                    {
                        value = objTask.DeliveryPriority;
                    }
                    if (key == "IsRecurring")
                    {
                        value = objTask.IsRecurring;
                    }
                    if (key == "RecurrenceType")
                    {
                        value = objTask.RepeatUnit;
                    }
                    // Attendee keys reuse the recipient fields: optional attendees print CC, FYI
                    // prints BCC and required attendees print To.
                    if (key == "Optional Attendees")
                    {
                        value = objTask.CC;
                    }
                    if (key == "FYI")
                    {
                        value = objTask.BCC;
                    }
                    if (key == "RequiredAttendees")
                    {
                        value = objTask.To;
                    }
                    if (key == "Importance")
                    {
                        // Only 2 prints High; every other value, including 0 and 1, prints Low.
                        if (objTask.Importance == 2)
                            value = "High";
                        else
                            value = "Low";
                    }
                    if (key == "ReturnReceipt")
                    {
                        value = objTask.ReadReceiptRequested;
                    }
                    if (key == "AttachmentPath")
                    {
                        // The value is the attachment folder that saveAttachmentToDisk creates,
                        // folder plus stem, but built from the raw stem. It can therefore differ
                        // from the real folder when characters are removed or the path is
                        // shortened. With no attachments the line is printed empty.
                        if (p_objParams.objGenericMsgItem.Attachments != null && p_objParams.objGenericMsgItem.Attachments.Count > 0)
                        {
                            foreach (Attachment itemAttach in p_objParams.objGenericMsgItem.Attachments)
                            {
                                value = p_objParams.DestinationFolderPath + "\\" + p_objParams.DestinationFileNameWithoutExtension;
                                // Doubled backslashes that appear when the folder already ends in
                                // one are collapsed, e.g. "D:\Out\\T1" becomes "D:\Out\T1"; the
                                // first character is kept, so "\\server\share" stays a share path.
                                if (value.ToString().Contains(@"\\"))
                                    value = m_objHelper.FoldDoubledBackslashes(value.ToString());
                            }
                        }
                        else
                            value = "";
                    }
                    if (key == "AbsoluteFilePath")
                    {
                        // This is the raw path SaveTask requests, before any renaming; when the
                        // folder is empty, value is left as it was.
                        if (!string.IsNullOrEmpty(p_objParams.DestinationFolderPath))
                        {
                            value = p_objParams.DestinationFolderPath + "\\" + p_objParams.DestinationFileNameWithoutExtension +".txt";
                        }
                        if (value.ToString().Contains(@"\\"))
                            value = m_objHelper.FoldDoubledBackslashes(value.ToString());
                    }
                    // The Helper returns all attachment names as one value, and the three line
                    // breaks leave blank lines before the next field; nothing is printed here when
                    // there are no attachments.
                    if (key == "Attachments" && p_objParams.objGenericMsgItem.Attachments != null && p_objParams.objGenericMsgItem.Attachments.Count > 0)
                        sbTxtFormat.AppendFormat(getFormattedValue(), "Attachments:", (m_objHelper.getAttchmentName(p_objParams.objGenericMsgItem))).AppendLine().AppendLine().AppendLine();

                    // Body keys and Attachments are skipped here because their blocks were written
                    // above; a null value prints no line at all.
                    if (value != null && key != "HTMLBody" && key != "RTFBody" && key != "Body" && key != "Attachments")
                    {
                        // SenderEmailAddress is relabeled "From:". Every other key prints its own
                        // name with a colon, e.g. "Subject:" padded to 12 characters, a space,
                        // then the value padded to 46.
                        if (key == "SenderEmailAddress")
                            sbTxtFormat.AppendFormat(getFormattedValue(), "From:", value.ToString()).AppendLine();
                        else
                            sbTxtFormat.AppendFormat(getFormattedValue(), key + ConcatenateColon(), value.ToString()).AppendLine();
                    }
                }
            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->" + strMethod + " :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                arrPropInfo = null;
            }
            // After a caught error the text built so far is returned, so SaveTask can still write
            // a partial file.
            return sbTxtFormat.ToString();
        }
        private string ConcatenateColon()
        {
            return ":";
        }
        private static string getAttachmentFileName(string p_strFileName)
        {
            // Keeps only what follows the last '\' or '/', so "C:\tmp\a.pdf" gives "a.pdf". With
            // neither separator, LastIndexOfAny returns -1 and the whole name is kept.
            string strName = p_strFileName.Substring(p_strFileName.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            // A name made only of dots and spaces, such as "..", would point at a folder rather
            // than a file, so it gets the default name.
            if (string.IsNullOrEmpty(strName.Trim('.', ' ')))
                strName = "Untitled.eml";
            return strName;
        }
        /// <summary>
        /// Writes the text in one File.WriteAllText call, replacing any file at that path; the
        /// while runs at most once and serves only as a block that can be left with break.
        /// </summary>
        private bool writeFileToDisk(string SavedFilePath, bool p_diskFullInfo, string p_strTaskContent)
        {
            bool result = false;
            // When p_diskFullInfo is false the body never runs and false is returned without
            // writing.
            while (p_diskFullInfo)
            {
                try
                {
                    File.WriteAllText(SavedFilePath, p_strTaskContent);
                    result = true;
                }
                catch (Exception ex)
                {
                    Message.m_objLogger.Error(CLASS_NAME + "->writeFileToDisk :: ", ex);
                    Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
                    // Disk-full is recognized only by this message text, and in that case the
                    // event is raised; any other failure returns false without it.
                    if (ex.Message.Contains("There is not enough space on the disk"))
                    {
                        this.raiseEvent();
                        result = false;
                        break;
                    }
                    else
                        result = false;
                }
                break;
            }
            return result;
        }
        /// <summary>
        /// Writes each attachment into a folder named after the task file's stem, next to it.
        /// Returns true when every attachment was written or there are none, and also when
        /// p_diskFullInfo is false, since the loop then never runs.
        /// </summary>
        private bool saveAttachmentToDisk(CreateParams p_Params, string SavedFilePath, bool p_diskFullInfo)
        {
            bool resultAttchment = true;
            string strDestinationFolderPath = null;
            FileStream objFileStream = null;
            bool result = false;
            try
            {
                while (p_diskFullInfo)
                {
                    try
                    {
                        if (p_Params.objGenericMsgItem.Attachments != null && p_Params.objGenericMsgItem.Attachments.Count > 0)
                        {
                            m_isRaiseLongFilePath = false;
                            // Built the same way as the .txt path in SaveTask, without the
                            // extension.
                            strDestinationFolderPath = p_Params.DestinationFolderPath.TrimEnd('\\');
                            strDestinationFolderPath = strDestinationFolderPath + "\\" + m_objHelper.RemoveInvalidCharsFromFileName(p_Params.DestinationFileNameWithoutExtension);
                            // The folder path goes through the file-path check: an existing file
                            // of that name brings a replacement path, and over 242 characters it
                            // moves under the issue-file folder. The returned flag is not used.
                            result = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref strDestinationFolderPath);
                            // to avoid error raise while saving attachments for a file having invalid characters in their name..
                            strDestinationFolderPath = RemoveInvalidCharsFromFilePath(strDestinationFolderPath);

                            try
                            {
                                // An existing folder is reused, so attachments written there
                                // earlier stay beside the new ones.
                                if (!Directory.Exists(strDestinationFolderPath))
                                    Directory.CreateDirectory(strDestinationFolderPath);
                            }
                            catch (IOException ex)
                            {
                                bool isHandled = true;
                                // The Win32 error code sits in the low 16 bits of the HRESULT. The
                                // two disk-full codes only raise the event, and other IO errors
                                // are neither logged nor reported; in every case the loop still
                                // goes on to write attachments.
                                int iHRForException = System.Runtime.InteropServices.Marshal.GetHRForException(ex) & 0xFFFF;
                                //// ... ERROR_DISK_FULL or ERROR_HANDLE_DISK_FULL
                                if (iHRForException == 39 || iHRForException == 112)
                                {
                                    this.raiseEvent();
                                }
                            }
                            catch (Exception ex)
                            {
                                Message.m_objLogger.Error(CLASS_NAME + "->SaveAllAttachmentsToDestFolder :: ", ex);
                                Message.m_objLogger.Error(" StackTrace:: " + ex.StackTrace);
                            }
                            string strCompleteFilePath = null;
                            foreach (Attachment itemAttch in p_Params.objGenericMsgItem.Attachments)
                            {
                                strCompleteFilePath = null;
                                m_isRaiseLongFilePath = false;
                                // A missing name gets a default so that each attachment produces a
                                // file name.
                                if (string.IsNullOrEmpty(itemAttch.FileName))
                                    itemAttch.FileName = "Untitled.eml";
                                string strAttachFileName = getAttachmentFileName(itemAttch.FileName);
                                // If Extenstion is not specified along with the file
                                var fileExtention = Path.GetExtension(strAttachFileName);
                                // The runtime type name of the attached item decides the extension
                                // for item attachments. It is used below only when the file name
                                // has no extension of its own.
                                string attachType = Convert.ToString(itemAttch.EmbeddedMessage?.GetType()).ToLower();
                                if (attachType.Equals("torteza.sysmessagingitems.contactitem"))
                                    itemAttch.Extension = ".Vcf";
                                else if (attachType.Equals("torteza.sysmessagingitems.appointmentitem"))
                                    itemAttch.Extension = ".ics";
                                else if (attachType.Equals("torteza.sysmessagingitems.journalitem"))
                                    itemAttch.Extension = ".eml";
                                else if (attachType.Equals("torteza.sysmessagingitems.taskitem"))
                                    itemAttch.Extension = ".eml";
                                else if (attachType.Equals("torteza.sysmessagingitems.noteitem"))
                                    itemAttch.Extension = ".eml";

                                // An extension in the name wins; otherwise the attachment's
                                // Extension is appended, e.g. "Meeting" from an embedded
                                // appointment becomes "Meeting.ics".
                                if (!string.IsNullOrEmpty(fileExtention))
                                    strCompleteFilePath = strDestinationFolderPath + "\\" + strAttachFileName;
                                else
                                    strCompleteFilePath = strDestinationFolderPath + "\\" + strAttachFileName + itemAttch.Extension;
                                // The full path is cleaned and checked again because the
                                // attachment name can add invalid characters or push the length
                                // past 242; an existing file at that path leads to a replacement
                                // path from the Helper.
                                strCompleteFilePath = RemoveInvalidCharsFromFilePath(strCompleteFilePath);
                                result = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref strCompleteFilePath);
                                // Embedded mail is converted by MailManipulator instead of copying
                                // bytes. The Extension property decides the format, not the file
                                // name: empty or .eml gives EML, .msg gives MSG, and any other
                                // extension writes no file.
                                if (itemAttch.IsEmbeded && itemAttch.EmbeddedMessage.GetType().ToString() == "TORTEZA.SysMessagingItems.Mail")
                                {
                                    MailManipulator objMailManipulator = new MailManipulator();
                                    if (string.IsNullOrEmpty(itemAttch.Extension) || itemAttch.Extension.ToLower() == ".eml")
                                    {
                                        Mail objmail = (Mail)itemAttch.EmbeddedMessage;
                                        objMailManipulator.convertEmailItemToEml(ref objmail, strCompleteFilePath, strCompleteFilePath);
                                    }
                                    else if (string.IsNullOrEmpty(itemAttch.Extension) || itemAttch.Extension.ToLower() == ".msg")
                                    {
                                        Mail objMail = (Mail)itemAttch.EmbeddedMessage;
                                        objMailManipulator.convertEmailItemToMsg(ref objMail, strCompleteFilePath, strCompleteFilePath);
                                    }
                                }
                                else
                                {
                                    // FileMode.Create truncates a file of that name, and an
                                    // attachment without bytes still leaves an empty file.
                                    using (objFileStream = new FileStream(strCompleteFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                                    {
                                        if (itemAttch.AsArray != null)
                                            objFileStream.Write(itemAttch.AsArray, 0, itemAttch.AsArray.Length);
                                    }
                                }
                            }
                        }
                        // Reached after all attachments were written, or at once when there are
                        // none; the break ends the single-pass loop.
                        resultAttchment = true;
                        break;
                    }
                    catch (Exception ex)
                    {
                        Message.m_objLogger.Error(CLASS_NAME + "->SaveAllAttachmentsToDestFolder :: ", ex);
                        // The first failing attachment stops the rest and makes the result false;
                        // a disk-full message also raises the event.
                        if (ex.Message.Contains("There is not enough space on the disk"))
                        {
                            this.raiseEvent();
                            resultAttchment = false;
                            break;
                        }
                        else//// For Other Interrupts.
                            resultAttchment = false;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                resultAttchment = false;
                Message.m_objLogger.Error(CLASS_NAME + "->SaveAllAttachmentsToDestFolder :: ", ex);
                Message.m_objLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
            finally
            {
                if (objFileStream != null)
                {
                    objFileStream.Dispose();
                    objFileStream = null;
                }
            }
            return resultAttchment;
        }
        #endregion private methods

        #region public methods
        /// <summary>
        /// Splits the path at its first backslash and keeps the part before it, such as "C:",
        /// unchanged. Invalid characters in the rest are replaced with '_', while backslashes stay
        /// as separators, so "C:\a:b\c?.txt" becomes "C:\a_b\c_.txt".
        /// </summary>
        public string RemoveInvalidCharsFromFilePath(string p_strFilePath)
        {
            string newFilePath = p_strFilePath;
            string strDrive = null;
            string strPath = null;
            try
            {
                // With no backslash, Substring is given -1 and throws; both parts stay null, and
                // concatenating them returns an empty string.
                strDrive = p_strFilePath.Substring(0, p_strFilePath.IndexOf(@"\", 0));
                strPath = p_strFilePath.Substring(p_strFilePath.IndexOf(@"\", 0));
                foreach (char invalidChar in System.IO.Path.GetInvalidPathChars())
                {
                    strPath = strPath.Replace(invalidChar, '_');
                }
                // These are replaced explicitly as well, and because ':' is replaced too, the
                // drive part has to be split off first.
                strPath = strPath.Replace("*", "_");
                strPath = strPath.Replace("\"", "_");
                strPath = strPath.Replace("?", "_");
                strPath = strPath.Replace("/", "_");
                strPath = strPath.Replace(">", "_");
                strPath = strPath.Replace("<", "_");
                strPath = strPath.Replace(":", "_");
            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->RemoveInvalidCharsFromFilePath :: " + ex.Message);
                Message.m_objLogger.Error("StackTrace ::" + ex.StackTrace);
            }
            return strDrive + strPath;
        }
       #region GetShortFilePathIfExist
        /// <summary>
        /// If the path is longer than 242 characters, the file is placed in the issue-file folder
        /// under the given short folder path and its name is shortened until the path fits
        /// </summary>
        public bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath, ref string DestinationFilePath)
        {
            bool result = false;

            string FilePathToCreate = DestinationFilePath;
            string fileName = null;
            string fileExt = null;

            try
            {
                if (!string.IsNullOrEmpty(FilePathToCreate))
                {
                    // An existing file is never targeted: the Helper's replacement path is used
                    // from here on, and the event later reports that path as the original.
                    if (File.Exists(FilePathToCreate))
                    {
                        DestinationFilePath = m_objHelper.CreateNewFileIfFileExistAlready(FilePathToCreate);
                        FilePathToCreate = DestinationFilePath;
                    }

                    // Splits the last segment into name and extension. For a segment without a
                    // dot, Substring is given -1 and throws, so fileName keeps the whole segment
                    // and fileExt stays null, which appends nothing later.
                    fileName = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
                    try
                    {
                        fileName = fileName.Substring(0, fileName.LastIndexOf('.'));
                        fileExt = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                    }
                    catch (Exception)
                    {

                    }
                    // 242 is the only limit checked. The return value is true when the path
                    // exceeds it, so a replacement for an existing file alone returns false.
                    if (DestinationFilePath.Length > 242)
                        result = true;
                    if (result)
                    {
                        // With no short folder, the file stays in its own folder, only its name is
                        // shortened, and no event is raised.
                        if (string.IsNullOrEmpty(ShortFolderPath))
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                        else
                        {
                            // Both branches point ShortFolderPath at the issue-file folder and
                            // raise eExportFileNameChanged; ChangedFileName holds that folder, not
                            // the final file path.
                            if (!Directory.Exists(ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName))
                            {
                                Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName);
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName;
                                ExportFileInfo objFileInfo = new ExportFileInfo();
                                objFileInfo.OriginalFileName = FilePathToCreate;
                                objFileInfo.ChangedFileName = ShortFolderPath;
                                if (this.eExportFileNameChanged != null)
                                    this.eExportFileNameChanged.Invoke(objFileInfo);
                            }
                            else
                            {
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + @"\" + Message.IssueFileFolderName;
                                ExportFileInfo objFileInfo = new ExportFileInfo();
                                objFileInfo.OriginalFileName = FilePathToCreate;
                                objFileInfo.ChangedFileName = ShortFolderPath;
                                if (this.eExportFileNameChanged != null)
                                    this.eExportFileNameChanged.Invoke(objFileInfo);
                            }
                        }

                        // Length is measured without the extension, so the final path can exceed
                        // 242 by the extension's length. Example: a 230-character folder and a
                        // 20-character name give 251, the name is cut to 11 characters to reach
                        // 242, and ".txt" then makes 246.
                        FilePathToCreate = ShortFolderPath.TrimEnd('\\') + @"\" + fileName;
                        int actualLength = fileName.Length;
                        if (FilePathToCreate.Length > 242)
                        {
                            while (FilePathToCreate.Length > 242)
                            {
                                // A name is never cut below one character; if the folder alone is
                                // too long, the loop stops with the path still too long.
                                if (actualLength == 1)
                                {
                                    break;
                                }
                                else
                                {
                                    FilePathToCreate = ShortFolderPath.TrimEnd('\\') + @"\" + fileName.Substring(0, actualLength - 1);
                                    actualLength--;
                                }
                            }
                        }
                        else
                            DestinationFilePath = FilePathToCreate + fileExt;
                        string CompleteFilePath = FilePathToCreate + fileExt;
                        // The shortened name can match an existing file; the Helper's replacement
                        // path then already includes the extension.
                        if (File.Exists(CompleteFilePath))
                        {
                            CompleteFilePath = m_objHelper.CreateNewFileIfFileExistAlready(CompleteFilePath);
                            FilePathToCreate = CompleteFilePath;
                        }
                        else
                            FilePathToCreate = FilePathToCreate + fileExt;
                    }
                    else
                    {
                        FilePathToCreate = DestinationFilePath;
                    }
                }
                // An empty input path is returned unchanged; otherwise the caller gets the
                // replaced or shortened path. An exception before this point leaves any earlier
                // replacement in DestinationFilePath.
                DestinationFilePath = FilePathToCreate;
            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->GetShortFilePathIfExceedsLongPath :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return result;
        }
        #endregion
        #endregion public methods

        #region Formatted value
        /// <summary>
        /// Label left-aligned in 12 columns, a space, then the value left-aligned in 46; longer
        /// text is never cut, and "Importance:" at 11 characters gets one pad space.
        /// </summary>
        private static string getFormattedValue()
        {
            return "{0,-12} {1,-46}";
        }
        #endregion
    }
}
