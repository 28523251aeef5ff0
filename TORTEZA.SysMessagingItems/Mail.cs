using System;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>
    /// A mail. The reader writes the message as an .eml file (m_strEMLFilePath) and fills the
    /// properties the writers show without opening it.
    /// </summary>
    [Serializable]
    public class Mail : GenericMessageItem
    {
        #region Fields
        /// <summary>Path of the message's .eml file.</summary>
        public string m_strEMLFilePath;
        public MailID m_objMailID;
        #endregion

        #region Properties
        public string Subject { get; set; }
        public string To { get; set; }
        public string CC { get; set; }
        public string BCC { get; set; }
        public string SenderName { get; set; }
        public string SenderEmailAddress { get; set; }
        public DateTime SentOn { get; set; }
        public DateTime ReceivedDateTime { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime LastModificationTime { get; set; }
        public string Body { get; set; }
        public string HTMLBody { get; set; }
        public string RTFBody { get; set; }
        public byte[] ByteArrHtmlBody { get; set; }
        public _BodyFormat BodyFormat { get; set; }
        /// <summary>0 = Low, 1 = Normal, 2 = High (TORTEZA.Logger.MailImportance).</summary>
        public int Importance { get; set; } = (int)TORTEZA.Logger.MailImportance.Normal;
        public int FlagStatus { get; set; }
        public int Sensitivity { get; set; }
        public bool UnRead { get; set; }
        /// <summary>Size in bytes.</summary>
        public int Size { get; set; }
        public string FolderPath { get; set; }
        public string MD5 { get; set; }
        public string SHA1 { get; set; }
        #endregion
    }
}
