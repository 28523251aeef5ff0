/*
 * Writes calendar appointments as rows of a per-folder CSV file and saves their attachments to
 * disk beside it. CalendarCSV.SaveCalendar first calls the base class's createCSVFiles to open a
 * new or existing "_Calendars.csv" exporter, which it keeps in a dictionary keyed by item kind. It
 * then fills one cell for each column of the "APPOINTMENT" header set: some columns are built from
 * attachment paths or mapped from numeric codes to text, and the rest are read by reflection.
 * Finally it hands the row to the exporter. CSVBaseClass holds the shared file-system helpers:
 * writing attachments into a folder named after the item, shortening paths longer than 242
 * characters, adding "(n)" suffixes to make names unique, and replacing invalid characters. Most
 * methods catch their own exceptions and report failure through a false result or the log instead
 * of throwing.
 */
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using CSVExport;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using CSVWriter;

namespace CSVWriter
{
    /// <summary>
    /// Turns one appointment into one CSV row. The header sets and writer settings come from the
    /// CreateWriterParams given to the constructor, and the exporters are kept across calls.
    /// </summary>
    class CalendarCSV:CSVBaseClass
    {
        /// <summary>
        /// Header sets keyed by item kind. Only the "APPOINTMENT" set is read here, and its keys
        /// give both the column order and the property names used for reflection.
        /// </summary>
        private Dictionary<string, TORTEZA.Writer.SysWriterCommon.CSVParams> m_header_content = null;
        /// <summary>
        /// Folder part of every path written into the AttachmentPath column. It is reset at each
        /// SaveCalendar call.
        /// </summary>
        private String DestinationFolderPath = string.Empty;
        /// <summary>
        /// Subfolder name used in the attachment paths. It is cleaned of invalid file-name
        /// characters before use and becomes "No Subject" when the destination file name is empty.
        /// </summary>
        private string Subject = string.Empty;
        #region CONST
        private static string CLASS_NAME = "CalendarToCSV";

        #endregion

        #region DECLARE

        /// <summary>
        /// Hides the base class's static logger of the same name. SaveCalendar therefore logs under
        /// "CalendarToCSV", while the inherited helpers still log under "CsvManager".
        /// </summary>
        public static Logger.ExceptionLogger m_objLogFile = new Logger.ExceptionLogger(CLASS_NAME);
        private CreateWriterParams _object_WriterParams = null;
        /// <summary>
        /// One exporter per item kind. createCSVFiles removes and re-adds the entry on every call,
        /// so each SaveCalendar works with a freshly built exporter.
        /// </summary>
        private Dictionary<string, CSVExport.CSVExport> exportInstance = new Dictionary<string, CSVExport.CSVExport>();
        private CSVExport.CSVExport m_add_item_csv_export = null;
        /// <summary>
        /// One row being built, mapping column name to cell text. It is created new at each call so
        /// that Add does not clash with the previous item's columns, and it is set to null once the
        /// row is handed over.
        /// </summary>
        private Dictionary<string, string> f_DicAppointmentProperties = null;
        private Boolean m_blEntryAdded = false;
        private long m_CSV_Size = 0;

        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// Keeps the writer settings for createCSVFiles and takes the header sets from them.
        /// Nothing is opened on disk until SaveCalendar runs.
        /// </summary>
        public CalendarCSV(CreateWriterParams p_objCreateParam)
        {
            _object_WriterParams = p_objCreateParam;

            m_header_content = p_objCreateParam.csv_headers;
        }

        #endregion
        /// <summary>
        /// Builds one row for the appointment in p_objParams and appends it to the folder's
        /// calendar CSV. When p_diskFullInfo is true, it also writes the attachments and reports
        /// the CSV file path through f_InfoObj. The result is false if any column fails or the
        /// attachments cannot be written; the row is still added in that case. SavedFilePath is
        /// only set to null.
        /// </summary>
        internal Boolean SaveCalendar(CreateParams p_objParams, out string SavedFilePath, bool p_diskFullInfo, Folder p_objFolder, ref ItemInfo f_InfoObj)
        {

            Boolean blnSuccess = true;
            String methodName = "SaveMail";
            SavedFilePath = null;
            object objValue;
            var itemType = p_objParams.objGenericMsgItem.GetType();
            f_DicAppointmentProperties = new Dictionary<string, string>();
            // The cast runs outside any try block, so an item that is not an AppointmentItem
            // throws InvalidCastException to the caller before anything is written.
            AppointmentItem objAppointment = (AppointmentItem)p_objParams.objGenericMsgItem;
         

            // The attachments are saved in a folder named after the destination file, so their
            // paths take that name.
            Subject = p_objParams.DestinationFileNameWithoutExtension;
            // The attachment paths built below use this field, with doubled backslashes collapsed
            // except the leading one of a network share path.
            DestinationFolderPath = p_objParams.DestinationFolderPath;
            if (p_objParams.DestinationFolderPath.Contains(@"\\")) DestinationFolderPath = FoldDoubledBackslashes(p_objParams.DestinationFolderPath);
            if (string.IsNullOrEmpty(Subject)) Subject = "No Subject";
            // Must run before the lookup below, because it creates the exporter under
            // "APPOINTMENT". It does this only when the header sets contain that key, and it
            // swallows its own errors.
            createCSVFiles("APPOINTMENT", p_objFolder, _object_WriterParams, exportInstance);
            exportInstance.TryGetValue("APPOINTMENT", out m_add_item_csv_export);

            // The columns come from the "APPOINTMENT" header set. Each column name that has no
            // special case below is read by reflection from the item as a property of that name.
            foreach (String header_column in m_header_content["APPOINTMENT"].properties.Keys)
            {
                objValue = "";
                //get value of property by reflection
                try
                {
                    // Joins one path per attachment, in attachment order. For example, "a.pdf" and
                    // "b.doc" under D:\Out with subject "Trip" give "D:\Out\Trip\a.pdf ,
                    // D:\Out\Trip\b.doc". An attachment with neither FileName nor DisplayName adds
                    // nothing.
                    if (header_column == "AttachmentPath")
                    {
                        if (p_objParams.objGenericMsgItem.Attachments != null)
                        {
                            for (int iAttach = 0; iAttach < p_objParams.objGenericMsgItem.Attachments.Count; iAttach++)
                            {
                                Attachment objattachment = (Attachment)p_objParams.objGenericMsgItem.Attachments[iAttach];

                                // Only the last attachment gets no trailing " , " separator. If
                                // that last one has no name, the separator left by the one before
                                // it stays at the end of the cell.
                                if (iAttach == p_objParams.objGenericMsgItem.Attachments.Count - 1)
                                {
                                    if (!string.IsNullOrEmpty(objattachment.FileName))
                                    {
                                        Subject = RemoveInvalidCharsFromFileName(Subject);
                                        objValue += DestinationFolderPath + "\\" + Subject + "\\" + objattachment.FileName;
                                       
                                    }
                                    else if (!string.IsNullOrEmpty(objattachment.DisplayName))
                                    {
                                        Subject = RemoveInvalidCharsFromFileName(Subject);
                                        objValue += DestinationFolderPath + "\\" + Subject + "\\" + objattachment.DisplayName;
                                       
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(objattachment.FileName))
                                    {
                                        Subject = RemoveInvalidCharsFromFileName(Subject);
                                        objValue += DestinationFolderPath + "\\" + Subject + "\\" + objattachment.FileName + " , ";
                                    }
                                    else if (!string.IsNullOrEmpty(objattachment.DisplayName))
                                    {
                                        Subject = RemoveInvalidCharsFromFileName(Subject);
                                        objValue += DestinationFolderPath + "\\" + Subject + "\\" + objattachment.DisplayName + " , ";
                                    }
                                }
                            }
                            // Concatenation can create doubled backslashes, for instance when
                            // DestinationFolderPath ends with one. Folding them keeps the cell a
                            // single well-formed path list.
                            if (objValue.ToString().Contains(@"\\")) objValue = FoldDoubledBackslashes(objValue.ToString());
                            // Attachments are written to disk only when the header set has an
                            // AttachmentPath column. An attachment that cannot be written fails
                            // the item.
                            if (!SaveAllAttachmentsToDestFolder(p_objParams, true)) blnSuccess = false;
                        }
                    }

                    else if (header_column == "NetMeetingType")
                    {
                        // Codes 0 to 4 map to the five labels. Any other value leaves the cell
                        // empty, because objValue was reset to "" at the top of the loop.
                        switch (objAppointment.NetMeetingType)
                        {
                            case 0:
                                objValue = "Appointment";
                                break;
                            case 1:
                                objValue = "Anniversary";
                                break;
                            case 2:
                                objValue = "All Day Event";
                                break;
                            case 3:
                                objValue = "Meeting Invitation";
                                break;
                            case 4:
                                objValue = "Reminder";
                                break;
                        }
                    }
                    else if (header_column == "BusyStatus")
                    {
                        // Only code 1 is shown as "Busy"; every other value is written as "Free".
                        if (objAppointment.BusyStatus == 1)
                            objValue = "Busy";
                        else objValue = "Free";
                    }
                    else if (header_column == "Importance")
                    {
                        // Code 2 is shown as "High", 1 as "Normal". Every other value is written as "Low".
                        if (objAppointment.Importance == 2)
                            objValue = "High";
                        else if (objAppointment.Importance == 1)
                            objValue = "Normal";
                        else objValue = "Low";
                    }

                    else if (header_column == "FolderPath ")
                    {

                        if (!string.IsNullOrEmpty(p_objParams.DestinationFolderPath))
                            objValue = p_objParams.DestinationFolderPath;
                    }
                    else if (header_column == "AbsoluteFilePath")
                    {
                        // For example, destination "D:\Out" and folder path "Inbox" give
                        // "D:\Out\Inbox_Calendars.csv". With no destination, the cell stays empty.
                        if (!string.IsNullOrEmpty(p_objParams.DestinationFolderPath))
                            objValue = p_objParams.DestinationFolderPath + "\\" + p_objFolder.m_folderPath + "_Calendars.csv";
                        if (objValue.ToString().Contains(@"\\")) objValue = FoldDoubledBackslashes(objValue.ToString());
                    }

                    #region Dynamic details


                    else if (header_column == "HTMLBody")
                    {
                        objValue = itemType.GetProperty(header_column).GetValue(p_objParams.objGenericMsgItem, null);


                    }
                    else if (header_column == "RTFBody")
                    {
                        objValue = itemType.GetProperty(header_column).GetValue(p_objParams.objGenericMsgItem, null);


                    }
                   
                    else if (header_column == "RecurrenceType")
                    {
                        // Reads the raw code first. It is mapped only when the item has a
                        // recurrence string; otherwise the cell becomes null and then empty.
                        objValue = itemType.GetProperty(header_column).GetValue(p_objParams.objGenericMsgItem, null);
                        if (!string.IsNullOrEmpty(objAppointment.RecurrenceString))
                        {
                            // Constant cases on an object match only a boxed int of equal value. A
                            // value of any other type, or a code above 3, falls to default and
                            // gives an empty cell.
                            switch (objValue)
                            {
                                case 0:
                                    objValue = "Daily";
                                    break;
                                case 1:
                                    objValue = "Weekly";
                                    break;
                                case 2:
                                    objValue = "Monthly";
                                    break;
                                case 3:
                                    objValue = "Yearly";
                                    break;
                                default:
                                    objValue = "";
                                    break;
                            }
                        }
                        else { objValue = null; }

                    }
                   
                    else
                        objValue = itemType.GetProperty(header_column).GetValue(p_objParams.objGenericMsgItem, null);
                    #endregion
                    // Type.GetProperty returns null for a column with no matching public property.
                    // The call on that null then throws into the catch below, which leaves the
                    // cell empty and makes the result false.
                    if (objValue == null)
                    {
                        objValue = "";
                    }
                    // Converts every value to its string form, so numbers and dates are written in
                    // the format of the current culture.
                    f_DicAppointmentProperties.Add(header_column, objValue.ToString());
                }
                catch (Exception ex)
                {
                    // One failing column does not stop the loop. The remaining columns are still
                    // read, and the method only reports false at the end.
                    blnSuccess = false;


                    m_objLogFile.LogError(CLASS_NAME, @"->" + methodName + " :: ", ex);
                    m_objLogFile.LogError(CLASS_NAME, @"->" + methodName, " StackTrace:: " + ex.StackTrace);
                    if (objValue == null)
                    {
                        objValue = "";
                    }
                    // The column is still added so later cells stay under their headers.
                    f_DicAppointmentProperties.Add(header_column, objValue.ToString());
                }
                finally
                {
                    if (objValue != null)
                    {
                        objValue = null;
                    }
                }
            }
            // When this flag is false, no attachments are written (the save helper's loop does not
            // run) and no row is added. The method then returns true unless a column failed.
            if (p_diskFullInfo == true)
            {
                // Lets the exporter start a new file before the row is added when its size check
                // calls for it. The path read afterwards is therefore the file that actually got
                // this row.
                m_add_item_csv_export.split_csv_ifMaxSize_exceed(m_CSV_Size);
                m_blEntryAdded = m_add_item_csv_export.AddEntry(f_DicAppointmentProperties);
                // Both the saved and the original path point at the CSV file, because the
                // appointment has no file of its own.
                f_InfoObj.SavedFilePath = m_add_item_csv_export.m_DestinationFilePath;
                f_InfoObj.OriginalFilePath = m_add_item_csv_export.m_DestinationFilePath;
                if (f_DicAppointmentProperties != null)
                {
                    f_DicAppointmentProperties = null;
                }
            }

            return blnSuccess;
        }
    }
    /// <summary>
    /// File-system helpers shared by the CSV writers. They cover exporter setup, attachment saving,
    /// path shortening, unique naming and character cleaning. The path helpers take their input by
    /// value or by ref and do not depend on instance state; only createCSVFiles fills a
    /// caller-supplied dictionary, and the second attachment helper uses the counter field.
    /// </summary>
    class CSVBaseClass
    {
        #region CONST
        private static string CLASS_NAME = "CsvManager";

        #endregion

        /// <summary>
        /// Folds doubled backslashes to one, except the two that start a network share path.
        /// </summary>
        protected static string FoldDoubledBackslashes(string p_strPath)
        {
            // The lookbehind needs a non-space character before the pair, so a pair at the very
            // start of the string is kept. For example, "\\srv\share\\a" becomes "\\srv\share\a",
            // and a run of four backslashes after a letter becomes two.
            return Regex.Replace(p_strPath, @"(?<=\S)\\\\", @"\");
        }

        #region DECLARE

        public static Logger.ExceptionLogger m_objLogFile = new Logger.ExceptionLogger(CLASS_NAME);
        private CreateWriterParams _object_WriterParams = null;
        private int counter;

        #endregion
        /// <summary>
        /// Sets up the exporter for one item kind and stores it in exportInstance under p_strKey,
        /// replacing any earlier one. Nothing happens when the header sets lack the key. Any
        /// exception is swallowed without logging, and the dictionary keeps whatever entry it had.
        /// </summary>
        public void createCSVFiles(String p_strKey, Folder p_objFolder, CreateWriterParams _object_WriterParams, Dictionary<string, CSVExport.CSVExport> exportInstance)
        {
            CSVExport.CSVExportParams objCSVExportParams = null;
            try
            {
                string strDestinationPath = string.Empty;
                Int64 tmpSizeLimit = 0;
                if (_object_WriterParams.csv_headers.ContainsKey(p_strKey))
                {
                    CSVExport.CSVExport item_csv_export = null;
                    objCSVExportParams = new CSVExport.CSVExportParams();
                    // For example, path "D:\Export" with folder "Inbox\Work" gives the directory
                    // "D:\Export\Inbox\Work" and the base name "Work.csv". The switch below then
                    // replaces that name with a suffix for known kinds, such as
                    // "Work_Calendars.csv".
                    objCSVExportParams.sDestinationPath = _object_WriterParams.p_strPath + @"\" + p_objFolder.m_folderPath;
                    String[] folderParts = p_objFolder.m_folderPath.Split('\\');
                    objCSVExportParams.sFileName = folderParts[folderParts.Count() - 1] + ".csv";
                    switch (p_strKey)
                    {
                        case "NOTE":
                            objCSVExportParams.sFileName = folderParts[folderParts.Count() - 1] + "_Mails.csv";
                            break;
                        case "APPOINTMENT":
                            objCSVExportParams.sFileName = folderParts[folderParts.Count() - 1] + "_Calendars.csv";
                            break;
                        case "CONTACT":
                        case "GoogleCSV":
                            objCSVExportParams.sFileName = folderParts[folderParts.Count() - 1] + "_Contacts.csv";
                            break;
                        case "TASK":
                            objCSVExportParams.sFileName = folderParts[folderParts.Count() - 1] + "_Tasks.csv";
                            break;
                    }
                    tmpSizeLimit = _object_WriterParams.SizeLimit;
                    if (objCSVExportParams != null)
                    {
                        strDestinationPath = objCSVExportParams.sDestinationPath;
                    }
                    objCSVExportParams.sDestinationPath = strDestinationPath;
                    item_csv_export = new CSVExport.CSVExport(objCSVExportParams);
                    // A new file gets the header row. An existing file goes through appendCSVFile
                    // with the same columns instead, so repeated calls and reruns add rows to the
                    // same file.
                    if (!File.Exists(objCSVExportParams.sDestinationPath + @"\" + objCSVExportParams.sFileName))
                    {
                        if (_object_WriterParams.csv_headers[p_strKey].properties != null)
                        {
                            item_csv_export.AddCSVHeader(_object_WriterParams.csv_headers[p_strKey].properties);
                        }
                    }
                    else
                    {
                        item_csv_export.appendCSVFile(_object_WriterParams.csv_headers[p_strKey].properties);
                    }
                    // Remove comes before Add because Dictionary.Add throws on a key that is
                    // already present.
                    exportInstance.Remove(p_strKey);
                    exportInstance.Add(p_strKey, item_csv_export);
                }


            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Saves one MailBee attachment into a folder named after the destination file. It returns
        /// true when p_diskFullInfo is false (nothing is done), when p_attach is null (only the
        /// folder is prepared), or after the save succeeds. It returns false after logging when
        /// saving fails.
        /// </summary>
        public Boolean SaveAllAttachmentsToDestFolder(CreateParams p_Params, MailBee.Mime.Attachment p_attach, bool p_diskFullInfo)
        {
            bool blnSaved = true;
            String sFolderPath = null;
            String attachfpath = null;
            String folderPath = null;
            String strAttachFolderPath = null;
            bool isPathExceed = false;
            try
            {
                // Every path through the body ends in break, so the loop runs at most once. It
                // does not run at all when the flag is false.
                while (p_diskFullInfo)
                {
                    try
                    {
                        try
                        {
                            sFolderPath = p_Params.DestinationFolderPath.TrimEnd('\\');
                            strAttachFolderPath = sFolderPath + "\\" + p_Params.DestinationFileNameWithoutExtension;
                            isPathExceed = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref strAttachFolderPath);
                            strAttachFolderPath = RemoveInvalidCharsFromFilePath(strAttachFolderPath);

                            if (!Directory.Exists(strAttachFolderPath))
                            {
                                Directory.CreateDirectory(strAttachFolderPath);
                            }
                            
                        }
                        catch (IOException ioExp)
                        {
                            bool IOResult = true;
                            int IOHResult = System.Runtime.InteropServices.Marshal.GetHRForException(ioExp) & 0xFFFF;
                            
                        }
                        catch (Exception )
                        {
                            // Any non-IO failure while preparing the folder falls back to an
                            // "Attach" subfolder of the destination folder.
                            strAttachFolderPath = p_Params.DestinationFolderPath.TrimEnd('\\') + "\\" + "Attach";
                            if (!Directory.Exists(strAttachFolderPath))
                                Directory.CreateDirectory(strAttachFolderPath);
                        }
                        if (p_attach != null)
                        {
                            // The file name comes from Name first, then Filename, and is
                            // "Attachment" when both are empty.
                            if (!string.IsNullOrEmpty(p_attach.Name))
                                attachfpath = strAttachFolderPath + "\\" + RemoveInvalidCharsFromFileName(p_attach.Name);
                            else if (!string.IsNullOrEmpty(p_attach.Filename))
                                attachfpath = strAttachFolderPath + "\\" + RemoveInvalidCharsFromFileName(p_attach.Filename);
                            else attachfpath = strAttachFolderPath + "\\" + "Attachment";
                            attachfpath = RemoveInvalidCharsFromFilePath(attachfpath);
                            // Before anything is written, the shortening step also renames a path
                            // that already exists with a "(n)" suffix.
                            isPathExceed = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref attachfpath);
                           
                            p_attach.Save(attachfpath, true);
                           

                            folderPath = Path.GetDirectoryName(attachfpath);
                            attachfpath = folderPath.Remove(0, folderPath.LastIndexOf('\\') + 1);
                            if (attachfpath != "BRASATRO")
                            {
                                if (!string.IsNullOrEmpty(p_attach.Name))
                                    folderPath = attachfpath + "\\" + RemoveInvalidCharsFromFileName(p_attach.Name);
                                else folderPath = attachfpath + "\\" + RemoveInvalidCharsFromFileName(p_attach.Filename);
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(p_attach.Name))
                                    folderPath = folderPath + "\\" + RemoveInvalidCharsFromFileName(p_attach.Name);
                                else folderPath = attachfpath + "\\" + RemoveInvalidCharsFromFileName(p_attach.Filename);
                            }

                        }
                        blnSaved = true;
                        break;
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError(CLASS_NAME, @"->SaveAllAttachmentsToDestFolder :: ", ex);
                        m_objLogFile.LogError(CLASS_NAME, @"->SaveAllAttachmentsToDestFolder", " StackTrace:: " + ex.StackTrace);
                        blnSaved = false;
                        break;
                    }
                }

            }
            catch (Exception ex)
            {
                blnSaved = false;
                m_objLogFile.LogError(CLASS_NAME, @"->SaveAllAttachmentsToDestFolder :: ", ex);
                m_objLogFile.LogError(CLASS_NAME, @"->SaveAllAttachmentsToDestFolder", " StackTrace:: " + ex.StackTrace);
            }

            return blnSaved;
        }

        /// <summary>
        /// Writes every attachment of the generic item into a new folder named after the
        /// destination file. When p_diskFullInfo is false the loop never runs and the method
        /// returns true; it also returns true when there are no attachments. Any failure while
        /// writing files is logged and gives false. The counter field is reused and reset on each
        /// call.
        /// </summary>
        public Boolean SaveAllAttachmentsToDestFolder(CreateParams p_Params, bool p_diskFullInfo)
        {
            bool blnSaved = true;
            string sFolderPath = null;
            FileStream objAttachmentStream = null;
            bool isPathExceed = false;
            try
            {
                // The loop body always ends in break, so it runs at most once.
                while (p_diskFullInfo)
                {
                    try
                    {
                        // No folder is created when the item has no attachments.
                        if (p_Params.objGenericMsgItem.Attachments != null && p_Params.objGenericMsgItem.Attachments.Count > 0)
                        {
                            sFolderPath = p_Params.DestinationFolderPath.TrimEnd('\\');
                            sFolderPath = sFolderPath + "\\" + p_Params.DestinationFileNameWithoutExtension;
                            isPathExceed = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref sFolderPath);
                            sFolderPath = RemoveInvalidCharsFromFilePath(sFolderPath);

                            try
                            {
                                // Picks a folder that does not exist yet. If "D:\Out\Trip" exists,
                                // it tries "D:\Out\Trip(1)", then "D:\Out\Trip(2)", and so on,
                                // always building from the original name.
                                counter = 1;
                                String compFileName = sFolderPath;
                                while (Directory.Exists(sFolderPath))
                                {
                                    sFolderPath = compFileName + "(" + (counter++).ToString() + ")";
                                }
                                if (!Directory.Exists(sFolderPath))
                                    Directory.CreateDirectory(sFolderPath);
                            }
                            catch (IOException ioExp)
                            {
                                // An IOException while creating the folder is not logged. Writing
                                // continues, and any lasting problem surfaces when the files are
                                // created.
                                bool IOResult = true;
                                int IOHResult = System.Runtime.InteropServices.Marshal.GetHRForException(ioExp) & 0xFFFF;
                               
                            }
                            catch (Exception ex)
                            {
                                m_objLogFile.LogError(CLASS_NAME, @"->SaveAllAttachmentsToDestFolder :: ", ex);
                                m_objLogFile.LogError(CLASS_NAME, @"->SaveAllAttachmentsToDestFolder", " StackTrace:: " + ex.StackTrace);
                               
                            }

                            String attchpath = null;
                            foreach (Attachment attachment in p_Params.objGenericMsgItem.Attachments)
                            {
                                attchpath = null;

                                // Attachment without a file name, e.g. in a calendar item
                                if (string.IsNullOrEmpty(attachment.FileName))
                                    attachment.FileName = "Untitled.eml";

                                // The extension is taken before ".jpg" is appended below, so for
                                // "ContactPhoto" sExtension stays empty and the else branch at the
                                // path step is used.
                                string sExtension = Path.GetExtension(attachment.FileName);
                                if (string.IsNullOrEmpty(sExtension) && attachment.FileName=="ContactPhoto")
                                    attachment.FileName += ".jpg";

                                  //This is the client code to set extesion for different item types

                                string type = attachment.GetType().ToString().ToLower();

                                // Sets the Extension from the attachment object's own runtime type
                                // name. This Extension is used only when the file name has no
                                // extension of its own.
                                if (type.Equals("torteza.sysmessagingitems.contactitem"))
                                    attachment.Extension = ".Vcf";
                                else if (type.Equals("torteza.sysmessagingitems.appointmentitem"))
                                    attachment.Extension = ".ics";
                                else if (type.Equals("torteza.sysmessagingitems.journalitem"))
                                    attachment.Extension = ".eml";
                                else if (type.Equals("torteza.sysmessagingitems.taskitem"))
                                    attachment.Extension = ".eml";
                                else if (type.Equals("torteza.sysmessagingitems.noteitem"))
                                    attachment.Extension = ".eml";

                                // A name that already has an extension is kept as it is; otherwise
                                // the Extension chosen above is appended.
                                if (!string.IsNullOrEmpty(sExtension))
                                    attchpath = sFolderPath + "\\" + RemoveInvalidCharsFromFileName(attachment.FileName);
                                else
                                    attchpath = sFolderPath + "\\" + RemoveInvalidCharsFromFileName(attachment.FileName + attachment.Extension);

                                attchpath = RemoveInvalidCharsFromFilePath(attchpath);
                                // Renames an existing file with a "(n)" suffix, and shortens the
                                // path if it is longer than 242 characters, before the file is
                                // created.
                                isPathExceed = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref attchpath);
                               
                                // Only embedded messages whose runtime type is Mail are converted.
                                // All other attachments are written as raw bytes.
                                if (attachment.IsEmbeded && attachment.EmbeddedMessage.GetType().ToString() == "TORTEZA.SysMessagingItems.Mail")
                                {
                                    // For embedded mail messages
                                    TORTEZA.MessagingHelper.MailManipulator EmailManipulator = new TORTEZA.MessagingHelper.MailManipulator();
                                    // An empty Extension or ".eml" writes an EML file, and ".msg"
                                    // writes an MSG file. With any other extension, nothing is
                                    // written for this embedded message.
                                    if (string.IsNullOrEmpty(attachment.Extension) || attachment.Extension.ToLower() == ".eml")
                                    {

                                        TORTEZA.SysMessagingItems.Mail embeddedmail = (Mail)attachment.EmbeddedMessage;
                                        EmailManipulator.convertEmailItemToEml(ref embeddedmail, attchpath, attchpath);
                                    }
                                    else if (string.IsNullOrEmpty(attachment.Extension) || attachment.Extension.ToLower() == ".msg")
                                    {

                                        TORTEZA.SysMessagingItems.Mail embeddedmail = (Mail)attachment.EmbeddedMessage;
                                        EmailManipulator.convertEmailItemToMsg(ref embeddedmail, attchpath, attchpath);
                                    }
                                }
                                else
                                {
                                    // FileMode.Create truncates any file at this path. A null
                                    // AsArray leaves an empty file.
                                    using (objAttachmentStream = new FileStream(attchpath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                                    {
                                        if (attachment.AsArray != null)
                                            objAttachmentStream.Write(attachment.AsArray, 0, attachment.AsArray.Length);
                                    }
                                }

                              
                            }
                        }
                        blnSaved = true;
                        break;
                    }

                    catch (Exception ex)
                    {
                        // Disk-full and other errors both end the loop with false, after logging.
                        m_objLogFile.LogError(CLASS_NAME, @"->SaveAllAttachmentsToDestFolder :: ", ex);
                        m_objLogFile.LogError(CLASS_NAME, @"->SaveAllAttachmentsToDestFolder", " StackTrace:: " + ex.StackTrace);
                        // Disk-full and other errors both end the loop with false, after logging.
                        if (ex.Message.Contains("There is not enough space on the disk"))
                        {
                            blnSaved = false;
                            break;
                        }
                        blnSaved = false;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                blnSaved = false;
                m_objLogFile.LogError(CLASS_NAME, @"->SaveAllAttachmentsToDestFolder :: ", ex);
                m_objLogFile.LogError(CLASS_NAME, @"->SaveAllAttachmentsToDestFolder", " StackTrace:: " + ex.StackTrace);
            }
            finally
            {
                // The using block already disposes the stream after each write. Disposing an
                // already-disposed FileStream again has no effect.
                if (objAttachmentStream != null)
                {
                    objAttachmentStream.Dispose();
                    objAttachmentStream = null;
                }
            }

            return blnSaved;
        }

        /// <summary>
        /// Returns true when the path, after any renaming, is longer than 242 characters. In that
        /// case the file name is rebuilt under ShortFolderPath (or the file's own folder when that
        /// is empty) and trimmed one character at a time until the path fits, keeping at least one
        /// character. The final path comes back through DestinationFilePath.
        /// </summary>
        public Boolean GetShortFilePathIfExceedsLongPath(String ShortFolderPath, ref String DestinationFilePath)
        {
            Boolean bIsExceeds = false;
            String strFinalPath = DestinationFilePath;
            String strFileNameWithoutExtension = null;
            String strFileNameExtension = null;

            try
            {
                if (!string.IsNullOrEmpty(strFinalPath))
                {
                    // An existing file is first given a free "(n)" name, so the caller never
                    // overwrites it.
                    if (File.Exists(strFinalPath))
                    {
                        DestinationFilePath = CreateNewFileIsFileExistAlready(strFinalPath);
                        strFinalPath = DestinationFilePath;
                    }
                    // Splits off the file name, then the extension after the last dot. Without a
                    // dot, Substring(-1) throws and is ignored, so the extension stays null and
                    // the name keeps its full text.
                    strFileNameWithoutExtension = DestinationFilePath.Substring((DestinationFilePath.LastIndexOf('\\') + 1));

                    try
                    {
                        strFileNameWithoutExtension = strFileNameWithoutExtension.Substring(0, strFileNameWithoutExtension.LastIndexOf('.'));
                        strFileNameExtension = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                    }
                    catch (Exception)
                    { }
                    // Only the full path length decides. Exactly 242 characters counts as fitting.
                    if (DestinationFilePath.Length > 242)
                    {
                        bIsExceeds = true;
                    }


                    if (bIsExceeds)
                    {
                        if (string.IsNullOrEmpty(ShortFolderPath))
                        {
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                        }
                        strFinalPath = ShortFolderPath.TrimEnd('\\') + "\\" + strFileNameWithoutExtension;

                        Int32 length = strFileNameWithoutExtension.Length;

                        // For example, with no ShortFolderPath, a 250-character path ending in
                        // ".txt" is 246 characters without its extension. Four characters are
                        // trimmed to reach 242, and adding ".txt" gives 246 again, because the
                        // limit is checked before the extension is added.
                        if (strFinalPath.Length > 242)
                        {
                            while (strFinalPath.Length > 242)
                            {
                                if (length == 1)
                                {
                                    break;
                                }
                                strFinalPath = ShortFolderPath.TrimEnd('\\') + "\\" + strFileNameWithoutExtension.Substring(0, length - 1);
                                length--;
                            }
                        }
                        else
                        {
                            DestinationFilePath = strFinalPath + strFileNameExtension;
                        }

                        // The trimmed name may now match an existing file, so it is made unique
                        // once more.
                        String strPathTbc = strFinalPath + strFileNameExtension;
                        if (File.Exists(strPathTbc))
                        {
                            strPathTbc = CreateNewFileIsFileExistAlready(strPathTbc);
                            strFinalPath = strPathTbc;
                        }
                        else
                            strFinalPath = strFinalPath + strFileNameExtension;
                    }
                    else
                    {
                        strFinalPath = DestinationFilePath;
                    }


                }
                // Also reached for a null or empty input, which is returned unchanged.
                DestinationFilePath = strFinalPath;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "GetShortFilePathIfExceedsLongPath", "Exception : " + ex?.ToString());
                m_objLogFile.LogError("STACK TRACE", "", ex.StackTrace.ToString());
               
            }
            return bIsExceeds;
        }

        /// <summary>
        /// Returns the input path if no file exists there. Otherwise it returns the first free name
        /// with a counter before the extension: "D:\Out\a.txt" becomes "D:\Out\a(1).txt", then
        /// "D:\Out\a(2).txt", each built from the original name. On an exception it returns the
        /// last name tried.
        /// </summary>
        internal String CreateNewFileIsFileExistAlready(String p_strFilePath)
        {
            String tempMethod = "CreateNewFileIsFileExistAlready";
            String filedirpath = string.Empty;
            String oldFilename = string.Empty;
            String filexctn = string.Empty;
            int counter = 1;
            try
            {
                oldFilename = Path.GetFileNameWithoutExtension(p_strFilePath);
                filedirpath = Path.GetDirectoryName(p_strFilePath);
                filexctn = Path.GetExtension(p_strFilePath);
                while (File.Exists(p_strFilePath))
                {
                    p_strFilePath = filedirpath + "\\" + oldFilename + "(" + (counter++).ToString() + ")" + filexctn;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, tempMethod, "Exception : " + ex?.ToString());
                m_objLogFile.LogError("STACK TRACE", "", ex.StackTrace.ToString());
            }
            return p_strFilePath;
        }
        /// <summary>
        /// Replaces invalid path characters, and also * " ? / &gt; &lt; and :, with '_' everywhere
        /// after the first backslash. The part before it, such as "C:", is kept, so "C:\a:b"
        /// becomes "C:\a_b".
        /// </summary>
        public String RemoveInvalidCharsFromFilePath(String p_strFilePath)
        {
            var result = p_strFilePath;
            String strDrivePath = null;
            String strPath = null;
            try
            {
                // A path with no backslash, or a null path, throws here. The error is logged, both
                // parts stay null, and the concatenation at the end returns an empty string.
                strDrivePath = p_strFilePath.Substring(0, p_strFilePath.IndexOf("\\", 0));
                strPath = p_strFilePath.Substring(p_strFilePath.IndexOf("\\", 0));
                foreach (var invalidChar in System.IO.Path.GetInvalidPathChars())
                {
                    strPath = strPath.Replace(invalidChar, '_');

                }

                // Backslashes are not replaced, so the folder structure survives. A UNC path
                // starts with its backslash, so its whole text is cleaned.
                strPath = strPath.Replace("*", "_");
                strPath = strPath.Replace("\"", "_");
                strPath = strPath.Replace("?", "_");
                strPath = strPath.Replace("/", "_");
                strPath = strPath.Replace(">", "_");
                strPath = strPath.Replace("<", "_");
                strPath = strPath.Replace(":", "_");
            }
            catch (Exception exp)
            {
                m_objLogFile.LogError(CLASS_NAME, "RemoveInvalidCharsFromFilePath", "Exception : " + exp?.ToString());
                m_objLogFile.LogError("STACK TRACE", "", exp.StackTrace.ToString());
            }
            return strDrivePath + strPath;
        }
        /// <summary>
        /// Replaces every character that is invalid in a file name with '_', including both slashes
        /// and the colon. For example, "Q1/Q2: plan" becomes "Q1_Q2_ plan". A null name causes a
        /// logged exception and is returned as null.
        /// </summary>
        public String RemoveInvalidCharsFromFileName(String filename)
        {
            var result = filename;
            try
            {
                foreach (var invalidChar in System.IO.Path.GetInvalidFileNameChars())
                {
                    result = result.Replace(invalidChar, '_');
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME + "->", "RemoveInvalidCharsFromFileName :: ", ex);
                m_objLogFile.LogError(CLASS_NAME + "->", "RemoveInvalidCharsFromFileName", "StackTrace :: " + ex.StackTrace);
            }
            return result;
        }
    }
}
