using System;
using System.IO;
using System.Linq;
using log4net;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace HtmlWriter2
{
    /// <summary>
    /// Base of the writers that save one file per item (HTML, PDF, MSG): keeps the events, makes
    /// the folder of each item under the export root and raises success or failure per item.
    /// </summary>
    public abstract class ItemFileWriter : IWriter
    {
        #region Member Variables
        private const string CLASS_NAME = "ItemFileWriter";
        protected static ILog m_objLogger = LogManager.GetLogger(CLASS_NAME);
        protected CreateWriterParams m_objWriterParams;
        protected string m_strRootPath;
        private Guid m_guid = Guid.NewGuid();
        public bool DiskFullContinue { get; set; }
        #endregion

        protected ItemFileWriter(CreateWriterParams p_objCreateParam)
        {
            m_objWriterParams = p_objCreateParam ?? new CreateWriterParams();
            m_strRootPath = m_objWriterParams.p_strPath;
        }

        #region Events
        public event ExportSuccess OnExportSuccess;
        public event ExportFailure OnExportFailure;
        public event ExportDriveFull OnExportDriveFull;
        public event ExportFileNameChanged onExportFileNameChanged;

        public void RaiseOnExportSuccess(ItemInfo p_Info) { if (OnExportSuccess != null) OnExportSuccess(p_Info); }
        public void RaiseOnExportFailure(ItemInfo p_Info) { if (OnExportFailure != null) OnExportFailure(p_Info); }
        public void RaiseOnExportDriveFull() { if (OnExportDriveFull != null) OnExportDriveFull(); }
        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo) { if (onExportFileNameChanged != null) onExportFileNameChanged(p_objEptFileInfo); }
        #endregion

        #region IWriter
        /// <summary>Creates the folder's directory under the export root.</summary>
        public virtual bool AddFolder(Folder p_objFolder)
        {
            try
            {
                if (!string.IsNullOrEmpty(m_strRootPath))
                    Directory.CreateDirectory(DestinationFolder(p_objFolder, null));
                return true;
            }
            catch (Exception ex)
            {
                m_objLogger.Error(CLASS_NAME + "->AddFolder: " + ex.Message, ex);
                return false;
            }
        }

        /// <summary>Writes the item; true and OnExportSuccess when its file was saved, else
        /// false and OnExportFailure (OnExportDriveFull first when the disk is full).</summary>
        public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            ItemInfo objInfo = new ItemInfo();
            try
            {
                objInfo.Subject = ItemPage.Title(p_objParams.objGenericMsgItem);
                objInfo.FolderPath = p_objFolder != null ? p_objFolder.m_folderPath : string.Empty;
                objInfo.SavedFilePath = WriteItem(p_objFolder, p_objParams);
                objInfo.Export_Status = "Exported";
                RaiseOnExportSuccess(objInfo);
                return true;
            }
            catch (Exception ex)
            {
                m_objLogger.Error(GetType().Name + "->AddItem: " + objInfo.Subject + ": " + ex.Message, ex);
                // ERROR_DISK_FULL (0x70) and ERROR_HANDLE_DISK_FULL (0x27), ENOSPC under Mono.
                int iCode = ex.HResult & 0xFFFF;
                if (ex is IOException && (iCode == 0x70 || iCode == 0x27 || ex.Message.Contains("space")))
                    RaiseOnExportDriveFull();
                objInfo.ErrorMsg = ex.Message;
                objInfo.Export_Status = "Failed";
                RaiseOnExportFailure(objInfo);
                return false;
            }
        }

        public bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            return AddFolderItems(p_objFolder, p_objItems.Select(i => new CreateParams { objGenericMsgItem = i }).ToArray());
        }

        public bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams)
        {
            bool bResult = true;
            foreach (CreateParams objParams in p_objParams)
                bResult &= AddItem(p_objFolder, objParams);
            return bResult;
        }

        public Guid GetWriterID() { return m_guid; }

        public virtual void Release() { }
        #endregion

        #region Helpers
        /// <summary>Saves one item and returns the path of the file written.</summary>
        protected abstract string WriteItem(Folder p_objFolder, CreateParams p_objParams);

        /// <summary>The folder the engine chose for the item, else the export root joined with the
        /// folder's path (journals come without one).</summary>
        protected string DestinationFolder(Folder p_objFolder, CreateParams p_objParams)
        {
            if (p_objParams != null && !string.IsNullOrEmpty(p_objParams.DestinationFolderPath))
                return p_objParams.DestinationFolderPath;
            string strFolder = p_objFolder == null ? null : p_objFolder.m_folderPath;
            return string.IsNullOrEmpty(strFolder) ? m_strRootPath : m_strRootPath + @"\" + strFolder.TrimStart('\\');
        }

        /// <summary>The engine's file name, else the item's title, with the characters Windows
        /// refuses in names replaced.</summary>
        protected static string FileName(CreateParams p_objParams)
        {
            string strName = p_objParams.DestinationFileNameWithoutExtension;
            if (string.IsNullOrWhiteSpace(strName))
                strName = ItemPage.Title(p_objParams.objGenericMsgItem);
            foreach (char c in Path.GetInvalidFileNameChars().Concat(@"\/:*?""<>|"))
                strName = strName.Replace(c, '_');
            strName = strName.Trim().TrimEnd('.');
            return strName.Length == 0 ? "NO_NAME" : strName.Length > 120 ? strName.Substring(0, 120) : strName;
        }

        /// <summary>dir\name.ext, or dir\name(n).ext for the first n not taken; creates dir.</summary>
        protected static string UniqueFilePath(string p_strDir, string p_strName, string p_strExt)
        {
            Directory.CreateDirectory(p_strDir);
            string strPath = p_strDir + @"\" + p_strName + p_strExt;
            for (int i = 1; File.Exists(strPath) || Directory.Exists(strPath); i++)
                strPath = p_strDir + @"\" + p_strName + "(" + i + ")" + p_strExt;
            return strPath;
        }

        /// <summary>Saves the attachments into dir\name_Attachments and returns their paths (none:
        /// no folder).</summary>
        protected static string[] SaveAttachments(string p_strDir, string p_strName, Attachment[] p_objAttachments)
        {
            if (p_objAttachments.Length == 0)
                return new string[0];
            string strFolder = p_strDir + @"\" + p_strName + "_Attachments";
            return p_objAttachments.Select(a =>
            {
                string strFile = Path.GetFileNameWithoutExtension(ItemPage.AttachmentName(a));
                string strPath = UniqueFilePath(strFolder, strFile.Length == 0 ? "attachment" : strFile, Path.GetExtension(ItemPage.AttachmentName(a)));
                File.WriteAllBytes(strPath, a.AsArray ?? new byte[0]);
                return strPath;
            }).ToArray();
        }
        #endregion
    }
}
