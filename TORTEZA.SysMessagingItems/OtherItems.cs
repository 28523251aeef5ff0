using System;
using System.Collections;

namespace TORTEZA.SysMessagingItems
{
    #region DistListItem
    /// <summary>A distribution list (contact group).</summary>
    [Serializable]
    public class DistListItem : GenericMessageItem
    {
        public DistListID DistList_ID { get; set; }
        public string DLName { get; set; }
        public string FileAs { get; set; }
        /// <summary>DistListEntry members.</summary>
        public ArrayList Members { get; set; }
        public int Size { get; set; }
    }

    /// <summary>A member of a distribution list.</summary>
    [Serializable]
    public class DistListEntry
    {
        public string Name { get; set; }
        public string EmailID { get; set; }
        public string EntryID { get; set; }
        public string Type { get; set; }
    }
    #endregion

    #region JournalItem / NoteItem
    [Serializable]
    public class JournalItem : GenericMessageItem
    {
        public JournalID Journal_ID { get; set; }
        public int Size { get; set; }
    }

    /// <summary>A sticky note; read but not exported.</summary>
    [Serializable]
    public class NoteItem : GenericMessageItem
    {
    }
    #endregion
}
