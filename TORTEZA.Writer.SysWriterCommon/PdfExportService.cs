using System;

namespace TORTEZA.Writer.SysWriterCommon
{
    [Serializable]
    public class PdfExportService
    {
        /// <summary>
        /// Holds pdf setting object
        /// </summary>
        public PDFSettings m_PdfSettings;

        /// <summary>
        /// Holds the destination folder path
        /// </summary>
        public string m_DestinationFolderPath;

        /// <summary>
        /// Holds the Temp Storage Folder Path
        /// </summary>
        public string m_TempStorageFolderPath;

        /// <summary>
        /// Holds the binary dat of the MailItem object in the form of bytearray
        /// </summary>
        public byte[] m_MailItemArray;

        /// <summary>
        /// Holds the binary dat of the FolderObj object in the form of bytearray
        /// </summary>
        public byte[] m_FolderObjArray;

        /// <summary>
        /// Holds the Destination File Name
        /// </summary>
        public string m_DestinationFileName;

        /// <summary>
        /// Preallocates 2,000,000 bytes for m_FolderObjArray, and the buffer is serialized with
        /// each instance. m_PdfSettings and m_MailItemArray start null.
        /// </summary>
        public PdfExportService()
        {
            this.m_FolderObjArray = new byte[2000000];
        }
    }
}
