namespace ICSWriter
{
    /// <summary>
    /// Reasons ICSWriterException carries; it maps each to its text and number.
    /// </summary>
    internal enum ICSErrorCode
    {
        PathNull,
        ObjectNull,
        FileNotSaved
    }
}
