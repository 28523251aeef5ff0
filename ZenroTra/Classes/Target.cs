namespace ZenroTra.Classes
{
    /// <summary>
    /// The members are ordered differently from ExportAS, so convert between the two by name, never
    /// by numeric value.
    /// </summary>
    public enum Target
    {
        OFFICE365,
        PST,
        MBOX,
        EXCHANGE,
        EML,
        EMLX,
        PDF,
        MSG,
        HTML,
        vCard,
        ICS,
        CSV,
        TXT,
        DOCX,
        DOC,
        GoogleCSV
    }
}
