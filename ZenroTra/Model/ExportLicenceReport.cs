/*
 * Holds one licence report row, filled in for each scanned mailbox.
 */
namespace ZenroTra.Model
{
     class ExportLicenceReport
    {
        public string FileName;
        public string Date;
        public string FileReplica_ID;
        public string Status;
        public string File_Path;
    }
}
