using ZenroTra.Classes;
using System.Windows.Forms;

namespace ZenroTra
{
    /// <summary>
    /// Declaration order sets the underlying values, so inserting or reordering members changes any
    /// number already stored for them.
    /// </summary>
    public enum ExportAS
    {
        PST,
        EXCHANGE,
        OFFICE365,
        MBOX,
        EML,
        EMLX,
        MSG,   
        PDF,   
        HTML,
        ICS,
        vCard,
        CSV,
        TXT,
        DOC,
        DOCX,
        GoogleCSV

    }
}
