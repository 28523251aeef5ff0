using System;
using System.Collections;
using System.Collections.Generic;

namespace TORTEZA.MailExaminerCommon
{
    public enum ScanType
    {
        EMAIL
    }

    /// <summary>What IReader2.Scan reads and how.</summary>
    public class ScanParams
    {
        public GetParams m_objGetParams;
        public Mode m_objMode;
        public ScanType m_objScanType;
    }

    public class GetParams
    {
        public AttachFilterOptions AttachFilter;
        public FilterOption ObjectFilter;
        /// <summary>A Domino directory (names.nsf) whose Person documents map Notes names to Internet addresses.</summary>
        public bool m_IsNamesFileAdded;
        public string m_NamesFilePath;
    }

    public class AttachFilterOptions
    {
        /// <summary>Leave every attachment out.</summary>
        public bool ExcludeAll;
    }

    /// <summary>The export options a reader applies while it reads.</summary>
    public class FilterOption
    {
        public bool bAllDocument, bInternetHeader, bIsEncryption, bIsHTML, bIsDockLink;
        public bool bIsEmailFilter, bIsCalFilter, bIsTaskFilter, bIsJournalFilter;
        public DateTime ObjDateMailFrom, ObjDateMailTo, ObjDateCalFrom, ObjDateCalTo, ObjDateTaskFrom, ObjDateTaskTo, ObjJournalFrom, ObjJournalTo;
        public bool bIsExcludeDupContacts;
        /// <summary>ContactItem property names that together make two contacts duplicates.</summary>
        public ArrayList DupContactFields;
        public bool bIsSetSMTP;
        public string SMTPFormat, DomainName;
        public bool bIsAddCSV;
        public string CSVFilePath;
        /// <summary>Notes name -> SMTP address, read from the CSV file.</summary>
        public Dictionary<string, string> CSVDictionary;
        public bool bIsFolderMapping;
        /// <summary>Source folder name -> target folder name.</summary>
        public Dictionary<string, string> objMapFoldDictionary;
        public bool bIsIncludeFolder;
        public List<string> IncludeFoldList;
        public CheckItemType ObjChkItemType;
    }

    /// <summary>Item types the reader delivers.</summary>
    public class CheckItemType
    {
        public bool bCkhMail, bCkhCalendar, bCkhContact, bCkhJournal, bCkhTask;
    }

    /// <summary>Payload of FolderItemsCompletion.</summary>
    public class ClsFolderCompletion
    {
        /// <summary>The folder's FolderID.</summary>
        public object m_objFolderID;
        /// <summary>Documents in the source folder.</summary>
        public uint m_uiFolderItemsCnt;
        /// <summary>Items left out as duplicates, by IPMClassType name.</summary>
        public Dictionary<string, uint> FolderDuplicateEntriesCount = new Dictionary<string, uint>();
    }
}
