using log4net;

namespace DocxWriter
{
    /// <summary>
    /// Shared logger and fixed texts of the document writer.
    /// </summary>
    internal static class MessageClass
    {
        static MessageClass()
        {
            ObjLogger = LogManager.GetLogger("DocxWriter");
        }

        internal static ILog ObjLogger;

        internal const string ErrMsg_FoderObject_Is_Null = "Folder object is null.";
        internal const string ErrMsg_FolderCreation_Failed = "Folder creation failed.";
        internal const string ErrMsg_FolderPath_Is_Null = "Folder path is null.";

        /// <summary>
        /// Placeholder extension of the requested name; the document type later picks .docx or .doc.
        /// It must start with '.', since the path helpers cut the name at the last dot.
        /// </summary>
        internal const string FileExtension = ".docx";

        /// <summary>
        /// Sub-folder that takes files whose full path would be too long.
        /// </summary>
        internal const string IssueFileFolderName = "LongPathIssueFiles";

        internal static string IssueFilePath { get; set; }
    }
}
