/*
 * Turns one task item into a row of the "TASK" CSV export. SaveTask first makes sure the export
 * exists through createCSVFiles, then walks the configured TASK columns and produces one string
 * per column. These cover attachment paths (saving the attachments too), importance text, flags,
 * paths and cleaned categories; any other column reads the public property of that name by
 * reflection. A column that throws is left empty and makes SaveTask return false, and the row is
 * written only when p_diskFullInfo is true.
 */
using System;
using System.Collections.Generic;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using TORTEZA.SysMessagingItems;
using System.ComponentModel;
using MailBee;
using Logger;
using CSVExport;

namespace CSVWriter
{
    /// <summary>
    /// Per-task state lives in fields reset at the start of SaveTask, so one instance handles one
    /// task at a time.
    /// </summary>
    class TaskCSV : CSVBaseClass
    {
        private const string CLASS_NAME = "TaskToCSV";
        private CreateWriterParams _object_WriterParams = null;
        /// <summary>
        /// The property keys of its "TASK" entry name the columns, in the order they are filled.
        /// </summary>
        Dictionary<string, CSVParams> m_header_content = null;

        /// <summary>
        /// Holds exports by item kind and is filled through createCSVFiles; only the "TASK" entry
        /// is read here.
        /// </summary>
        Dictionary<string, CSVExport.CSVExport> exportInstance = new Dictionary<string, CSVExport.CSVExport>();

        CSVExport.CSVExport m_add_item_csv_export = null;//For Entering items in CSV

        /// <summary>
        /// Maps column name to cell text for the current task; it is dropped after the row is
        /// written.
        /// </summary>
        private Dictionary<string, string> f_DicTaskProperties = new Dictionary<string, string>();

        public static ExceptionLogger m_objLogFile;
      
        private bool m_blEntryAdded = false;
        /// <summary>
        /// Passed to split_csv_ifMaxSize_exceed before each row is added.
        /// </summary>
        private long m_CSV_Size = 0;
        private string DestinationFolderPath = string.Empty;
        private string AttachmentFolder = String.Empty;
        private string Body = string.Empty;
        private string Subject = string.Empty;

        string PlainTextBody1 = string.Empty;
        string PlainTextBody2 = string.Empty;
        string PlainTextBody3 = string.Empty;

        public TaskCSV(CreateWriterParams p_objCreateParam)
        {
          
            _object_WriterParams = p_objCreateParam;
            m_header_content = p_objCreateParam.csv_headers;
        }

        //-------------SAVE TASK ITEMS
        #region SaveTaskItems
        internal bool SaveTask(CreateParams p_objParams, out string SavedFilePath, bool p_diskFullInfo, Folder p_objFolder, ref ItemInfo f_InfoObj)
        {
            bool blnSuccess = true;
            string strMethodName = "SaveMail";

            // Always null on return; the CSV path goes through f_InfoObj instead.
            SavedFilePath = null;

            f_DicTaskProperties = new Dictionary<string, string>();


             object objTemp;
            // This is the runtime type, so the reflection fallback finds properties declared on
            // the item's actual class.
            Type objectType = p_objParams.objGenericMsgItem.GetType();
            // The item must be a TaskItem; any other type throws here, before any column is tried.
            TaskItem _object_Task = (TaskItem)p_objParams.objGenericMsgItem;

            // The attachments are saved in a folder named after the destination file, so their
            // paths take that name.
            Subject = p_objParams.DestinationFileNameWithoutExtension;
            if (string.IsNullOrEmpty(Subject))
                Subject = "No Subject";

            DestinationFolderPath = p_objParams.DestinationFolderPath;
            // The leading doubled backslash of a network share path stays.
            if (p_objParams.DestinationFolderPath.Contains(@"\\"))
                DestinationFolderPath = FoldDoubledBackslashes(p_objParams.DestinationFolderPath);

            AttachmentFolder = p_objParams.DestinationFileNameWithoutExtension;


            Body = _object_Task.Body;
            // Runs on every call; the export is then read back under the same "TASK" key.
            createCSVFiles("TASK", p_objFolder, _object_WriterParams, exportInstance);

          
            exportInstance.TryGetValue("TASK", out m_add_item_csv_export);


            
            foreach (string str in m_header_content["TASK"].properties.Keys)
            {

                objTemp = "";

                try
                {
                    if (str == "AttachmentPath")
                    {
                        // With no attachment list the cell stays empty and nothing is saved.
                        if (p_objParams.objGenericMsgItem.Attachments != null)
                        {
                            
                            // The last attachment gets no separator and the others are followed by
                            // " , ". FileName is preferred with DisplayName as the fallback, and
                            // an attachment with neither is left out. If the cleaned subject is
                            // Plan and the destination is C:\Out, a.txt and b.pdf give
                            // C:\Out\Plan\a.txt , C:\Out\Plan\b.pdf.
                            for (int jj = 0; jj < p_objParams.objGenericMsgItem.Attachments.Count; jj++)
                            {
                                Attachment _TaskAttachment = (Attachment)p_objParams.objGenericMsgItem.Attachments[jj];

                                 if (jj == p_objParams.objGenericMsgItem.Attachments.Count - 1)
                                 {
                                     if (!string.IsNullOrEmpty(_TaskAttachment.FileName))
                                     {
                                         // The cleaned name replaces the Subject field, so every
                                         // later path in this call uses it.
                                         Subject = RemoveInvalidCharsFromFileName(Subject);
                                         objTemp = objTemp + DestinationFolderPath + @"\" + Subject + @"\" + _TaskAttachment.FileName;
                                     }
                                     else if (!string.IsNullOrEmpty(_TaskAttachment.DisplayName))
                                     {
                                         Subject = RemoveInvalidCharsFromFileName(Subject);
                                         objTemp = objTemp + DestinationFolderPath + @"\" + Subject + @"\" + _TaskAttachment.DisplayName;
                                     }
                                 }
                                 else
                                 {
                                     if (!string.IsNullOrEmpty(_TaskAttachment.FileName))
                                     {
                                         Subject = RemoveInvalidCharsFromFileName(Subject);
                                         objTemp = objTemp + DestinationFolderPath + @"\" + Subject + @"\" + _TaskAttachment.FileName + " , ";
                                     }
                                     else if (!string.IsNullOrEmpty(_TaskAttachment.DisplayName))
                                     {
                                         Subject = RemoveInvalidCharsFromFileName(Subject);
                                         objTemp = objTemp + DestinationFolderPath + @"\" + Subject + @"\" + _TaskAttachment.DisplayName + " , ";
                                     }
                                 }
                            }

                            // Folding runs over the whole joined text, so it also covers a doubled
                            // backslash where the destination path meets the subject folder.
                            if (objTemp.ToString().Contains(@"\\"))
                                objTemp = FoldDoubledBackslashes(objTemp.ToString());

                            // Runs only when this column is configured, so attachments are saved
                            // only if AttachmentPath is a header. An attachment that cannot be
                            // written fails the item.
                            if (!SaveAllAttachmentsToDestFolder(p_objParams, true))
                                blnSuccess = false;
                        }
                    }
                    else if (str == "Importance")
                    {
                        // 2 is written as "High", 1 as "Normal" and every other value as "Low".
                        if(_object_Task.Importance==2)
                          objTemp = "High";
                        else if(_object_Task.Importance==1)
                          objTemp = "Normal";
                        else
                          objTemp = "Low";
                    }

                    else if (str == "IsRecurring")
                    {
                          // Non-string values are stored as their ToString text, so flags appear
                          // as "True" or "False".
                          objTemp = _object_Task.IsRecurring;
                    }

                    else if (str == "Reminder Set")
                    {
                        objTemp = _object_Task.ReminderSet;
                       
                    }
                    else if (str == "Unread")
                    {
                        objTemp = _object_Task.UnRead;
                    }
                    else if (str == "MailNotificationRecipients")
                    {
                        objTemp = _object_Task.AlarmSendTo;
                    }
                    else if (str == "Subject")
                    {
                        objTemp = _object_Task.Subject;
                    }
                    else if (str == "FolderPath ")
                    {
                        if (!string.IsNullOrEmpty(p_objParams.DestinationFolderPath))
                            objTemp = p_objParams.DestinationFolderPath;
                    }
                    else if (str == "AbsoluteFilePath")
                    {
                        // For destination C:\Out and folder path Inbox this gives
                        // C:\Out\Inbox_Tasks.csv. A destination ending in a backslash makes a
                        // doubled one, which the next step folds.
                        if (!string.IsNullOrEmpty(p_objParams.DestinationFolderPath))
                            objTemp = p_objParams.DestinationFolderPath + @"\" + p_objFolder.m_folderPath + "_Tasks.csv";
                        if (objTemp.ToString().Contains(@"\\"))
                            objTemp = FoldDoubledBackslashes(objTemp.ToString());
                    }

                    else if (str == "Categories")
                    {
                        // Line breaks are removed and commas trimmed from both ends, so
                        // "\r\nWork,Home," becomes "Work,Home"; null Categories throws into the
                        // catch.
                        objTemp =_object_Task.Categories.Replace("\r\n", "").Replace("\r", "").Trim(',');
                    }
                    else
                        objTemp = objectType.GetProperty(str).GetValue(p_objParams.objGenericMsgItem, null);

                    // A property that is null becomes an empty cell.
                    if (objTemp == null)
                    {
                        objTemp = "";
                    }

                    f_DicTaskProperties.Add(str, objTemp.ToString());

                }
                catch (Exception e)
                {
                    blnSuccess = false;
                    m_objLogFile.LogError(CLASS_NAME, "->" + strMethodName + " :: ", e);
                    m_objLogFile.LogError(CLASS_NAME, "->" + strMethodName, " StackTrace:: " + e.StackTrace);

                    // Whatever objTemp held when the exception hit is kept, so a partly built
                    // attachment list can still be written.
                    if (objTemp == null)
                    {
                        objTemp = "";
                    }
                    // The column is still added so later cells stay under their headers.
                    f_DicTaskProperties.Add(str, objTemp.ToString());
                }
            }

            // The row is written with the columns that failed left empty; the item still reports
            // the failure.
            if (p_diskFullInfo == true)
            {
                m_add_item_csv_export.split_csv_ifMaxSize_exceed(m_CSV_Size);
                m_blEntryAdded = m_add_item_csv_export.AddEntry(f_DicTaskProperties);
                // Both paths are set to the CSV file that took the row.
                f_InfoObj.SavedFilePath = m_add_item_csv_export.m_DestinationFilePath;
                f_InfoObj.OriginalFilePath = m_add_item_csv_export.m_DestinationFilePath;

                // Dropped once written; the next call builds a new dictionary.
                if (f_DicTaskProperties != null) { f_DicTaskProperties = null; }
            }
            return blnSuccess;
        }

        //-------------END SAVE TASK ITEMS
        #endregion

        static TaskCSV()
        {
            // Runs once for the class, so m_objLogFile is shared by every instance.
            m_objLogFile = new ExceptionLogger("TaskToCSV");

        }

    }
}
