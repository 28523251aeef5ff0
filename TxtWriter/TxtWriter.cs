using System;
using System.IO;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace TxtWriter
{
    /// <summary>
    /// Writes each item as a .txt file through the sub-writer of its kind (EmailTxt,
    /// AppointmentTxt, ContactTxt, TaskTxt) and relays their drive-full and file-name events.
    /// </summary>
    public class TxtWriter : IWriter
    {
        private const string CLASS_NAME = "TxtWriter";
        private Guid m_guid = Guid.NewGuid();
        private string m_strPath = null;
        private bool m_blDiskFullContinue = false;
        private EmailTxt m_objEmailTxt = null;
        private AppointmentTxt m_objAppointmentTxt = null;
        private ContactTxt m_objContactTxt = null;
        private TaskTxt m_objTaskTxt = null;

        #region Events
        public event ExportSuccess OnExportSuccess;
        public event ExportFailure OnExportFailure;
        public event ExportDriveFull OnExportDriveFull;
        public event ExportFileNameChanged onExportFileNameChanged;
        #endregion

        public TxtWriter(CreateWriterParams p_objCreateParam)
        {
            m_strPath = p_objCreateParam.p_strPath;
            Helper objHelper = new Helper();
            m_objEmailTxt = new EmailTxt(objHelper);
            m_objAppointmentTxt = new AppointmentTxt(objHelper);
            m_objContactTxt = new ContactTxt(objHelper);
            m_objTaskTxt = new TaskTxt(objHelper);
            m_objEmailTxt.eExportDriveFull += RaiseOnExportDriveFull;
            m_objAppointmentTxt.eExportDriveFull += RaiseOnExportDriveFull;
            m_objContactTxt.eExportDriveFull += RaiseOnExportDriveFull;
            m_objTaskTxt.eExportDriveFull += RaiseOnExportDriveFull;
            m_objEmailTxt.eExportFileNameChanged += RaiseOnFileNameChanged;
            m_objAppointmentTxt.eExportFileNameChanged += RaiseOnFileNameChanged;
            m_objContactTxt.eExportFileNameChanged += RaiseOnFileNameChanged;
            m_objTaskTxt.eExportFileNameChanged += RaiseOnFileNameChanged;
        }

        #region IWriter Members

        public bool DiskFullContinue
        {
            get { return m_blDiskFullContinue; }
            set { m_blDiskFullContinue = value; }
        }

        /// <summary>
        /// Creates the folder's directory under the writer path, where the engine points each
        /// item's DestinationFolderPath.
        /// </summary>
        public bool AddFolder(Folder p_objFolder)
        {
            try
            {
                Directory.CreateDirectory(m_strPath + "\\" + p_objFolder.m_folderPath);
                return true;
            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error(CLASS_NAME + "->AddFolder :: ", ex);
                return false;
            }
        }

        /// <summary>
        /// Hands the item to the sub-writer of its kind and raises OnExportSuccess or
        /// OnExportFailure with the result.
        /// </summary>
        public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            bool blnResult = false;
            string strSavedFilePath = null;
            bool blnFileNameChanged = false;
            ItemInfo objInfo = new ItemInfo();
            try
            {
                objInfo.FolderPath = p_objParams.DestinationFolderPath;
                objInfo.Subject = p_objParams.DestinationFileNameWithoutExtension;
                Directory.CreateDirectory(p_objParams.DestinationFolderPath);
                GenericMessageItem objItem = p_objParams.objGenericMsgItem;
                if (objItem is Mail)
                    blnResult = m_objEmailTxt.SaveMail(p_objParams, out strSavedFilePath, out blnFileNameChanged, true);
                else if (objItem is AppointmentItem)
                    blnResult = m_objAppointmentTxt.SaveCalendar(p_objParams, out strSavedFilePath, out blnFileNameChanged, true);
                else if (objItem is ContactItem)
                    blnResult = m_objContactTxt.SaveContact(p_objParams, out strSavedFilePath, out blnFileNameChanged, true);
                else if (objItem is TaskItem)
                    blnResult = m_objTaskTxt.SaveTask(p_objParams, out strSavedFilePath, out blnFileNameChanged, true);
                objInfo.SavedFilePath = strSavedFilePath;
                objInfo.FileNameChanged = blnFileNameChanged;
            }
            catch (Exception ex)
            {
                blnResult = false;
                Message.m_objLogger.Error(CLASS_NAME + "->AddItem :: ", ex);
            }
            if (blnResult)
                RaiseOnExportSuccess(objInfo);
            else
            {
                objInfo.ErrorMsg = "Fail To Export";
                RaiseOnExportFailure(objInfo);
            }
            return blnResult;
        }

        public bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            throw new NotSupportedException();
        }

        public bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams)
        {
            throw new NotSupportedException();
        }

        public Guid GetWriterID()
        {
            return m_guid;
        }

        public void Release()
        {
        }

        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            if (OnExportSuccess != null) OnExportSuccess(p_Info);
        }

        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            if (OnExportFailure != null) OnExportFailure(p_Info);
        }

        public void RaiseOnExportDriveFull()
        {
            if (OnExportDriveFull != null) OnExportDriveFull();
        }

        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
        {
            if (onExportFileNameChanged != null) onExportFileNameChanged(p_objEptFileInfo);
        }
        #endregion
    }

    /// <summary>
    /// Factory that the writer manager finds by class name in TxtWriter.dll.
    /// </summary>
    public class TxtWriterFactory : IWriterFactory
    {
        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            try
            {
                return new TxtWriter(p_objCreateParam);
            }
            catch (Exception ex)
            {
                Message.m_objLogger.Error("TxtWriterFactory->CreateInstance :: ", ex);
                return null;
            }
        }
    }
}
