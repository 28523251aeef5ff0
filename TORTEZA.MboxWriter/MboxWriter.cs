using System;
using TORTEZA.Writer;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.MboxWriter
{
    /// <summary>
    /// Base for the mbox writer: holds the disk-full setting and the four export events that
    /// MboxWriterExecution raises; the writing itself is left to the subclass.
    /// </summary>
    public abstract class MboxWriter : IWriter
    {
        #region Member Variable
        public bool m_blDiskFullContinue;
        public bool DiskFullContinue
        {
            get { return m_blDiskFullContinue; }
            set { m_blDiskFullContinue = value; }
        }
        #endregion Member Variable

        #region Events & Event Handler Defination
        public event ExportSuccess OnExportSuccess;
        public event ExportFileNameChanged onExportFileNameChanged;
        public event ExportFailure OnExportFailure;
        public event ExportDriveFull OnExportDriveFull;
        #endregion Events & Event Handler Defination

        #region Raise Event
        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            if (OnExportSuccess != null)
                OnExportSuccess(p_Info);
        }

        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            if (OnExportFailure != null)
                OnExportFailure(p_Info);
        }

        public void RaiseOnExportDriveFull()
        {
            if (OnExportDriveFull != null)
                OnExportDriveFull();
        }

        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
        {
            if (onExportFileNameChanged != null)
                onExportFileNameChanged(p_objEptFileInfo);
        }
        #endregion Raise Event

        #region Virtual Function
        public abstract bool AddFolder(Folder p_objFolder);
        public abstract bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems);
        public abstract bool AddItem(Folder p_objFolder, CreateParams p_objParams);
        public abstract bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams);
        public abstract Guid GetWriterID();
        public abstract void Release();
        #endregion Virtual Function
    }
}
