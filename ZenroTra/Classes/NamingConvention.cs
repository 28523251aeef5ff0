namespace ZenroTra.Classes
{
    /// <summary>
    /// Member names are spelled as they stand, including Subejct, so renaming one breaks any lookup
    /// or stored setting that uses the name.
    /// </summary>
    public enum NamingConvention
    {
        Subject,
        Subject_Date_DD_MM_YYYY,
        From_Subject_DateYYYY_MM_DD,
        Date_DD_MM_YYYY_From_Subject,
        Date_YYYY_MM_DD_From_Subject,
        Date_MM_DD_YYYY_From_Subject,
        Date_YYYY_MM_DD_Subject,
        Subject_Date_DD_MM_YYYY_HH_MM_SS,
        From_Subject_Date_YYYY_MM_DD_HH_MM_SS,
        Date_YYYY_MM_DD_HH_MM_SS_From_Subject,
        Date_DD_MM_YYYY_HH_MM_SS_From_Subejct,
        Date_MM_DD_YYYY_HH_MM_SS_Subject_From,
        Date_YYYY_MM_DD_HH_MM_SS_Subject,
        MD5,
        From_To_Cc,
        Auto_Increment
    }
}
