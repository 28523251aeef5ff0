using log4net;

namespace TxtWriter
{
    /// <summary>
    /// Shared logger and names of the TXT writer.
    /// </summary>
    internal static class Message
    {
        internal static ILog m_objLogger = LogManager.GetLogger("TxtWriter");
        /// <summary> Sub-folder for files whose path had to be shortened. </summary>
        internal const string IssueFileFolderName = "IssueFiles";
        internal const string HtmlFileExtension = ".html";
        internal const string RtfFileExtension = ".rtf";
    }

    internal static class Constants
    {
        internal const string DEBUG_ENTERED_SUB = "Entered sub";
    }

    internal enum Priority
    {
        Low,
        Medium,
        High
    }
}
