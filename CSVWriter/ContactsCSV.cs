/*
 * Turns one contact item into one row of a CSV file. SaveContacts picks a header key from the
 * item's class type and passes it to createCSVFiles, then walks that header's property names to
 * build each cell. Most cells are read by reflection; attachments, the file path and the body are
 * built by hand. Cells collect in a dictionary that goes to the key's exporter when p_diskFullInfo
 * is true. The logger, header map and exporter dictionary last for the life of the instance, so
 * one ContactsCSV serves many calls.
 */
namespace CSVWriter
{
    using System;
    using System.Collections.Generic;
    using Logger;
    using TORTEZA.Writer;
    using TORTEZA.SysMessagingItems;
    using TORTEZA.Writer.SysWriterCommon;
    using TORTEZA.MessagingHelper;

    /// <summary>
    /// Class is responsible to export Contacts items to CSV Files
    /// </summary>
    internal class ContactsCSV : CSVBaseClass
    {

        // Variables ...
        static private string CLASS_NAME;
        /// <summary>
        /// Shared by every instance and built once in the static constructor, so log lines carry
        /// CLASS_NAME.
        /// </summary>
        public static Logger.ExceptionLogger m_objLogFile;
        private CreateWriterParams _object_WriterParams;
        private System.Collections.Generic.Dictionary<string, TORTEZA.Writer.SysWriterCommon.CSVParams> m_header_content;
        /// <summary>
        /// Exporters keyed by header key ("CONTACT" or "GoogleCSV"). They are kept for the life of
        /// the instance and passed to createCSVFiles on every call.
        /// </summary>
        private Dictionary<string, CSVExport.CSVExport> exportInstance = new Dictionary<string, CSVExport.CSVExport>();
        private CSVExport.CSVExport m_add_item_csv_export = null;
        /// <summary>
        /// The row being built. It is replaced at the start of each SaveContacts call and set to
        /// null after it is written.
        /// </summary>
        private Dictionary<string, string> f_DicContactProperties = new Dictionary<string, string>();
        private bool m_blEntryAdded = false;
        private long m_CSV_Size = 0;
        private string DestinationFolderPath = string.Empty;
        private string AttachmentFolder = string.Empty;
        private string Body = string.Empty;


        static ContactsCSV()
        {
            CLASS_NAME = "ContactsToCSV";
            // CLASS_NAME must be set before this line, or the logger would be built with null.
            m_objLogFile = new Logger.ExceptionLogger(CLASS_NAME);
        }


        // Constructor ...
        public ContactsCSV(CreateWriterParams p_objCreateParam)
        {
            _object_WriterParams = p_objCreateParam;
            // The map must hold the key chosen in SaveContacts, or the header lookup in the loop
            // throws KeyNotFoundException.
            m_header_content = p_objCreateParam.csv_headers;
        }


        // Save Message Items and get completed informations
        internal bool SaveContacts(TORTEZA.Writer.CreateParams p_objParams, out string SavedFilePath, bool p_diskFullInfo, TORTEZA.SysMessagingItems.Folder p_objFolder, ref ItemInfo f_InfoObj)
        {
            var f_IsSucceeded = true;
            const string f_stFUNC_NAME = "SaveMail";

            SavedFilePath = null;
            // A fresh dictionary is needed because Add throws on a key that is already there.
            f_DicContactProperties = new Dictionary<string, string>();
            // Uses the runtime type, so properties declared on the concrete item class can be
            // found by reflection.
            Type objectType = p_objParams.objGenericMsgItem.GetType();

            DestinationFolderPath = p_objParams.DestinationFolderPath;
            // A doubled backslash in the destination path is collapsed before it is used in
            // attachment and file paths; the leading one of a network share path stays.
            if (p_objParams.DestinationFolderPath.Contains(@"\\"))
                DestinationFolderPath = FoldDoubledBackslashes(p_objParams.DestinationFolderPath);
            AttachmentFolder = p_objParams.DestinationFileNameWithoutExtension;

            // This cast is outside any try, so a non-contact item throws out of the method.
            ContactItem objContactItem = (ContactItem)p_objParams.objGenericMsgItem;
            Body = objContactItem.Body;

            // Google CSV contacts take the "GoogleCSV" columns, every other contact the "CONTACT" ones.
            string strHeaderKey = p_objParams.objGenericMsgItem.m_objIPMClassType == TORTEZA.SysMessagingItems.IPMClassType.GoogleCsvContact ? "GoogleCSV" : "CONTACT";
            createCSVFiles(strHeaderKey, p_objFolder, _object_WriterParams, exportInstance);
            // The exporter found here receives the row at the end of the method.
            exportInstance.TryGetValue(strHeaderKey, out m_add_item_csv_export);

            // Each header property name gives exactly one cell, and that includes a property whose
            // read failed.
            foreach (string f_stContactProperty in m_header_content[strHeaderKey].properties.Keys)
            {
                object value = "";
                try
                {
                    if (f_stContactProperty == "Attachments")
                    {
                        if (p_objParams.objGenericMsgItem.Attachments != null)
                        {
                            for (int i = 0; i < p_objParams.objGenericMsgItem.Attachments.Count; i++)
                            {
                                Attachment objAttachment = (Attachment)p_objParams.objGenericMsgItem.Attachments[i];
                                // Only the last attachment is written without the " , " separator.
                                // For D:\Out, folder Msg1 and files a.txt and b.pdf, the cell
                                // becomes "D:\Out\Msg1\a.txt , D:\Out\Msg1\b.pdf". An attachment
                                // with no FileName and no DisplayName adds nothing, not even a
                                // separator.
                                if (i == p_objParams.objGenericMsgItem.Attachments.Count - 1)
                                {
                                    if (!string.IsNullOrEmpty(objAttachment.FileName))
                                    {
                                        value = value + DestinationFolderPath + "\\" + AttachmentFolder + "\\" + objAttachment.FileName;
                                    }
                                    else if (!string.IsNullOrEmpty(objAttachment.DisplayName))
                                    {
                                        value = value + DestinationFolderPath + "\\" + AttachmentFolder + "\\" + objAttachment.DisplayName;
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(objAttachment.FileName))
                                    {
                                        value = value + DestinationFolderPath + "\\" + AttachmentFolder + "\\" + objAttachment.FileName + " , ";
                                    }
                                    else if (!string.IsNullOrEmpty(objAttachment.DisplayName))
                                    {
                                        value = value + DestinationFolderPath + "\\" + AttachmentFolder + "\\" + objAttachment.DisplayName + " , ";
                                    }
                                }
                            }
                            // Joining the path parts can double a backslash, for example when the
                            // destination already ends in "\"; this collapses it to one, except at
                            // the start of a path.
                            if (value.ToString().Contains(@"\\"))
                                value = FoldDoubledBackslashes(value.ToString());
                        }
                        // Attachments are saved to disk whether or not the attachment list was
                        // null; an attachment that cannot be written fails the item.
                        if (!SaveAllAttachmentsToDestFolder(p_objParams, true))
                            f_IsSucceeded = false;
                    }
                    else if (f_stContactProperty == "AbsoluteFilePath")
                    {
                        // Tests the raw parameter rather than the folded copy. A null or empty
                        // destination leaves the cell as "".
                        if (!string.IsNullOrEmpty(p_objParams.DestinationFolderPath))
                            value = DestinationFolderPath + "\\" + p_objFolder.m_folderPath + "_Contacts.csv";
                        if (value.ToString().Contains(@"\\"))
                            value = FoldDoubledBackslashes(value.ToString());
                    }
                    else if (f_stContactProperty == "Body") { 
                        // Decodes these quoted-printable sequences. "=0D=0A=\n" must be replaced
                        // before "=0D=0A=", or its trailing "\n" would be left after the new line.
                        // For example, "a=3Db" becomes "a=b". The decoded text stays in the Body
                        // field.
                        if (Body.Contains("=0D=0A=") || Body.Contains("=3D") || Body.Contains("=0D=0A=\n"))
                        {
                            Body = Body.Replace("=0D=0A=\n", Environment.NewLine);
                            Body = Body.Replace("=0D=0A=", Environment.NewLine);
                            Body = Body.Replace("=3D", "=");
                            value = Body;
                        }
                        else value = objectType.GetProperty(f_stContactProperty).GetValue(p_objParams.objGenericMsgItem, null);
                    }
                    else
                    value = objectType.GetProperty(f_stContactProperty).GetValue(p_objParams.objGenericMsgItem, null);
                    // A property whose value is null is written as an empty cell.
                    if (value == null)
                    {
                        value = "";
                    }
                    // Applies only to the Contact class type and not to Google CSV contacts. A
                    // 1200-character value is cut to its first 800 characters, while a value of
                    // exactly 1000 characters is kept whole.
                    if (p_objParams.objGenericMsgItem.m_objIPMClassType == TORTEZA.SysMessagingItems.IPMClassType.Contact && value.ToString().Length > 1000)
                        value = value.ToString().Substring(0, 800);
                    f_DicContactProperties.Add(f_stContactProperty, value.ToString());
                }
                catch (Exception f_expException)
                {
                    // A failure marks the item as failed, but the loop goes on. The cell keeps
                    // whatever value held when the exception was thrown. For example, a header
                    // name with no matching property makes GetProperty return null, the call on it
                    // throws, and the cell stays "".
                    f_IsSucceeded = false;
                    m_objLogFile.LogError(CLASS_NAME, "->" + f_stFUNC_NAME + " :: ", f_expException);
                    m_objLogFile.LogError(CLASS_NAME, "->" + f_stFUNC_NAME, " StackTrace:: " + f_expException.StackTrace);
                    if (value == null)
                    {
                        value = "";
                    }
                    f_DicContactProperties.Add(f_stContactProperty, value.ToString());
                }
                finally
                {
                    // The value is cleared after every property, and the next iteration starts
                    // again from "".
                    if (value != null)
                    {
                        value = null;
                    }
                }
            }

            // The row is written only when this flag is true. Otherwise the cells are built and
            // the attachments saved, but nothing is added to the CSV.
            if (p_diskFullInfo == true)
            {
                //check the CSV file size; if the max size is exceeded, create a new CSV file and redirect to it
                m_add_item_csv_export.split_csv_ifMaxSize_exceed(m_CSV_Size);
                //write data from "f_DicContactProperties" obj to the current CSV file obj.
                m_blEntryAdded = m_add_item_csv_export.AddEntry(f_DicContactProperties);
                //set delivery ref pointer with current CSV obj
                f_InfoObj.SavedFilePath = m_add_item_csv_export.m_DestinationFilePath;
                // Both paths point at the exporter's current file, which may be a new one if the
                // split call above changed it.
                f_InfoObj.OriginalFilePath = m_add_item_csv_export.m_DestinationFilePath;

                if (f_DicContactProperties != null)
                {
                    f_DicContactProperties = null;
                }
            }
            // Reports property and attachment failures only. The result of AddEntry is kept in
            // m_blEntryAdded and is not returned.
            return f_IsSucceeded;
        }
    }
}
