namespace ZenroTra.Classes
{
    /// <summary>
    /// Numeric values follow declaration order, so add new members at the end.
    /// </summary>
    public enum Source
    {
        OFFICE365,
        PST,
        NSF
    }
}
