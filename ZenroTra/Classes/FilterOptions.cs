using System;
using System.Collections;
using System.Collections.Generic;
using TORTEZA.Writer.SysWriterCommon;

namespace ZenroTra.Classes
{
    /// <summary>
    /// The export options chosen in the wizard for one run; Manager hands them to the reader
    /// (GetFilterOption) and the writers.
    /// </summary>
    [Serializable]
    public class FilterOptions
    {
        #region Item types
        public bool MailSelected;
        public bool CalendarSelected;
        public bool ContactSelected;
        public bool JournalSelected;
        public bool TaskSelected;
        #endregion

        #region Reader options
        public bool MaintainFolderHirarchy;
        public bool AllDocs;
        public bool InetHeader;
        public bool RemoveEncryption;
        public bool HTMLFormatting;
        public bool DockLinks;
        public bool EmailDateFilter;
        public bool CalendarDateFilter;
        public bool TaskDateFilter;
        public bool JournalDateFilter;
        public DateTime EmailFrom, EmailTo, CalFrom, CalTo, TaskFrom, TaskTo, JournalFrom, JournalTo;
        public bool IsExcludDupContacts;
        public ArrayList DupContactFields;
        public bool SetSMTP;
        public string SMTPFormat;
        public string DomainName;
        public bool AddCSV;
        public string CSVFilePath;
        public Dictionary<string, string> CSVDictionary;
        public bool FolderMapping;
        public Dictionary<string, string> objMapFoldDictionary;
        public bool bIsIncludeFold;
        public List<string> IncludeFolderList;
        #endregion

        #region Writer options
        public bool ISMergePST;
        public bool ISSplitPST;
        /// <summary>"MB"; anything else means GB.</summary>
        public string SplitType;
        public int Splitlimit;
        public NamingConvention NamingConventionFormat;
        public PDFSettings pdfPageDetails;
        public VcardSetting vcardDetails;
        #endregion
    }
}
