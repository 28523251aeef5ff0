/*
 * Exports mailbox and messaging items to CSV files. The constructor decrypts five XML property
 * lists kept beside the assembly and keeps each Property flagged ShowInPDF as a
 * name-to-display-name column map. It stores the maps in one shared header dictionary, which it
 * hands to the typed mail, calendar, contact and task helpers. AddItem sends message items, chosen
 * by IPM class, to the matching helper's Save method. Other generic entities go through
 * ExportGenericEntities, which lazily creates one CSVExport per entity type through createCSVFiles
 * and appends one row of values read by reflection. Each AddItem call ends by raising exactly one
 * success or failure event. AddFolder mirrors a folder path as nested directories, and Release
 * disposes the office helper, deletes the temp tree and calls saveCSVFile on every cached export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Diagnostics;
using System.IO;
using System.Reflection;

using SautinSoft;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using TORTEZA.SysMessagingItems;
using TORTEZA.MessagingHelper;
using Mode = TORTEZA.Writer.SysWriterCommon.Mode;
using CSVExport;

namespace CSVWriter
{
    /// <summary>
    /// Expected call order is construction, then any number of AddFolder and AddItem calls, then
    /// Release, which is the only place the cached generic exports are saved.
    /// </summary>
    public class CSVWriter : IWriter
    {
        public event ExportDriveFull OnExportDriveFull;
        /// <summary>
        /// OnExportSuccess and OnExportFailure are raised from the finally block of AddItem, one of
        /// them per call, through the Raise methods below.
        /// </summary>
        public event ExportFailure OnExportFailure;
        public event ExportSuccess OnExportSuccess;

        public bool m_blDiskFullContinue;

        /// <summary>
        /// Typed row writers, each built from the same CreateWriterParams object, so they all see
        /// the csv_headers map filled in the constructor.
        /// </summary>
        private MailsCSV ObjMailsToCSV;
        private CalendarCSV ObjCalendarToCSV;
        private ContactsCSV ObjContactsToCSV;
        private ContactsCSV ObjContactsToGoogleCSV;
        private TaskCSV ObjTaskToCSV;

        /// <summary>
        /// Disposed and cleared in Release when it has been set.
        /// </summary>
        SautinSoft.UseOffice m_objOffice = null;
        System.IO.FileStream m_destination_file_stream = null;
        System.IO.StreamReader m_destination_stream_reader = null;
        System.IO.FileStream m_source_file_stream = null;
        System.IO.StreamWriter m_source_stream_writer = null;

        /// <summary> 
        /// Folder to save the files
        /// </summary>
        private String m_DestinationFolderPath = null;

        /// <summary>
        /// Export picked by the latest ExportGenericEntities call; it is reassigned from
        /// exportInstance for every generic item, so it carries no state between entity types.
        /// </summary>
        private CSVExport.CSVExport m_add_item_csv_export = null;
        /// <summary>
        /// Set by each AddItem call to that item's temp folder; Release recursively deletes
        /// whichever path was stored last.
        /// </summary>
        string temp_storage = String.Empty;
        string m_source_html_file = null;
        string m_destination_text_file_for_html = null;
        string m_destination_text_file_for_rtf = null;
        string m_source_rtf_file = null;
        /// <summary>
        /// Holds the result of the most recent generic-entity export.
        /// </summary>
        bool m_blEntryAdded = false;
        /// <summary>
        /// One CSVExport per header key (for generic entities, the entity's full type name),
        /// created on first use by createCSVFiles and saved in Release.
        /// </summary>
        Dictionary<String, CSVExport.CSVExport> exportInstance = null;

        /// <summary>
        /// Refers to the same dictionary object as _object_WriterParams.csv_headers, so lookups
        /// here and in createCSVFiles see the same entries.
        /// </summary>
        Dictionary<String, CSVParams> m_header_content = null;

        /// <summary>
        /// Copied from SizeLimit whenever createCSVFiles runs, and passed to
        /// split_csv_ifMaxSize_exceed before each generic row; it stays 0 until the first export is
        /// created.
        /// </summary>
        long m_CSV_Size = 0;
        /// <summary>
        /// Destination folder of the most recently created export.
        /// </summary>
        string m_Saved_file_path = string.Empty;
        string m_Original_file_path = string.Empty;
        /// <summary>
        /// Static, so every writer instance logs through one shared logger.
        /// </summary>
        public static Logger.ExceptionLogger m_objLogFile = new Logger.ExceptionLogger("CSVWriter");
        private CreateWriterParams _object_WriterParams = null;


        string DestinationFolderPath = string.Empty;
        /// <summary>
        /// Reads and writes the public field m_blDiskFullContinue directly, so both names always
        /// show the same value.
        /// </summary>
        public Boolean DiskFullContinue
        {
            get { return this.m_blDiskFullContinue; }
            set { this.m_blDiskFullContinue = value; }
        }

        /// <summary>
        /// The helpers, exportInstance and the header reference are assigned before the first XML
        /// file is read. A failure during loading therefore still leaves them set, but the header
        /// maps after the failing file are never added.
        /// </summary>
        public CSVWriter(CreateWriterParams p_objCreateParam)
        {
            this.ObjMailsToCSV = null;
            this.ObjCalendarToCSV = null;
            this.ObjContactsToCSV = null;
            this.ObjContactsToGoogleCSV = null;
            this.ObjTaskToCSV = null;
            this.m_objOffice = null;
            this.m_destination_file_stream = null;
            this.m_destination_stream_reader = null;
            this.m_source_file_stream = null;
            this.m_source_stream_writer = null;
            this.m_DestinationFolderPath = null;
            this.m_add_item_csv_export = null;
            this.temp_storage = string.Empty;
            this.m_source_html_file = null;
            this.m_destination_text_file_for_html = null;
            this.m_destination_text_file_for_rtf = null;
            this.m_source_rtf_file = null;
            this.m_blEntryAdded = false;
            this.exportInstance = null;
            this.m_header_content = null;
            this.m_CSV_Size = 0;
            this.m_Saved_file_path = string.Empty;
            this.m_Original_file_path = string.Empty;
            this._object_WriterParams = null;
            this.DestinationFolderPath = string.Empty;
            try
            {
                CSVParams mailCSVParams = new CSVParams();
                CSVParams calendarCSVParams = new CSVParams();
                CSVParams contactCSVParams = new CSVParams();
                CSVParams contactCSVParamsForGoogle = new CSVParams();
                CSVParams taskCSVParams = new CSVParams();
                // Replaces any csv_headers the caller set; the caller's params object is changed
                // in place, and the new map is shared with every helper built from it.
                p_objCreateParam.csv_headers = new Dictionary<String, CSVParams>();

                mailCSVParams.properties = new Dictionary<string, string>();
                calendarCSVParams.properties = new Dictionary<string, string>();
                contactCSVParams.properties = new Dictionary<string, string>();
                contactCSVParamsForGoogle.properties = new Dictionary<string, string>();
                taskCSVParams.properties = new Dictionary<string, string>();

                FileProtection file_protection = new FileProtection();

                // One XmlDocument is reused for all five files; each LoadXml call replaces the
                // previous content entirely.
                XmlDocument doc = new XmlDocument();
                XmlNodeList list = null;
                String xmlContent = string.Empty;
                String xmlPath = string.Empty;

                this.ObjContactsToGoogleCSV = new ContactsCSV(p_objCreateParam);
                this.ObjMailsToCSV = new MailsCSV(p_objCreateParam);
                this.ObjCalendarToCSV = new CalendarCSV(p_objCreateParam);
                this.ObjContactsToCSV = new ContactsCSV(p_objCreateParam);
                this.ObjTaskToCSV = new TaskCSV(p_objCreateParam);
                this.exportInstance = new Dictionary<String, CSVExport.CSVExport>();
                m_header_content = p_objCreateParam.csv_headers;
                this._object_WriterParams = p_objCreateParam;
                this.m_DestinationFolderPath = p_objCreateParam.p_strPath;

                #region write init mail values to dictionary

                // The path is the executing assembly's directory plus a fixed relative name; the
                // XML text comes back as a string from FileProtection.DecryptXMLFile and is parsed
                // with LoadXml, not loaded from the file directly.
                xmlPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\XML\EmialProperties.xml";
                xmlContent = file_protection.DecryptXMLFile(xmlPath);

                doc.LoadXml(xmlContent);

                // GetElementsByTagName returns every Property element at any depth, in document
                // order.
                list = doc.GetElementsByTagName("Property");

                foreach (XmlNode node in list)
                {
                    // Each Property needs ShowInPDF, Name and DisplayName attributes. A missing
                    // attribute throws NullReferenceException, and a ShowInPDF value other than
                    // true or false (in any case) throws FormatException. A repeated Name throws
                    // in Dictionary.Add. Any of these ends the constructor's try block. For
                    // example, ShowInPDF="true" Name="Subject" DisplayName="Subject" adds
                    // Subject→Subject, while ShowInPDF="false" is skipped.
                    if (Convert.ToBoolean(node.Attributes["ShowInPDF"].Value))
                        mailCSVParams.properties.Add(node.Attributes["Name"].Value, node.Attributes["DisplayName"].Value);
                }

                // Mail columns are stored under "NOTE"; later keys must differ, because Add throws
                // on a key already present.
                p_objCreateParam.csv_headers.Add("NOTE", mailCSVParams);
                #endregion

                #region write calender values to dictionary

                xmlPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\XML\CalendarPropertiesFormCSV.xml";
                xmlContent = file_protection.DecryptXMLFile(xmlPath);

                doc.LoadXml(xmlContent);
                list = doc.GetElementsByTagName("Property");

                foreach (XmlNode node in list)
                {
                    if (Convert.ToBoolean(node.Attributes["ShowInPDF"].Value))
                        calendarCSVParams.properties.Add(node.Attributes["Name"].Value, node.Attributes["DisplayName"].Value);
                }
                p_objCreateParam.csv_headers.Add("APPOINTMENT", calendarCSVParams);
                #endregion

                #region write contact values to dictionary

                xmlPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\XML\ContactPropertiesFormCSV.xml";
                xmlContent = file_protection.DecryptXMLFile(xmlPath);

                doc.LoadXml(xmlContent);
                list = doc.GetElementsByTagName("Property");

                foreach (XmlNode node in list)
                {
                    if (Convert.ToBoolean(node.Attributes["ShowInPDF"].Value))
                        contactCSVParams.properties.Add(node.Attributes["Name"].Value, node.Attributes["DisplayName"].Value);
                }
                p_objCreateParam.csv_headers.Add("CONTACT", contactCSVParams);

                xmlPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\XML\ContactPropertiesForGoogleCSV.xml";
                xmlContent = file_protection.DecryptXMLFile(xmlPath);

                doc.LoadXml(xmlContent);
                list = doc.GetElementsByTagName("Property");

                foreach (XmlNode node in list)
                {
                    if (Convert.ToBoolean(node.Attributes["ShowInPDF"].Value))
                        contactCSVParamsForGoogle.properties.Add(node.Attributes["Name"].Value, node.Attributes["DisplayName"].Value);
                }
                // The Google contact columns are stored under the literal key "GoogleCSV"; the
                // other lists under the keys the typed CSV classes read ("NOTE", "APPOINTMENT",
                // "CONTACT", "TASK").
                p_objCreateParam.csv_headers.Add("GoogleCSV", contactCSVParamsForGoogle);

                #endregion

                #region write task values to dictionary
                xmlPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\XML\TaskPropertiesFormCSV.xml";
                xmlContent = file_protection.DecryptXMLFile(xmlPath);

                doc.LoadXml(xmlContent);
                list = doc.GetElementsByTagName("Property");

                foreach (XmlNode node in list)
                {
                    if (Convert.ToBoolean(node.Attributes["ShowInPDF"].Value))
                        taskCSVParams.properties.Add(node.Attributes["Name"].Value, node.Attributes["DisplayName"].Value);
                }
                p_objCreateParam.csv_headers.Add("TASK", taskCSVParams);
                #endregion

                this.ObjMailsToCSV = new MailsCSV(p_objCreateParam);
                this.ObjCalendarToCSV = new CalendarCSV(p_objCreateParam);
                this.ObjContactsToCSV = new ContactsCSV(p_objCreateParam);
                this.ObjTaskToCSV = new TaskCSV(p_objCreateParam);
                this.exportInstance = new Dictionary<String, CSVExport.CSVExport>();
                m_header_content = p_objCreateParam.csv_headers;
                this._object_WriterParams = p_objCreateParam;
                this.m_DestinationFolderPath = p_objCreateParam.p_strPath;
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller always gets an instance,
                // possibly with fewer header maps.
                m_objLogFile.LogError("CSVWriter", "CSVWriter Constructor", "Exception : " + ex);
            }

        }

        /// <summary>
        /// Builds a CSVExport for one header key and caches it, replacing any earlier entry. Keys
        /// absent from csv_headers are ignored. In CREATE mode the key's column map is written as
        /// the header row; in APPEND mode appendCSVFile is called instead. Exceptions are dropped,
        /// so the key may be left out of exportInstance, and callers must allow for that.
        /// </summary>
        private void createCSVFiles(String p_strKey, Folder p_objFolder)
        {
            CSVExport.CSVExportParams appendExportParams = null;
            try
            {
                if (_object_WriterParams.csv_headers.ContainsKey(p_strKey))
                {
                    CSVExport.CSVExport csv_export = null;
                    appendExportParams = new CSVExport.CSVExportParams();

                    // Plain concatenation with no separator added. With p_strPath "C:\Exp\" and
                    // m_folderPath "Inbox" the folder is "C:\Exp\Inbox", so p_strPath must end in
                    // a backslash when the folder path is not empty.
                    appendExportParams.sDestinationPath = _object_WriterParams.p_strPath + p_objFolder.m_folderPath;

                    // A folder without a path, as for generic entities, names the file after the key.
                    appendExportParams.sFileName = (string.IsNullOrEmpty(p_objFolder.m_folderPath) ? p_strKey : p_objFolder.m_folderPath) + ".csv";
                    // The size limit is kept in a field so ExportGenericEntities can pass it to
                    // split_csv_ifMaxSize_exceed before each row.
                    m_CSV_Size = _object_WriterParams.SizeLimit;

                    if (appendExportParams != null)
                    {
                        m_Saved_file_path = appendExportParams.sDestinationPath;
                    }
                    appendExportParams.sDestinationPath = m_Saved_file_path;

                    csv_export = new CSVExport.CSVExport(appendExportParams);

                    // In any mode other than CREATE or APPEND, the export is still cached, but no
                    // header is written and no append is requested.
                    if (_object_WriterParams.objMode == Mode.CREATE)
                    {
                        if (_object_WriterParams.csv_headers[p_strKey].properties != null)
                        {
                            csv_export.AddCSVHeader(_object_WriterParams.csv_headers[p_strKey].properties);
                        }
                    }
                    else if (_object_WriterParams.objMode == Mode.APPEND)
                    {
                        csv_export.appendCSVFile();
                    }

                    // Remove, then Add, replaces an existing entry for the key instead of throwing
                    // on a duplicate.
                    exportInstance.Remove(p_strKey);
                    exportInstance.Add(p_strKey, csv_export);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Sets up temp paths, delegates the real work to Add and reports the outcome through
        /// events. The return value and the event both come from itemCreated, which stays false
        /// unless Add sets it.
        /// </summary>
        public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            ItemInfo p_objInfo = new ItemInfo();

            /// <summary>
            /// Moving Folder Wise temp Storage 
            /// </summary>
            p_objParams.TempStorageFolderPath = p_objParams.TempStorageFolderPath + "\\CSV_Export";
            // The suffix is appended to the caller's object in place, so passing the same
            // CreateParams twice gives "T\CSV_Export" and then "T\CSV_Export\CSV_Export".
            temp_storage = p_objParams.TempStorageFolderPath;

            bool itemCreated = false;
            bool created = false;

            // Four temp file paths with fresh GUID names are built under temp_storage on every
            // call.
            m_source_html_file = temp_storage + "\\" + Guid.NewGuid().ToString() + ".html";
            m_destination_text_file_for_html = temp_storage + "\\" + Guid.NewGuid().ToString() + ".txt";
            m_destination_text_file_for_rtf = temp_storage + "\\" + Guid.NewGuid().ToString() + ".txt";
            m_source_rtf_file = temp_storage + "\\" + Guid.NewGuid().ToString() + ".rtf";

            try
            {
                Add(p_objParams, ref itemCreated, ref created, ref p_objInfo, p_objFolder);
            }
            catch (Exception ei)
            {
                m_objLogFile.LogError("CSVWriter", "AddItem Method", "Exception : " + ei);
                m_objLogFile.LogError("STACK TRACE", "", ei.StackTrace.ToString());
            }
            finally
            {
                // Add sets itemCreated from the typed save or from the generic-entity export.
                if (itemCreated)
                {
                    RaiseOnExportSuccess(p_objInfo);
                }
                else
                {
                    // ErrorMsg is set only on failure; on success the ItemInfo goes out exactly as
                    // Add filled it.
                    p_objInfo.ErrorMsg = "Fail To Export";
                    RaiseOnExportFailure(p_objInfo);
                }
            }
            return itemCreated;
        }

        /// <summary>
        /// Chooses the export path for one item. A message item (objGenericMsgItem) takes
        /// precedence over a generic entity (objGenericItem). If both are null, nothing runs, and
        /// itemCreated stays false. Exceptions are logged here and not rethrown, so the ref flags
        /// keep whatever value they held when the throw happened.
        /// </summary>
        private void Add(CreateParams p_objParams, ref bool itemCreated, ref bool created, ref ItemInfo f_InfoObj, Folder p_objFolder)
        {
            String METHOD_NAME = "Add";

            Dictionary<String, String> emailPropertyList = new Dictionary<string, string>();
            Object ob = null;
            string str_destFilePath = null;
            string str_destFileName = null;

            try
            {
                if (p_objParams.objGenericMsgItem != null)
                {
                    Type itemtype = p_objParams.objGenericMsgItem.GetType();

                    // The IPM class type, not the runtime type, decides the helper and the cast
                    // used below.
                    switch (p_objParams.objGenericMsgItem.m_objIPMClassType)
                    {
                        case IPMClassType.MAIL:

                            if (p_objParams != null
                                && !string.IsNullOrEmpty(p_objParams.DestinationFolderPath)
                                && !string.IsNullOrEmpty(p_objParams.DestinationFileNameWithoutExtension))
                            {
                                // Trailing backslashes on the folder are trimmed before joining,
                                // so "C:\Out\" and "item1" give "C:\Out\item1.csv". SaveMail then
                                // assigns str_destFilePath through its out parameter.
                                str_destFilePath = p_objParams.DestinationFolderPath.TrimEnd('\\') + "\\" +
                                                          p_objParams.DestinationFileNameWithoutExtension + ".csv";
                            }

                            // The helper receives the folder and the ItemInfo by ref, so it may
                            // fill fields of the info before the fields below are set.
                            itemCreated = ObjMailsToCSV.SaveMail(p_objParams, out str_destFilePath, true, p_objFolder, ref f_InfoObj);

                            if (!itemCreated)
                            {
                                created = false;
                            }

                            // Item details are copied after the save whether or not it succeeded,
                            // so a failure event still carries the subject and IDs.
                            if (p_objParams.objGenericMsgItem != null)
                            {
                                // itemCreated already holds the save result. A failed cast or a
                                // null in the ID chain below is logged by Add's catch, but the
                                // item still counts as exported.
                                Mail l_Mail = (Mail)p_objParams.objGenericMsgItem;
                                f_InfoObj.Type = ItemType.Mail;
                                f_InfoObj.Subject = l_Mail.Subject;
                                f_InfoObj.MD5 = l_Mail.MD5;
                                f_InfoObj.EmlPath = l_Mail.m_strEMLFilePath;
                                // ReaderID comes from mail ID → folder ID → mailbox ID; a null
                                // link anywhere throws NullReferenceException.
                                f_InfoObj.ReaderID = l_Mail.m_objMailID.m_objFolderID.m_objMailboxId.m_strReaderID;
                                f_InfoObj.SHA1 = l_Mail.SHA1;
                                f_InfoObj.ExportedEntryID = l_Mail.m_objMailID.GetUniqueID();
                            }
                            break;

                        case IPMClassType.APPOINTMENT:
                            if (p_objParams != null
                                && !string.IsNullOrEmpty(p_objParams.DestinationFolderPath)
                                && !string.IsNullOrEmpty(p_objParams.DestinationFileNameWithoutExtension))
                            {
                                str_destFilePath = p_objParams.DestinationFolderPath.TrimEnd('\\') + "\\" +
                                                          p_objParams.DestinationFileNameWithoutExtension + ".csv";
                            }

                            // The calendar branch follows the same sequence as mail: path, save
                            // through the helper, then item details.
                            itemCreated = ObjCalendarToCSV.SaveCalendar(p_objParams, out str_destFilePath, true, p_objFolder, ref f_InfoObj);

                            if (!itemCreated)
                            {
                                created = false;
                            }
                            
                            if (p_objParams.objGenericMsgItem != null)
                            {
                                AppointmentItem l_objAppointment = (AppointmentItem)p_objParams.objGenericMsgItem;
                                f_InfoObj.Subject = l_objAppointment.Subject;
                                f_InfoObj.MD5 = l_objAppointment.MD5;
                                f_InfoObj.Type = ItemType.Calendar;
                                f_InfoObj.ReaderID = l_objAppointment.Appointment_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                                f_InfoObj.SHA1 = l_objAppointment.SHA1;
                                f_InfoObj.ExportedEntryID = l_objAppointment.Appointment_ID.GetUniqueID();
                            }
                            break;

                        // All three contact class types are written by
                        // ObjContactsToCSV.SaveContacts.
                        case IPMClassType.CONTACT:
                        case IPMClassType.EXCHANGECONTACT:
                        case IPMClassType.GoogleCsvContact:

                            if (p_objParams != null
                                && !string.IsNullOrEmpty(p_objParams.DestinationFolderPath)
                                && !string.IsNullOrEmpty(p_objParams.DestinationFileNameWithoutExtension))
                            {
                                str_destFilePath = p_objParams.DestinationFolderPath.TrimEnd('\\') + "\\" +
                                                          p_objParams.DestinationFileNameWithoutExtension + ".csv";
                            }

                            itemCreated = ObjContactsToCSV.SaveContacts(p_objParams, out str_destFilePath, true, p_objFolder, ref f_InfoObj);

                            if (!itemCreated)
                            {
                                created = false;
                            }
                            
                            if (p_objParams.objGenericMsgItem != null)
                            {
                                // Contacts, like tasks, get no MD5 or SHA1 in this branch, only
                                // subject, type, reader ID and entry ID.
                                ContactItem l_objContacts = (ContactItem)p_objParams.objGenericMsgItem;
                                f_InfoObj.Subject = l_objContacts.Subject;
                                f_InfoObj.Type = ItemType.Contact;
                                f_InfoObj.ReaderID = l_objContacts.Contact_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                                f_InfoObj.ExportedEntryID = l_objContacts.Contact_ID.GetUniqueID();
                            }
                            break;

                        case IPMClassType.TASK:

                            if (p_objParams != null
                              && !string.IsNullOrEmpty(p_objParams.DestinationFolderPath)
                              && !string.IsNullOrEmpty(p_objParams.DestinationFileNameWithoutExtension))
                            {
                                str_destFilePath = p_objParams.DestinationFolderPath.TrimEnd('\\') + "\\" +
                                                          p_objParams.DestinationFileNameWithoutExtension + ".csv";
                            }

                            itemCreated = ObjTaskToCSV.SaveTask(p_objParams, out str_destFilePath, true, p_objFolder, ref f_InfoObj);                            

                            if (!itemCreated)
                            {
                                created = false;
                            }

                            if (p_objParams.objGenericMsgItem != null)
                            {
                                TaskItem l_objTask = (TaskItem)p_objParams.objGenericMsgItem;
                                f_InfoObj.Subject = l_objTask.Subject;
                                f_InfoObj.Type = ItemType.Task;
                                f_InfoObj.ReaderID = l_objTask.Task_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                                f_InfoObj.ExportedEntryID = l_objTask.Task_ID.GetUniqueID();
                            }
                            break;


                        // An unhandled class type is only logged. itemCreated stays false, so
                        // AddItem raises the failure event. For types whose full name contains
                        // Mail or AppointmentItem, the source path, folder path and MD5 are logged
                        // as well.
                        default: m_objLogFile.LogError("", "", "Default: Type not found: " + p_objParams.objGenericMsgItem.m_objIPMClassType.ToString() + "Type : " + itemtype.FullName);
                            if (itemtype.FullName.Contains("Mail"))
                            {
                                Mail l_objMail = (Mail)p_objParams.objGenericMsgItem;
                                m_objLogFile.LogError("", "", "source path: " + l_objMail.SourceFilePath + " Folder path : " + l_objMail.FolderPath + " md5 : " + l_objMail.MD5);
                            }
                            else if (itemtype.FullName.Contains("AppointmentItem"))
                            {
                                AppointmentItem l_objAppt = (AppointmentItem)p_objParams.objGenericMsgItem;
                                m_objLogFile.LogError("", "", "source path: " + l_objAppt.SourceFilePath + " Folder path : " + l_objAppt.FolderPath + " md5 : " + l_objAppt.MD5);
                            }
                            break;
                    }
                }
                else if (p_objParams.objGenericItem != null)
                {
                    // The generic export result goes to both itemCreated and m_blEntryAdded.
                    itemCreated = m_blEntryAdded = ExportGenericEntities(p_objParams, ref f_InfoObj);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("CSVWriter", METHOD_NAME, "Exception : " + ex);
                m_objLogFile.LogError("STACK TRACE", "", ex.StackTrace.ToString());
            }
            finally
            {
                emailPropertyList = null;
                if (ob != null)
                {
                    ob = null;
                }
            }

        }

        /// <summary>
        /// Picks the ID property by comparing the entity's full type name with the three Message
        /// constants. Other types return null. A failed getUniqueId returns null, which
        /// Convert.ToString turns into an empty string.
        /// </summary>
        private String GetExportedEntryID(GenericEntity pGenericEntity)
        {
            String exported_id = null;
            try
            {
                System.Type entityType = pGenericEntity.GetType();

                switch (entityType.FullName)
                {
                    case Message._CHAT:

                        exported_id = Convert.ToString(getUniqueId(pGenericEntity, Message._ChatID, Message._MethodName));


                        break;
                    case Message._CALL:
                        exported_id = Convert.ToString(getUniqueId(pGenericEntity, Message._CallID, Message._MethodName));


                        break;
                    case Message._SMS:
                        exported_id = Convert.ToString(getUniqueId(pGenericEntity, Message._SMSID, Message._MethodName));

                        break;
                }
            }
            catch (Exception ei)
            {
                m_objLogFile.LogError("CSVWriter", " GetExportedEntryID : ", "Exception : " + ei);
            }
            return exported_id;
        }
        /// <summary>
        /// Reads the named property by reflection, then invokes the named public parameterless
        /// method, looked up on the property's declared type, on the property's value. A missing
        /// property or method causes a NullReferenceException, and overloads of that method name
        /// cause an AmbiguousMatchException. Both are logged, and null is returned.
        /// </summary>
        private object getUniqueId(GenericEntity pGenericEntity, String pPropertyName, String pMethodName)
        {

            Object propertyValue = null;
            Object uniqueId = null;
            try
            {

                Type propertyType = pGenericEntity.GetType().GetProperty(pPropertyName).PropertyType;

                //for getting the values of the property 
                propertyValue = pGenericEntity.GetType().GetProperty(pPropertyName).GetValue(pGenericEntity, null);

                uniqueId = propertyType.GetMethod(pMethodName).Invoke(propertyValue, null);
            }
            catch (Exception av)
            {
                m_objLogFile.LogError("CSVWriter", " getUniqueId : ", "Exception : " + av);
            }
            return uniqueId;
        }

        /// <summary>
        /// Writes one generic entity as a CSV row. The columns come from the header map stored
        /// under the entity's full type name. The export for that type is fetched, or created on
        /// first use. Each column is filled by reflection, the file is split if it is over the size
        /// limit, and the row is added. Path, entry ID, MD5 and item type are then copied into the
        /// ItemInfo. The return value is AddEntry's result, or false if anything before it throws.
        /// </summary>
        private bool ExportGenericEntities(CreateParams p_objParams, ref ItemInfo p_InfoObj)
        {
            String METHOD_NAME = "ExportGenericEntities";

            // A Folder with no path set makes createCSVFiles write to p_strPath and name the file
            // after the type's full name.
            Folder genericFolder = new Folder();
            Dictionary<String, String> entityPropertyList = null;
            object o_singlePropValue = null;
            Dictionary<String, String> genericPropertyDictionary = new Dictionary<String, String>();
            Boolean result = false;
            try
            {
                Type entityType = p_objParams.objGenericItem.GetType();

                // The indexer throws KeyNotFoundException when no header map exists for this type;
                // the outer catch logs it, and the method returns false.
                entityPropertyList = m_header_content[entityType.FullName].properties;

                if (exportInstance.ContainsKey(entityType.FullName))
                {
                    exportInstance.TryGetValue(entityType.FullName, out m_add_item_csv_export);
                }
                else
                {
                    // If createCSVFiles failed and added nothing, TryGetValue sets
                    // m_add_item_csv_export to null, and the split call below throws, giving
                    // false.
                    createCSVFiles(entityType.FullName, genericFolder);
                    exportInstance.TryGetValue(entityType.FullName, out m_add_item_csv_export);
                }

                foreach (String keyValue in entityPropertyList.Keys)
                {
                    o_singlePropValue = new object();
                    try
                    {
                        // A column name that is not a public property of the entity gives a
                        // NullReferenceException, which the inner catch turns into an empty cell.
                        o_singlePropValue = entityType.GetProperty(keyValue).GetValue(p_objParams.objGenericItem, null);

                        if (o_singlePropValue == null)
                        {
                            o_singlePropValue = "";
                        }

                        // Header keys come from a dictionary and so are unique; each one is added
                        // exactly once, so every row has all the header's columns.
                        genericPropertyDictionary.Add(keyValue, o_singlePropValue.ToString());
                    }
                    catch (Exception ei)
                    {

                        m_objLogFile.LogError("CSVWriter", " ExportGenericEntities  Loop : ", "Exception : " + ei);
                        o_singlePropValue = "";
                        genericPropertyDictionary.Add(keyValue, o_singlePropValue.ToString());
                    }
                    o_singlePropValue = null;
                }

                // The split check runs before AddEntry, so a row is written to the new file when
                // the limit has been passed.
                m_add_item_csv_export.split_csv_ifMaxSize_exceed(m_CSV_Size);

                // The export result depends on AddEntry alone; the metadata steps after it log
                // their own errors and do not change it.
                result = m_add_item_csv_export.AddEntry(genericPropertyDictionary);

                // The path is read after the split check, so it names the file that actually
                // received the row.
                p_InfoObj.SavedFilePath = p_InfoObj.OriginalFilePath = m_add_item_csv_export.m_DestinationFilePath;

                p_InfoObj.ExportedEntryID = GetExportedEntryID(p_objParams.objGenericItem);

                try
                {
                    // The MD5 is read from the property named by Message._String_Md5_messanger. On
                    // failure it is logged, and MD5 is left unset.
                    p_InfoObj.MD5 = Convert.ToString(entityType.GetProperty(Message._String_Md5_messanger).GetValue(p_objParams.objGenericItem, null));
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError("CSVWriter", "->" + METHOD_NAME + " :: ", ex);
                    m_objLogFile.LogError("CSVWriter", "->" + METHOD_NAME, " StackTrace:: " + ex.StackTrace);
                }

                #region Set Item Type
                try
                {
                    // Entity types other than the three Message constants leave Type at whatever
                    // value it already had.
                    switch (entityType.FullName)
                    {
                        case Message._CHAT:
                            p_InfoObj.Type = ItemType.Chat;


                            break;
                        case Message._CALL:
                            p_InfoObj.Type = ItemType.Call;


                            break;
                        case Message._SMS:
                            p_InfoObj.Type = ItemType.SMS;

                            break;
                    }
                }
                catch (Exception el)
                {
                    m_objLogFile.LogError("CSVWriter", " ExportGenericEntities : ", " Unable to set the Item type : Exception : " + el);

                }
                #endregion

                genericPropertyDictionary = null;
                o_singlePropValue = null;

            }
            catch (Exception ei)
            {

                m_objLogFile.LogError("CSVWriter", " ExportGenericEntities : ", "Exception : " + ei);
            }
            return result;
        }

        /// <summary>
        /// Replaces every character that Path.GetInvalidFileNameChars lists with '_'. For example,
        /// "Q1: Plans?" becomes "Q1_ Plans_" on Windows. An empty name comes back empty; a null
        /// name throws, the exception is logged, and null is returned.
        /// </summary>
        public String RemoveInvalidCharsFromFileName(String filename)
        {
            String strValidFileName = filename;
            try
            {
                char[] invalidChars = Path.GetInvalidFileNameChars();
                foreach (char oneChar in invalidChars)
                {
                    strValidFileName = strValidFileName.Replace(oneChar, '_');
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("CSVWriter->", "RemoveInvalidCharsFromFileName :: ", ex);
                m_objLogFile.LogError("CSVWriter->", "RemoveInvalidCharsFromFileName", "StackTrace :: " + ex.StackTrace);
            }
            return strValidFileName;
        }

        internal String CreateFolder(String PathToCreateFolderIn, String FolderName, out Boolean FolderCreated)
        {
            String newPath = null;
            FolderCreated = false;
            try
            {
                // Joined with a literal backslash, whatever the parent path ends with.
                String folderPath = (PathToCreateFolderIn + @"\" + FolderName);

                // When the folder already exists, or the combined path is 245 characters or
                // longer, no directory is created, but the path is still returned and
                // FolderCreated is true. Only a thrown exception gives null and false.
                if (!System.IO.Directory.Exists(folderPath) && (folderPath.Length < 245))
                {
                    System.IO.Directory.CreateDirectory(folderPath);
                    newPath = folderPath;
                    FolderCreated = true;
                }
                else
                {
                    newPath = folderPath;
                    FolderCreated = true;
                }
            }
            catch (IOException)
            {
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("CSVWriter->", "CreateFolder :: ", ex);
                m_objLogFile.LogError("CSVWriter->", "CreateFolder", "StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                PathToCreateFolderIn = null;
                FolderName = null;
            }
            return newPath;
        }

        /// <summary>
        /// Mirrors a folder's path under the destination folder, one level at a time; the path
        /// returned for each level becomes the parent of the next. For example, destination
        /// "D:\Export" and m_folderPath "\Inbox\Work\" give "D:\Export\Inbox" and then
        /// "D:\Export\Inbox\Work". The result is the FolderCreated flag of the last level; a null
        /// folder or an empty path gives false.
        /// </summary>
        public Boolean AddFolder(Folder p_objFolder)
        {
            String METHOD_NAME = "AddFolder";
            Boolean result = false;
            String[] arrFolderPathItems = null;
            String strFolderPath = null;

            try
            {
                if (p_objFolder == null)
                {
                    m_objLogFile.LogDebug("CSVWriter->" + METHOD_NAME + " :: Folder object is null.");
                }
                else
                {
                    try
                    {
                        if (!String.IsNullOrEmpty(p_objFolder.m_folderPath))
                        {
                            // Outer backslashes are trimmed first so the split yields no empty
                            // leading or trailing segment.
                            strFolderPath = p_objFolder.m_folderPath.Trim('\\');
                            //Split the fulpath on backslash 
                            arrFolderPathItems = strFolderPath.Split('\\');

                            String PathToFolder = m_DestinationFolderPath;
                            PathToFolder = PathToFolder.TrimEnd('\\');
                            String[] destinationParts = m_DestinationFolderPath.Split('\\');


                            // The part count comes from the untrimmed destination. "D:" has one
                            // part and becomes "D:\", while "D:\" has two parts and stays trimmed
                            // to "D:". A null destination throws at TrimEnd, the inner catch logs
                            // it, and the method returns false.
                            if (destinationParts.Length == 1)
                            { PathToFolder += System.IO.Path.DirectorySeparatorChar; }
                            for (int f = 0; f < arrFolderPathItems.Length; f++)
                            {
                                try
                                {
                                    // Each segment is cleaned before joining, so a segment "a:b"
                                    // becomes the folder "a_b".
                                    String newFolderName = RemoveInvalidCharsFromFileName(arrFolderPathItems[f]);
                                    // result is overwritten on every level, so only the deepest
                                    // level's outcome is returned.
                                    PathToFolder = this.CreateFolder(PathToFolder, newFolderName, out result);
                                }
                                catch (Exception)
                                {
                                    m_objLogFile.LogDebug("CSVWriter->" + METHOD_NAME + " :: Error while creating folder");
                                }
                            }
                        }
                        else
                        {
                            m_objLogFile.LogDebug("CSVWriter->" + METHOD_NAME + " :: Folder path is null");
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogDebug("CSVWriter->" + METHOD_NAME + " :: " + ex.Message);
                    }
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("CSVWriter->", METHOD_NAME + " :: ", ex);
                m_objLogFile.LogError("CSVWriter->", METHOD_NAME, "StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                p_objFolder = null;
                arrFolderPathItems = null;
                strFolderPath = null;
            }
            return result;
        }

        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            // Handlers are called without a try, so an exception from a subscriber propagates out
            // of AddItem's finally block.
            if (OnExportFailure != null)
            {
                OnExportFailure(p_Info);
            }
        }

        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            if (OnExportSuccess != null)
            {
                OnExportSuccess(p_Info);
            }
        }

        /// <summary>
        /// Raised only through RaiseOnFileNameChanged.
        /// </summary>
        public event ExportFileNameChanged onExportFileNameChanged;

        public void RaiseOnExportDriveFull()
        {
            if (OnExportDriveFull != null)
            {
                OnExportDriveFull();
            }
        }

        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
        {
            if (onExportFileNameChanged != null)
            {
                onExportFileNameChanged(p_objEptFileInfo);
            }
        }

        public Boolean AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            // Batch adding is not supported by this writer; items must be passed one at a time
            // through AddItem.
            throw new NotSupportedException();
        }

        public Boolean AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A fresh ID per writer instance.
        /// </summary>
        public Guid GetWriterID()
        {
            return m_guid;
        }

        /// <summary>
        /// The field initializer runs once per instance before the constructor body, so the ID
        /// stays fixed for the writer's lifetime.
        /// </summary>
        private Guid m_guid = Guid.NewGuid();

        /// <summary>
        /// Office is disposed and the temp tree deleted first. An exception there is logged, and
        /// the CSV exports below are still saved.
        /// </summary>
        public void Release()
        {
            try
            {
                if (m_objOffice != null)
                {
                    m_objOffice.Dispose();
                    m_objOffice = null;
                }

                if (System.IO.Directory.Exists(temp_storage))
                {
                    // Deletes the last stored temp folder together with all its files and
                    // subfolders.
                    System.IO.Directory.Delete(temp_storage, true);
                }
            }
            catch (Exception ex)
            {

                m_objLogFile.LogError("CSVWriter", "Release", ex);
            }
            // Every export held in exportInstance is saved, one per generic type.
            if (exportInstance != null)
            {
                // saveCSVFile is called outside any try, so an exception from one export leaves
                // the remaining exports in the cache unsaved.
                foreach (CSVExport.CSVExport objExport in exportInstance.Values)
                    objExport.saveCSVFile();
            }
        }
    }
}
