namespace nsDB
{
    /// <summary>
    /// What FormExporter.PgDump asks pg_dump for: Database adds no switch, DataOnly adds -a,
    /// CreateCmdsAndData adds --create.
    /// </summary>
    public enum PGDumpSettings { Database, DataOnly, CreateCmdsAndData }
}
