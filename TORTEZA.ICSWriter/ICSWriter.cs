using System;
using TORTEZA.Writer;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.ICSWriter
{
    /// <summary>
    /// Base for the calendar writer: holds the disk-full setting and the four export events that
    /// ConvertToICS raises. Only AddItem is left to the subclass; the engine calls nothing else on
    /// the calendar writer.
    /// </summary>
    public abstract class ICSWriter : IWriter
    {
        #region Member Variable
        public bool m_blDiskFullContinue;
        public bool DiskFullContinue
        {
            get { return m_blDiskFullContinue; }
            set { m_blDiskFullContinue = value; }
        }
        private Guid m_guid = Guid.NewGuid();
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

        #region IWriter Implementation
        /// <summary>
        /// Each appointment goes to its own .ics file named by its CreateParams, so a folder needs
        /// no output of its own.
        /// </summary>
        public virtual bool AddFolder(Folder p_objFolder)
        {
            return p_objFolder != null;
        }

        /// <summary>
        /// Raw items carry no destination path, so they cannot be written.
        /// </summary>
        public virtual bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            return false;
        }

        public abstract bool AddItem(Folder p_objFolder, CreateParams p_objParams);

        /// <summary>
        /// Writes each item in turn; true only when every item was written.
        /// </summary>
        public virtual bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams)
        {
            bool blnAll = true;
            foreach (CreateParams objParams in p_objParams)
            {
                if (!AddItem(p_objFolder, objParams))
                    blnAll = false;
            }
            return blnAll;
        }

        public virtual Guid GetWriterID()
        {
            return m_guid;
        }

        /// <summary>
        /// Every file is closed after each write, so nothing is left open.
        /// </summary>
        public virtual void Release()
        {
        }
        #endregion IWriter Implementation
    }
}
