using System;
using TORTEZA.SysMessagingItems.Common;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>A mailbox folder as delivered by a reader and created by the writers.</summary>
    [Serializable]
    public class Folder
    {
        /// <summary>Path of the folder inside the mailbox, segments joined with '\'.</summary>
        public string m_folderPath;
        public string m_strFolderName;
        public FolderID m_objFolderID;
        public string m_parentFolderID;
        public string m_strMailboxName;
    }
}
