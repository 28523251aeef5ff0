/*
 * Turns one mail item into a row of the "NOTE" CSV export. SaveMail first makes sure the export
 * exists through createCSVFiles. It then loads the item's EML file twice: with Aspose.Email for
 * subject, sender, body, priority, attachments and headers, and with Chilkat for recipients and
 * the return-receipt flag. From these it fills one string per configured NOTE column. When the
 * AttachmentPath column is present and Aspose finds attachments, MailBee rereads the EML and each
 * attachment it lists goes to SaveAllAttachmentsToDestFolder. The row is written, and its CSV path
 * stored in f_InfoObj, only when p_diskFullInfo is true; a column that throws is left empty and
 * makes SaveMail return false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using TORTEZA.SysMessagingItems;
using System.ComponentModel;
using MailBee;
using Logger;
using CSVExport;
using Chilkat;
using System.Text;
using Aspose.Email;

namespace CSVWriter
{
    /// <summary>
    /// Per-mail state lives in fields that SaveMail resets at its start, so one instance handles
    /// one mail at a time.
    /// </summary>
    class MailsCSV : CSVBaseClass
    {
        private const string CLASS_NAME = "MailsToCSV";
        /// <summary>
        /// Set once by the static constructor and shared by all instances.
        /// </summary>
        public static ExceptionLogger m_objLogFile;
        /// <summary>
        /// Maps column name to cell text for the current mail; it is rebuilt at the start of each
        /// SaveMail and dropped after the row is written.
        /// </summary>
        private Dictionary<string, string> f_DicMailProperties = new Dictionary<string, string>();
        /// <summary>
        /// Taken from the writer parameters; the property keys of its "NOTE" entry name the columns
        /// and set the order in which values are filled in.
        /// </summary>
        Dictionary<string, CSVParams> m_header_content = null;
        CSVExport.CSVExport m_add_item_csv_export = null; //For Entering items in CSV
        /// <summary>
        /// Holds exports by item kind and is filled through createCSVFiles; SaveMail reads only the
        /// "NOTE" entry.
        /// </summary>
        Dictionary<string, CSVExport.CSVExport> exportInstance = new Dictionary<string, CSVExport.CSVExport>();
        CreateWriterParams _object_WriterParams = null;
        /// <summary>
        /// Passed to split_csv_ifMaxSize_exceed before each row is added.
        /// </summary>
        private long m_CSV_Size = 0;
        private string m_Saved_file_path = string.Empty;
        private string DestinationFolderPath = string.Empty;
        private bool m_blEntryAdded = false;

        string Subject = string.Empty;

        /// <summary>
        /// Three 30000-character slices of the body for the PlainTextBody(1) to (3) columns. Column
        /// (1) fills (2), and (2) trims itself and fills (3), so the split only works when the
        /// columns come in that order.
        /// </summary>
        string PlainTextBody1 = string.Empty;
        string PlainTextBody2 = string.Empty;
        string PlainTextBody3 = string.Empty;
        /// <summary>
        /// Read from the Chilkat copy of the EML and written as "True" or "False".
        /// </summary>
        private bool ReturnReceipt;
        /// <summary>
        /// Holds the mail's UnRead flag; ReadStatus writes its inverse and UnReadStatus writes it
        /// unchanged.
        /// </summary>
        private bool ReadUnRead;


        public MailsCSV(CreateWriterParams p_objCreateParam)
        {

            // Kept for the createCSVFiles call made on every SaveMail.
            this._object_WriterParams = p_objCreateParam;

            m_header_content = p_objCreateParam.csv_headers;


        }

        /// SAVE MAIL  
        internal bool SaveMail(CreateParams p_objParams, out string SavedFilePath, bool p_diskFullInfo, Folder p_objFolder, ref ItemInfo f_InfoObj)
        {

            bool blnSuccess = true;
            string strMethodName = "SaveMail";

            // Always null on return; the CSV path is reported through f_InfoObj instead.
            SavedFilePath = null;

            // createCSVFiles runs on every call, and the export is then read back under the same
            // "NOTE" key.
            createCSVFiles("NOTE", p_objFolder, _object_WriterParams, exportInstance);
            exportInstance.TryGetValue("NOTE", out  m_add_item_csv_export);

            // The item must be a Mail; any other type throws here, outside the per-column error
            // handling, so the call fails instead of writing a row.
            Mail _object_Mail = (Mail)p_objParams.objGenericMsgItem;

            // Must not be null, since Contains is called on it below outside any try block.
            DestinationFolderPath = p_objParams.DestinationFolderPath;

            string EMLFilePath = _object_Mail.m_strEMLFilePath;
            int Size = _object_Mail.Size;
            DateTime CreationTime = _object_Mail.CreationTime;
            DateTime LastModificationTime = _object_Mail.LastModificationTime;
            DateTime ReceivedDateTime = _object_Mail.ReceivedDateTime;
            DateTime SentOn = _object_Mail.SentOn;
            ReadUnRead = _object_Mail.UnRead;
            // The attachments are saved in a folder named after the destination file.
            Subject = p_objParams.DestinationFileNameWithoutExtension;
            MailMessage objMsg = new MailMessage();
            Aspose.Email.Mime.HeaderCollection objheaders = null;
            // Aspose supplies the subject, sender, body, priority, attachment count and headers
            // used by the columns below.
            objMsg = MailMessage.Load(EMLFilePath);

             f_DicMailProperties = new Dictionary<string, string>();
            PlainTextBody1 = string.Empty;
            PlainTextBody2 = string.Empty;
            PlainTextBody3 = string.Empty;

            // A second parse of the same file, used only for the recipients and ReturnReceipt.
            Chilkat.Email email = new Chilkat.Email();
            email.LoadEml(EMLFilePath);
            ReturnReceipt = email.ReturnReceipt;
            int i = 0;
            
            string to = string.Empty;
            
            string cc = string.Empty;
            
            string bcc = string.Empty;
            
            // This name is the attachment subfolder name in AttachmentPath, so an empty one
            // becomes "No Subject".
            if (string.IsNullOrEmpty(Subject))
                Subject = "No Subject";

            // Collapses doubled backslashes; for example "C:\\Out\\" becomes "C:\Out\". The
            // leading doubled backslash of a network share path stays.
            if (p_objParams.DestinationFolderPath.Contains(@"\\"))
                DestinationFolderPath = FoldDoubledBackslashes(p_objParams.DestinationFolderPath);


            // The loop stops at the first null recipient. Each recipient is prefixed with a space,
            // so recipients a and b give " a b", and any semicolon in the joined text then becomes
            // ", ".
            while (email.GetTo(i) != null)
            {
                to = to + " " + (email.GetTo(i));
                i++;
            }
            to = to.Replace(";", ", ");
            // The index is reset so the Cc loop, and later the Bcc loop, start from their first
            // entries.
            i = 0;
            while (email.GetCC(i) != null)
            {
                cc = cc + " " + (email.GetCC(i));
                i++;
            }
            cc = cc.Replace(";", ", ");
            i = 0;
            while (email.GetBcc(i) != null)
            {

                bcc = bcc + " " + (email.GetBcc(i));
                i++;
            }
            bcc = bcc.Replace(";", ", ");

            // Every configured column gets exactly one entry, from either the try or the catch; a
            // name the switch doesn't know gets an empty cell.
            foreach (string str in m_header_content["NOTE"].properties.Keys)
            {

                // Starts empty so a column with nothing to write becomes an empty cell.
                object obj = "";

                try
                {
                    switch (str)
                    {
                        case "Subject":
                            if (!string.IsNullOrEmpty(objMsg.Subject))
                                obj = objMsg.Subject;
                            break;
                        case "From":
                            // The display name wins and the bare address is used only when it is
                            // empty; a null From throws into the catch below.
                            if (!string.IsNullOrEmpty(objMsg.From.DisplayName))
                            {
                                obj = objMsg.From.DisplayName;
                            }
                            else
                            {
                                if(!string.IsNullOrEmpty(objMsg.From.Address))
                                obj = objMsg.From.Address;
                            }
                            break;
                        case "To":
                            if (!string.IsNullOrEmpty(to))
                                obj = to;
                            break;
                        case "Cc":
                            if (!string.IsNullOrEmpty(cc))
                                obj = cc;
                            break;
                        case "Bcc":
                            if (!string.IsNullOrEmpty(bcc))
                                obj = bcc;
                            break;
                        case "AttachmentPath":
                            // The Aspose count gates both this column and the save step; with no
                            // attachments the cell stays empty and nothing is saved.
                            if (objMsg.Attachments.Count > 0)
                            {
                                for (int jj = 0; jj < objMsg.Attachments.Count; jj++)
                                {
                                    // Each path is DestinationFolderPath, then Subject, then the
                                    // attachment name, followed by a separator; for example
                                    // C:\Out\Report\a.pdf for a mail whose destination file is
                                    // Report.
                                    obj = obj +DestinationFolderPath+@"\"+Subject+@"\" + objMsg.Attachments[jj].Name + " ,     ";
                                }
                                // Cuts the end of the separator left after the last name.
                                obj = obj.ToString().Substring(0, obj.ToString().Length - 6);
                                #region Save attachments
                                // Reset for each mail and filled with the names as adjusted below.
                                p_objParams.AttachmentsName = new ArrayList();
                                MailBee.Mime.MailMessage obj_Msg = new MailBee.Mime.MailMessage();
                                obj_Msg.LoadMessage(EMLFilePath);

                                // The attachments saved are the ones MailBee lists in the EML.
                                MailBee.Mime.AttachmentCollection _Attachments = obj_Msg.Attachments;
                                // A null collection counts as zero attachments.
                                int cnt = _Attachments != null ? _Attachments.Count : 0;
                                MailBee.Mime.Attachment _Attch = null;

                                int attachmentIndex = 0;
                                while (attachmentIndex < cnt)
                                {
                                    string _AttName = null;
                                    _Attch = _Attachments[attachmentIndex];

                                    string extention = System.IO.Path.GetExtension(_Attch.Filename);

                                    // An attachment without a file name is listed as "Attach".
                                    if (!string.IsNullOrEmpty(_Attch.Filename))
                                        _AttName = _Attch.Filename;
                                    else
                                        _AttName = "Attach";

                                    if (System.IO.Path.GetExtension(_Attch.Filename) == null || System.IO.Path.GetExtension(_Attch.Filename) == "")
                                    {
                                        if (extention != null && _AttName != null)
                                        {
                                            if (!string.IsNullOrEmpty(_AttName))
                                            {
                                                if (string.IsNullOrEmpty(System.IO.Path.GetExtension(_AttName)) && !string.IsNullOrEmpty(extention))
                                                    _AttName = _AttName + extention;
                                            }
                                            else
                                            {
                                                _AttName = "Attach.eml";
                                            }
                                        }

                                    }
                                    // string.Compare is case-sensitive here, so only the exact
                                    // lowercase name is skipped; a skipped attachment is neither
                                    // saved nor listed.
                                    if (string.Compare(_AttName, "winmail.dat") == 0)
                                    {
                                        attachmentIndex++;
                                        continue;
                                    }

                                    string Ext = Path.GetExtension(_Attch.Filename);
                                    // Names longer than 104 characters are cut to their first 96
                                    // characters plus the text from the last dot. For example, a
                                    // 120-character name ending in .pdf becomes 96 + 4 = 100
                                    // characters.
                                    if (_AttName.Length - 4 > 100)
                                    {
                                        string longAttachName = _AttName;
                                        string attachExt = string.Empty;
                                        if (longAttachName.Contains("."))
                                            attachExt = longAttachName.Substring(longAttachName.LastIndexOf("."));
                                        _AttName = _AttName.Substring(0, 100 - 4) + attachExt;
                                    }

                                    // An attachment that cannot be written fails the item.
                                    if (!SaveAllAttachmentsToDestFolder(p_objParams, _Attch, true))
                                        blnSuccess = false;

                                    // The name is listed even if the save just failed. The
                                    // shortened name is used here, while the save call gets the
                                    // attachment object.
                                    p_objParams.AttachmentsName.Add(_AttName);
                                    attachmentIndex++;
                                }
                                #endregion
                            }
                            break;
                        case "AbsoluteFilePath":
                            // The check uses the unfolded destination path, but the value is built
                            // from the folded one, joined directly to the folder's path with
                            // "_Mails.csv" appended.
                            if (!string.IsNullOrEmpty(p_objParams.DestinationFolderPath))
                                obj = DestinationFolderPath + p_objFolder.m_folderPath + "_Mails.csv";
                            break;
                        case "Size":
                            // A number's text is never empty, so this column and the date columns
                            // below are always filled.
                            if (!string.IsNullOrEmpty(Size.ToString()))
                                obj = Size;
                            break;
                        case "Importance":
                            if (!string.IsNullOrEmpty(objMsg.Priority.ToString()))
                                obj = objMsg.Priority;
                            break;
                        case "CreationTime":
                            if (!string.IsNullOrEmpty(CreationTime.ToString()))
                                obj = CreationTime;
                            break;
                        case "LastModificationTime":
                            if (!string.IsNullOrEmpty(LastModificationTime.ToString()))
                                obj = LastModificationTime;
                            break;
                        case "ReceivedDateTime":
                            if (!string.IsNullOrEmpty(ReceivedDateTime.ToString()))
                                obj = ReceivedDateTime;
                            break;
                        case "SentOn":
                            if (!string.IsNullOrEmpty(SentOn.ToString()))
                                obj = SentOn;
                            break;
                        case "PlainTextBody(1)":
                            // A body over 30000 characters is split here. For a 70000-character
                            // body, (1) keeps the first 30000 and PlainTextBody2 takes the other
                            // 40000 until its own column cuts it.
                            if (!string.IsNullOrEmpty(objMsg.Body))
                            {
                                PlainTextBody1 = objMsg.Body;
                                if (PlainTextBody1.Length > 30000)
                                {
                                    PlainTextBody2 = PlainTextBody1.Substring(30000);
                                    PlainTextBody1 = PlainTextBody1.Substring(0, 30000);
                                }

                                obj = PlainTextBody1;
                            }
                            break;
                        case "PlainTextBody(2)":
                            if (!string.IsNullOrEmpty(PlainTextBody2))
                            {
                                // Continuing that example, (2) keeps 30000 and leaves the last
                                // 10000 for (3); any text past 90000 characters stays in (3)
                                // uncut.
                                if (PlainTextBody2.Length > 30000)
                                {
                                    PlainTextBody3 = PlainTextBody2.Substring(30000);
                                    PlainTextBody2 = PlainTextBody2.Substring(0, 30000);
                                }

                                obj = PlainTextBody2;
                            }
                            break;
                        case "PlainTextBody(3)":
                            if (!string.IsNullOrEmpty(PlainTextBody3))
                                obj = PlainTextBody3;
                            break;
                        case "ReturnReceipt":
                            if (ReturnReceipt == true)
                                obj = "True";
                            else
                                obj = "False";
                            break;
                        case "ReadStatus":
                            // ReadStatus is the inverse of the UnRead flag.
                            if (ReadUnRead == true)
                            {
                                obj = "False";
                            }
                            else
                            {
                                obj = "True";
                            }
                            break;
                        case "UnReadStatus":
                            if (ReadUnRead == true)
                            {
                                obj = "True";
                            }
                            else
                            {
                                obj = "False";
                            }
                            break;
                        case "InternetHeader":
                            // With ShowInternetHeader on, every header is written; otherwise a
                            // fixed set of headers is removed first.
                            if (p_objParams.ShowInternetHeader == true)
                            {
                                if (!string.IsNullOrEmpty(objMsg.Headers.ToString()))
                                {
                                    objheaders = objMsg.Headers;

                                    // Only the first value of each key is written, each entry as
                                    // "key : value , ", so the cell ends with a separator.
                                    for (int k = 0; k < objheaders.Count; k++)
                                    {
                                        string[] key = objheaders.AllKeys;
                                        string[] key_value = objheaders.GetValues(key[k]);
                                        obj = obj + key[k] + " : " + key_value[0] + " , ";
                                    }
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(objMsg.Headers.ToString()))
                                {
                                    // Removal changes only the loaded message in memory; the EML
                                    // file is not rewritten here.
                                    objMsg.Headers.Remove("Message-ID");
                                    objMsg.Headers.Remove("X-Mailer");
                                    objMsg.Headers.Remove("X-MIMETrack");
                                    objMsg.Headers.Remove("X-Notes-Item");
                                    objMsg.Headers.Remove("CKX-Bounce-Address");
                                    objMsg.Headers.Remove("FromAddress");
                                    objMsg.Headers.Remove("Content-Disposition");
                                    objMsg.Headers.Remove("Importance");
                                    objMsg.Headers.Remove("Priority");
                                    objMsg.Headers.Remove("Sensitivity");
                                    objMsg.Headers.Remove("Content-Transfer-Encoding");
                                    objMsg.Headers.Remove("Status");
                                    objMsg.Headers.Remove("Final-Recipient");
                                    objMsg.Headers.Remove("Reporting – MTA");
                                    objMsg.Headers.Remove("Content-ID");
                                    objMsg.Headers.Remove("Disposition-Notification-To");


                                    objheaders = objMsg.Headers;
                                    for (int k = 0; k < objheaders.Count; k++)
                                    {
                                        string[] key = objheaders.AllKeys;
                                        string[] key_value = objheaders.GetValues(key[k]);
                                        obj = obj + key[k] + " : " + key_value[0] + " , ";
                                    }
                                }

                            }

                            break;                       

                        default:
                            break;
                    }

                    f_DicMailProperties.Add(str, obj.ToString());
                }
                catch (Exception e)
                {
                    // A failed column makes SaveMail return false but still gets an empty cell, so
                    // the row keeps every column.
                    blnSuccess = false;
                    obj = "";
                    m_objLogFile.LogError(CLASS_NAME, "->" + strMethodName + " :: ", e);
                    m_objLogFile.LogError(CLASS_NAME, "->" + strMethodName, " StackTrace:: " + e.StackTrace);
                    f_DicMailProperties.Add(str, obj.ToString());

                }


            }

            // When p_diskFullInfo is false the values are built but no row is written, and
            // f_InfoObj is left unchanged.
            if (p_diskFullInfo == true)
            {
                m_add_item_csv_export.split_csv_ifMaxSize_exceed(m_CSV_Size);
                m_blEntryAdded = m_add_item_csv_export.AddEntry(f_DicMailProperties);
                // Both the saved and original paths are set to the CSV file that took the row, not
                // to the EML.
                f_InfoObj.SavedFilePath = m_add_item_csv_export.m_DestinationFilePath;
                f_InfoObj.OriginalFilePath = m_add_item_csv_export.m_DestinationFilePath;
                // Dropped once written; the next call builds a new dictionary.
                if (f_DicMailProperties != null) { f_DicMailProperties = null; }
            }
            return blnSuccess;
        }

        static MailsCSV()
        {
            // Runs once for the class, so m_objLogFile is ready for every instance.
            m_objLogFile = new ExceptionLogger("MailsToCSV");
        }


    }
}
