using System;
using TORTEZA.SysMessagingItems.Common;

namespace TORTEZA.SysMessagingItems.Common
{
    #region Mailbox / Folder IDs
    /// <summary>Identifies a mailbox and the reader that opened it.</summary>
    [Serializable]
    public class MailboxID
    {
        public string m_strReaderID;
    }

    /// <summary>Identifies a folder inside a mailbox.</summary>
    [Serializable]
    public class FolderID
    {
        public string m_strFolderID;
        public MailboxID m_objMailboxId;
    }
    #endregion
}

namespace TORTEZA.SysMessagingItems
{
    #region Mailbox
    /// <summary>A mailbox found by a reader.</summary>
    [Serializable]
    public class Mailbox
    {
        public MailboxID m_objMailboxID;
        public string m_strMailboxName;
    }
    #endregion

    #region Item IDs
    /// <summary>
    /// Identifies an item inside its folder. The unique ID joins the reader, folder and entry IDs.
    /// </summary>
    [Serializable]
    public class GenericItemID
    {
        public FolderID m_objFolderID;
        public string m_strEntryID;

        public string GetUniqueID()
        {
            string strReaderID = null;
            string strFolderID = null;
            if (m_objFolderID != null)
            {
                strFolderID = m_objFolderID.m_strFolderID;
                if (m_objFolderID.m_objMailboxId != null) strReaderID = m_objFolderID.m_objMailboxId.m_strReaderID;
            }
            return strReaderID + "_" + strFolderID + "_" + m_strEntryID;
        }
    }

    [Serializable] public class MailID : GenericItemID { }
    [Serializable] public class AppointmentID : GenericItemID { }
    [Serializable] public class TaskID : GenericItemID { }
    [Serializable] public class ContactID : GenericItemID { }
    [Serializable] public class JournalID : GenericItemID { }
    [Serializable] public class DistListID : GenericItemID { }
    #endregion
}
