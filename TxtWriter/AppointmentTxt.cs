/*
 * Exports one appointment item as a plain-text file and writes its attachments into a folder
 * beside it. SaveCalendar sets the order: it saves every attachment into a subfolder named after
 * the cleaned destination name, builds the text from the property names listed by the Helper, then
 * moves the .txt path if it is too long and writes it. The attachment folder, each attachment path
 * and the .txt path all pass through GetShortFilePathIfExceedsLongPath, which can rename a file
 * that already exists and raises eExportFileNameChanged when it redirects into the issue folder.
 * Disk-full failures raise eExportDriveFull; other failures are logged and surface only as a false
 * return value.
 */
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace TxtWriter
{
    /// <summary>
    /// Holds the Helper used for name cleaning, body conversion and renaming; callers subscribe to
    /// the two events to learn about redirected paths and full disks.
    /// </summary>
    class AppointmentTxt
    {
        /// <summary>
        /// Handlers receive the path as it was before redirection and the folder it was moved into.
        /// </summary>
        public delegate void ExportFileNameChanged(ExportFileInfo p_ObjFileInfo);
        public delegate void ExportDriveFull();
        public event ExportFileNameChanged eExportFileNameChanged;
        public event ExportDriveFull eExportDriveFull;
        bool m_isRaiseLongFilePath;
        /// <summary>
        /// Every save path calls into this Helper, so the constructor argument must not be null.
        /// </summary>
        Helper m_objHelper = null;
        public AppointmentTxt(Helper p_objHelper)
        {
            m_isRaiseLongFilePath = true;
            m_objHelper = p_objHelper;
        }

        /// <summary>
        /// Returns true only when both the attachments and the text file were written;
        /// SavedFilePath receives the final .txt path and FileNameChanged reports whether that path
        /// was redirected for length.
        /// </summary>
        internal bool SaveCalendar(CreateParams p_objParams, out string SavedFilePath, out bool FileNameChanged, bool f_diskFullInfo)
        {
            bool success = true;
            SavedFilePath = string.Empty;
            FileNameChanged = false;
            string strAppointment = string.Empty;
            bool isIssueFile = false;
            string strDestnationFile = null;
            try
            {
                strDestnationFile = m_objHelper.RemoveInvalidCharsFromFileName(p_objParams.DestinationFileNameWithoutExtension);
                // For folder "C:\Out\" and name "Meeting" this gives "C:\Out\Meeting.txt"; TrimEnd
                // keeps a trailing backslash from doubling.
                SavedFilePath = p_objParams.DestinationFolderPath.TrimEnd(new char[] { '\\' }) + "\\" + strDestnationFile + ".txt";
                // Attachments are written before the text, and their result is kept so it can be
                // combined with the write result below.
                success = SaveAllAttachmentsToDestFolder(p_objParams, null, SavedFilePath, f_diskFullInfo);
                strAppointment = getAppointmentTxt(p_objParams);
                // Runs after the text is built and may replace SavedFilePath with a renamed or
                // shortened path; it returns true only when the path was longer than 242
                // characters.
                isIssueFile = GetShortFilePathIfExceedsLongPath(p_objParams.ShortFolderPath, ref SavedFilePath);
                FileNameChanged = isIssueFile;
                // writeFileToDisk is called before the && so the text is written even when
                // attachment saving failed; the failure still makes the result false.
                success = writeFileToDisk(SavedFilePath, f_diskFullInfo, strAppointment) && success;
            }
            catch (Exception exp)
            {
                // SavedFilePath may already hold a computed path when this branch runs, even
                // though nothing was written.
                success = false;
                Message.m_objLogger.Error("AppointmentTxt->SaveCalendar :: ", exp);
                Message.m_objLogger.Error("StackTrace :: " + exp.StackTrace);
            }
            return success;
        }

        /// <summary>
        /// Get Appointment Item TXT format
        /// </summary>
        /// <param name="p_objParams"></param>
        /// <returns></returns>
        private string getAppointmentTxt(CreateParams p_objParams)
        {
            string strMethodName = "getAppointmentTxt";
            StringBuilder objContent = null;
            string strItem = string.Empty;
            object objItemValue = null;
            AppointmentItem objAppointment = null;
            PropertyInfo[] arrPropInfo = null;
            bool success = true;
            string strDestinationFolderPath = p_objParams.DestinationFolderPath;
            // The folder used in the "Attachment Path" lines has any doubled backslash passed
            // through FoldDoubledBackslashes first.
            if (p_objParams.DestinationFolderPath.Contains(@"\\"))
                strDestinationFolderPath = m_objHelper.FoldDoubledBackslashes(p_objParams.DestinationFolderPath);
            try
            {
                // The rest of the method relies on the item being an AppointmentItem with a
                // non-null Body; any exception here is caught and logged below.
                objAppointment = p_objParams.objGenericMsgItem as AppointmentItem;
                arrPropInfo = objAppointment.GetType().GetProperties();
                objContent = new StringBuilder();
                // This changes the item's own Body, so the body line carries the "Body :" label
                // and the item keeps the prefix afterwards; a second call on the same item adds it
                // again.
                objAppointment.Body = objAppointment.Body.Insert(0, "Body :");
                // The order of the Helper's name list sets the order of lines and decides which
                // body variant is written.
                foreach (string strPropertyItem in m_objHelper.m_ObjAppointmentList)
                {
                    strItem = strPropertyItem;
                    objItemValue = null;
                    try
                    {
                        // A name with no matching property makes GetProperty return null and the
                        // call throw; the exception is swallowed and the value stays null, so that
                        // name prints nothing unless one of the assignments below sets it.
                        objItemValue = objAppointment.GetType().GetProperty(strItem).GetValue(objAppointment, null);
                    }
                    catch (Exception)
                    {
                    }
                    // Fields read straight from the item; "MarkPrivate" has no property of that name.
                    if (strItem == "Importance") { objItemValue = objAppointment.Importance; }
                    if (strItem == "AppointmentType") { objItemValue = objAppointment.NetMeetingType; }
                    if (strItem == "LastModificationTime") { objItemValue = objAppointment.LastModificationTime; }
                    if (strItem == "OptionalAttendees") { objItemValue = objAppointment.OptionalAttendees; }
                    if (strItem == "MarkAvailable") { objItemValue = objAppointment.MarkAvailable; }
                    if (strItem == "NotifyMe") { objItemValue = objAppointment.NotifyMe; }
                    if (strItem == "MarkPrivate") { objItemValue = objAppointment.IsPrivate; }
                    if (strItem == "Sign") { objItemValue = objAppointment.Sign; }
                    if (strItem == "ReturnReceipt") { objItemValue = objAppointment.ReturnReceipt; }
                    if (strItem == "Encrypt") { objItemValue = objAppointment.Encrypt; }
                    if (strItem == "DeliveryReport") { objItemValue = objAppointment.DeliveryReport; }
                    if (strItem == "DeliveryPriority") { objItemValue = objAppointment.DeliveryPriority; }
                    if (strItem == "PreventCounter") { objItemValue = objAppointment.PreventCounter; }
                    if (strItem == "PreventDelegate") { objItemValue = objAppointment.PreventDelegate; }
                    if (strItem == "MeetingRoomName") { objItemValue = objAppointment.MeetingRoomName; }
                    if (strItem == "MeetingPassword") { objItemValue = objAppointment.MeetingPassword; }
                    if (strItem == "ConferenceURL") { objItemValue = objAppointment.ConferenceURL; }
                    if (strItem == "CallInInformation") { objItemValue = objAppointment.CallInInformation; }
                    if (strItem == "RoomToReserve") { objItemValue = objAppointment.RoomToReserve; }
                    if (strItem == "Resources") { objItemValue = objAppointment.Resources; }

                    // Only recurring items get a name; the switch uses constant patterns, so only
                    // a boxed int 0 to 3 matches (2 gives "Monthly") and any other value or type
                    // prints as empty. Without a recurrence string the raw value is printed.
                    if (strItem == "RecurrenceType" && !string.IsNullOrEmpty(objAppointment.RecurrenceString))
                    {
                        switch (objItemValue)
                        {
                            case 0:
                                objItemValue = "Daily";
                                break;
                            case 1:
                                objItemValue = "Weekly";
                                break;
                            case 2:
                                objItemValue = "Monthly";
                                break;

                            case 3:
                                objItemValue = "Yearly";
                                break;
                            default:
                                objItemValue = "";
                                break;
                        }
                    }
                    // NetMeetingType values 0 to 4 become names; any other value keeps the number
                    // assigned above and prints as digits.
                    if (strItem == "AppointmentType")
                    {
                        switch (objAppointment.NetMeetingType)
                        {
                            case 0:
                                objItemValue = "Appointment";
                                break;
                            case 1:
                                objItemValue = "Anniversary";
                                break;
                            case 2:
                                objItemValue = "All Day Event";
                                break;
                            case 3:
                                objItemValue = "Meeting Invitation";
                                break;
                            case 4:
                                objItemValue = "Reminder";
                                break;
                        }
                    }
                    // Only the value 2 prints "High"; every other importance value prints "Low".
                    if (strItem == "Importance")
                    {
                        if (objAppointment.Importance == 2)
                            objItemValue = "High";
                        else
                            objItemValue = "Low";
                    }

                    if (strItem == "RequiredAttendees")
                    {
                        objItemValue = objAppointment.RequiredAttendees;
                    }
                    // success is used here as a "no body written yet" flag: the first of HTMLBody,
                    // RTFBody or Body with a non-null value in list order is written and the
                    // others are skipped. HTML and RTF are converted to text by the Helper using
                    // the temp folder.
                    if ((strItem == "HTMLBody") && objItemValue != null && success == true)
                    {
                        objContent.AppendLine();
                        objContent.AppendFormat("{0,-12}", m_objHelper.getHtmlBodyToTxtFormat(objItemValue.ToString(), p_objParams.TempStorageFolderPath, Message.HtmlFileExtension)).AppendLine();
                        success = false;
                    }

                    if ((strItem == "RTFBody") && objItemValue != null && success == true)
                    {
                        objContent.AppendLine();
                        objContent.AppendFormat("{0,-12}", m_objHelper.getHtmlBodyToTxtFormat(objItemValue.ToString(), p_objParams.TempStorageFolderPath, Message.RtfFileExtension)).AppendLine();
                        success = false;
                    }
                    if ((strItem == "Body") && objItemValue != null && success == true)
                    {
                        objContent.AppendLine();
                        objContent.AppendFormat("{0,-12}", objItemValue.ToString()).AppendLine();
                        success = false;
                    }

                    // Writes the attachment names from the generic item on one aligned line
                    // followed by two blank lines.
                    if (strItem == "Attachments" && p_objParams.objGenericMsgItem.Attachments != null && p_objParams.objGenericMsgItem.Attachments?.Count > 0)
                        objContent.AppendFormat(getFormattedValue(), "Attachments:", m_objHelper.getAttchmentName(p_objParams.objGenericMsgItem)).AppendLine()
                            .AppendLine().AppendLine();

                    // Every other non-null value gets one aligned line, and SenderEmailAddress is
                    // labelled "From:". For "Subject" and "Team sync" the label "Subject:" is
                    // padded to 12 characters, then a space, then the value padded to 46.
                    if (objItemValue != null && strItem != "HTMLBody" && strItem != "RTFBody" && strItem != "Body" && strItem != "Attachments")
                    {
                        if (strItem == "SenderEmailAddress")
                            objContent.AppendFormat(getFormattedValue(), "From:", objItemValue.ToString()).AppendLine();
                        else
                            objContent.AppendFormat(getFormattedValue(), strItem + ConcatenateColon(), objItemValue.ToString()).AppendLine();

                    }
                }
                // After the property lines, one "Attachment Path" line per attachment is built
                // from the folder, the destination name and the attachment's DisplayName.
                if (p_objParams.objGenericMsgItem.Attachments != null && p_objParams.objGenericMsgItem.Attachments.Count > 0)
                {
                    foreach (Attachment objAttachment in p_objParams.objGenericMsgItem.Attachments)
                    {
                        objContent.AppendLine("Attachment Path :" + strDestinationFolderPath + "\\" + p_objParams.DestinationFileNameWithoutExtension.TrimEnd(new char[] { '\\' }) + "\\" + objAttachment.DisplayName);
                    }
                }

            }
            catch (Exception exp)
            {
                Message.m_objLogger.Error("AppointmentTxt->" + strMethodName + " :: ", exp);
                Message.m_objLogger.Error("StackTrace :: " + exp.StackTrace);
            }
            finally
            {
                arrPropInfo = null;
            }
            // Returns whatever text was accumulated before any exception, so a partial text can
            // still be written.
            return objContent.ToString();
        }

        private string ConcatenateColon()
        {
            return ":";

        }

        /// <summary>
        /// Write Txt file to desire destination folder
        /// </summary>
        /// <param name="SavedFilePath"></param>
        /// <param name="p_diskFullInfo"></param>
        /// <param name="p_strAppointmentContent"></param>
        /// <returns></returns>
        private bool writeFileToDisk(string SavedFilePath, bool p_diskFullInfo, string p_strAppointmentContent)
        {
            bool success = true;
            // The loop body runs at most once because every path ends in break; when
            // p_diskFullInfo is false nothing is written and true is returned.
            while (p_diskFullInfo)
            {
                try
                {
                    // WriteAllText replaces any existing file at this path.
                    File.WriteAllText(SavedFilePath, p_strAppointmentContent);
                    success = true;
                }
                catch (Exception exp)
                {
                    Message.m_objLogger.Error("AppointmentTxt->writeFileToDisk :: ", exp);
                    Message.m_objLogger.Error("StackTrace :: " + exp.StackTrace);
                    // A full disk is recognised only by this message text; it raises
                    // eExportDriveFull, and any other error just returns false.
                    if (exp.Message.Contains("There is not enough space on the disk"))
                    {
                        raiseEvent();
                        success = false;
                        break;
                    }
                    else
                        success = false;
                }
                break;
            }
            return success;
        }

        /// <summary>
        /// Save all attachments to the destination folder, raise an event if disk is full
        /// </summary>
        /// <param name="p_Params"></param>
        /// <param name="AttchList"></param>
        /// <param name="SavedFilePath"></param>
        /// <param name="p_diskFullInfo"></param>
        /// <returns></returns>
        private bool SaveAllAttachmentsToDestFolder(CreateParams p_Params, List<string> AttchList, string SavedFilePath, bool p_diskFullInfo)
        {
            bool success = true;
            string AttachmentFolderPath = null;
            FileStream objInputStream = null;
            bool isIssueFile = false;
            try
            {
                // Runs at most once, as every path ends in break; when p_diskFullInfo is false no
                // attachment is written and true is returned.
                while (p_diskFullInfo)
                {
                    try
                    {
                        // Items without attachments create no folder and return true.
                        if (p_Params.objGenericMsgItem.Attachments != null && p_Params.objGenericMsgItem.Attachments.Count > 0)
                        {
                            m_isRaiseLongFilePath = false;
                            AttachmentFolderPath = p_Params.DestinationFolderPath.TrimEnd(new char[] { '\\' });
                            // For folder "C:\Out" and name "Meeting" the attachments go into
                            // "C:\Out\Meeting".
                            AttachmentFolderPath = AttachmentFolderPath + "\\" + m_objHelper.RemoveInvalidCharsFromFileName(p_Params.DestinationFileNameWithoutExtension);
                            // A folder path over 242 characters may be replaced by a path in the
                            // short folder before invalid characters are removed.
                            isIssueFile = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref AttachmentFolderPath);
                            AttachmentFolderPath = RemoveInvalidCharsFromFilePath(AttachmentFolderPath);
                            try
                            {
                                if (!Directory.Exists(AttachmentFolderPath))
                                    Directory.CreateDirectory(AttachmentFolderPath);
                            }
                            catch (IOException exp)
                            {
                                // The low 16 bits of the HRESULT hold the Win32 error code; codes
                                // 39 and 112 raise eExportDriveFull. Other IOExceptions are not
                                // logged, and writing continues into the folder.
                                var hr = System.Runtime.InteropServices.Marshal.GetHRForException(exp) & 0xFFFF;

                                if (hr == 39 || hr == 112)
                                {
                                    raiseEvent();
                                }
                            }
                            catch (Exception exp)
                            {
                                Message.m_objLogger.Error("AppointmentTxt->SaveAllAttachmentsToDestFolder :: ", exp);
                                Message.m_objLogger.Error(" StackTrace:: " + exp.StackTrace);
                            }

                            string AttachmentPath = null;
                            foreach (Attachment objAttchment in p_Params.objGenericMsgItem.Attachments)
                            {
                                AttachmentPath = null;
                                m_isRaiseLongFilePath = false;
                                // The default name is written back to the attachment, so later
                                // reads see "Untitled.eml".
                                if (string.IsNullOrEmpty(objAttchment.FileName))
                                    objAttchment.FileName = "Untitled.eml";
                                string strExtension = Path.GetExtension(objAttchment.FileName);
                                // Convert.ToString of a null type gives an empty string, so
                                // attachments without an embedded item match no branch and keep
                                // their Extension.
                                var itemType = Convert.ToString(objAttchment.EmbeddedMessage?.GetType()).ToLower();
                                // The extension follows the attached item's runtime type and is used
                                // only when the file name has no extension of its own.
                                if (itemType.Equals("torteza.sysmessagingitems.contactitem"))
                                    objAttchment.Extension = ".Vcf";
                                else if (itemType.Equals("torteza.sysmessagingitems.appointmentitem"))
                                    objAttchment.Extension = ".ics";
                                else if (itemType.Equals("torteza.sysmessagingitems.journalitem"))
                                    objAttchment.Extension = ".eml";
                                else if (itemType.Equals("torteza.sysmessagingitems.taskitem"))
                                    objAttchment.Extension = ".eml";
                                else if (itemType.Equals("torteza.sysmessagingitems.noteitem"))
                                    objAttchment.Extension = ".eml";

                                // The Extension is appended only when the file name has none: an
                                // embedded contact named "notes" becomes "notes.Vcf", while
                                // "report.pdf" keeps its name.
                                if (!string.IsNullOrEmpty(strExtension))
                                    AttachmentPath = AttachmentFolderPath + "\\" + GetAttachmentFileName(objAttchment.FileName);
                                else
                                    AttachmentPath = AttachmentFolderPath + "\\" + GetAttachmentFileName(objAttchment.FileName + objAttchment.Extension);
                                AttachmentPath = RemoveInvalidCharsFromFilePath(AttachmentPath);
                                isIssueFile = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref AttachmentPath);
                                // The type name is compared with exact case; embedded mail with an
                                // empty or ".eml" Extension is converted to EML, ".msg" to MSG,
                                // and any other Extension writes no file.
                                if (objAttchment.IsEmbeded && objAttchment.EmbeddedMessage.GetType().ToString() == "TORTEZA.SysMessagingItems.Mail")
                                {
                                    MailManipulator objMailManipulator = new MailManipulator();
                                    if (string.IsNullOrEmpty(objAttchment.Extension) || objAttchment.Extension.ToLower() == ".eml")
                                    {
                                        Mail objEmbeddedMail = (Mail)objAttchment.EmbeddedMessage;
                                        objMailManipulator.convertEmailItemToEml(ref objEmbeddedMail, AttachmentPath, AttachmentPath);
                                    }
                                    else if (string.IsNullOrEmpty(objAttchment.Extension) || objAttchment.Extension.ToLower() == ".msg")
                                    {
                                        Mail objEmbeddedMail = (Mail)objAttchment.EmbeddedMessage;
                                        objMailManipulator.convertEmailItemToMsg(ref objEmbeddedMail, AttachmentPath, AttachmentPath);
                                    }
                                }
                                else
                                {
                                    // FileMode.Create truncates an existing file; when AsArray is
                                    // null an empty file is left behind.
                                    using (objInputStream = new FileStream(AttachmentPath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                                    {
                                        if (objAttchment.AsArray != null)
                                            objInputStream.Write(objAttchment.AsArray, 0, objAttchment.AsArray.Length);
                                    }
                                }
                            }

                        }
                        // Reached only after every attachment was written without an exception.
                        success = true;
                        break;
                    }
                    catch (Exception exp)
                    {
                        Message.m_objLogger.Error("AppointmentTxt->SaveAllAttachmentsToDestFolder :: ", exp);
                        // Any exception ends the loop, so attachments after the failing one are
                        // not written; a disk-full message also raises eExportDriveFull.
                        if (exp.Message.Contains("There is not enough space on the disk"))
                        {
                            raiseEvent();
                            success = false;
                            break;
                        }
                        else
                            success = false;
                        break;
                    }
                }

            }
            catch (Exception exp)
            {
                success = false;
                Message.m_objLogger.Error("AppointmentTxt->SaveAllAttachmentsToDestFolder :: ", exp);
                Message.m_objLogger.Error(" StackTrace:: " + exp.StackTrace);
            }
            finally
            {
                if (objInputStream != null)
                {
                    objInputStream.Dispose();
                    objInputStream = null;
                }
            }

            return success;
        }

        /// <summary>
        /// remove in valid character from  file path
        /// </summary>
        /// <param name="p_strFilePath"></param>
        /// <returns></returns>
        public string RemoveInvalidCharsFromFilePath(string p_strFilePath)
        {
            string orgFilePath = p_strFilePath;
            string DriveInfo = null;
            string strFilePath = null;
            try
            {
                // The part before the first backslash is kept as it is, so "C:\a:b\c?.txt" becomes
                // "C:" plus "\a_b\c_.txt". A path with no backslash makes Substring throw; the
                // error is logged and the method returns an empty string, since concatenating two
                // nulls yields one.
                DriveInfo = p_strFilePath.Substring(0, p_strFilePath.IndexOf("\\", 0));
                strFilePath = p_strFilePath.Substring(p_strFilePath.IndexOf("\\", 0));
                foreach (char invalidChar in System.IO.Path.GetInvalidPathChars())
                {
                    strFilePath = strFilePath.Replace(invalidChar, '_');
                }

                // These characters are replaced in addition to GetInvalidPathChars; ":" is
                // replaced only after the drive part, which was split off above.
                strFilePath = strFilePath.Replace("*", "_");
                strFilePath = strFilePath.Replace("\"", "_");
                strFilePath = strFilePath.Replace("?", "_");
                strFilePath = strFilePath.Replace("/", "_");
                strFilePath = strFilePath.Replace(">", "_");
                strFilePath = strFilePath.Replace("<", "_");
                strFilePath = strFilePath.Replace(":", "_");

            }
            catch (Exception exp)
            {
                Message.m_objLogger.Error("AppointmentTxt->RemoveInvalidCharsFromFilePath :: " + exp.Message);
                Message.m_objLogger.Error("StackTrace ::" + exp.StackTrace);
            }
            return DriveInfo + strFilePath;
        }


        private void raiseEvent()
        {
            // With no subscribers nothing happens.
            eExportDriveFull?.Invoke();
        }

        private static string GetAttachmentFileName(string p_strFileName)
        {
            // Invalid file-name characters become '_'; a name made only of dots and spaces, such
            // as "..", has its dots replaced to give "__".
            foreach (char invalidChar in Path.GetInvalidFileNameChars())
                p_strFileName = p_strFileName.Replace(invalidChar, '_');
            if (p_strFileName.Trim('.', ' ').Length == 0)
                p_strFileName = p_strFileName.Replace('.', '_');
            return p_strFileName;
        }

        /// <summary>
        ///To get a formated value
        /// </summary>
        /// <returns></returns>
        private static string getFormattedValue()
        {
            // The label is left-aligned in 12 characters and the value left-aligned in 46, so
            // values line up in one column.
            return "{0,-12} {1,-46}";
        }

        /// <summary>
        /// While Coping Mail item details to File,
        /// if the Path Exceeds lonk file path use 'ShortFolderpath'
        /// </summary>
        /// <param name="ShortFolderPath"></param>
        /// <param name="DestinationFilePath"></param>
        /// <returns></returns>
        public bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath, ref string DestinationFilePath)
        {
            // Returns true when the path was longer than 242 characters; DestinationFilePath is
            // always set to the path to use, renamed if a file already exists there.
            bool isIssueFile = false;
            string tempDestinationFilePath = DestinationFilePath;
            string fnameWithoutExt = null;
            string ext = null;
            try
            {
                if (!string.IsNullOrEmpty(tempDestinationFilePath))
                {
                    // An existing file gets a new name from the Helper before any length check.
                    if (File.Exists(tempDestinationFilePath))
                    {
                        DestinationFilePath = m_objHelper.CreateNewFileIfFileExistAlready(tempDestinationFilePath);
                        tempDestinationFilePath = DestinationFilePath;
                    }
                    // The name is split at the last dot; a name without a dot makes Substring
                    // throw, which is swallowed, leaving the whole name and a null extension.
                    fnameWithoutExt = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
                    try
                    {
                        fnameWithoutExt = fnameWithoutExt.Substring(0, fnameWithoutExt.LastIndexOf('.'));
                        ext = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                    }
                    catch (Exception)
                    { }
                    if (DestinationFilePath.Length > 242)
                        isIssueFile = true;

                    if (isIssueFile)
                    {
                        // With no short folder the file's own folder is used and no event is
                        // raised.
                        if (string.IsNullOrEmpty(ShortFolderPath))
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                        else
                        {
                            // Both branches point into the issue folder under the short folder,
                            // creating it if missing, and raise eExportFileNameChanged with the
                            // folder, not the final file path, as ChangedFileName.
                            if (!Directory.Exists(ShortFolderPath.TrimEnd(new char[] { '\\' }) + "\\" + Message.IssueFileFolderName))
                            {
                                Directory.CreateDirectory(ShortFolderPath.TrimEnd(new char[] { '\\' }) + "\\" + Message.IssueFileFolderName);
                                ShortFolderPath = ShortFolderPath.TrimEnd(new char[] { '\\' }) + "\\" + Message.IssueFileFolderName;
                                var fileInfo = new ExportFileInfo();
                                fileInfo.OriginalFileName = tempDestinationFilePath;
                                fileInfo.ChangedFileName = ShortFolderPath;
                                eExportFileNameChanged?.Invoke(fileInfo);
                            }
                            else
                            {
                                ShortFolderPath = ShortFolderPath.TrimEnd(new char[] { '\\' }) + "\\" + Message.IssueFileFolderName;
                                var fileInfo = new ExportFileInfo();
                                fileInfo.OriginalFileName = tempDestinationFilePath;
                                fileInfo.ChangedFileName = ShortFolderPath;
                                eExportFileNameChanged?.Invoke(fileInfo);
                            }
                        }

                        tempDestinationFilePath = ShortFolderPath.TrimEnd(new char[] { '\\' }) + "\\" + fnameWithoutExt;
                        int count = fnameWithoutExt.Length;
                        if (tempDestinationFilePath.Length > 242)
                        {
                            // The name loses one character per pass until the path fits or one
                            // character is left. With a 236-character folder and "Report",
                            // 236+1+6=243, so one pass gives "Repor" at 242 and the loop stops.
                            while (tempDestinationFilePath.Length > 242)
                            {
                                if (count == 1)
                                {
                                    break;
                                }
                                tempDestinationFilePath = ShortFolderPath.TrimEnd(new char[] { '\\' }) + "\\" + fnameWithoutExt.Substring(0, count - 1);
                                count--;
                            }
                        }
                        else
                            DestinationFilePath = tempDestinationFilePath + ext;

                        // The shortened path is checked again, and an existing file gets a new
                        // name from the Helper.
                        string existingFilePath = tempDestinationFilePath + ext;
                        if (File.Exists(existingFilePath))
                        {
                            existingFilePath = m_objHelper.CreateNewFileIfFileExistAlready(existingFilePath);
                            tempDestinationFilePath = existingFilePath;

                        }
                        else
                            tempDestinationFilePath += ext;
                    }
                    else
                    {
                        tempDestinationFilePath = DestinationFilePath;
                    }
                }
                // When the input path was empty it is returned unchanged.
                DestinationFilePath = tempDestinationFilePath;
            }
            catch (Exception exp)
            {
                Message.m_objLogger.Error("AppointmentTxt->GetShortFilePathIfExceedsLongPath :: ", exp);
                Message.m_objLogger.Error("StackTrace :: " + exp.StackTrace);
            }
            // On an exception the flag computed so far is returned and DestinationFilePath may
            // still hold the path from before the failure.
            return isIssueFile;
        }

    }
}
