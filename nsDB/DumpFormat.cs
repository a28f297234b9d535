namespace nsDB
{
    /// <summary>
    /// pg_dump output formats; the member name is written as the "-F" letter.
    /// </summary>
    public enum DumpFormat { p, c, d, t }
}
