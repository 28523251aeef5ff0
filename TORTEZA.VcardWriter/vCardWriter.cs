/*
 * Turns contact items and contact groups into vCard text and writes them as .vcf files under the
 * root directory passed to the constructor. AddItem is the entry point. On the first item of each
 * folder it picks a destination directory through CreateNewFolder, CreateFolder or the parent map
 * m_ExportFilePath. It then builds the card line by line and hands it to SavevCard, which either
 * appends to a shared file or creates a new file under a free numbered name. The folder, mailbox
 * and destination fields carry over between AddItem calls, so the items of one folder should
 * arrive together. Release drops the folder map and should come last.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using TORTEZA.Writer;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer.SysWriterCommon;

namespace TORTEZA.VcardWriter
{
    /// <summary>
    /// Writes contacts and contact groups as vCard text into .vcf files, one file per item or
    /// merged per mailbox. Instance fields hold the current folder and mailbox, so items must
    /// arrive one at a time and grouped by folder for the paths to stay consistent.
    /// </summary>
    class vCardWriter : IWriter
    {
        /// <summary>
        /// Created once per instance by either constructor and returned unchanged by GetWriterID,
        /// so callers can tell writer instances apart.
        /// </summary>
        private Guid m_guid;
        /// <summary>
        /// Directory that SavevCard puts in front of each file name. It starts as the export root
        /// and is replaced when a new folder is set up. For groups sent with CreateParamsEx it is
        /// taken from the parameters. It keeps its last value until one of these paths changes it.
        /// </summary>
        private string m_DestinationFolderPath = null;
        /// <summary>
        /// Last folder an item arrived from. Each new item's folder is compared with it by folder
        /// ID string, not by object reference, to decide whether the destination must be worked out
        /// again.
        /// </summary>
        private Folder m_Folder = null;
        /// <summary>
        /// Mailbox name of the last contact sent with CreateParamsEx. It stays null until the first
        /// such contact, and group items neither read nor update it.
        /// </summary>
        private string m_MailBoxString = null;
        /// <summary>
        /// True once the destination directory has been worked out for m_Folder. AddItem clears it
        /// whenever the folder ID changes, so a folder that comes back after another one is set up
        /// a second time.
        /// </summary>
        private Boolean m_FlagFolderCreated = false;
        /// <summary>
        /// True once a group sent with CreateParamsEx has taken its destination from the
        /// parameters. Only the contact path clears it, and only when it sees a new mailbox name.
        /// </summary>
        private Boolean m_FlagToSameFile = false;
        /// <summary>
        /// Export root. It never changes after construction. It is the base for mirrored folder
        /// trees, for the per-mailbox directories of merged mode, and for the fallback location
        /// when SavevCard has to shorten an overlong path.
        /// </summary>
        private string ShortFilePath = null;
        /// <summary>
        /// Folder path recorded by AddFolder. While it is non-empty, CreateNewFolder mirrors this
        /// path for every folder instead of the folder's own path.
        /// </summary>
        private string m_DestinationPath = null;
        /// <summary>
        /// Maps a folder ID to the directory its items were written to, so a child folder can be
        /// created beneath its parent's export directory. Entries are only added; adding the same
        /// folder ID twice throws ArgumentException.
        /// </summary>
        private Dictionary<string, string> m_ExportFilePath = null;

        /// <summary>
        /// Leaves m_ExportFilePath and ShortFilePath null, so AddItem on an instance built this way
        /// fails with an exception on the first contact that reaches the folder-map lookup.
        /// </summary>
        public vCardWriter()
        {
            // Each instance gets its own identifier even when no destination is given.
            m_guid = Guid.NewGuid();
        }

        #region Constructors

        /// <summary>
        /// Constructor which accepts the path where the vcard file is to be created
        /// </summary>
        /// <param name="p_DestinationFolderPath"></param>
        public vCardWriter(string p_DestinationFolderPath)
        {
            // The destination starts at the root, so an item saved before any folder set-up has
            // run, such as a contact sent with CreateParamsEx, lands directly under it.
            m_DestinationFolderPath = p_DestinationFolderPath;
            // ShortFilePath keeps the root while m_DestinationFolderPath moves from folder to
            // folder.
            ShortFilePath = p_DestinationFolderPath;
            // Filled on the first item of each folder that goes through set-up, keyed by folder
            // ID, and later read to nest a child folder under its parent's directory.
            m_ExportFilePath = new Dictionary<string, string>();
            m_guid = Guid.NewGuid();

        }
        #endregion

        #region Events
        /// <summary>
        /// Raised through RaiseOnExportDriveFull when CheckFreeSpaceIfFull finds 10000 bytes or
        /// fewer free before a contact is converted. The export itself carries on after the event.
        /// </summary>
        public event ExportDriveFull OnExportDriveFull;

        /// <summary>
        /// Raised through RaiseOnExportFailure in three cases: an item that is neither a contact
        /// nor a group, a group with no members, and an exception caught by AddItem's outermost
        /// handler.
        /// </summary>
        public event ExportFailure OnExportFailure;

        /// <summary>
        /// Subscribers receive the ItemInfo passed to RaiseOnExportSuccess.
        /// </summary>
        public event ExportSuccess OnExportSuccess;
        #endregion

        #region IWriter Members

        /// <summary>
        /// Only records the folder path used by CreateNewFolder. A null folder is logged and
        /// ignored, and the method always returns true.
        /// </summary>
        public bool AddFolder(TORTEZA.SysMessagingItems.Folder p_objFolder)
        {
            try
            {
                // A null folder leaves any previously recorded path in place.
                if (p_objFolder == null)
                {
                    MessageClass.m_ObjLogger.Error("vCardWriter->AddFolder :: Folder Object is null");
                }
                else
                {

                    // Nothing clears the stored path. It therefore applies to this folder and to
                    // every folder handled after it, until the next AddFolder call stores a
                    // different value. An empty value hands control back to each folder's own
                    // path.
                    m_DestinationPath = p_objFolder.m_folderPath;

                }

            }
            catch (System.Exception ex)
            {
                // Errors are logged and swallowed, so the caller still receives true.
                MessageClass.m_ObjLogger.Error("vCardWriter->AddFolder :: " + ex.Message);                
                MessageClass.m_ObjLogger.Error("StackTrace :: " + ex.Message);
            }
            finally
            {
                // Assigning null to the parameter clears only this method's copy of the reference.
                // The caller's folder object is untouched.
                p_objFolder = null;
            }
            return true;
        }

        /// <summary>
        /// Builds the directory tree under ShortFilePath that mirrors the folder path, one
        /// directory per backslash-separated segment, and returns the deepest directory. For
        /// example, folder path "\Contacts\Work\" with root "D:\out" yields "D:\out\Contacts\Work".
        /// If the path is empty, or every segment fails, ShortFilePath itself is returned.
        /// </summary>
        private string CreateNewFolder(Folder p_objFolder, ref Boolean f_folderCreated, ref String[] Folders, ref String FolderPath,String p_ShortFolderPath)
        {
            // Starting from the root means that a missing folder path still yields a usable
            // directory, the root itself.
            string outputPath = ShortFilePath;

            try
            {
                // Chosen from AddFolder's recorded path or from the folder, as the branch below
                // shows. A null p_objFolder with no recorded path throws here, and the outer catch
                // returns the root.
                string folderPath = null;

                // A path set by AddFolder takes priority over the folder object's own path.
                if (!string.IsNullOrEmpty(m_DestinationPath))
                {
                    folderPath = m_DestinationPath;
                }
                else
                {
                    folderPath = p_objFolder.m_folderPath;
                }

                // Folders and FolderPath are written back to the caller only in this branch. With
                // an empty path they keep the values the caller passed in.
                if (!string.IsNullOrEmpty(folderPath))
                {
                    // Trimming the outer backslashes first keeps Split from producing empty
                    // leading or trailing segments.
                    FolderPath = folderPath.Trim('\\');
                    // For example, the path \Contacts\Work\ trims to Contacts\Work and splits into
                    // the two segments Contacts and Work.
                    Folders = FolderPath.Split('\\');
                    // Dropping a trailing backslash from the root stops the first combined path
                    // from getting a doubled separator. For example, D:\out\ becomes D:\out before
                    // Contacts is appended.
                    outputPath = outputPath.TrimEnd('\\');

                    // outputPath moves down one segment per pass, so each directory is created
                    // inside the one made by the previous pass.
                    for (int i = 0; i < Folders.Length; i++)
                    {
                        try
                        {
                            // Each segment is sanitised on its own, because a folder name may
                            // contain characters that are legal in a path but not in a single file
                            // name.
                            string name = RemoveInvalidCharsFromFileName(Folders[i]);
                            // CombinePath is only checked for the last segment. For earlier
                            // segments the path is joined again inside CreateFolder.
                            string CombinePath = outputPath + "\\" + name;

                            // Reusing an existing last directory and creating a missing one give
                            // the same path. The difference is f_folderCreated: when the last
                            // directory already exists, it keeps the value from the previous
                            // segment.
                            if (i == (Folders.Length - 1))
                            {
                                if (Directory.Exists(CombinePath))
                                {
                                    outputPath = CombinePath;
                                }
                                else
                                {
                                    // CreateFolder returns null on failure, so a failed segment
                                    // makes every later combined path begin with "\\".
                                    outputPath = CreateFolder(outputPath, name, out f_folderCreated);
                                }
                            }
                            else
                            {
                                // CreateFolder also accepts a directory that already exists, so
                                // running an export again into the same root reuses the tree.
                                outputPath = CreateFolder(outputPath, name, out f_folderCreated);
                            }
                        }
                        catch (System.Exception)
                        {
                            // A failure on one segment is logged, and the loop moves on with
                            // outputPath as it stood.
                            MessageClass.m_ObjLogger.Error("vCardWriter->CreateNewFolder :: Folder creation error.");
                        }
                    }
                }
                else
                {
                    MessageClass.m_ObjLogger.Error("vCardWriter->CreateNewFolder :: Folder path is null.");
                }

            }
            catch (System.Exception ex)
            {
                // An error outside the segment loop is logged, and whatever outputPath held at
                // that point is returned.
                MessageClass.m_ObjLogger.Error("vCardWriter->CreateNewFolder :: " + ex.Message);
            }

            // Returned without a trailing backslash. Callers add the separator before the file
            // name.
            return outputPath;
        }

        /// <summary>
        /// Returns PathToCreateFolderIn\FolderName, creating it if needed. FolderCreated is true
        /// whether the directory was new or already there; it is false and the return is null only
        /// when creation throws.
        /// </summary>
        internal string CreateFolder(String PathToCreateFolderIn, String FolderName, out Boolean FolderCreated)
        {
            string folderPath = null;
            // FolderCreated starts false so the out value is defined even when the directory call
            // throws.
            FolderCreated = false;
            try
            {
                // The name is joined as given. CreateNewFolder passes sanitised segments, while
                // merged mode passes the mailbox name with only .nsf removed.
                string createFolder = PathToCreateFolderIn + "\\" + FolderName;
                if (!Directory.Exists(createFolder))
                {
                    // Directory.CreateDirectory also creates any missing parent directories, so
                    // PathToCreateFolderIn need not exist yet.
                    Directory.CreateDirectory(createFolder);
                    folderPath = createFolder;
                    FolderCreated = true;
                }
                else
                {
                    folderPath = createFolder;
                    FolderCreated = true;
                }
            }
            catch (System.Exception ex)
            {
                // On failure the error is logged and null is returned. The caller then stores that
                // null as its destination.
                MessageClass.m_ObjLogger.Error("vCardWriter->CreateFolder :: ", ex);
                MessageClass.m_ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                // Clearing the parameters affects only this method's copies.
                PathToCreateFolderIn = null;
                FolderName = null;
            }
            return folderPath;
        }
        
        /// <summary>
        /// Replaces each character that is invalid in a file name with '_'. For example, "A/B:C"
        /// becomes "A_B_C". A null input throws inside the try, is logged, and null is returned.
        /// </summary>
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            // Working on a copy keeps the original value available to return when the replacement
            // loop fails.
            string sanitisedNamePart = filename;

            try
            {
                // The set comes from the running platform. On Windows it includes the backslash,
                // forward slash, colon, asterisk, question mark, double quote, angle brackets,
                // pipe and control characters, so a folder named A\B becomes the single name A_B.
                foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                {
                    // String.Replace returns a new string, so each pass feeds its result into the
                    // next.
                    sanitisedNamePart = sanitisedNamePart.Replace(c, '_');

                }

            }
            catch (Exception ex)
            {
                // Only a null input can reach this handler in practice. The logged error is
                // followed by returning the unchanged null.
                MessageClass.m_ObjLogger.Error("vCardWriter->RemoveInvalidCharsFromFileName :: ", ex);
                MessageClass.m_ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }

            return sanitisedNamePart;
        }
        /// <summary>
        /// Batch calls are refused. Items must be passed one by one through AddItem.
        /// </summary>
        public bool AddFolderItems(TORTEZA.SysMessagingItems.Folder p_objFolder, CreateParams[] p_objParams)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// As with the overload above, only AddItem writes anything.
        /// </summary>
        public bool AddFolderItems(TORTEZA.SysMessagingItems.Folder p_objFolder, TORTEZA.SysMessagingItems.GenericMessageItem[] p_objItems)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Converts one contact or distribution list to vCard text and saves it. Returns true once
        /// the text has been saved; any other item type raises OnExportFailure and returns false.
        /// </summary>
        public bool AddItem(TORTEZA.SysMessagingItems.Folder p_objFolder, CreateParams p_objParams)
        {
            
            // Stays false unless the card text has been built and SavevCard has returned without
            // throwing.
            bool f_blStatus = false;
            // These locals exist only to receive CreateNewFolder's ref and out results. AddItem
            // never reads them, and the finally block clears the array and path values.
            Boolean FolderCreated = false;
            String[] Folders = null;
            String FolderPath = null;
            String[] nameArr = null;
            // For contacts, Subject and FolderPath are filled in below, before any failure can be
            // reported. For groups and unsupported items, the failure event receives an ItemInfo
            // with neither set.
            ItemInfo itminfo = new ItemInfo();
            // Holds only the line feed character, so an address containing CRLF keeps its carriage
            // return when the line feed is replaced by a separator.
            string[] tokens_newline = new string[] { "\n" };

            try
            {
                // Contacts are tested first. A group item goes to the DistListItem branch, and
                // anything else raises OnExportFailure.
                if (p_objParams.objGenericMsgItem is ContactItem)
                {
                    try
                    {
                        // Only raises OnExportDriveFull when space is low; the export carries on
                        // regardless.
                        CheckFreeSpaceIfFull(p_objParams.DestinationFolderPath);
                        // The is-test above guarantees the cast succeeds, so objMsgItem is never
                        // null here.
                        ContactItem objMsgItem = (p_objParams.objGenericMsgItem as ContactItem);

                        // The file name falls back from FullName to Email1Address, then FileAs,
                        // then "No_Name". The checks compare with "" only, so a null value passes
                        // through unchanged.
                        p_objParams.DestinationFileNameWithoutExtension = objMsgItem.FullName;
                        if (p_objParams.DestinationFileNameWithoutExtension == "")
                            p_objParams.DestinationFileNameWithoutExtension = objMsgItem.Email1Address;
                        if (p_objParams.DestinationFileNameWithoutExtension == "")
                            p_objParams.DestinationFileNameWithoutExtension = objMsgItem.FileAs;

                        if (p_objParams.DestinationFileNameWithoutExtension == "")
                            p_objParams.DestinationFileNameWithoutExtension = "No_Name";

                        // Subject receives the chosen file name, for example Jane Doe, so failure
                        // reports name the contact the same way its file would be named.
                        itminfo.Subject = p_objParams.DestinationFileNameWithoutExtension;
                        itminfo.FolderPath = p_objParams.DestinationFolderPath;
                        string vCardMessage = "";
                        string vCardCompName = "";
                        

                            // A change of folder ID resets m_FlagFolderCreated, so the destination
                            // directory is worked out once per folder, on its first item.
                            if (m_Folder == null || !(p_objFolder.m_objFolderID.m_strFolderID.Equals(m_Folder.m_objFolderID.m_strFolderID)))
                            {
                                m_FlagFolderCreated = false;
                                m_Folder = p_objFolder;
                            }

                            // For CreateParamsEx, only the mailbox is tracked; a new mailbox
                            // clears m_FlagToSameFile, so the next group picks up its destination
                            // path again.
                            if (p_objParams is CreateParamsEx)
                            {
                                // The first CreateParamsEx contact records its mailbox, and the
                                // check below then finds no change.
                                if (m_MailBoxString == null)
                                {
                                    m_MailBoxString = p_objFolder.m_strMailboxName;
                                    m_FlagToSameFile = false;
                                }

                                // Mailbox names are compared case-sensitively with String.Equals.
                                // A null mailbox name on a later folder makes the comparison
                                // return false and replaces the stored name.
                                if (!m_MailBoxString.Equals(p_objFolder.m_strMailboxName))
                                {
                                    m_MailBoxString = p_objFolder.m_strMailboxName;
                                    m_FlagToSameFile = false;
                                }
                            }
                            else
                            {
                                // For non-Ex parameters the destination is worked out only for the
                                // first item after a folder change. Later items of the same folder
                                // reuse m_DestinationFolderPath.
                                if (!m_FlagFolderCreated)
                                {
                                    m_FlagFolderCreated = true;
                                    m_Folder = p_objFolder;
                                    // If the parent folder was already exported, the child
                                    // directory goes under the parent's directory instead of
                                    // mirroring the full folder path. A top-level folder has no parent ID.
                                    if (m_ExportFilePath.ContainsKey(p_objFolder.m_parentFolderID ?? string.Empty))
                                    {
                                        string parentPath = "";
                                        string childPath = "";
                                        // parentPath receives the parent's export directory, for
                                        // example D:\out\Contacts when the child is named Work.
                                        if (m_ExportFilePath.TryGetValue(p_objFolder.m_parentFolderID, out parentPath))
                                        {

                                            // The sanitised name is written back onto the caller's
                                            // folder object, so later readers of m_strFolderName
                                            // see the sanitised form.
                                            p_objFolder.m_strFolderName = RemoveInvalidCharsFromFileName(p_objFolder.m_strFolderName);
                                            // For example, parent D:\out\Contacts and name Work
                                            // give D:\out\Contacts\Work before the duplicate
                                            // check.
                                            childPath = parentPath + "\\" + p_objFolder.m_strFolderName;

                                            // A name that already exists gets the first free
                                            // numeric suffix. For example, if "Work" and "Work(1)"
                                            // both exist, the result is "Work(2)".
                                            if (Directory.Exists(childPath))
                                            {
                                                int i = 0;
                                                while (Directory.Exists(childPath + "(" + ++i + ")")) ;
                                                childPath = childPath + "(" + i + ")";
                                            }
                                            
                                            if (Directory.Exists(childPath))
                                            {
                                                Directory.Delete(childPath);
                                            }

                                            // The new directory is recorded against this folder's
                                            // ID, so its own subfolders can nest under it.
                                            Directory.CreateDirectory(childPath);                        
                                            m_DestinationFolderPath = childPath;
                                            m_ExportFilePath.Add(p_objFolder.m_objFolderID.m_strFolderID, m_DestinationFolderPath);
                                          
                                        }
                                    }
                                    else
                                    {
                                        // When no exported parent is found, the mode in
                                        // vcardDetails picks the layout. With no settings at all,
                                        // the mirrored tree is used.
                                        if (p_objParams.vcardDetails != null)
                                        {
                                            if (p_objParams.vcardDetails.MergeVcardContacts)
                                            {
                                                // Every .nsf in the mailbox name is removed,
                                                // case-sensitively, and the result is written back
                                                // onto the folder object. For example, mail.nsf
                                                // becomes mail, while mail.NSF stays as it is.
                                                p_objFolder.m_strMailboxName = p_objFolder.m_strMailboxName.Replace(".nsf", "");
                                                // Merged mode puts one directory per mailbox
                                                // directly under the root. If CreateFolder fails,
                                                // the destination becomes null.
                                                m_DestinationFolderPath = CreateFolder(ShortFilePath, p_objFolder.m_strMailboxName, out FolderCreated);
                                            }
                                            else if (p_objParams.vcardDetails.vcardVersion == VcardSetting.VcardVersion.TwoDotOne)
                                            {
                                                /*EXPORT VCF FILE INTO FOLDERWISE*/
                                                m_DestinationFolderPath = CreateNewFolder(p_objFolder, ref FolderCreated, ref Folders, ref FolderPath,p_objParams.ShortFolderPath);

                                            }
                                            else if (p_objParams.vcardDetails.vcardVersion == VcardSetting.VcardVersion.Three)
                                            {
                                                /*EXPORT VCF FILE INTO FOLDERWISE*/
                                                m_DestinationFolderPath = CreateNewFolder(p_objFolder, ref FolderCreated, ref Folders, ref FolderPath,p_objParams.ShortFolderPath);
                                            }

                                            else if (p_objParams.vcardDetails.vcardVersion == VcardSetting.VcardVersion.Four)
                                            {
                                                /*EXPORT VCF FILE INTO FOLDERWISE*/
                                                m_DestinationFolderPath = CreateNewFolder(p_objFolder, ref FolderCreated, ref Folders, ref FolderPath,p_objParams.ShortFolderPath);
                                            }
                                        }
                                        else
                                        {
                                            // With no vCard settings, the mirrored directory is
                                            // built only if ShortFilePath plus the raw folder path
                                            // does not already exist.
                                            if (!Directory.Exists(ShortFilePath + p_objFolder.m_folderPath))
                                            {
                                                m_DestinationFolderPath = CreateNewFolder(p_objFolder, ref FolderCreated, ref Folders, ref FolderPath,p_objParams.ShortFolderPath);
                                            }
                                            else
                                                m_DestinationFolderPath = ShortFilePath + p_objFolder.m_folderPath;

                                        }
                                        // Every folder set up through this branch is recorded,
                                        // including ones whose destination did not change, so
                                        // their subfolders can find them as parents.
                                        m_ExportFilePath.Add(p_objFolder.m_objFolderID.m_strFolderID, m_DestinationFolderPath);                                     
                                    }
                                }
                            }

                        string smtpOrExchUser = "";
                            // Each later property is prefixed with Environment.NewLine, which is
                            // CRLF on Windows. The card therefore has no line break before BEGIN,
                            // and one line break between properties.
                            vCardMessage += "BEGIN:VCARD";

                            // A version carried on the item overrides the configured one. When
                            // neither is set, the output defaults to 2.1.
                            if (!string.IsNullOrEmpty(objMsgItem.OutlookVersion))
                            {
                                // The item's version string is copied verbatim after VERSION:, so
                                // it must already be in vCard form, such as 3.0.
                                vCardMessage += Environment.NewLine + "VERSION:" + objMsgItem.OutlookVersion;
                            }
                            else
                            {
                                // The null-conditional read yields null when vcardDetails is
                                // absent. Null never equals an enum value, so that case falls
                                // through to 2.1.
                                if (p_objParams.vcardDetails?.vcardVersion == VcardSetting.VcardVersion.TwoDotOne)
                                {
                                    vCardMessage += Environment.NewLine + "VERSION:2.1";
                                }
                                else if (p_objParams.vcardDetails?.vcardVersion == VcardSetting.VcardVersion.Three)
                                {
                                    vCardMessage += Environment.NewLine + "VERSION:3.0";
                                }
                                else if (p_objParams.vcardDetails?.vcardVersion == VcardSetting.VcardVersion.Four)
                                {
                                    vCardMessage += Environment.NewLine + "VERSION:4.0";
                                }
                                else
                                    vCardMessage += Environment.NewLine + "VERSION:2.1";
                            }

                            // The structured name is built as
                            // Last;First;Middle;Title;Short;Phonetic;Suffix. Every empty part
                            // still adds its ';' so the parts keep their positions. For example,
                            // Last "Doe" and First "Jane" give "Doe;Jane;;;;;".
                            if (!string.IsNullOrEmpty(objMsgItem.LastName))
                            {
                                // TrimEnd with an empty array trims trailing whitespace. Escaping
                                // ';' stops a value from being read as a component separator.
                                vCardCompName += objMsgItem.LastName.ToString().TrimEnd(new char[] { }).Replace(";", "\\;") + ";";
                            }
                            else
                            {
                                vCardCompName += ";";
                            }

                            if (!string.IsNullOrEmpty(objMsgItem.FirstName))
                            {
                                vCardCompName += objMsgItem.FirstName.ToString().TrimEnd(new char[] { }).Replace(";", "\\;") + ";";
                            }
                            else
                            {
                                vCardCompName += ";";
                            }


                            if (!string.IsNullOrEmpty(objMsgItem.MiddleName))
                            {
                                vCardCompName += objMsgItem.MiddleName.ToString().TrimEnd(new char[] { }).Replace(";", "\\;") + ";";
                            }
                            else
                            {
                                vCardCompName += ";";
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.Title))
                            {
                                vCardCompName += objMsgItem.Title.ToString().TrimEnd(new char[] { }).Replace(";", "\\;") + ";";
                            }
                            else
                            {
                                vCardCompName += ";";
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.ShortName))
                            {
                                vCardCompName += objMsgItem.ShortName.ToString().TrimEnd(new char[] { }).Replace(";", "\\;") + ";";
                            }
                            else
                            {
                                vCardCompName += ";";
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.PhoneticName))
                            {
                                vCardCompName += objMsgItem.PhoneticName.ToString().TrimEnd(new char[] { }).Replace(";", "\\;") + ";";
                            }
                            else
                            {
                                vCardCompName += ";";
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.Suffix))
                            {
                                // Suffix is the last component and gets no trailing separator. For
                                // example, Last Doe, First Jane and Suffix Jr give
                                // Doe;Jane;;;;;Jr.
                                vCardCompName += objMsgItem.Suffix.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                            }

                            // The components are written only when there is a last, first or
                            // middle name; otherwise an empty "N:" line is emitted.
                            if (!(string.IsNullOrEmpty(objMsgItem.LastName) && string.IsNullOrEmpty(objMsgItem.FirstName)) || !string.IsNullOrEmpty(objMsgItem.MiddleName))
                            {
                                vCardMessage += Environment.NewLine + "N:" + vCardCompName;
                            }
                            else
                            {
                                vCardMessage += Environment.NewLine + "N:" ;
                            }


                            // FN, SN and PN lines are always written. A missing field leaves an
                            // empty value after the colon.
                            if (!string.IsNullOrEmpty(objMsgItem.FullName))
                            {
                                vCardCompName = objMsgItem.FullName.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "FN:" + vCardCompName;
                            }
                            else
                            {
                                vCardMessage = vCardMessage + Environment.NewLine + "FN:";
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.ShortName))
                            {
                                vCardCompName = objMsgItem.ShortName.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "SN:" + vCardCompName;
                            }
                            else
                            {
                                vCardMessage = vCardMessage + Environment.NewLine + "SN:";
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.PhoneticName))
                            {
                                vCardCompName = objMsgItem.PhoneticName.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "PN:" + vCardCompName;
                            }
                            else
                            {
                                vCardMessage = vCardMessage + Environment.NewLine + "PN:";
                            }
                            // ORG is Company;Department. With no company, the department follows "
                            // ;" so it lands in the second component.
                            if (!string.IsNullOrEmpty(objMsgItem.CompanyName))
                            {
                                // With no department, the company keeps its trailing separator, as
                                // in ORG:Acme;. With both set, the line is ORG:Acme;Sales.
                                vCardCompName = objMsgItem.CompanyName.ToString().TrimEnd(new char[] { }).Replace(";", "\\;") + ";";
                                if (!string.IsNullOrEmpty(objMsgItem.Department))
                                {
                                    vCardCompName += objMsgItem.Department.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                    vCardMessage = vCardMessage + Environment.NewLine + "ORG:" + vCardCompName;
                                }
                                else
                                {
                                    vCardMessage = vCardMessage + Environment.NewLine + "ORG:" + vCardCompName;
                                }
                            }
                            else if (!string.IsNullOrEmpty(objMsgItem.Department))
                            {
                                vCardCompName = objMsgItem.Department.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                // The two spaces before the separator become the first component's
                                // value.
                                vCardMessage = vCardMessage + Environment.NewLine + "ORG:  ;" + vCardCompName;
                            }

                            // The X-SKYPE lines follow. Language is written as X-SKYPE-LANGUAGE
                            // rather than as a separate language property.
                            if (!string.IsNullOrEmpty(objMsgItem.XSKYPE_USERNAME))
                            {
                                vCardCompName = objMsgItem.XSKYPE_USERNAME.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "X-SKYPE-USERNAME:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.XSKYPE_SEX))
                            {
                                vCardCompName = objMsgItem.XSKYPE_SEX.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                // Any value other than exactly "Male" is written as "2".
                                if (vCardCompName.Equals("Male"))
                                    vCardCompName = "1";
                                else
                                    vCardCompName = "2";
                                vCardMessage = vCardMessage + Environment.NewLine + "X-SKYPE-SEX:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.Language))
                            {
                                vCardCompName = objMsgItem.Language.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "X-SKYPE-LANGUAGE:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.XSKYPE_COUNTRY))
                            {
                                vCardCompName = objMsgItem.XSKYPE_COUNTRY.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "X-SKYPE-COUNTRY:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.XTimeZone))
                            {
                                vCardCompName = objMsgItem.XTimeZone.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                // The time zone value is copied as stored after escaping. No
                                // offset format is enforced.
                                vCardMessage = vCardMessage + Environment.NewLine + "TZ:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.YomiFirstName))
                            {
                                vCardCompName = objMsgItem.YomiFirstName.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                // The Yomi first and last names are written as
                                // X-PHONETIC-FIRST-NAME and X-PHONETIC-LAST-NAME.
                                vCardMessage = vCardMessage + Environment.NewLine + "X-PHONETIC-FIRST-NAME:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.YomiLastName))
                            {
                                vCardCompName = objMsgItem.YomiLastName.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "X-PHONETIC-LAST-NAME:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.YomiCompanyName) && !string.IsNullOrEmpty(objMsgItem.YomiCompanyName))
                            {
                                // The Yomi company name goes out as a further ORG line, without
                                // trimming or escaping, after any ORG line written above.
                                vCardCompName = objMsgItem.YomiCompanyName.ToString();
                                vCardMessage = vCardMessage + Environment.NewLine + "ORG:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.Fax1OriginalDisplayName))
                            {
                                // The Fax1OriginalDisplayName value is written under
                                // X-PHONETIC-ORG.
                                vCardCompName = objMsgItem.Fax1OriginalDisplayName.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "X-PHONETIC-ORG:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.NickName))
                            {
                                // Escaping runs before trimming here. Trimming removes only
                                // whitespace, so the result is the same as the other fields' order
                                // would give.
                                vCardCompName = objMsgItem.NickName.ToString().Replace(";", "\\;").TrimEnd(new char[] { });
                                vCardMessage = vCardMessage + Environment.NewLine + "NICKNAME:" + vCardCompName;
                            }

                            // DateTime.MinValue marks an unset date, and such dates are skipped.
                            // Month and day are zero-padded, for example 1990-03-07.
                            if (!object.Equals(objMsgItem.Birthday, DateTime.MinValue))
                            {
                                vCardCompName = objMsgItem.Birthday.Year.ToString() + "-";
                                // Month and day below 10 get a leading zero. The year is written
                                // as it is, without padding.
                                vCardCompName += objMsgItem.Birthday.Month < 10 ? "0" + objMsgItem.Birthday.Month.ToString() + "-" : objMsgItem.Birthday.Month.ToString() + "-";
                                vCardCompName += objMsgItem.Birthday.Day < 10 ? "0" + objMsgItem.Birthday.Day.ToString() : objMsgItem.Birthday.Day.ToString();
                                vCardMessage = vCardMessage + Environment.NewLine + "BDAY;VALUE=date:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.JobTitle))
                            {
                                vCardCompName = objMsgItem.JobTitle.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "TITLE:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.Notes))
                            {
                                vCardCompName = objMsgItem.Notes.ToString().TrimEnd(new char[] { });
                                // Removes quoted-printable soft line breaks that include an
                                // encoded CRLF from the note text.
                                vCardMessage = vCardMessage + Environment.NewLine + "NOTE;CHARSET=us-ascii;ENCODING=QUOTED-PRINTABLE:" + vCardCompName.Replace("=0D=0A=\n", "");
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.GoogleTalk))
                            {
                                vCardCompName = objMsgItem.GoogleTalk.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                // The IM fields follow the item's own contact type, not the
                                // configured vcardVersion. For Google Talk, VCARD_21 gives
                                // X-GTALK, VCARD_30 gives X-IMPP, and any other type writes no
                                // line.
                                if (objMsgItem.m_enumContactType.Equals(ContactItem.ContactType.VCARD_21))
                                    vCardMessage = vCardMessage + Environment.NewLine + "X-GTALK:" + vCardCompName;

                                if (objMsgItem.m_enumContactType.Equals(ContactItem.ContactType.VCARD_30))
                                {
                                    // The IM value is expected in a form with at least two ':'
                                    // separators. With fewer, nameArr[2] throws, and the outer
                                    // catch logs the error and drops the whole contact.
                                    nameArr = vCardCompName.Split(':');
                                    // For example, a:b:c splits into a, b and c and is written as
                                    // X-IMPP;X-SERVICE-TYPE=googletalk: b:c. The first part is
                                    // dropped, a space follows the colon, and anything after a
                                    // third colon is dropped as well.
                                    vCardMessage = vCardMessage + Environment.NewLine + "X-IMPP;X-SERVICE-TYPE=googletalk: " + nameArr[1] + ":" + nameArr[2];
                                }
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.AIM))
                            {
                                vCardCompName = objMsgItem.AIM.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                // For AIM and the services after it, 3.0 contacts get an IMPP line
                                // built from the second and third colon-separated parts. Every
                                // other contact type gets a single X- line with the whole escaped
                                // value.
                                if (objMsgItem.m_enumContactType.Equals(ContactItem.ContactType.VCARD_30))
                                {
                                    nameArr = vCardCompName.Split(':');
                                    vCardMessage = vCardMessage + Environment.NewLine + "IMPP;X-SERVICE-TYPE=aim: " + nameArr[1] + ":" + nameArr[2];
                                }
                                else
                                    vCardMessage = vCardMessage + Environment.NewLine + "X-AIM:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.Yahoo))
                            {
                                vCardCompName = objMsgItem.Yahoo.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                if (objMsgItem.m_enumContactType.Equals(ContactItem.ContactType.VCARD_30))
                                {
                                    nameArr = vCardCompName.Split(':');
                                    vCardMessage = vCardMessage + Environment.NewLine + "IMPP;X-SERVICE-TYPE=yahoo: " + nameArr[1] + ":" + nameArr[2];
                                }
                                else
                                    vCardMessage = vCardMessage + Environment.NewLine + "X-YAHOO:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.QQ))
                            {
                                vCardCompName = objMsgItem.QQ.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                if (objMsgItem.m_enumContactType.Equals(ContactItem.ContactType.VCARD_30))
                                {
                                    nameArr = vCardCompName.Split(':');                                 
                                    vCardMessage = vCardMessage + Environment.NewLine + "IMPP;X-SERVICE-TYPE=qq: " + nameArr[1] + ":" + nameArr[2];
                                }
                                else
                                    vCardMessage = vCardMessage + Environment.NewLine + "X-QQ:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.MSN))
                            {
                                vCardCompName = objMsgItem.MSN.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                if (objMsgItem.m_enumContactType.Equals(ContactItem.ContactType.VCARD_30))
                                {
                                    nameArr = vCardCompName.Split(':');
                                    
                                    vCardMessage = vCardMessage + Environment.NewLine + "IMPP;X-SERVICE-TYPE=msn: " + nameArr[1] + ":" + nameArr[2];
                                }
                                else
                                    vCardMessage = vCardMessage + Environment.NewLine + "X-MSN:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.ICQ))
                            {
                                vCardCompName = objMsgItem.ICQ.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                if (objMsgItem.m_enumContactType.Equals(ContactItem.ContactType.VCARD_30))
                                {
                                    nameArr = vCardCompName.Split(':');
                                   
                                    vCardMessage = vCardMessage + Environment.NewLine + "IMPP;X-SERVICE-TYPE=icq: " + nameArr[1] + ":" + nameArr[2];
                                }
                                else
                                    vCardMessage = vCardMessage + Environment.NewLine + "X-ICQ:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.JabberID))
                            {
                                vCardCompName = objMsgItem.JabberID.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                if (objMsgItem.m_enumContactType.Equals(ContactItem.ContactType.VCARD_30))
                                {
                                    nameArr = vCardCompName.Split(':');
                                   
                                    vCardMessage = vCardMessage + Environment.NewLine + "IMPP;X-SERVICE-TYPE=jabber: " + nameArr[1] + ":" + nameArr[2];
                                }
                                else
                                    vCardMessage = vCardMessage + Environment.NewLine + "X-JABBER:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.Skype))
                            {
                                vCardCompName = objMsgItem.Skype.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                if (objMsgItem.m_enumContactType.Equals(ContactItem.ContactType.VCARD_30))
                                {
                                    nameArr = vCardCompName.Split(':');
                                   
                                    vCardMessage = vCardMessage + Environment.NewLine + "IMPP;X-SERVICE-TYPE=skype: " + nameArr[1] + ":" + nameArr[2];
                                }
                                else
                                    vCardMessage = vCardMessage + Environment.NewLine + "X-SKYPE:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.FaceBook))
                            {
                                vCardCompName = objMsgItem.FaceBook.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                if (objMsgItem.m_enumContactType.Equals(ContactItem.ContactType.VCARD_30))
                                {
                                    nameArr = vCardCompName.Split(':');
                                
                                    vCardMessage = vCardMessage + Environment.NewLine + "IMPP;X-SERVICE-TYPE=facebook: " + nameArr[1] + ":" + nameArr[2];
                                }
                                else
                                    vCardMessage = vCardMessage + Environment.NewLine + "X-FACEBOOK:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.GaduGadu))
                            {
                                vCardCompName = objMsgItem.GaduGadu.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                if (objMsgItem.m_enumContactType.Equals(ContactItem.ContactType.VCARD_30))
                                {
                                  nameArr = vCardCompName.Split(':');
                                // Gadu-Gadu has no X- fallback, so it is written only for VCARD_30
                                // contacts.
                                vCardMessage = vCardMessage + Environment.NewLine + "IMPP;X-SERVICE-TYPE=gadugadu: "+ nameArr[1]+":"+nameArr[2];
                                }
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.XROLE))
                            {
                                vCardCompName = objMsgItem.XROLE.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                // XROLE is written as the ROLE property.
                                vCardMessage = vCardMessage + Environment.NewLine + "ROLE:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.Body))
                            {
                                // Body line feeds are removed first, then every =0D=0A= sequence.
                                // For example, x=0D=0A= followed by a line feed and y becomes xy.
                                // A bare carriage return is kept.
                                vCardCompName = objMsgItem.Body.ToString().TrimEnd(new char[] { }).Replace("\n", "");
                                vCardMessage = vCardMessage + Environment.NewLine + "NOTE;CHARSET=US-ASCII;ENCODING=QUOTED-PRINTABLE:" + vCardCompName.Replace("=0D=0A=", "");
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.XKIND))
                            {
                                // Carriage returns and line feeds become spaces, so the KIND,
                                // MEMBER, UID and PHOTO URL values each stay on one line.
                                vCardCompName = objMsgItem.XKIND.ToString().TrimEnd(new char[] { }).Replace(";", "\\;").Replace('\n', ' ').Replace('\r', ' ');
                                vCardMessage = vCardMessage + Environment.NewLine + "KIND:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.XMEMBER))
                            {
                                vCardCompName = objMsgItem.XMEMBER.ToString().TrimEnd(new char[] { }).Replace(";", "\\;").Replace('\n', ' ').Replace('\r', ' ');
                                vCardMessage = vCardMessage + Environment.NewLine + "MEMBER:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.UID))
                            {
                                vCardCompName = objMsgItem.UID.ToString().TrimEnd(new char[] { }).Replace(";", "\\;").Replace('\n', ' ').Replace('\r', ' ');
                                vCardMessage = vCardMessage + Environment.NewLine + "UID:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.PHOTOURL))
                            {
                                vCardCompName = objMsgItem.PHOTOURL.ToString().TrimEnd(new char[] { }).Replace(";", "\\;").Replace('\n', ' ').Replace('\r', ' ');
                                vCardMessage = vCardMessage + Environment.NewLine + "PHOTO URL:" + vCardCompName;
                            }
                            // The business ADR is built as
                            // POBox;Office;Street;City;State;PostalCode;Country.
                            vCardCompName = "";
                            if (!string.IsNullOrEmpty(objMsgItem.BusinessAddressPostOfficeBox))
                            {
                                // Plain assignment is used because vCardCompName was just cleared,
                                // so the result is the same as appending.
                                vCardCompName = objMsgItem.BusinessAddressPostOfficeBox.ToString().TrimEnd(new char[] { }).Replace(";", "\\;") + ";";
                            }
                            else
                            {
                                vCardCompName += ";";
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.OfficeLocation))
                            {
                                vCardCompName += objMsgItem.OfficeLocation.ToString().TrimEnd(new char[] { }).Replace(";", "\\;") + ";";
                            }
                            else
                            {
                                vCardCompName += ";";
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.BusinessAddressStreet))
                            {
                                vCardCompName += objMsgItem.BusinessAddressStreet.ToString().TrimEnd(new char[] { }).Replace(";", "\\;") + ";";
                            }
                            else
                            {
                                vCardCompName += ";";
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.BusinessAddressCity))
                            {
                                vCardCompName += objMsgItem.BusinessAddressCity.ToString().TrimEnd(new char[] { }).Replace(";", "\\;") + ";";
                            }
                            else
                            {
                                vCardCompName += ";";
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.BusinessAddressState))
                            {
                                vCardCompName += objMsgItem.BusinessAddressState.ToString().TrimEnd(new char[] { }).Replace(";", "\\;") + ";";
                            }
                            else
                            {
                                vCardCompName += ";";
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.BusinessAddressPostalCode))
                            {
                                vCardCompName += objMsgItem.BusinessAddressPostalCode.ToString().TrimEnd(new char[] { }).Replace(";", "\\;") + ";";
                            }
                            else
                            {
                                vCardCompName += ";";
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.BusinessAddressCountry))
                            {
                                // Country closes the business address with no trailing separator,
                                // so all seven parts take six separators. For example, a value in
                                // City only gives ;;;Paris;;;.
                                vCardCompName += objMsgItem.BusinessAddressCountry.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                            }


                            // The work address is written only if PO box, street, city or postal
                            // code is present. Embedded newlines become ';' so the property stays
                            // on one line.
                            if (!(string.IsNullOrEmpty(objMsgItem.BusinessAddressPostOfficeBox) && string.IsNullOrEmpty(objMsgItem.BusinessAddressStreet) &&
                                            string.IsNullOrEmpty(objMsgItem.BusinessAddressCity)) || !string.IsNullOrEmpty(objMsgItem.BusinessAddressPostalCode))
                            {
                                if (vCardCompName.Contains(tokens_newline[0]))
                                {
                                    vCardCompName = vCardCompName.Replace(tokens_newline[0], ";");
                                }
                                // The item1 prefix ties this ADR line to the X-ABADR line after
                                // it. That line carries the raw country, unescaped, and is empty
                                // when no country is set.
                                vCardMessage = vCardMessage + Environment.NewLine + "item1." + "ADR;TYPE=WORK:" + vCardCompName;
                                vCardMessage = vCardMessage + Environment.NewLine + "item1." + "X-ABADR:" + objMsgItem.BusinessAddressCountry;

                                // The rewritten multi-line address is kept in vCardCompName only
                                // and is not added to the output.
                                if (!string.IsNullOrEmpty(objMsgItem.BusinessAddress))
                                {
                                    vCardCompName = objMsgItem.BusinessAddress;
                                    AddVCardSymbolsForAddress(ref vCardCompName);
                                }
                            }

                            // The home and other addresses start from the separator after the PO
                            // box; a PO box goes in front of it, so the layout is the business one.
                            vCardCompName = ";";
                            if (!string.IsNullOrEmpty(objMsgItem.HomeAddressPostOfficeBox))
                            {
                                // For example, PO box 12 gives 12;; and no PO box gives ;; before
                                // the street and the remaining parts are added.
                                vCardCompName = objMsgItem.HomeAddressPostOfficeBox.ToString().TrimEnd(new char[] { }).Replace(";", "\\;") + vCardCompName + ";";
                            }
                            else
                            {
                                vCardCompName += ";";
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.HomeAddressStreet))
                            {
                                vCardCompName += objMsgItem.HomeAddressStreet.ToString().TrimEnd(new char[] { }).Replace(";", "\\;") + ";";
                            }
                            else
                            {
                                vCardCompName += ";";
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.HomeAddressCity))
                            {
                                vCardCompName += objMsgItem.HomeAddressCity.ToString().TrimEnd(new char[] { }).Replace(";", "\\;") + ";";
                            }
                            else
                            {
                                vCardCompName += ";";
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.HomeAddressState))
                            {
                                vCardCompName += objMsgItem.HomeAddressState.ToString().TrimEnd(new char[] { }).Replace(";", "\\;") + ";";
                            }
                            else
                            {
                                vCardCompName += ";";
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.HomeAddressPostalCode))
                            {
                                vCardCompName += objMsgItem.HomeAddressPostalCode.ToString().TrimEnd(new char[] { }).Replace(";", "\\;") + ";";
                            }
                            else
                            {
                                vCardCompName += ";";
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.HomeAddressCountry))
                            {
                                vCardCompName += objMsgItem.HomeAddressCountry.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                            }
                            else
                            {
                                // An empty home country still adds a separator. So Street 1 Main
                                // alone gives ;;1 Main;;;;; with eight components.
                                vCardCompName += ";";
                            }
                            // The home address condition also counts HomeAddressCountryCode, which
                            // itself is not written.
                            if (!(string.IsNullOrEmpty(objMsgItem.HomeAddressPostOfficeBox) && string.IsNullOrEmpty(objMsgItem.HomeAddressStreet) &&
                                        string.IsNullOrEmpty(objMsgItem.HomeAddressCity) && string.IsNullOrEmpty(objMsgItem.HomeAddressCountryCode)) ||
                                        !string.IsNullOrEmpty(objMsgItem.HomeAddressPostalCode))
                            {
                                if (vCardCompName.Contains(tokens_newline[0]))
                                {
                                    vCardCompName = vCardCompName.Replace(tokens_newline[0], ";");
                                }
                                // As with the business address, the item2 prefix groups the ADR
                                // line with its X-ABADR country line.
                                vCardMessage = vCardMessage + Environment.NewLine + "item2." + "ADR;TYPE=HOME:" + vCardCompName;
                                vCardMessage = vCardMessage + Environment.NewLine + "item2." + "X-ABADR:" + objMsgItem.HomeAddressCountry;
                                if (!string.IsNullOrEmpty(objMsgItem.HomeAddress))
                                {
                                    vCardCompName = objMsgItem.HomeAddress;
                                    AddVCardSymbolsForAddress(ref vCardCompName);
                                }
                            }
                            vCardCompName = ";";
                            if (!string.IsNullOrEmpty(objMsgItem.OtherAddressPostOfficeBox))
                            {
                                vCardCompName = objMsgItem.OtherAddressPostOfficeBox.ToString().TrimEnd(new char[] { }).Replace(";", "\\;") + vCardCompName + ";";
                            }
                            else
                            {
                                vCardCompName += ";";
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.OtherAddressStreet))
                            {
                                vCardCompName += objMsgItem.OtherAddressStreet.ToString().TrimEnd(new char[] { }).Replace(";", "\\;") + ";";
                            }
                            else
                            {
                                vCardCompName += ";";
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.OtherAddressCity))
                            {
                                vCardCompName += objMsgItem.OtherAddressCity.ToString().TrimEnd(new char[] { }).Replace(";", "\\;") + ";";
                            }
                            else
                            {
                                vCardCompName += ";";
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.OtherAddressState))
                            {
                                vCardCompName += objMsgItem.OtherAddressState.ToString().TrimEnd(new char[] { }).Replace(";", "\\;") + ";";
                            }
                            else
                            {
                                vCardCompName += ";";
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.OtherAddressPostalCode))
                            {
                                vCardCompName += objMsgItem.OtherAddressPostalCode.ToString().TrimEnd(new char[] { }).Replace(";", "\\;") + ";";
                            }
                            else
                            {
                                vCardCompName += ";";
                            }
                            // Unlike the home block, an empty other country adds nothing, so this
                            // address ends at the postal code's separator.
                            if (!string.IsNullOrEmpty(objMsgItem.OtherAddressCountry))
                            {
                                vCardCompName += objMsgItem.OtherAddressCountry.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                            }
                            // This condition tests the full OtherAddress text instead of the PO
                            // box. A PO box alone therefore produces no item3 line, while a full
                            // address with no parts produces an ADR made only of separators.
                            if (!(string.IsNullOrEmpty(objMsgItem.OtherAddress) && string.IsNullOrEmpty(objMsgItem.OtherAddressStreet) &&
                                        string.IsNullOrEmpty(objMsgItem.OtherAddressCity) && string.IsNullOrEmpty(objMsgItem.OtherAddressCountryCode)) ||
                                        !string.IsNullOrEmpty(objMsgItem.OtherAddressPostalCode))
                            {
                                if (vCardCompName.Contains(tokens_newline[0]))
                                {
                                    vCardCompName = vCardCompName.Replace(tokens_newline[0], ";");
                                }
                                vCardMessage = vCardMessage + Environment.NewLine + "item3." + "ADR;TYPE=OTHER:" + vCardCompName;
                                vCardMessage = vCardMessage + Environment.NewLine + "item3." + "X-ABADR:" + objMsgItem.OtherAddressCountry;
                            }
                            // The default postal address is read into vCardCompName but never
                            // emitted; the next field overwrites it.
                            if (!string.IsNullOrEmpty(objMsgItem.XMS_OL_DEFAULT_POSTAL_ADDRESS))
                            {
                                vCardCompName = objMsgItem.XMS_OL_DEFAULT_POSTAL_ADDRESS.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.MobileTelephoneNumber))
                            {
                                vCardCompName = objMsgItem.MobileTelephoneNumber.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                // Phone numbers follow in a fixed order, and each line is written
                                // only when its value is non-empty. The second mobile, home and
                                // work numbers carry an extra TYPE=2 parameter.
                                vCardMessage = vCardMessage + Environment.NewLine + "TEL;TYPE=CELL:" + vCardCompName;
                            }

                            if (!string.IsNullOrEmpty(objMsgItem.Phone7Number))
                            {
                                vCardCompName = objMsgItem.Phone7Number.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "TEL;TYPE=CELL;TYPE=2:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.XIPhone))
                            {
                                vCardCompName = objMsgItem.XIPhone.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "TEL;TYPE=IPHONE:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.HomeTelephoneNumber))
                            {
                                vCardCompName = objMsgItem.HomeTelephoneNumber.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "TEL;TYPE=HOME:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.Phone10Number))
                            {
                                vCardCompName = objMsgItem.Phone10Number.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "TEL;TYPE=HOME;TYPE=2:" + vCardCompName;
                            }

                            if (!string.IsNullOrEmpty(objMsgItem.BusinessTelephoneNumber))
                            {
                                vCardCompName = objMsgItem.BusinessTelephoneNumber.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "TEL;TYPE=WORK:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.Phone9Number))
                            {
                                vCardCompName = objMsgItem.Phone9Number.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "TEL;TYPE=WORK;TYPE=2:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.Business2TelephoneNumber))
                            {
                                vCardCompName = objMsgItem.Business2TelephoneNumber.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                // Some lines use bare parameters such as WORK;VOICE, CAR, ISDN or
                                // PREF instead of TYPE= pairs.
                                vCardMessage = vCardMessage + Environment.NewLine + "TEL;WORK;VOICE:" + vCardCompName;
                            }

                            if (!string.IsNullOrEmpty(objMsgItem.XMainPhone))
                            {
                                vCardCompName = objMsgItem.XMainPhone.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "TEL;TYPE=MAIN:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.HomeFaxNumber))
                            {
                                vCardCompName = objMsgItem.HomeFaxNumber.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "TEL;TYPE=HOME;TYPE=FAX:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.BusinessFaxNumber))
                            {
                                vCardCompName = objMsgItem.BusinessFaxNumber.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "TEL;TYPE=WORK;TYPE=FAX:" + vCardCompName;
                            }

                            if (!string.IsNullOrEmpty(objMsgItem.PagerNumber))
                            {
                                vCardCompName = objMsgItem.PagerNumber.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "TEL;TYPE=PAGER:" + vCardCompName;
                            }
                            
                            if (!string.IsNullOrEmpty(objMsgItem.CarTelephoneNumber))
                            {
                                vCardCompName = objMsgItem.CarTelephoneNumber.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "TEL;CAR:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.OtherTelephoneNumber))
                            {
                                vCardCompName = objMsgItem.OtherTelephoneNumber.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "TEL;VOICE:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.OtherFaxNumber))
                            {
                                vCardCompName = objMsgItem.OtherFaxNumber.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "TEL;FAX:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.Home2TelephoneNumber))
                            {
                                vCardCompName = objMsgItem.Home2TelephoneNumber.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "TEL;HOME:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.ISDNNumber))
                            {
                                vCardCompName = objMsgItem.ISDNNumber.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "TEL;ISDN:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.PrimaryTelephoneNumber))
                            {
                                vCardCompName = objMsgItem.PrimaryTelephoneNumber.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "TEL;PREF:" + vCardCompName;
                            }
                            try
                            {
                                // Any failure while listing extra numbers is swallowed, so the
                                // numbers emitted before it stay and the rest are lost.
                                if ((objMsgItem.ContactList != null) && (objMsgItem.ContactList.Count != 0))
                                {
                                    for (int i = 0; i < objMsgItem.ContactList.Count; i++)
                                    {
                                        vCardCompName = objMsgItem.ContactList[i].ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                        // Each extra number is written as a
                                        // TEL;TYPE=OTHER;TYPE=VOICE line from its ToString text.
                                        vCardMessage = vCardMessage + Environment.NewLine + "TEL;TYPE=OTHER;TYPE=VOICE:" + vCardCompName;
                                    }
                                }
                            }
                            catch { }

                            // Assistant, company, callback, radio and TTY/TDD numbers go out as
                            // X-MS-TEL lines.
                            if (!string.IsNullOrEmpty(objMsgItem.Phone8Number))
                            {
                                vCardCompName = objMsgItem.Phone8Number.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "X-MS-TEL;VOICE;ASSISTANT:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.CompanyMainTelephoneNumber))
                            {
                                vCardCompName = objMsgItem.CompanyMainTelephoneNumber.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "X-MS-TEL;VOICE;COMPANY:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.CallbackTelephoneNumber))
                            {
                                vCardCompName = objMsgItem.CallbackTelephoneNumber.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "X-MS-TEL;VOICE;CALLBACK:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.RadioTelephoneNumber))
                            {
                                vCardCompName = objMsgItem.RadioTelephoneNumber.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "X-MS-TEL;VOICE;RADIO:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.TTYTDDTelephoneNumber))
                            {
                                vCardCompName = objMsgItem.TTYTDDTelephoneNumber.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "X-MS-TEL;TTYTDD:" + vCardCompName;
                            }

                            if (!string.IsNullOrEmpty(objMsgItem.PersonalHomePage))
                            {
                                vCardCompName = objMsgItem.PersonalHomePage.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                // Home and work web pages become URL;HOME and URL;WORK. The
                                // Profession value is written as URL;ROLE.
                                vCardMessage = vCardMessage + Environment.NewLine + "URL;HOME:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.WebPage))
                            {
                                vCardCompName = objMsgItem.WebPage.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "URL;WORK:" + vCardCompName;
                            }

                            if (!string.IsNullOrEmpty(objMsgItem.Profession))
                            {
                                vCardCompName = objMsgItem.Profession.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "URL;ROLE:" + vCardCompName;
                            }
                            // This loop has no local handler, unlike the phone and email lists. An
                            // error here reaches the contact catch, and the item is not saved.
                            if ((objMsgItem.URLList != null) && (objMsgItem.URLList.Count != 0))
                            {
                                for (int i = 0; i < objMsgItem.URLList.Count; i++)
                                {
                                    vCardCompName = objMsgItem.URLList[i].ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                    vCardMessage = vCardMessage + Environment.NewLine + "URL:" + vCardCompName;
                                }
                            }

                            // The anniversary uses the same zero-padded date form as the birthday,
                            // for example 2010-11-04.
                            if (!object.Equals(objMsgItem.Anniversary, DateTime.MinValue))
                            {
                                vCardCompName = objMsgItem.Anniversary.Year.ToString() + "-";
                                vCardCompName += objMsgItem.Anniversary.Month < 10 ? "0" + objMsgItem.Anniversary.Month.ToString() + "-" : objMsgItem.Anniversary.Month.ToString() + "-";
                                vCardCompName += objMsgItem.Anniversary.Day < 10 ? "0" + objMsgItem.Anniversary.Day.ToString() : objMsgItem.Anniversary.Day.ToString();
                                vCardMessage = vCardMessage + Environment.NewLine + "X-MS-ANNIVERSARY:" + vCardCompName;
                            }
                            // Emails are written from 5 down to 1. smtpOrExchUser ends up holding
                            // the lowest-numbered non-empty address.
                            if (!string.IsNullOrEmpty(objMsgItem.Email5Address))
                            {
                                vCardCompName = objMsgItem.Email5Address.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                smtpOrExchUser = objMsgItem.Email5Address.ToString();
                                // Email5 and Email2 also have CRLF pairs removed. Every address is
                                // tagged PREF, so the marker is on all five lines alike.
                                vCardMessage = vCardMessage + Environment.NewLine + "EMAIL;PREF;INTERNET:" + vCardCompName.Replace("\r\n", "");
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.Email4Address))
                            {
                                vCardCompName = objMsgItem.Email4Address.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                smtpOrExchUser = objMsgItem.Email4Address.ToString();
                                vCardMessage = vCardMessage + Environment.NewLine + "EMAIL;PREF;INTERNET:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.Email3Address))
                            {
                                vCardCompName = objMsgItem.Email3Address.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                smtpOrExchUser = objMsgItem.Email3Address.ToString();
                                vCardMessage = vCardMessage + Environment.NewLine + "EMAIL;PREF;INTERNET:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.Email2Address))
                            {
                                vCardCompName = objMsgItem.Email2Address.ToString().TrimEnd(new char[] { }).Replace(";", "\\;").Replace("\r\n", "");
                                smtpOrExchUser = objMsgItem.Email2Address.ToString().Replace("\r\n", "");
                                vCardMessage = vCardMessage + Environment.NewLine + "EMAIL;PREF;INTERNET:" + vCardCompName.Replace("\r\n", "");
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.Email1Address))
                            {
                                vCardCompName = objMsgItem.Email1Address.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                smtpOrExchUser = objMsgItem.Email1Address.ToString();
                                vCardMessage = vCardMessage + Environment.NewLine + "EMAIL;PREF;INTERNET:" + vCardCompName;
                            }

                            try
                            {
                                if ((objMsgItem.EmailList != null) && (objMsgItem.EmailList.Count != 0))
                                {
                                    // Extra addresses from EmailList are written after the five
                                    // numbered ones, with the same PREF;INTERNET parameters. A
                                    // failure stops the list but keeps the lines already added.
                                    for (int i = 0; i < objMsgItem.EmailList.Count; i++)
                                    {
                                        vCardCompName = objMsgItem.EmailList[i].ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                        vCardMessage = vCardMessage + Environment.NewLine + "EMAIL;PREF;INTERNET:" + vCardCompName;
                                    }
                                }
                            }
                            catch
                            {
                            }

                            if (!string.IsNullOrEmpty(objMsgItem.TelexNumber))
                            {
                                vCardCompName = objMsgItem.TelexNumber.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                // The telex number is written under an EMAIL property with a TLX
                                // parameter.
                                vCardMessage = vCardMessage + Environment.NewLine + "EMAIL;TLX:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.IMAddress))
                            {
                                vCardCompName = objMsgItem.IMAddress.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                // The IM address is written with a utf-8 charset parameter.
                                vCardMessage = vCardMessage + Environment.NewLine + "X-MS-IMADDRESS;CHARSET=utf-8:" + vCardCompName;
                            }

                            // Custom1 is read only when its label is set. A null Custom1 alongside
                            // a label throws and drops the contact.
                            if (!string.IsNullOrEmpty(objMsgItem.Custom1label))
                            {
                                vCardCompName = objMsgItem.Custom1label.ToString() + ":" + objMsgItem.Custom1.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "X-MS-TEXT;CUSTOM1;CHARSET=utf-8:" + vCardCompName;
                            }
                            else
                            {
                                vCardMessage = vCardMessage + Environment.NewLine + "X-MS-TEXT;CUSTOM1;CHARSET=utf-8:";
                            }

                            if (!string.IsNullOrEmpty(objMsgItem.Custom2label))
                            {
                                vCardCompName = objMsgItem.Custom2label.ToString() + ":" + objMsgItem.Custom2.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "X-MS-TEXT;CUSTOM2;CHARSET=utf-8:" + vCardCompName;
                            }
                            else
                            {
                                vCardMessage = vCardMessage + Environment.NewLine + "X-MS-TEXT;CUSTOM2;CHARSET=utf-8:";
                            }

                            if (!string.IsNullOrEmpty(objMsgItem.Custom3label))
                            {
                                vCardCompName = objMsgItem.Custom3label.ToString() + ":" + objMsgItem.Custom3.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "X-MS-TEXT;CUSTOM3;CHARSET=utf-8:" + vCardCompName;
                            }
                            else
                            {
                                vCardMessage = vCardMessage + Environment.NewLine + "X-MS-TEXT;CUSTOM3;CHARSET=utf-8:";
                            }

                            if (!string.IsNullOrEmpty(objMsgItem.User4))
                            {
                                vCardCompName = objMsgItem.User4.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                // CUSTOM4 comes from User4, has no label and is written only when
                                // User4 is non-empty.
                                vCardMessage = vCardMessage + Environment.NewLine + "X-MS-TEXT;CUSTOM4;CHARSET=utf-8:" + vCardCompName;
                            }
                            // Each attachment is handled in its own try. One that fails to cast or
                            // to read is skipped, and the rest are still checked.
                            if (objMsgItem.Attachments != null && objMsgItem.Attachments.Count > 0)
                            {
                                for (int i = 0; i < objMsgItem.Attachments.Count; i++)
                                {
                                    try
                                    {
                                        // The cast throws for an entry that is not an Attachment,
                                        // and the local catch skips that entry.
                                        Attachment objAttach = (Attachment)objMsgItem.Attachments[i];
                                        // Only attachments flagged as the contact photo are
                                        // written. The same Base64 data goes out under four PHOTO
                                        // spellings, so readers that know any one of them pick it
                                        // up.
                                        if (objAttach.AttachmentContactPhoto)
                                        {
                                            vCardCompName = "";
                                            // The Base64 text is written on a single line with no
                                            // folding, however large the photo.
                                            vCardCompName = Convert.ToBase64String(objAttach.AsArray);
                                            // Each PHOTO value is followed by a newline, and the
                                            // next property adds another one, so an empty line
                                            // separates each photo block from what follows.
                                            vCardMessage = vCardMessage + Environment.NewLine + "PHOTO;TYPE=JPEG;ENCODING=BASE64:" + Environment.NewLine + vCardCompName + Environment.NewLine;
                                            vCardMessage = vCardMessage + Environment.NewLine + "PHOTO;ENCODING=BASE64;TYPE=JPEG:" + Environment.NewLine + vCardCompName + Environment.NewLine;
                                            vCardMessage = vCardMessage + Environment.NewLine + "PHOTO;ENCODING=B;TYPE=JPEG:" + vCardCompName + Environment.NewLine;
                                            vCardMessage = vCardMessage + Environment.NewLine + "PHOTO:DATA:IMAGE/JPEG;BASE64," + vCardCompName + Environment.NewLine;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.ManagerName))
                            {
                                vCardCompName = objMsgItem.ManagerName.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "X-MS-MANAGER:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.AssistantName))
                            {
                                vCardCompName = objMsgItem.AssistantName.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "X-MS-ASSISTANT:" + vCardCompName;
                            }

                            if (!string.IsNullOrEmpty(objMsgItem.Spouse))
                            {
                                vCardCompName = objMsgItem.Spouse.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "SPOUSE:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.Children))
                            {
                                vCardCompName = objMsgItem.Children.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "CHILDREN:" + vCardCompName;
                            }

                            // Semicolons inside the category list are escaped. Commas pass through
                            // unchanged.
                            if (!string.IsNullOrEmpty(objMsgItem.Categories))
                            {
                                vCardCompName = objMsgItem.Categories.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "CATEGORIES:" + vCardCompName;
                            }

                            if (!string.IsNullOrEmpty(objMsgItem.MailDomain))
                            {
                                vCardCompName = objMsgItem.MailDomain.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "MAILDOMAIN:" + vCardCompName;
                            }

                            if (!string.IsNullOrEmpty(objMsgItem.MessagingID))
                            {
                                vCardCompName = objMsgItem.MessagingID.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "MESSAGING-ID:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.Blogsite))
                            {
                                vCardCompName = objMsgItem.Blogsite.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "BLOGSITE:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.Location))
                            {
                                vCardCompName = objMsgItem.Location.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "X-MS-LOCATION:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.Confidential))
                            {
                                vCardCompName = objMsgItem.Confidential.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "CONFIDENTIAL:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.certificate))
                            {
                                vCardCompName = objMsgItem.certificate.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "CERTIFICATE:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.FlatNameKey))
                            {
                                vCardCompName = objMsgItem.FlatNameKey.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "FLAT-NAME-KEY:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.ViewDisplayNameFormat))
                            {
                                vCardCompName = objMsgItem.ViewDisplayNameFormat.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "VIEW-DISPLAY-NAME-FORMAT:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.InternetFreeBusyAddress))
                            {
                                vCardCompName = objMsgItem.InternetFreeBusyAddress.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "FBURL:" + vCardCompName;
                            }
                            if (!string.IsNullOrEmpty(objMsgItem.XSKYPE_PROFILE))
                            {
                                vCardCompName = objMsgItem.XSKYPE_PROFILE.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "X-SKYPE-PROFILE:" + vCardCompName;
                            }
                            if ((objMsgItem.XSOCIALPROFILE != null) && (objMsgItem.XSOCIALPROFILE.Count != 0))
                            {
                                for (int i = 0; i < objMsgItem.XSOCIALPROFILE.Count; i++)
                                {
                                    vCardCompName = objMsgItem.XSOCIALPROFILE[i].ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                    vCardMessage = vCardMessage + Environment.NewLine + "X-SOCIALPROFILE:" + vCardCompName;
                                }
                            }

                            if (!string.IsNullOrEmpty(objMsgItem.XPRODID))
                            {
                                vCardCompName = objMsgItem.XPRODID.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "PRODID:" + vCardCompName;
                            }

                            // XREV is written with the current culture's DateTime.ToString format.
                            if (!object.Equals(objMsgItem.XREV, DateTime.MinValue))
                            {
                                vCardCompName = objMsgItem.XREV.ToString().TrimEnd(new char[] { }).Replace(";", "\\;");
                                vCardMessage = vCardMessage + Environment.NewLine + "REV:" + vCardCompName;
                            }

                            vCardMessage = vCardMessage + Environment.NewLine + "END:VCARD";
                            // The closing newline lets cards appended to a merged file start on a
                            // fresh line.
                            vCardMessage = vCardMessage + Environment.NewLine;

                            // The save target must follow the same branches as the folder set-up
                            // above, so m_DestinationFolderPath matches the mode in use.
                            if (p_objParams.vcardDetails != null)
                            {
                                if (p_objParams.vcardDetails.MergeVcardContacts)
                                {
                                    // Removing .nsf here as well keeps the file name in step with
                                    // the directory created during set-up. The mailbox name is not
                                    // passed through RemoveInvalidCharsFromFileName.
                                    p_objFolder.m_strMailboxName = p_objFolder.m_strMailboxName.Replace(".nsf", "");
                                    p_objParams.DestinationFileNameWithoutExtension = RemoveInvalidCharsFromFileName(p_objParams.DestinationFileNameWithoutExtension);
                                    // In merged mode every contact goes to <mailbox>.vcf in the
                                    // mailbox directory, appended through SavevCard.
                                    SavevCard(m_DestinationFolderPath + "\\" + p_objFolder.m_strMailboxName + ".vcf", vCardMessage, true);
                                }
                                else if (p_objParams.vcardDetails.vcardVersion == VcardSetting.VcardVersion.TwoDotOne)
                                {
                                    p_objParams.DestinationFileNameWithoutExtension = RemoveInvalidCharsFromFileName(p_objParams.DestinationFileNameWithoutExtension);
                                    // Per-contact files are named after the sanitised fallback
                                    // name, so a FullName of A/B gives A_B.vcf. SavevCard picks a
                                    // numbered name when the file already exists.
                                    SavevCard(m_DestinationFolderPath + "\\" + p_objParams.DestinationFileNameWithoutExtension + ".vcf", vCardMessage, false);
                                }
                                else if (p_objParams.vcardDetails.vcardVersion == VcardSetting.VcardVersion.Three)
                                {
                                    p_objParams.DestinationFileNameWithoutExtension = RemoveInvalidCharsFromFileName(p_objParams.DestinationFileNameWithoutExtension);
                                    SavevCard(m_DestinationFolderPath + "\\" + p_objParams.DestinationFileNameWithoutExtension + ".vcf", vCardMessage, false);
                                }
                                else if (p_objParams.vcardDetails.vcardVersion == VcardSetting.VcardVersion.Four)
                                {
                                    p_objParams.DestinationFileNameWithoutExtension = RemoveInvalidCharsFromFileName(p_objParams.DestinationFileNameWithoutExtension);
                                    SavevCard(m_DestinationFolderPath + "\\" + p_objParams.DestinationFileNameWithoutExtension + ".vcf", vCardMessage, false);
                                }
                        }
                            else
                            {
                                // With no vCard settings, the same per-contact naming is used.
                                p_objParams.DestinationFileNameWithoutExtension = RemoveInvalidCharsFromFileName(p_objParams.DestinationFileNameWithoutExtension);
                                SavevCard(m_DestinationFolderPath + "\\" + p_objParams.DestinationFileNameWithoutExtension + ".vcf", vCardMessage, false);
                            }
                            // SavevCard rethrows its errors, so reaching this line means the file
                            // was written.
                            f_blStatus = true;
                            vCardMessage = "";
                        }
                        catch (Exception ex)
                        {
                            // Contact errors end here. They are logged and AddItem returns false,
                            // but this catch handles them, so OnExportFailure is not raised.
                            MessageClass.m_ObjLogger.Error("Error while converting contact.");
                            MessageClass.m_ObjLogger.Error("vCardWriter=>AddItem=>" + ex.Message);
                        }

                    }//End for vCard
                else if (p_objParams.objGenericMsgItem is DistListItem)
                {
                    try
                    {
                       
                        DistListItem objDistList = (p_objParams.objGenericMsgItem as DistListItem);

                        // A group with no members raises OnExportFailure and writes no file.
                        if (objDistList.Members != null && objDistList.Members.Count > 0)
                        {
                            string vCardMessage = "";

                            // Groups share the folder-change tracking with contacts, so a folder
                            // holding both is set up only once.
                            if (m_Folder == null || !(p_objFolder.m_objFolderID.m_strFolderID.Equals(m_Folder.m_objFolderID.m_strFolderID)))
                            {
                                m_FlagFolderCreated = false;
                                m_Folder = p_objFolder;
                            }

                            // For CreateParamsEx no directory is set up here. The destination is
                            // taken from the parameters just before saving.
                            if (p_objParams is CreateParamsEx)
                            {

                            }
                            else
                            {
                                // Non-Ex groups always mirror the folder path through
                                // CreateNewFolder. Neither the parent map nor vcardDetails is
                                // consulted.
                                if (!m_FlagFolderCreated)
                                {
                                    m_FlagFolderCreated = true;
                                    m_Folder = p_objFolder;
                                    m_DestinationFolderPath = CreateNewFolder(p_objFolder, ref FolderCreated, ref Folders, ref FolderPath,p_objParams.ShortFolderPath);
                                    // Recording the folder lets later child folders find it as a
                                    // parent. A folder ID already in the map throws, and the group
                                    // is not saved.
                                    m_ExportFilePath.Add(p_objFolder.m_objFolderID.m_strFolderID, m_DestinationFolderPath);
                                }
                            }
                          

                            // Each member becomes its own minimal 2.1 vCard, all written into a
                            // single file for the group.
                            foreach (DistListEntry objDistEntry in objDistList.Members)
                            {
                                // Each member's card follows the previous card's closing newline,
                                // so the group file is a sequence of complete cards.
                                vCardMessage += "BEGIN:VCARD";
                                vCardMessage = vCardMessage + Environment.NewLine + "VERSION:2.1";

                                

                                if (!string.IsNullOrEmpty(objDistEntry.Name))
                                {
                                    // The name fills the second N component. For example, Jane
                                    // gives N;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:;Jane; with
                                    // the value written as plain text.
                                    vCardMessage = vCardMessage + Environment.NewLine + "N;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:;" + objDistEntry.Name.TrimEnd(new char[] { }).Replace(";", "\\;") + ";";
                                }

                                if (!string.IsNullOrEmpty(objDistEntry.EmailID))
                                {
                                    // The escaped address is followed by a separator, as every
                                    // member value is.
                                    vCardMessage = vCardMessage + Environment.NewLine + "EMAIL;PREF;INTERNET;CHARSET=utf-8:" + objDistEntry.EmailID.TrimEnd(new char[] { }).Replace(";", "\\;") + ";";
                                }
                                if (!string.IsNullOrEmpty(objDistEntry.EntryID))
                                {
                                    // EntryID and Type are written as bare lines with no property
                                    // name.
                                    vCardMessage = vCardMessage + Environment.NewLine + objDistEntry.EntryID.TrimEnd(new char[] { }).Replace(";", "\\;") + ";";
                                }
                                if (!string.IsNullOrEmpty(objDistEntry.Type))
                                {
                                    vCardMessage = vCardMessage + Environment.NewLine + objDistEntry.Type.TrimEnd(new char[] { }).Replace(";", "\\;") + ";";
                                }
                                vCardMessage = vCardMessage + Environment.NewLine + "END:VCARD";
                                vCardMessage = vCardMessage + Environment.NewLine;
                            }

                            if (p_objParams is CreateParamsEx)
                            {
                                CreateParamsEx cParamsObj = (p_objParams as CreateParamsEx);
                                // The destination from CreateParamsEx is taken once per mailbox;
                                // later groups reuse it until the mailbox changes.
                                if (!m_FlagToSameFile)
                                {
                                    m_FlagToSameFile = true;
                                    m_DestinationFolderPath = cParamsObj.m_DestinationPath;
                                }
                                // FileAs names the file when set, otherwise DLName. Because this
                                // mode appends, groups of the same name in one destination end up
                                // in one file.
                                if (!string.IsNullOrEmpty(objDistList.FileAs))
                                    SavevCard(m_DestinationFolderPath + "\\" + RemoveInvalidCharsFromFileName(objDistList.FileAs) + ".vcf", vCardMessage, true);
                                else
                                    SavevCard(m_DestinationFolderPath + "\\" + RemoveInvalidCharsFromFileName(objDistList.DLName) + ".vcf", vCardMessage, true);
                            }
                            else
                            {
                                // A second group of the same name gets a numbered file.
                                if (!string.IsNullOrEmpty(objDistList.FileAs))
                                    SavevCard(m_DestinationFolderPath + "\\" + RemoveInvalidCharsFromFileName(objDistList.FileAs) + ".vcf", vCardMessage, false);
                                else
                                    SavevCard(m_DestinationFolderPath + "\\" + RemoveInvalidCharsFromFileName(objDistList.DLName) + ".vcf", vCardMessage, false);
                            }
                            f_blStatus = true;
                        }
                        else
                        {
                            // itminfo was never filled for groups, so subscribers receive an empty
                            // Subject and FolderPath.
                            RaiseOnExportFailure(itminfo);                            
                            f_blStatus = false;
                            MessageClass.m_ObjLogger.Error("No members in the group contact.");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Group errors, including a failed save, are only logged. No failure event
                        // is raised, and AddItem returns false.
                        MessageClass.m_ObjLogger.Error("Error while converting contact.");
                        MessageClass.m_ObjLogger.Error("vCardWriter=>AddItem=>" + ex.Message);
                    }

                }
                else
                {
                    // Items that are neither contacts nor groups, including a null item, are
                    // reported as failures and not written.
                    RaiseOnExportFailure(itminfo);
                    f_blStatus = false;
                }
            }
            catch (Exception ex)
            {
                // This outer handler catches errors outside the per-type handlers, such as a null
                // p_objParams. It both logs them and raises OnExportFailure.
                f_blStatus = false;
                RaiseOnExportFailure(itminfo);
                MessageClass.m_ObjLogger.Error("vCardWriter=>AddItem=>" + ex.Message);
                MessageClass.m_ObjLogger.Error("vCardWriter=>AddItem=>" + ex.StackTrace);
            }
            finally
            {
                // Clearing the ref results from CreateNewFolder touches only locals.
                Folders = null;
                FolderPath = null;
            }

            return f_blStatus;
        }

        /// <summary>
        /// Turns each newline into a quoted-printable encoded LF plus a soft line break. For
        /// example, "a\nb" becomes "a=0A=\nb".
        /// </summary>
        private void AddVCardSymbolsForAddress(ref string address)
        {
            address = address.Replace("\n", "=0A=\n");
        }
        /// <summary>
        /// This function saves the passed vCard text as a *.vcf file at the given destination path
        /// </summary>
        /// <param name="p_DestinationbPath">Destination path for export</param>
        /// <param name="f_strVCardData">vCard text to be written</param>
        /// <param name="p_AllContactInSingleVcf">Append to the file if it already exists</param>
        private void SavevCard(string p_DestinationbPath, string f_strVCardData, bool p_AllContactInSingleVcf)
        {
            FileStream objOutFile = null;
            BinaryWriter objBinaryWriter = null;
            try
            {
                // Paths longer than 254 characters are cut back by trimming the file name. For
                // example, a 260-character path drops 6 characters from the name. If the name is
                // too short to absorb the cut, the file goes straight under ShortFilePath.
                if (p_DestinationbPath.Length > 254)
                {
                    int length = p_DestinationbPath.Length - 254;
                    try
                    {
                        string ext = System.IO.Path.GetExtension(p_DestinationbPath);
                        string filename = System.IO.Path.GetFileNameWithoutExtension(p_DestinationbPath);
                        // The directory is found by removing the text from the last backslash
                        // onward, so D:\out\Work\Jane.vcf gives D:\out\Work. Replace removes every
                        // occurrence of that tail, not only the last one.
                        string dirpath = p_DestinationbPath.Replace(p_DestinationbPath.Substring(p_DestinationbPath.LastIndexOf("\\")), "");
                        if (filename.Length > length)
                        {
                            // For example, a seven-character name with six characters to cut keeps
                            // only its first character.
                            filename = filename.Substring(0, filename.Length - length);
                            p_DestinationbPath = dirpath + "\\" + filename + ext;
                        }
                        else
                        {
                            // A name no longer than the cut is kept whole but moved directly under
                            // the root.
                            p_DestinationbPath = ShortFilePath + "\\" + filename + ext;
                        }
                    }
                    catch { }
                }

                if (p_AllContactInSingleVcf)
                {
                    // Only append mode creates the directory on demand. Per-item files rely on the
                    // folder set-up having made it.
                    string strDirectroyName = Path.GetDirectoryName(p_DestinationbPath);
                    if (!Directory.Exists(strDirectroyName))
                    {
                        Directory.CreateDirectory(strDirectroyName);
                    }
                    // Data is appended to the named file if the directory already holds it.
                    if (!File.Exists(p_DestinationbPath))
                    {
                        // File.Create would overwrite an existing file, but this branch runs only
                        // when the file is absent.
                        objOutFile = File.Create(p_DestinationbPath);
                        objBinaryWriter = new BinaryWriter(objOutFile);
                        // A new file gets a UTF-8 BOM. Appended text goes through
                        // StreamWriter, which writes UTF-8 without a BOM and adds a trailing
                        // newline.
                        objBinaryWriter.Write(new UTF8Encoding(true).GetBytes(f_strVCardData));
                    }
                    else
                    {
                        using (System.IO.StreamWriter file = System.IO.File.AppendText(p_DestinationbPath))
                        {
                            // The card text already ends with a newline and WriteLine adds
                            // another, so appended cards are separated by an empty line.
                            file.WriteLine(f_strVCardData);
                        }
                    }
                }
                else
                {
                    // An existing file is never overwritten; the first free "(n)" suffix is used
                    // instead, for example "Jane(1).vcf".
                    if (File.Exists(p_DestinationbPath))
                    {
                        int i = 0;
                        // vCardPath starts at the name already taken, so the loop's first test is
                        // true and the first name tried is name(1).
                        string vCardPath = p_DestinationbPath;
                        string ext = System.IO.Path.GetExtension(p_DestinationbPath);
                        // The parameter is reused to hold the bare file name, for example Jane
                        // from D:\out\Jane.vcf.
                        p_DestinationbPath = System.IO.Path.GetFileNameWithoutExtension(vCardPath);
                        string dirpath = System.IO.Path.GetDirectoryName(vCardPath);

                        while (File.Exists(vCardPath))
                        {
                            // If Jane.vcf and Jane(1).vcf are present, the loop stops at
                            // Jane(2).vcf.
                            vCardPath = dirpath + "\\" + p_DestinationbPath + "(" + ++i + ")" + ext;
                        }
                        objOutFile = File.Create(vCardPath);
                        objBinaryWriter = new BinaryWriter(objOutFile);
                        objBinaryWriter.Write(new UTF8Encoding(true).GetBytes(f_strVCardData));
                    }
                    else
                    {
                        objOutFile = File.Create(p_DestinationbPath);
                        objBinaryWriter = new BinaryWriter(objOutFile);
                        // GetBytes returns only the encoded text. The true flag on UTF8Encoding
                        // affects GetPreamble, which is not written here, so the file begins
                        // directly with BEGIN:VCARD.
                        objBinaryWriter.Write(new UTF8Encoding(true).GetBytes(f_strVCardData));
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_ObjLogger.Error("vCardWriter=>SavevCard=>" + ex.Message);
                MessageClass.m_ObjLogger.Error("vCardWriter=>SavevCard=>" + ex.StackTrace);
                // The error is rethrown with its stack intact, so AddItem's type-specific catch
                // logs it and the item returns false.
                throw;
            }
            finally
            {
                if (objBinaryWriter != null)
                {
                    // Closing the BinaryWriter also closes the stream beneath it, so closing the
                    // stream again afterwards has no further effect.
                    objBinaryWriter.Close();
                    objBinaryWriter = null;
                }
                if (objOutFile != null)
                {
                    objOutFile.Close();
                    objOutFile = null;
                }
            }
        }
        /// <summary>
        /// Raises OnExportDriveFull when the drive holding p_path has 10000 bytes or fewer free. A
        /// failure to read the drive is only logged.
        /// </summary>
        private void CheckFreeSpaceIfFull(string p_path)
    {
        try
        {
            // The path is treated as a file so that Directory is its parent, and only the root is
            // used. For example, D:\out\Contacts gives D:\.
            FileInfo dir = new FileInfo(p_path);
            // DriveInfo rejects a network share root, so for such a path the check only logs an
            // error.
            DriveInfo di = new DriveInfo(dir.Directory.Root.FullName);
            // AvailableFreeSpace counts the space available to the current user, which can be less
            // than the drive's total free space.
            long lSpace = di.AvailableFreeSpace;
            if (lSpace <= 10000)
            {
                // The event is raised again for every contact while free space stays at or below
                // the limit.
                RaiseOnExportDriveFull();
            }
        }
        catch (Exception ex)
        {
            MessageClass.m_ObjLogger.Error("vCardWriter=>CheckFreeSpaceIfFull=>" + ex.Message);
        }
    }
    #endregion

    #region IWriter Members


    public Guid GetWriterID()
    {
        // The same value is returned for the whole life of the instance.
        return m_guid;
    }


    public void RaiseOnExportDriveFull()
    {
        // Nothing happens when no handler is attached. Handlers run synchronously, so an exception
        // from a handler is dealt with by whatever surrounds the call.
        if ((this.OnExportDriveFull != null))
        {
            OnExportDriveFull();
        }
    }

    public void RaiseOnExportFailure(ItemInfo p_Info)
    {
        // Subscribers get the ItemInfo exactly as AddItem filled it, which may be empty.
        if ((OnExportFailure != null))
        {
            OnExportFailure(p_Info);
        }
    }

    public void RaiseOnExportSuccess(ItemInfo p_Info)
    {
        // Same null check as the other raise helpers.
        if ((OnExportSuccess != null))
        {
            OnExportSuccess(p_Info);
        }
    }

    /// <summary>
    /// After this call m_ExportFilePath is null, so any further AddItem that reaches the folder map
    /// throws.
    /// </summary>
    public void Release()
    {
            // Only the folder map is dropped. The folder, mailbox and destination fields keep
            // their values.
            if (m_ExportFilePath != null)
            {               
                m_ExportFilePath = null;
            }            

    }
        /// <summary>
        /// Backs DiskFullContinue. Within this class it is read and written only through that
        /// property, and CheckFreeSpaceIfFull does not consult it.
        /// </summary>
        internal bool m_blDiskFullContinue = false;
        public bool DiskFullContinue
        {
            get
            {
                return m_blDiskFullContinue;
            }

            set
            {
                m_blDiskFullContinue = value;
            }
        }

        /// <summary>
        /// Raised through RaiseOnFileNameChanged with the ExportFileInfo supplied by the caller.
        /// </summary>
        public event TORTEZA.Writer.ExportFileNameChanged onExportFileNameChanged;

        public void RaiseOnFileNameChanged(TORTEZA.Writer.ExportFileInfo p_objEptFileInfo)
        {
            // Same null check as the other raise helpers, so nothing happens when no handler is
            // attached.
            if ((this.onExportFileNameChanged != null))
            {
            onExportFileNameChanged(p_objEptFileInfo);
            }
        }
        
        #endregion
    }
}
