/*
 * Writes one contact item as a plain-text file of labelled, column-aligned lines, and writes its
 * attachments into a folder beside that file. SaveContact builds the .txt path and renders the
 * text with getContatcsFormattedTxt, in the column order of the helper's contact list. It then
 * passes the path through GetShortFilePathIfExceedsLongPath, which renames the path on a clash or
 * moves an overlong one, and finally writes the text and the attachments. A moved path is reported
 * through eExportFileNameChanged and a full disk through eExportDriveFull. Rendering and
 * attachment saving change the contact and attachment objects they read (body prefix, stripped
 * line breaks, file names, extensions), so the item leaves these calls altered.
 */
using System;
using System.IO;
using System.Text;
using log4net;
using TORTEZA.Writer;
using System.Reflection;
using TORTEZA.SysMessagingItems;
using TORTEZA.MessagingHelper;
namespace TxtWriter
{

    /// <summary>
    /// Instance state is the helper passed to the constructor and two events. The helper is used
    /// for name cleaning, the column list, body conversion and clash renaming. One event reports
    /// moved paths and the other a full disk to any subscriber.
    /// </summary>
    internal class ContactTxt
    {
        /// <summary>
        /// Used as the prefix of the error lines the methods log; the stack-trace lines that follow
        /// them do not carry it.
        /// </summary>
        public string CLASS_NAME;
        /// <summary>
        /// Raised by GetShortFilePathIfExceedsLongPath each time an overlong path is moved under
        /// the issue folder of a given short folder. The info holds the path before the move and
        /// the folder it moved to, not the new file name.
        /// </summary>
        public event ExportFileNameChanged eExportFileNameChanged;

        public delegate void ExportFileNameChanged(ExportFileInfo p_ObjFileInfo);

        /// <summary>
        /// Raised through raiseEvent in three cases: a text write fails with the disk-full message,
        /// an attachment write fails with it, or creating the attachment folder fails with a
        /// disk-full error code.
        /// </summary>
        public event ExportDriveFull eExportDriveFull;

        public delegate void ExportDriveFull();

        bool m_isRaiseLongFilePath;
        /// <summary>
        /// Used without null checks. With a null helper, SaveContact fails on its first step, logs
        /// the error and returns false.
        /// </summary>
        Helper m_objHelper = null;

        public ContactTxt(Helper p_objHelper)
        {
            CLASS_NAME = "ContactTxt";
            // saveAttachmentToDisk sets this to false, and no method here sets it back to true.
            m_isRaiseLongFilePath = true;
            m_objHelper = p_objHelper;
        }

        /// <summary>
        /// Save contact to dest folder.
        /// </summary>
        /// <param name="p_objParams"></param>
        /// <param name="SavedFilePath"></param>
        /// <param name="FileNameChanged"></param>
        /// <param name="f_diskFullInfo"></param>
        /// <returns></returns>
        internal bool SaveContact(TORTEZA.Writer.CreateParams p_objParams, out string SavedFilePath, out bool FileNameChanged, bool f_diskFullInfo)
        {
            // Returns true only when both the text file and the attachments were written. With
            // f_diskFullInfo false, writeFileToDisk runs no write and returns false, so
            // SaveContact returns false even though saveAttachmentToDisk returns true.
            const string METHOD_NAME = "SaveContact";
            bool retVal = false;
            // The out values are given defaults before the try, so they are defined even if the
            // first step throws.
            SavedFilePath = string.Empty;
            FileNameChanged = false;

            #region Variable Declaration

            string _contactContent = string.Empty;
            // Receives the result of GetShortFilePathIfExceedsLongPath and is copied to
            // FileNameChanged.
            bool isFilePathIsModified = false;

            #endregion

            try
            {
                #region Configure FilePath and Fetch Contents
                //Get Destination Contact Entry Save Path
                string _fileNameWithoutExt = m_objHelper.RemoveInvalidCharsFromFileName(p_objParams.DestinationFileNameWithoutExtension);

                // Trailing backslashes are trimmed before one is added, so "D:\out\" and name
                // "Smith" give "D:\out\Smith.txt". The text below is rendered before this path is
                // adjusted, so the paths printed in it follow the requested name.
                SavedFilePath = p_objParams.DestinationFolderPath.TrimEnd('\\') + "\\" + _fileNameWithoutExt + ".txt";
                //Fetch contact content (Structured Txt Format)
                _contactContent = getContatcsFormattedTxt(p_objParams);
                //Process File Path if it exceeds the long path limitation
                isFilePathIsModified = GetShortFilePathIfExceedsLongPath(p_objParams.ShortFolderPath, ref SavedFilePath);
                // True only when the path was over the length limit and was rebuilt. A rename
                // caused only by an existing file of the same name leaves this false, though
                // SavedFilePath still changes.
                FileNameChanged = isFilePathIsModified;
                #endregion

                #region Write File to the disk.
                //Write File to the disk
                retVal = writeFileToDisk(SavedFilePath, f_diskFullInfo, _contactContent);
                #endregion

                #region Save Attachments
                // Attachments are saved even when the text write fails; both must succeed.
                retVal = saveAttachmentToDisk(p_objParams, SavedFilePath, f_diskFullInfo) && retVal;
                #endregion
            }
            catch (Exception ex)
            {
                // An exception before the writes leaves retVal false.
                Message.m_objLogger.Error(CLASS_NAME + "->" + METHOD_NAME + " :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return retVal;

        }

        /// <summary>
        /// Get structured Txt Format To save contact
        /// </summary>
        /// <param name="p_objParams"></param>
        /// <returns></returns>
        private string getContatcsFormattedTxt(TORTEZA.Writer.CreateParams p_objParams)
        {
            // Walks m_objHelper.m_ObjContactList in order and appends one line per column whose
            // value is not null. Each value is read by reflection under the column name and then
            // overridden by name in the branches below. Of HTMLBody, RTFBody and Body, only the
            // first non-null one in list order is written, after a blank line.
            const string METHOD_NAME = "getContatcsFormattedTxt";
            StringBuilder sbf = null;
            // This value feeds only the AttachmentPath column; AbsoluteFilePath folds its own
            // value.
            string AbsolutePathFormat = p_objParams.DestinationFolderPath;
            // Doubled backslashes after the first character are folded to one, so the attachment
            // paths shown in the text look like normal single-separator paths.
            if (p_objParams.DestinationFolderPath.Contains(@"\\"))
                AbsolutePathFormat = m_objHelper.FoldDoubledBackslashes(p_objParams.DestinationFolderPath);
            string strColumnName;
            object objColumnValue = null;
            TORTEZA.SysMessagingItems.ContactItem contactItem = null;
            System.Reflection.PropertyInfo[] propinfo = null;
            // Cleared once any body variant is written, so later body columns in the list are
            // skipped.
            bool isFirstBody = true;
            try
            {

                // The item must be a ContactItem; every named contact property below is read
                // through this cast.
                contactItem = p_objParams.objGenericMsgItem as TORTEZA.SysMessagingItems.ContactItem;
                propinfo = contactItem.GetType().GetProperties();

                sbf = new StringBuilder();
                // Prefixes the item's own Body, so the Body column prints as "Body : ..." and the
                // change stays on the item. A second call on the same item adds a second prefix.
                contactItem.Body = contactItem.Body.Insert(0, "Body : ");
                foreach (string column in m_objHelper.m_ObjContactList)
                {
                    // The loop may reassign strColumnName, for the phone and email labels. Every
                    // later comparison in the same pass then sees the new name, which is also the
                    // printed label.
                    strColumnName = column;
                    try
                    {
                        // A column with no matching property throws here and is ignored. objColumnValue
                        // then keeps the value from the previous column, unless a branch below
                        // sets it.
                        objColumnValue = contactItem.GetType().GetProperty(strColumnName).GetValue(contactItem, null);
                    }
                    catch (Exception)
                    {
                    }

                    // Example: with columns HTMLBody then Body and a non-null HTMLBody, the helper
                    // converts the HTML to text and it is written here; the Body column is then
                    // skipped. The "{0,-12}" format only pads short text to 12 characters and
                    // never cuts the body.
                    if ((strColumnName == "HTMLBody" && objColumnValue != null) && isFirstBody)
                    {
                        sbf.AppendLine();
                        sbf.AppendFormat("{0,-12}", (m_objHelper.getHtmlBodyToTxtFormat(objColumnValue.ToString(), p_objParams.TempStorageFolderPath, Message.HtmlFileExtension))).AppendLine();
                        isFirstBody = false;
                    }
                    // Runs for every column and strips CRLF pairs from the item's second and fifth
                    // email addresses in place, before the EmailAddress2 and EmailAddress5
                    // branches read them.
                    contactItem.Email2Address = contactItem.Email2Address.Replace("\r\n", "");//different System format issue.
                    contactItem.Email5Address = contactItem.Email5Address.Replace("\r\n", "");//different System format issue.
                    // The column name holds parentheses, which no property name can, so reflection
                    // fails for it and the size is read from the item directly.
                    if (strColumnName == "Size(bytes)")
                    { objColumnValue = contactItem.Size; }
                    // Each PhoneNumberN column is relabelled from its label name: label "Mobile"
                    // and number "555" print as "Mobile Number:" and "555". When both are empty,
                    // the line still prints, as " Number:" with an empty value.
                    if (strColumnName == "PhoneNumber1")
                    {
                        strColumnName = strColumnName.Replace("PhoneNumber1", contactItem.Phone1LabelName + " Number");
                        if (string.IsNullOrEmpty(contactItem.Phone1LabelName) && string.IsNullOrEmpty(contactItem.Phone1Number))
                        { objColumnValue = ""; }
                        else
                            objColumnValue = contactItem.Phone1Number;
                    }
                    if (strColumnName == "PhoneNumber2")
                    {
                        strColumnName = strColumnName.Replace("PhoneNumber2", contactItem.Phone2LabelName + " Number");
                        if (string.IsNullOrEmpty(contactItem.Phone2LabelName) && string.IsNullOrEmpty(contactItem.Phone2Number))
                        { objColumnValue = ""; }
                        else
                            objColumnValue = contactItem.Phone2Number;
                    }
                    if (strColumnName == "PhoneNumber3")
                    {
                        strColumnName = strColumnName.Replace("PhoneNumber3", contactItem.Phone3LabelName + " Number");
                        if (string.IsNullOrEmpty(contactItem.Phone3LabelName) && string.IsNullOrEmpty(contactItem.Phone3Number))
                        { objColumnValue = ""; }
                        else
                            objColumnValue = contactItem.Phone3Number;
                    }
                    if (strColumnName == "PhoneNumber4")
                    {
                        strColumnName = strColumnName.Replace("PhoneNumber4", contactItem.Phone4LabelName + " Number");
                        if (string.IsNullOrEmpty(contactItem.Phone4LabelName) && string.IsNullOrEmpty(contactItem.Phone4Number))
                        { objColumnValue = ""; }
                        else
                            objColumnValue = contactItem.Phone4Number;
                    }
                    if (strColumnName == "PhoneNumber5")
                    {
                        strColumnName = strColumnName.Replace("PhoneNumber5", contactItem.Phone5LabelName + " Number");
                        if (string.IsNullOrEmpty(contactItem.Phone5LabelName) && string.IsNullOrEmpty(contactItem.Phone5Number))
                        { objColumnValue = ""; }
                        else
                            objColumnValue = contactItem.Phone5Number;
                    }
                    if (strColumnName == "PhoneNumber6")
                    {
                        strColumnName = strColumnName.Replace("PhoneNumber6", contactItem.Phone6LabelName + " Number");
                        if (string.IsNullOrEmpty(contactItem.Phone6LabelName) && string.IsNullOrEmpty(contactItem.Phone6Number))
                        { objColumnValue = ""; }
                        else
                            objColumnValue = contactItem.Phone6Number;
                    }
                    if (strColumnName == "PhoneNumber7")
                    {
                        strColumnName = strColumnName.Replace("PhoneNumber7", contactItem.Phone7LabelName + " Number");
                        if (string.IsNullOrEmpty(contactItem.Phone7LabelName) && string.IsNullOrEmpty(contactItem.Phone7Number))
                        { objColumnValue = ""; }
                        else
                            objColumnValue = contactItem.Phone7Number;
                    }
                    if (strColumnName == "PhoneNumber8")
                    {
                        strColumnName = strColumnName.Replace("PhoneNumber8", contactItem.Phone8LabelName + " Number");
                        if (string.IsNullOrEmpty(contactItem.Phone8LabelName) && string.IsNullOrEmpty(contactItem.Phone8Number))
                        { objColumnValue = ""; }
                        else
                            objColumnValue = contactItem.Phone8Number;
                    }
                    if (strColumnName == "PhoneNumber9")
                    {
                        strColumnName = strColumnName.Replace("PhoneNumber9", contactItem.Phone9LabelName + " Number");
                        if (string.IsNullOrEmpty(contactItem.Phone9LabelName) && string.IsNullOrEmpty(contactItem.Phone9Number))
                        { objColumnValue = ""; }
                        else
                            objColumnValue = contactItem.Phone9Number;
                    }
                    // The comparisons are exact, so the PhoneNumber10 column reaches only this
                    // branch and never the PhoneNumber1 one.
                    if (strColumnName == "PhoneNumber10")
                    {
                        strColumnName = strColumnName.Replace("PhoneNumber10", contactItem.Phone10LabelName + " Number");
                        if (string.IsNullOrEmpty(contactItem.Phone10LabelName) && string.IsNullOrEmpty(contactItem.Phone10Number))
                        { objColumnValue = ""; }
                        else
                            objColumnValue = contactItem.Phone10Number;
                    }
                    // The EmailAddressN labels come from the EmailN label names, for example "Work
                    // EmailAddress:". Unlike the phones, a null address leaves the value null and
                    // the line is dropped.
                    if (strColumnName == "EmailAddress1")
                    {
                        strColumnName = strColumnName.Replace("EmailAddress1", contactItem.Email1LabelName + " EmailAddress");
                        objColumnValue = contactItem.Email1Address;
                    }
                    if (strColumnName == "EmailAddress2")
                    {
                        strColumnName = strColumnName.Replace("EmailAddress2", contactItem.Email2LabelName + " EmailAddress");
                        objColumnValue = contactItem.Email2Address;
                    }
                    if (strColumnName == "EmailAddress3")
                    {
                        strColumnName = strColumnName.Replace("EmailAddress3", contactItem.Email3LabelName + " EmailAddress");
                        objColumnValue = contactItem.Email3Address;
                    }
                    if (strColumnName == "EmailAddress4")
                    {
                        strColumnName = strColumnName.Replace("EmailAddress4", contactItem.Email4LabelName + " EmailAddress");
                        objColumnValue = contactItem.Email4Address;
                    }
                    if (strColumnName == "EmailAddress5")
                    {
                        strColumnName = strColumnName.Replace("EmailAddress5", contactItem.Email5LabelName + " EmailAddress");
                        objColumnValue = contactItem.Email5Address;
                    }
                    // With a label the value reads "label: value", for example "Team: Blue".
                    // Without one, only the raw value prints, and a null raw value drops the line.
                    if (strColumnName == "Custom1")
                    {
                        if (string.IsNullOrEmpty(contactItem.Custom1label))
                        { objColumnValue = contactItem.Custom1; }
                        else
                            objColumnValue = contactItem.Custom1label + ": " + contactItem.Custom1;
                    }
                    if (strColumnName == "Custom2")
                    {

                        if (string.IsNullOrEmpty(contactItem.Custom2label))
                        { objColumnValue = contactItem.Custom2; }
                        else
                            objColumnValue = contactItem.Custom2label + ": " + contactItem.Custom2;
                    }
                    if (strColumnName == "Custom3")
                    {
                        if (string.IsNullOrEmpty(contactItem.Custom3label))
                        { objColumnValue = contactItem.Custom3; }
                        else
                            objColumnValue = contactItem.Custom3label + ": " + contactItem.Custom3;
                    }
                    // Read directly because reflection on the column name is case-sensitive and
                    // does not match the InternetFreeBusyAddress property.
                    if (strColumnName == "Internetfreebusyaddress")
                    { if (strColumnName == "Internetfreebusyaddress") { objColumnValue = contactItem.InternetFreeBusyAddress; } else { objColumnValue = ""; } }

                    // A null or empty value still prints the label, with an empty value.
                    if (strColumnName == "Confidential")
                    {
                        if (string.IsNullOrEmpty(contactItem.Confidential))
                        { objColumnValue = ""; }
                        else
                            objColumnValue = contactItem.Confidential;
                    }
                    // With no attachments the value becomes empty text, so the label still prints.
                    if (strColumnName == "AttachmentPath")
                    {
                        if (strColumnName == "AttachmentPath")
                        {
                            if (p_objParams.objGenericMsgItem.Attachments != null && p_objParams.objGenericMsgItem.Attachments.Count > 0)
                            {
                                // Each attachment overwrites objColumnValue, so only the last
                                // attachment's path is shown. A ContactPhoto with no extension is
                                // renamed in place to .jpg before it is saved.
                                foreach (TORTEZA.SysMessagingItems.Attachment attc in p_objParams.objGenericMsgItem.Attachments)
                                {
                                    string ext = System.IO.Path.GetExtension(attc.FileName);
                                    if (string.IsNullOrEmpty(ext) && attc.FileName == "ContactPhoto")
                                        attc.FileName = attc.FileName + ".jpg";
                                    // Example: folder "D:\out", name "Smith" and attachment
                                    // "cv.pdf" give "D:\out\Smith\cv.pdf".
                                    objColumnValue = AbsolutePathFormat + @"\" + p_objParams.DestinationFileNameWithoutExtension + @"\" + attc.FileName;
                                }
                            } 
                            else objColumnValue = "";
                        }
                    }
                    if (strColumnName == "AbsoluteFilePath")
                    {
                        
                        if (!string.IsNullOrEmpty(p_objParams.DestinationFolderPath))
                            objColumnValue = p_objParams.DestinationFolderPath + "\\" + p_objParams.DestinationFileNameWithoutExtension + ".txt";
                        // Example: "D:\\out\\x.txt" becomes "D:\out\x.txt"; a share path keeps its
                        // leading "\\". When the destination folder is empty, objColumnValue is left
                        // from an earlier column, and it throws if that is null.
                        if (objColumnValue.ToString().Contains(@"\\"))
                            objColumnValue = m_objHelper.FoldDoubledBackslashes(objColumnValue.ToString());
                    }
                    if (strColumnName == "PrimaryAddress")
                    {
                        objColumnValue = contactItem.primaryAddress;
                    }
                    // OtherAddress always prints with an empty value, whatever the item holds.
                    if (strColumnName == "OtherAddress")
                    {
                        objColumnValue = "";
                    }
                    // Address1, Address2 and Address3 map to the home (personal), other and
                    // business address sets. The bare column takes the label text, and each
                    // suffixed column takes the matching part; for example, Address3City prints
                    // BusinessAddressCity.
                    if (strColumnName == "Address1")
                    {
                        objColumnValue = contactItem.PersonalLabel;
                    }
                    if (strColumnName == "Address2")
                    {
                        objColumnValue = contactItem.OtherLabel;
                    }
                    if (strColumnName == "Address3")
                    {
                        objColumnValue = contactItem.BusinessLabel;
                    }
                    if (strColumnName == "Address1City")
                    {
                        objColumnValue = contactItem.HomeAddressCity;
                    }
                    if (strColumnName == "Address1Country")
                    {
                        objColumnValue = contactItem.HomeAddressCountry;
                    }
                    if (strColumnName == "Address1PostalCode")
                    {
                        objColumnValue = contactItem.HomeAddressPostalCode;
                    }
                    if (strColumnName == "Address1PostOfficeBox")
                    {
                        objColumnValue = contactItem.HomeAddressPostOfficeBox;
                    }
                    if (strColumnName == "Address1State")
                    {
                        objColumnValue = contactItem.HomeAddressState;
                    }
                    if (strColumnName == "Address1Street")
                    {
                        objColumnValue = contactItem.HomeAddressStreet;
                    }
                    if (strColumnName == "Address2City")
                    {
                        objColumnValue = contactItem.OtherAddressCity;
                    }
                    if (strColumnName == "Address2Country")
                    {
                        objColumnValue = contactItem.OtherAddressCountry;
                    }
                    if (strColumnName == "Address2PostalCode")
                    {
                        objColumnValue = contactItem.OtherAddressPostalCode;
                    }
                    if (strColumnName == "Address2PostOfficeBox")
                    {
                        objColumnValue = contactItem.OtherAddressPostOfficeBox;
                    }
                    if (strColumnName == "Address2State")
                    {
                        objColumnValue = contactItem.OtherAddressState;
                    }
                    if (strColumnName == "Address2Street")
                    {
                        objColumnValue = contactItem.OtherAddressStreet;
                    }
                    if (strColumnName == "Address3City")
                    {
                        objColumnValue = contactItem.BusinessAddressCity;
                    }
                    if (strColumnName == "Address3Country")
                    {
                        objColumnValue = contactItem.BusinessAddressCountry;
                    }
                    if (strColumnName == "Address3PostalCode")
                    {
                        objColumnValue = contactItem.BusinessAddressPostalCode;
                    }
                    if (strColumnName == "Address3PostOfficeBox")
                    {
                        objColumnValue = contactItem.BusinessAddressPostOfficeBox;
                    }
                    if (strColumnName == "Address3State")
                    {
                        objColumnValue = contactItem.BusinessAddressState;
                    }
                    if (strColumnName == "Address3Street")
                    {
                        objColumnValue = contactItem.BusinessAddressStreet;
                    }
                    // Same as HTMLBody, but the helper is given the RTF extension. It is written
                    // only when no body column earlier in the list has been written.
                    if ((strColumnName == "RTFBody" && objColumnValue != null) && isFirstBody)
                    {
                        sbf.AppendLine();
                        sbf.AppendFormat("{0,-12}", m_objHelper.getHtmlBodyToTxtFormat(objColumnValue.ToString(), p_objParams.TempStorageFolderPath, Message.RtfFileExtension)).AppendLine();
                        isFirstBody = false;
                    }
                    if ((strColumnName == "Body" && objColumnValue != null) && isFirstBody)
                    {
                        // This partly decodes quoted-printable soft breaks to CRLF and "=3D" to "=".
                        if (objColumnValue.ToString().Contains("=0D=0A=") || objColumnValue.ToString().Contains("=3D") || objColumnValue.ToString().Contains("=0D=0A=\n"))
                        {
                            // The longer pattern, with the trailing newline, is replaced first.
                            // Otherwise the shorter one would match inside it and leave a stray
                            // newline. Example: "a=0D=0A=" followed by a newline and "b" becomes
                            // "a", CRLF, "b".
                            objColumnValue = objColumnValue.ToString().Replace("=0D=0A=\n", "\r\n");
                            objColumnValue = objColumnValue.ToString().Replace("=0D=0A=", "\r\n");
                            objColumnValue = objColumnValue.ToString().Replace("=3D", "=");
                        }
                        // The body keeps its "Body : " prefix from the start of the method and is
                        // written after a blank line.
                        sbf.AppendLine();
                        sbf.AppendFormat("{0,-12}", objColumnValue.ToString()).AppendLine();
                        isFirstBody = false;
                    }
                    // The helper supplies the attachment names, and the line is followed by two
                    // blank lines. With no attachments, this column prints nothing, because the
                    // generic line below excludes it.
                    if (strColumnName == "Attachments" && p_objParams.objGenericMsgItem.Attachments != null && p_objParams.objGenericMsgItem.Attachments.Count > 0)
                        sbf.AppendFormat(getFormattedValue(), "Attachments:", m_objHelper.getAttchmentName(p_objParams.objGenericMsgItem)).AppendLine().AppendLine().AppendLine();

                    // Every other column with a non-null value prints as one line through "{0,-12}
                    // {1,-46}": the label padded to 12 characters, a space, then the value padded
                    // to 46. Example: "Title:" gets six spaces, then " Dr" plus padding. Longer
                    // labels are not cut.
                    if (objColumnValue != null && strColumnName != "HTMLBody" && strColumnName != "RTFBody" && strColumnName != "Body" && strColumnName != "Attachments")
                    {
                        // The sender address column is labelled "From:" in place of its column
                        // name.
                        if (strColumnName == "SenderEmailAddress")
                            sbf.AppendFormat(getFormattedValue(), "From:", objColumnValue.ToString()).AppendLine();
                        else
                            sbf.AppendFormat(getFormattedValue(), strColumnName + ConcatenateColon(), objColumnValue.ToString()).AppendLine();
                    }
                }

            }
            catch (Exception ex)
            {
                // An exception after the builder exists ends the loop, and the text appended so
                // far is returned.
                Message.m_objLogger.Error(CLASS_NAME + "->" + METHOD_NAME + " :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {

                propinfo = null;
            }
            return sbf.ToString();

        }

        /// <summary>
        /// Concatenate Colon char for formatted output
        /// </summary>
        /// <returns></returns>
        private string ConcatenateColon()
        {
            return @":";
        }

        /// <summary>
        /// Write Content in txt file formatted ... 
        /// </summary>
        /// <param name="SavedFilePath"></param>
        /// <param name="p_diskFullInfo"></param>
        /// <param name="p_strContactsContent"></param>
        /// <returns></returns>
        private bool writeFileToDisk(string SavedFilePath, bool p_diskFullInfo, string p_strContactsContent)
        {
            // The loop body runs at most once, since every path through it ends in break.
            // p_diskFullInfo therefore acts as an on/off switch, and false returns false without
            // writing.
            bool retVal = false;
            while (p_diskFullInfo)
            {
                // WriteAllText creates or replaces the file. The caller has already given the path
                // a new name if a file existed there.
                try
                {
                    //Write Content to file
                    System.IO.File.WriteAllText(SavedFilePath, p_strContactsContent);
                    retVal = true;
                }
                catch (Exception ex)
                {
                    Message.m_objLogger.Error(CLASS_NAME + "->writeFileToDisk :: ", ex);
                    Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
                    // A full disk is recognised only by the exception's message text. Only that
                    // case raises the drive-full event; other failures just return false.
                    if (ex.Message.Contains("There is not enough space on the disk"))
                    {
                        raiseEvent();
                        retVal = false;
                        break;
                    }
                    retVal = false;
                }
                break;
            }
            return retVal;
        }

        /// <summary>
        /// Save contact Attachments to dest folder.
        /// </summary>
        /// <param name="p_Params"></param>
        /// <param name="SavedFilePath"></param>
        /// <param name="p_diskFullInfo"></param>
        /// <returns></returns>
        private bool saveAttachmentToDisk(TORTEZA.Writer.CreateParams p_Params, string SavedFilePath, bool p_diskFullInfo)
        {
            // Returns true when there are no attachments or every attachment step finished, and
            // false once a step throws. With p_diskFullInfo false the loop never runs and the
            // result stays true.
            bool retStatus = true;
            string destFolderPath = null;
            System.IO.FileStream stream = null;
            bool isAttchmntFilePathModified = false;
            try
            {
                // As in writeFileToDisk, this loop runs at most once: each path through it ends in
                // break.
                while (p_diskFullInfo)
                {
                    try
                    {
                        if (p_Params.objGenericMsgItem.Attachments != null && p_Params.objGenericMsgItem.Attachments.Count > 0)
                        {
                            m_isRaiseLongFilePath = false;
                            //Create Folder to save Attachments to the same
                            destFolderPath = p_Params.DestinationFolderPath.TrimEnd('\\');
                            // The attachment folder sits beside the text file under the cleaned
                            // base name, so "D:\out\Smith.txt" gets the folder "D:\out\Smith".
                            destFolderPath = destFolderPath + "\\" + m_objHelper.RemoveInvalidCharsFromFileName(p_Params.DestinationFileNameWithoutExtension);
                            // The folder path gets the same clash and length check as a file. It
                            // gets a new name only if a file, not a folder, already has that name,
                            // so an existing folder is reused.
                            isAttchmntFilePathModified = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref destFolderPath);
                            // Each replaced character becomes '_', so cleaning does not change the
                            // length the check above measured.
                            destFolderPath = RemoveInvalidCharsFromFilePath(destFolderPath);
                            try
                            {
                                if (!System.IO.Directory.Exists(destFolderPath))
                                    System.IO.Directory.CreateDirectory(destFolderPath);
                            }
                            catch (System.IO.IOException ioexp)
                            {
                                // The low 16 bits of the HRESULT hold the Win32 error code, and 39
                                // and 112 are the codes Windows uses for a full disk; for example,
                                // 0x80070070 & 0xFFFF = 112. Other IO errors are not logged here
                                // and surface when the attachments are written into the missing
                                // folder.
                                int errorCode = System.Runtime.InteropServices.Marshal.GetHRForException(ioexp) & 0xFFFF;
                                if (errorCode == 39 || errorCode == 112)
                                {
                                    //raise disk full event
                                    raiseEvent();
                                }
                            }
                            catch (Exception ex)
                            {
                                Message.m_objLogger.Error(CLASS_NAME + "->SaveAllAttachmentsToDestFolder :: ", ex);
                                Message.m_objLogger.Error(" StackTrace:: " + ex.StackTrace);
                            }

                            string strDestAttcFilePath = null;
                            //Process Each Attachments one by one...
                            foreach (TORTEZA.SysMessagingItems.Attachment attcItem in p_Params.objGenericMsgItem.Attachments)
                            {
                                // Reset for each attachment, so a failed step leaves no path from
                                // the previous one.
                                strDestAttcFilePath = null;
                                m_isRaiseLongFilePath = false;
                                // A missing name is replaced on the attachment itself, so it stays
                                // "Untitled.eml" afterwards.
                                if (string.IsNullOrEmpty(attcItem.FileName))
                                    attcItem.FileName = "Untitled.eml";
                                // Only the part after the last slash or backslash is kept, so
                                // folder parts in the stored name add no subfolders.
                                string attcFileName = GetAttachmentLeafName(attcItem.FileName);
                                string extension = Path.GetExtension(attcFileName);
                                // The comparison uses the runtime type name of the attached item,
                                // lower-cased, to pick a default extension. This extension
                                // is used only when the leaf name has none.
                                string attachmentItemType = Convert.ToString(attcItem.EmbeddedMessage?.GetType()).ToLower();
                                // Contacts get .Vcf, appointments .ics, and journal, task and note
                                // items .eml. Any other type, including a null embedded message
                                // (which converts to empty text), leaves Extension as it was.
                                if (attachmentItemType.Equals("torteza.sysmessagingitems.contactitem"))
                                    attcItem.Extension = ".Vcf";
                                else if (attachmentItemType.Equals("torteza.sysmessagingitems.appointmentitem"))
                                    attcItem.Extension = ".ics";
                                else if (attachmentItemType.Equals("torteza.sysmessagingitems.journalitem") || attachmentItemType.Equals("torteza.sysmessagingitems.taskitem") || attachmentItemType.Equals("torteza.sysmessagingitems.noteitem"))
                                    attcItem.Extension = ".eml";
                                // Example: leaf "card" from an embedded contact becomes
                                // "card.Vcf", while "card.txt" keeps its own extension. A null
                                // Extension appends nothing.
                                if (!string.IsNullOrEmpty(extension))
                                    strDestAttcFilePath = destFolderPath + "\\" + attcFileName;
                                else
                                    strDestAttcFilePath = destFolderPath + "\\" + attcFileName + attcItem.Extension;

                                // Invalid characters after the drive become '_', so
                                // "D:\out\Smith\a?b.pdf" becomes "D:\out\Smith\a_b.pdf". The check
                                // that follows then renames the path on a clash or moves it if it
                                // is overlong.
                                strDestAttcFilePath = RemoveInvalidCharsFromFilePath(strDestAttcFilePath);
                                isAttchmntFilePathModified = GetShortFilePathIfExceedsLongPath(p_Params.ShortFolderPath, ref strDestAttcFilePath);

                                #region Process For Embeded Items
                                //Check whether attachment item is Embedded email item then convert it from Stream to Eml or msg format
                                if (attcItem.IsEmbeded && attcItem.EmbeddedMessage.GetType().ToString() == "TORTEZA.SysMessagingItems.Mail")
                                {
                                    MailManipulator cObjEmlMgr = new MailManipulator();
                                    if (string.IsNullOrEmpty(attcItem.Extension) || attcItem.Extension.ToLower() == ".eml")
                                    {
                                        TORTEZA.SysMessagingItems.Mail embeddedMail = (TORTEZA.SysMessagingItems.Mail)attcItem.EmbeddedMessage;
                                        cObjEmlMgr.convertEmailItemToEml(ref embeddedMail, strDestAttcFilePath, strDestAttcFilePath);
                                    }
                                    else if (string.IsNullOrEmpty(attcItem.Extension) || attcItem.Extension.ToLower() == ".msg")
                                    {
                                        TORTEZA.SysMessagingItems.Mail embeddedMail = (TORTEZA.SysMessagingItems.Mail)attcItem.EmbeddedMessage;
                                        cObjEmlMgr.convertEmailItemToMsg(ref embeddedMail, strDestAttcFilePath, strDestAttcFilePath);
                                    }
                                }
                                #endregion Process For Embeded Items

                                #region Save Attachments to the disk
                                else
                                {
                                    // FileMode.Create truncates any existing file at the path, and
                                    // a null AsArray leaves an empty file.
                                    using (stream = new FileStream(strDestAttcFilePath, FileMode.Create,
                                                  FileAccess.ReadWrite, FileShare.ReadWrite))
                                    {
                                        if (attcItem.AsArray != null)
                                            stream.Write(attcItem.AsArray, 0, attcItem.AsArray.Length);
                                    }
                                }
                                #endregion Save Attachments to the disk
                            }
                        }
                        // Reached only when every attachment step finished without throwing; a
                        // failure caught by the folder-creation catch does not stop this.
                        retStatus = true;
                        break;
                    }
                    catch (Exception ex)
                    {
                        Message.m_objLogger.Error(CLASS_NAME + "->SaveAllAttachmentsToDestFolder :: ", ex);
                        // One failed attachment stops the rest, and the files already written stay
                        // on disk.
                        if (ex.Message.Contains("There is not enough space on the disk"))
                        {
                            raiseEvent();
                            retStatus = false;
                            break;
                        }
                        retStatus = false;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                retStatus = false;
                Message.m_objLogger.Error(CLASS_NAME + "->SaveAllAttachmentsToDestFolder :: ", ex);
                Message.m_objLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                    stream = null;
                }
            }
            return retStatus;
        }

        /// <summary>
        /// Get the last name part of an attachment file name, without any folder part.
        /// </summary>
        /// <param name="p_strFileName"></param>
        /// <returns></returns>
        private static string GetAttachmentLeafName(string p_strFileName)
        {
            // LastIndexOfAny returns -1 when there is no separator, so +1 starts at 0 and the
            // whole name is kept. Example: "docs/cv.pdf" gives "cv.pdf", while "a\.." or a name
            // ending in a slash gives "Untitled".
            string leaf = p_strFileName.Substring(p_strFileName.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
            if (leaf.Trim('.', ' ').Length == 0)
                leaf = "Untitled";
            return leaf;
        }

        /// <summary>
        /// Remove invalid chars from the file path.
        /// </summary>
        /// <param name="p_strFilePath"></param>
        public string RemoveInvalidCharsFromFilePath(string p_strFilePath)
        {
            string retPath = p_strFilePath;
            string strDrive = null, strPath = null;
            try
            {
                // Splits at the first backslash so the drive's colon survives the replacements,
                // and only the rest is cleaned. Example: "C:\out\Re: a?b.txt" gives "C:" and
                // "\out\Re_ a_b.txt". Backslashes are never replaced, so the folder separators
                // stay.
                strDrive = p_strFilePath.Substring(0, p_strFilePath.IndexOf(@"\", 0));
                strPath = p_strFilePath.Substring(p_strFilePath.IndexOf(@"\", 0));
                // The path-invalid characters and then the listed file-name characters each become
                // '_', so the cleaned path keeps its length.
                char[] invalidFileChars = System.IO.Path.GetInvalidPathChars();
                foreach (char c in invalidFileChars)
                {
                    strPath = strPath.Replace(c, '_');
                }
                strPath = strPath.Replace(@"*", "_");
                strPath = strPath.Replace("\"", "_");
                strPath = strPath.Replace(@"?", "_");
                strPath = strPath.Replace(@"/", "_");
                strPath = strPath.Replace(@">", "_");
                strPath = strPath.Replace(@"<", "_");
                strPath = strPath.Replace(@":", "_");
            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->RemoveInvalidCharsFromFilePath :: " + ex.Message);
                Message.m_objLogger.Error("StackTrace ::" + ex.StackTrace);
            }
            return strDrive + strPath;
        }

        /// <summary>
        /// Raise event if disk is full.
        /// </summary>
        private void raiseEvent()
        {
            // Checks for subscribers first, because invoking an event with none attached throws.
            if (eExportDriveFull != null)
                eExportDriveFull();
        }

        /// <summary>
        /// Get Format to save content in txt file.
        /// </summary>
        /// <returns></returns>
        private static string getFormattedValue()
        {
            // The label is left-aligned in at least 12 characters and the value in at least 46;
            // neither width truncates.
            return @"{0,-12} {1,-46}";
        }

        /// <summary>
        /// Check whether filepath exceeds long file path.
        /// </summary>
        /// <param name="ShortFolderPath"></param>
        /// <param name="DestinationFilePath"></param>
        /// <returns></returns>
        public bool GetShortFilePathIfExceedsLongPath(string ShortFolderPath, ref string DestinationFilePath)
        {
            // Rewrites DestinationFilePath in place and returns true only when the path is over
            // 242 characters. An existing file at the path is first replaced by a new name from
            // the helper, whatever the length. An overlong path is moved under the short folder's
            // issue subfolder, or kept in its own folder when no short folder is given. Its base
            // name is then cut until the path without the extension fits in 242 characters.
            bool exceedsLongPath = false;
            string strOrignalDestPath = DestinationFilePath;
            string fileName = null;
            string extension = null;
            try
            {
                if (!string.IsNullOrEmpty(strOrignalDestPath))
                {
                    if (File.Exists(strOrignalDestPath))
                    {
                        DestinationFilePath = m_objHelper.CreateNewFileIfFileExistAlready(strOrignalDestPath);
                        // Later steps work from the renamed path.
                        strOrignalDestPath = DestinationFilePath;
                    }
                    // The name is split at the last dot: "D:\out\Smith.txt" gives "Smith" and
                    // ".txt". With no dot in the leaf, the first Substring throws, the whole leaf
                    // stays as the name and extension stays null, which appends nothing later.
                    fileName = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);
                    try
                    {
                        fileName = fileName.Substring(0, fileName.LastIndexOf('.'));
                        extension = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                    }
                    catch (Exception)
                    {

                    }

                    // A path of 243 characters or more, counted with its extension, is treated as
                    // too long.
                    if (DestinationFilePath.Length > 242)
                        exceedsLongPath = true;

                    if (exceedsLongPath)
                    {
                        // With no short folder, the file stays in its own folder and only its name
                        // is shortened.
                        if (string.IsNullOrEmpty(ShortFolderPath))
                            ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf('\\'));
                        else
                        {
                            // The issue subfolder is created on first use. In both branches the
                            // event reports the original full path and the issue folder, not the
                            // final file name.
                            if (!System.IO.Directory.Exists(ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName))
                            {
                                System.IO.Directory.CreateDirectory(ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName);
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;
                                ExportFileInfo _objFileInfo = new ExportFileInfo();
                                _objFileInfo.OriginalFileName = strOrignalDestPath;
                                _objFileInfo.ChangedFileName = ShortFolderPath;
                                if (eExportFileNameChanged != null)
                                    eExportFileNameChanged(_objFileInfo);
                            }
                            else
                            {
                                ShortFolderPath = ShortFolderPath.TrimEnd('\\') + "\\" + Message.IssueFileFolderName;
                                ExportFileInfo _objFileInfo = new ExportFileInfo();
                                _objFileInfo.OriginalFileName = strOrignalDestPath;
                                _objFileInfo.ChangedFileName = ShortFolderPath;
                                if (eExportFileNameChanged != null)
                                    eExportFileNameChanged(_objFileInfo);
                            }
                        } strOrignalDestPath = ShortFolderPath.TrimEnd('\\') + "\\" + fileName;
                        // Drops one character at a time from the end of the base name until
                        // folder, separator and name fit in 242, keeping at least one character.
                        // Example: no short folder, a 200-character folder and a 55-character name
                        // plus ".txt" (260 in all). The name is cut to 41 characters, the base
                        // path becomes 242, and the final path with ".txt" is 246.
                        int keepChars = fileName.Length;
                        if (strOrignalDestPath.Length > 242)
                        {
                            while (strOrignalDestPath.Length > 242)
                            {
                                if (keepChars == 1)
                                {
                                    break;
                                }
                                strOrignalDestPath = ShortFolderPath.TrimEnd('\\') + "\\" + fileName.Substring(0, keepChars - 1);
                                keepChars--;
                            }
                        }
                        else
                            DestinationFilePath = strOrignalDestPath + extension;

                        // The shortened name may already exist. The helper then supplies a new
                        // name; otherwise the extension is added back.
                        string strNewFilePath = strOrignalDestPath + extension;
                        if (File.Exists(strNewFilePath))
                        {
                            strNewFilePath = m_objHelper.CreateNewFileIfFileExistAlready(strNewFilePath);
                            strOrignalDestPath = strNewFilePath;

                        }
                        else
                            strOrignalDestPath = strOrignalDestPath + extension;
                    }
                    else
                    {
                        strOrignalDestPath = DestinationFilePath;
                    }
                }
                // For a short path this is the input, renamed only on a clash. An exception leaves
                // DestinationFilePath as last assigned and the return value as computed so far.
                DestinationFilePath = strOrignalDestPath;

            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->GetShortFilePathIfExceedsLongPath :: ", ex);
                Message.m_objLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return exceedsLongPath;
        }
    }
}
