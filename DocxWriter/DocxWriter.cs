using System;
using TORTEZA.Writer;
using TORTEZA.SysMessagingItems;
namespace DocxWriter
{
    /// <summary>
    /// Base for document writers: holds the disk-full setting and the four export events that
    /// subclasses raise.
    /// </summary>
    public abstract class DocxWriter : IWriter
    {
        #region Member Variable
        /// <summary>
        /// When true, a failed save is treated as a skipped item so the export can go on after the
        /// drive fills.
        /// </summary>
        public bool m_blDiskFullContinue;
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
        #endregion Member Variable

        #region Events & Event Handler Defination
        public event ExportSuccess OnExportSuccess;
        public event ExportFileNameChanged onExportFileNameChanged;
        public event ExportFailure OnExportFailure;
        public event ExportDriveFull OnExportDriveFull;
        #endregion Events & Event Handler Defination

        #region Raise Event
        /// <summary>
        /// To raise OnExportSuccess event.
        /// </summary>
        /// <param name="p_Info">Indicates the Exported item info object</param>
        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            if (OnExportSuccess != null)
            {
                OnExportSuccess(p_Info);
            }
        }

        /// <summary>
        /// To raise OnExportFailure event.
        /// </summary>
        /// <param name="p_Info">Indicates the Exported item info object</param>
        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            if (OnExportFailure != null)
            {
                OnExportFailure(p_Info);
            }
        }

        /// <summary>
        /// To raise OnExportDriveFull event.
        /// </summary>
        public void RaiseOnExportDriveFull()
        {
            if (OnExportDriveFull != null)
            {
                OnExportDriveFull();
            }
        }

        /// <summary>
        /// Reports that an output file was written under a different name than the one requested,
        /// for example to avoid a clash.
        /// </summary>
        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
        {
            if (onExportFileNameChanged != null)
            {
                onExportFileNameChanged(p_objEptFileInfo);
            }
        }
        #endregion Raise Event

        #region Virtual Function
        /// <summary>
        /// To Add Folder.
        /// </summary>
        /// <param name="p_objFolder">Indicates the folder object</param>
        /// <returns>bool</returns>
        public abstract bool AddFolder(Folder p_objFolder);

        /// <summary>
        /// To Add Folder Item.
        /// </summary>
        /// <param name="p_objFolder">Indicates the folder object</param>
        /// <param name="p_objItems">Indicates the Items</param>
        /// <returns>bool</returns>
        public abstract bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems);
        /// <summary>
        /// To Add eml as Items.
        /// </summary>
        /// <param name="p_objFolder">Indicates the folder object</param>
        /// <param name="p_objParams">Indicates the create Params</param>
        /// <returns>bool</returns>
        public abstract bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams);
        /// <summary>
        /// To Add Items infolder.
        /// </summary>
        /// <param name="p_objFolder">Indicates the folder object</param>
        /// <param name="p_objParams">Indicates the item create params</param>
        /// <returns>bool</returns>
        public abstract bool AddItem(Folder p_objFolder, CreateParams p_objParams);

        /// <summary>
        /// Implementations decide whether this id is unique per writer or a fixed value.
        /// </summary>
        public abstract Guid GetWriterID();

        /// <summary>
        /// Called once the caller has queued its last item, to let pending work finish.
        /// </summary>
        public abstract void Release();

        #endregion Virtual Function

    }
}
