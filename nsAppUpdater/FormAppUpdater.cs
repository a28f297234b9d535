/*
 * Compares two PostgreSQL schemas and writes SQL scripts that bring the destination schema in line
 * with the source, and also checks sequences and system user columns through the shared DB
 * connection. The generate button switches the static DB connection from source to destination,
 * back to source, then to destination again, and fills _lCreateScr and _lDropScr from catalog
 * queries. It then writes both lists to files in the user's Personal folder. Views go through
 * pg_dump, driven by CreatePgDumpCmd and PgDump, into a third file. The Check and Update buttons
 * share CheckSequencers and ResolveUsers; a flag decides whether the statements they list are also
 * executed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using nsCommon.MDI;
using nsDB;
using nsComponents.Forms;

namespace nsAppUpdater
{
    public partial class FormAppUpdater : FormBase
    {
        /// <summary>
        /// Shared by the generate handler only: it clears both lists at the start of each run, adds
        /// statements in section order, and writes them out at the end.
        /// </summary>
        private List<string> _lCreateScr = new List<string>();
        private List<string> _lDropScr = new List<string>();

        /// <summary>
        /// All three script files sit in the Personal special folder, and each run overwrites them.
        /// </summary>
        private string _fileSqlCreateViews = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\create_view.sql";
        private string _fileSqlCreateObjects = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\create_db_objects.sql";
        private string _fileSqlDropObjects = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\drop_db_objects.sql";

        public FormAppUpdater()
        {
            InitializeComponent();
        }

        public override void Init(object[] initParameters)
        {
            //Don't use
        }
        public override void ShowData(int recordId, object info)
        {
            //Don't use
        }
        public override bool Initialized { get; set; }
        /// <summary>
        /// Returns -1 because the form is not bound to any record.
        /// </summary>
        public override int RecordId
        {
            get
            {
                return -1;
            }
        }
        [Browsable(false)]
        public override bool RecordDeleted { get; set; }
        /// <summary>
        /// Always reports no unsaved changes.
        /// </summary>
        [Browsable(false)]
        public override bool FormDataChanged
        {
            get { return false; }
        }

        /// <summary>
        /// Sets PGPASSWORD in this process's environment, so the cmd.exe child and the pg_dump it
        /// runs inherit it; the variable stays set after the call returns. A null dbPassword falls
        /// back to DB.Password. The command runs through cmd.exe /c, so the whole string is parsed
        /// as one shell line.
        /// </summary>
        private void PgDump(string cmd, string workingDir, bool createNoWindow, bool redirectOutput, string dbPassword = null)
        {
            if (dbPassword == null)
            {
                Environment.SetEnvironmentVariable("PGPASSWORD", DB.Password);
            }
            else
            {
                Environment.SetEnvironmentVariable("PGPASSWORD", dbPassword);
            }
            ProcessStartInfo psi = new ProcessStartInfo("cmd.exe", "/c " + cmd);
            psi.RedirectStandardError = true;
            psi.UseShellExecute = false;
            psi.CreateNoWindow = createNoWindow;
            psi.RedirectStandardOutput = redirectOutput;
            psi.WorkingDirectory = workingDir;

            Process process = new Process();
            process.EnableRaisingEvents = true;
            process.StartInfo = psi;
            process.Start();
            process.WaitForExit();

            // stderr is read only after the process exits; any non-empty text, including warnings,
            // becomes the message of the thrown Exception.
            string error = process.StandardError.ReadToEnd();

            if (!error.Equals(string.Empty))
                throw new Exception(error);

            process.Close();
        }

        /// <summary>
        /// Wraps a value in double quotes after removing any quotes inside it. Example: my"db gives
        /// "mydb", and null gives "".
        /// </summary>
        private static string QuoteCmdArg(string value)
        {
            return "\"" + (value ?? string.Empty).Replace("\"", "") + "\"";
        }

        /// <summary>
        /// Builds the pg_dump command line. Server, user, database and schema are quoted; savePath
        /// is quoted as given; encoding is appended as given and each table name is quoted. format.ToString()
        /// supplies the enum member name as the -F letter. onlyStructure wins over onlyData when
        /// both are true. Each entry in tables adds its own -t switch.
        /// </summary>
        private string CreatePgDumpCmd(string server, string user, string port, string database, string schema, string savePath, bool onlyStructure, bool onlyData,
            bool inserts, bool create, DumpFormat format, string encoding = null, string[] tables = null)
        {
            // pg_dump.exe is expected in the ExternalDll folder under the application's startup
            // path.
            string applicationPath = Application.StartupPath + "\\ExternalDll";
            // Example: server h, port "5432", user u, database x, schema s, path f.sql and
            // DumpFormat.p give pg_dump.exe -h "h" -p "5432" -U "u" -d "x" -n "s" -f "f.sql" -F p.
            string httpParam = applicationPath + @"\pg_dump.exe -h " + QuoteCmdArg(server) + " -p " + QuoteCmdArg(port) + " -U " + QuoteCmdArg(user) + " -d " + QuoteCmdArg(database) + " -n " + QuoteCmdArg(schema) + " -f \"" + savePath + "\" -F " + format.ToString();

            if (encoding == null)
                httpParam += " -E UTF-8";
            else
                httpParam += " -E " + encoding;

            // -s dumps only the schema definitions and -a only the data.
            if (onlyStructure)
                httpParam += " -s ";
            else if (onlyData)
                httpParam += " -a ";

            // -C adds the CREATE DATABASE statement to the dump.
            if (create)
                httpParam += " -C ";

            // --column-inserts writes data as INSERT statements with column names.
            if (inserts)
                httpParam += " --column-inserts ";

            // Each table name is wrapped by QuoteCmdArg, so any double quotes it carries are
            // removed.
            if (tables != null)
                foreach (string s in tables)
                    httpParam += " -t " + QuoteCmdArg(s);

            // -d is given a second time with the same quoted name, so both occurrences name one
            // database.
            httpParam += " -d " + QuoteCmdArg(database);
            return httpParam;
        }

        /// <summary>
        /// Runs sql on whichever database the shared DB connection has open, so the caller must
        /// connect first. Appends a four-line section header even when no rows come back, then the
        /// first column of each row. That column must be non-null text, because of the string cast.
        /// </summary>
        private void SaveResultsFromQuery(List<string> list, string sql, string type)
        {
            DataRowCollection resRows = DB.GetDataSetFromSql(sql).Tables[0].Rows;

            list.Add("");
            list.Add("----------------------------------------------------------------");
            list.Add("----- " + type);
            list.Add("----------------------------------------------------------------");

            foreach (DataRow row in resRows)
                list.Add((string)row[0]);
        }

        /// <summary>
        /// Builds the create list from source catalogs and the drop list from destination catalogs,
        /// then diffs tables and columns between both. Every generated statement names the
        /// destination schema.
        /// </summary>
        private void btnDBdc_Click(object sender, EventArgs e)
        {
            btnDBdc.Enabled = false;
            string sql = string.Empty;

            // Raw names go into script text and the pg_dump arguments; the copies with doubled
            // single quotes go inside SQL string literals. Example: O'x becomes O''x.
            string strDestSchemaName = _txtDestSchName.Text;
            string strSourceSchemaName = _txtSourceSchName.Text;
            string sqlDestSchemaName = strDestSchemaName.Replace("'", "''");
            string sqlSourceSchemaName = strSourceSchemaName.Replace("'", "''");

            // Both lists are cleared so a second click does not repeat the statements of the
            // first.
            _lCreateScr.Clear();
            _lDropScr.Clear();

            // The create script opens with a SQL comment line, then SET search_path with the
            // destination schema unquoted, so unqualified names later in the script resolve there.
            _lCreateScr.Add("--!!! postupnost: seq, tables, pk, uk, fk, index, functions, triggers,  Views");
            _lCreateScr.Add("SET search_path = " + strDestSchemaName + ";");


            // ------------------------ QUERIES FOR CREATE PRIMARY KEYS
            if (DB.IsConnected)
                DB.CloseConnection();
            // Any open connection is closed before the source connection replaces it; the port
            // decimal is converted to int.
            nsDB.DB.CreateConnection(txtSourceDBServerName.Text, Convert.ToInt32(nudSourceDBPort.Value), txtSourceDBDatabaseName.Text, txtSourceDBUsername.Text, txtSourceDBPassword.Text, false, false, 1000);

            // The PK query groups each key's columns with STRING_AGG in key column order, so a
            // composite primary key yields one ADD CONSTRAINT line. The UK query below also
            // groups its columns with STRING_AGG.
            sql = string.Format(@"
                SELECT
                    'ALTER TABLE ""{0}"".' || tc.table_name || ' ADD CONSTRAINT ' || tc.constraint_name || ' PRIMARY KEY (' || STRING_AGG(kcu.column_name, ',' ORDER BY kcu.ordinal_position) || ');'
                FROM
                    information_schema.table_constraints AS tc
                JOIN
                    information_schema.key_column_usage AS kcu ON tc.constraint_name = kcu.constraint_name and tc.table_schema = kcu.table_schema
                WHERE
                    constraint_type = 'PRIMARY KEY'
                    AND tc.table_schema = '{1}'
                GROUP BY tc.table_name, tc.constraint_name
                ORDER BY 1", sqlDestSchemaName, sqlSourceSchemaName);
            // {0} is the destination schema and {1} the source schema here. Example: source key
            // orders_pkey on (id, line) gives ALTER TABLE "dst".orders ADD CONSTRAINT orders_pkey
            // PRIMARY KEY (id,line);.
            SaveResultsFromQuery(_lCreateScr, sql, "CREATE PKs");

            // ------------------------ QUERIES FOR CREATE UNIQUE KEYS
            sql = string.Format(@"
                SELECT 
                  'ALTER TABLE ""{0}"".'|| table_name ||' ADD CONSTRAINT '||constraint_name||' UNIQUE ('||columns||');' 
                FROM 
                (
                  SELECT 
                      tc.constraint_name, tc.table_name, STRING_AGG(kcu.column_name,',') columns 
                  FROM 
                      information_schema.table_constraints AS tc 
                  JOIN 
                      information_schema.key_column_usage AS kcu ON tc.constraint_name = kcu.constraint_name and tc.table_schema = kcu.table_schema 
                  WHERE 
                      constraint_type = 'UNIQUE'  
                      AND tc.table_schema='{1}'
                  GROUP BY
                      1, 2
                ) as X
                ORDER BY 1", sqlDestSchemaName, sqlSourceSchemaName);
            // The STRING_AGG for unique keys has no ORDER BY, so column order within a line
            // follows the order the join yields rows.
            SaveResultsFromQuery(_lCreateScr, sql, "CREATE UKs");

            // ------------------------ QUERIES FOR CREATE FK CONSTRAINTS
            sql = string.Format(@"
                SELECT 
	                'ALTER TABLE ""{0}"".'||alias1.tctablename||' ADD CONSTRAINT '||alias1.constraint_name||' FOREIGN KEY ('||alias1.kcucolumnname||') REFERENCES ""{0}"".'||alias1.ccutablename||'('||alias1.ccucolumnname||');' 
                FROM 
                (
                    SELECT 
    	                tc.constraint_name, tc.table_name as tctablename, 
                        kcu.column_name as kcucolumnname,
                        ccu.table_name as ccutablename,
                        ccu.column_name as ccucolumnname 
                    FROM information_schema.table_constraints AS tc 
                    JOIN information_schema.key_column_usage AS kcu ON tc.constraint_name = kcu.constraint_name and tc.table_schema = kcu.table_schema
                    JOIN information_schema.constraint_column_usage ccu ON tc.constraint_name = ccu.constraint_name and tc.table_schema = ccu.table_schema
                    WHERE 
    	                constraint_type = 'FOREIGN KEY' 
                        AND tc.table_schema = '{1}'
                ) as alias1
                ORDER BY 1", sqlDestSchemaName, sqlSourceSchemaName);
            // Foreign keys are not grouped: each joined row of key_column_usage and
            // constraint_column_usage yields its own line, so a single-column key gives exactly
            // one line.
            SaveResultsFromQuery(_lCreateScr, sql, "CREATE FKs");

            // ------------------------ QUERIES FOR CREATE INDEXES
            sql = string.Format(@"
                select 
                    regexp_replace(
                        regexp_replace(indexdef, '^CREATE INDEX ', 'CREATE INDEX ""{1}"".')||';',
                        '{0}',
                        '{1}',
                        'g'
                    )
                from 
                    pg_indexes 
                where 
                    schemaname = '{0}' 
                    and indexdef ilike 'create index%' 
                ORDER BY 1", sqlSourceSchemaName, sqlDestSchemaName);
            // Only definitions starting with CREATE INDEX match the case-insensitive pattern, so
            // CREATE UNIQUE INDEX definitions are left out. The first replace qualifies the index
            // name, and the second treats the source schema name as a regex and replaces it
            // everywhere. Example: CREATE INDEX ix_a ON src.orders (a) becomes CREATE INDEX
            // "dst".ix_a ON dst.orders (a);.
            SaveResultsFromQuery(_lCreateScr, sql, "CREATE Indexes");


            // ------------------------ QUERIES FOR CREATE FUNCTIONS
            sql = string.Format(@"
                select 
                    regexp_replace(pg_get_functiondef(pp.oid),'{0}.','{1}.','g')||';'
                from 
	                pg_namespace pn
	                cross join pg_proc pp
	                cross join pg_language pl 
                where true
	                and pp.pronamespace = pn.oid
                    and pp.prolang = pl.oid
                    and pn.nspname = '{0}'
                ORDER BY 1", sqlSourceSchemaName, sqlDestSchemaName);
            // Every function in the source namespace is dumped with pg_get_functiondef. In the
            // pattern, the dot after the schema name matches any character.
            SaveResultsFromQuery(_lCreateScr, sql, "CREATE Functions");

            // Each function gets an OWNER TO a role named like the destination schema, except
            // app_user_trigger_iud; ilike with no wildcard acts as case-insensitive equality. The
            // single-argument coalesce returns the argument list unchanged.
            sql = string.Format(@"
                select 
                    'ALTER FUNCTION ""{1}"".' || proname || '(' || coalesce(pg_get_function_arguments(pp.oid)) || ') OWNER TO {1};'
                from 
	                pg_namespace pn
	                cross join pg_proc pp
	                cross join pg_language pl 
                where true
	                and pp.pronamespace = pn.oid
                    and pp.prolang = pl.oid
                    and pn.nspname = '{0}'
                    and proname not ilike 'app_user_trigger_iud'
                ORDER BY 1", sqlSourceSchemaName, sqlDestSchemaName);
            SaveResultsFromQuery(_lCreateScr, sql, "SET OWNERS for Functions");

            // ------------------------ QUERIES FOR CREATE TRIGGERS
            sql = string.Format(@"
                select
                    regexp_replace(
                        regexp_replace(pg_get_triggerdef(t.oid,true), '^CREATE TRIGGER ', 'CREATE TRIGGER ""{1}"".')||';',
                        '{0}',
                        '{1}',
                        'g'
                    )
                from 
	                pg_namespace ns
	                cross join pg_trigger t
	                cross join pg_class c
                where true
	                and t.tgrelid = c.oid
                    and t.tgconstraint = 0 -- bez constraint triggerov (e.g.:fk's)
                    and c.relnamespace = ns.oid
                    and ns.nspname = '{0}'
                ORDER BY 1", sqlSourceSchemaName, sqlDestSchemaName);
            // Trigger definitions get the same two-step rewrite as indexes: the leading CREATE
            // TRIGGER gains a quoted destination qualifier, then each match of the source name is
            // replaced.
            SaveResultsFromQuery(_lCreateScr, sql, "CREATE Triggers");

            // ------------------------ QUERIES FOR VIEWS
            sql = string.Format(@"
                select      
                    table_name    
                from      
                    INFORMATION_SCHEMA.views    
                WHERE      
                    table_schema = '{0}'
                ORDER BY 1", sqlSourceSchemaName);
            DataRowCollection viewRows = DB.GetDataSetFromSql(sql).Tables[0].Rows;

            // Each entry becomes a -t switch, and QuoteCmdArg strips its double quotes, so "src".v
            // reaches pg_dump as "src.v".
            List<string> tables = new List<string>();
            foreach (DataRow row in viewRows)
                tables.Add('"' + strSourceSchemaName + '"' + "." + Convert.ToString(row[0]));

            //create SQL script for view creation
            string httpParam_pgdump = CreatePgDumpCmd(txtSourceDBServerName.Text, txtSourceDBUsername.Text, Convert.ToString(nudSourceDBPort.Value),
                txtSourceDBDatabaseName.Text, strSourceSchemaName,
                _fileSqlCreateViews, true, false, false, false, DumpFormat.p, "UTF-8", tables.ToArray());
            // Without any -t switch, pg_dump would dump the whole schema, so with no views the
            // file is emptied instead. In both cases the file is then rewritten with every
            // occurrence of the source schema text replaced by the destination name.
            if (tables.Count > 0)
                PgDump(httpParam_pgdump, Application.StartupPath, true, true, txtSourceDBPassword.Text);
            else
                File.WriteAllText(_fileSqlCreateViews, string.Empty);

            //replace source schema to dest schema in script
            File.WriteAllText(_fileSqlCreateViews, File.ReadAllText(_fileSqlCreateViews).Replace(strSourceSchemaName, strDestSchemaName));

            // ------------------------ QUERIES FOR CREATE SEQUENCERS
            sql = string.Format(@"
                select 
                    'CREATE SEQUENCE ""{1}"".' || sequence_name ||';'
                from 
                    information_schema.sequences 
                where 
                    sequence_schema = '{0}' 
                ORDER BY 1", sqlSourceSchemaName, sqlDestSchemaName);
            // Sequences are created with default settings only; no start value is copied.
            SaveResultsFromQuery(_lCreateScr, sql, "CREATE Sequencers");

            // Lists each column in the source schema whose default depends on a sequence. attnum >
            // 0 skips system columns.
            sql = string.Format(@"
                with sequences as (
                  select oid, relname as sequencename from pg_class where relkind = 'S'
                )

                select
                  --sch.nspname as schemaname, tab.relname as tablename, col.attname as columnname, col.attnum as columnnumber,col.*, seqs.sequencename
	                seqs.sequencename,sch.nspname as schemaname,tab.relname as tablename, col.attname as columnname
	                from pg_attribute col
                join pg_class tab on col.attrelid = tab.oid
                join pg_namespace sch on tab.relnamespace = sch.oid
                left join pg_attrdef def on tab.oid = def.adrelid and col.attnum = def.adnum
                left join pg_depend deps on def.oid = deps.objid and deps.deptype = 'n'
                left join sequences seqs on deps.refobjid = seqs.oid
                where true
                    and sch.nspname = '{0}' 
                    and col.attnum > 0 
                    and seqs.sequencename is not null -- TO ONLY VIEW SERIAL/BIGSERIAL COLUMNS 
                order by  
                    sch.nspname, tab.relname, col.attnum; ", sqlSourceSchemaName);

            // A sequence used by several column defaults produces its three statements once per
            // column.
            DataRowCollection rowSeq = DB.GetDataSetFromSql(sql).Tables[0].Rows;
            foreach (DataRow row in rowSeq)
            {
                // These three statements use strDestSchemaName in place of the schema name from
                // the query row. Example row (orders_id_seq, s, orders, id) with destination d
                // gives "ALTER SEQUENCE d.orders_id_seq OWNED BY d.orders.id;".
                _lCreateScr.Add(string.Format("ALTER TABLE {1}.{0} OWNER TO {1};", (string)row.ItemArray[0], strDestSchemaName));
                _lCreateScr.Add(string.Format("ALTER SEQUENCE {1}.{0} OWNED BY {1}.{2}.{3};",
                    (string)row.ItemArray[0], strDestSchemaName, (string)row.ItemArray[2], (string)row.ItemArray[3]));
                // Continuing that example row, this gives ALTER TABLE ONLY dst.orders ALTER COLUMN
                // id SET DEFAULT nextval('dst.orders_id_seq'::regclass);.
                _lCreateScr.Add(string.Format("ALTER TABLE ONLY {3}.{0} ALTER COLUMN {1} SET DEFAULT nextval('{3}.{2}'::regclass);",
                    (string)row.ItemArray[2], (string)row.ItemArray[3], (string)row.ItemArray[0], strDestSchemaName));
            }


            // ------------------------ QUERIES FOR DROP FK CONSTRAINTS
            nsDB.DB.CloseConnection();
            // The drop statements are read from the destination database, so they remove only
            // objects that exist there now.
            nsDB.DB.CreateConnection(txtDestDBServerName.Text, Convert.ToInt32(nudDestDBPort.Value), txtDestDBDatabaseName.Text, txtDestDBUsername.Text, txtDestDBPassword.Text, false, false, 1000);

            sql = string.Format(@"
                SELECT
                    'ALTER TABLE ""{0}"".' || table_name || ' DROP CONSTRAINT IF EXISTS ' || constraint_name || ';'
                FROM
                    information_schema.table_constraints AS tc
                WHERE
                    constraint_type = 'FOREIGN KEY'
                    AND tc.table_schema = '{0}'
                ORDER BY 1", sqlDestSchemaName);
            // Foreign keys are dropped first and with IF EXISTS, since later PK and UK drops use
            // CASCADE and may already remove dependent keys.
            SaveResultsFromQuery(_lDropScr, sql, "DROP FKs");

            sql = string.Format(@"
                SELECT
                    'ALTER TABLE ""{0}"".'||table_name||' DROP CONSTRAINT '||constraint_name||' CASCADE;'
                FROM
                    information_schema.table_constraints AS tc
                WHERE
                    constraint_type = 'PRIMARY KEY'
                    AND tc.table_schema = '{0}'
                ORDER BY 1", sqlDestSchemaName);
            // CASCADE also drops objects that depend on the key, such as foreign keys that
            // reference it.
            SaveResultsFromQuery(_lDropScr, sql, "DROP PKs");

            sql = string.Format(@"
                SELECT
                    'ALTER TABLE ""{0}"".'||table_name||' DROP CONSTRAINT '||constraint_name||' CASCADE;'
                FROM
                    information_schema.table_constraints AS tc
                WHERE
                    constraint_type = 'UNIQUE'
                    AND tc.table_schema = '{0}'
                ORDER BY 1", sqlDestSchemaName);
            SaveResultsFromQuery(_lDropScr, sql, "DROP UKs");

            // ------------------------ QUERIES FOR DROP INDEXES
            sql = string.Format(@"
                select 
	                'DROP INDEX ""{0}"".'||c.relname||';' 
                from
                    pg_namespace ns
                    cross join pg_index i
                    cross join pg_class c
                where
                    i.indexrelid = c.oid
                    and c.relnamespace = ns.oid
                    and ns.nspname = '{0}'
                    and not exists (select 1 from pg_constraint con where con.conindid = i.indexrelid and con.contype in ('p', 'u'))
                ORDER BY 1", sqlDestSchemaName);
            // Indexes that back a primary key or unique constraint are skipped, because dropping
            // the constraint removes them.
            SaveResultsFromQuery(_lDropScr, sql, "DROP Indexes");

            // ------------------------ QUERIES FOR DROP TRIGGERS
            sql = string.Format(@"
                select distinct 
                    'DROP TRIGGER ' || trigger_name || ' ON {0}.' || event_object_table || ';' 
                from 
                    information_schema.triggers 
                where 
                    trigger_schema = '{0}' 
                ORDER BY 1", sqlDestSchemaName);
            // DISTINCT is needed because information_schema.triggers has one row per event of a
            // trigger; for example, an INSERT OR UPDATE trigger appears twice.
            SaveResultsFromQuery(_lDropScr, sql, "DROP Triggers");

            // ------------------------ QUERIES FOR DROP FUNCTIONS
            sql = @"
                SELECT 
                    format('DROP FUNCTION %I.%I(%s);', ns.nspname, p.proname, oidvectortypes(p.proargtypes)) 
                FROM 
                    pg_proc p
                INNER JOIN pg_namespace ns ON (p.pronamespace = ns.oid) 
                WHERE 
                    ns.nspname = '" + sqlDestSchemaName + @"'
                ORDER BY 1";
            SaveResultsFromQuery(_lDropScr, sql, "DROP Functions");

            // ------------------------ QUERIES FOR DROP VIEWS
            sql = string.Format(@"
                SELECT 
                    'DROP VIEW IF EXISTS {0}.' || table_name || ' CASCADE;' 
                FROM 
                    information_schema.views
                WHERE 
                    table_schema = '{0}' 
                ORDER BY 1", sqlDestSchemaName);
            SaveResultsFromQuery(_lDropScr, sql, "DROP Views");


            // ------------------------ QUERIES FOR DROP SEQUENCES
            sql = string.Format(@"
                select 
                    'DROP SEQUENCE IF EXISTS {0}.'||sequence_name||' CASCADE;'
                from 
                    information_schema.sequences 
                where 
                    sequence_schema = '{0}' 
                ORDER BY 1", sqlDestSchemaName);
            SaveResultsFromQuery(_lDropScr, sql, "DROP Sequences");

            // The source connection is opened again for the table pass, since the drop queries
            // left the destination open.
            nsDB.DB.CloseConnection();

            //-------------- make script for tables ------------------------------
            nsDB.DB.CreateConnection(txtSourceDBServerName.Text, Convert.ToInt32(nudSourceDBPort.Value), txtSourceDBDatabaseName.Text, txtSourceDBUsername.Text, txtSourceDBPassword.Text, false, false, 1000);

            // source DB
            Dictionary<string, List<string>> sourceColumns = new Dictionary<string, List<string>>();
            // sourceColumns and destColumns map "table!column" to six strings: table, column, data_type, length
            // or "0", default or "Null", and "NO" or "Null". Example: "orders!id" maps to [orders,
            // id, integer, 0, nextval(...), NO]. createTableSource and createTableDest map each
            // table name to a full CREATE TABLE statement.
            Dictionary<string, string> createTableSource = new Dictionary<string, string>();
            // Reused for each table; it holds one CREATE TABLE statement at a time.
            string createCommand = "";

            _lCreateScr.Add("--DIFFs TABLEs");
            // LIKE without wildcards here acts as equality on table_type.
            sql = string.Format(@"SELECT table_name FROM information_schema.tables WHERE table_type like 'BASE TABLE' AND table_schema = '{0}' ORDER BY 1", sqlSourceSchemaName);
            foreach (DataRow row in nsDB.DB.GetDataSetFromSql(sql).Tables[0].Rows)
            {
                // column_default <> 'Null' is NULL for a missing default, so the CASE falls to
                // ELSE and yields the text Null; is_nullable YES becomes Null the same way. Rows
                // sort by column name, so generated CREATE TABLE statements list columns
                // alphabetically.
                sql = @"
                    select 
                        table_name,
                        column_name, 
                        data_type,
                        CASE  WHEN character_maximum_length > 0 THEN character_maximum_length ELSE 0 END,
                        CASE  WHEN column_default <> 'Null' THEN column_default ELSE 'Null' END,
                        CASE  WHEN is_nullable = 'NO' THEN is_nullable ELSE 'Null' END
                    from  
                        INFORMATION_SCHEMA.COLUMNS 
                    where true
                        and table_schema = '" + sqlSourceSchemaName + @"'
                        and table_name = '" + ((string)row[0]).Replace("'", "''") + @"'
                    order by 1, 2, 3";

                DataRowCollection res = nsDB.DB.GetDataTableFromSql(sql).Rows;

                string myColName = "";

                // source DB - Generating create statement
                createCommand = string.Format("CREATE TABLE " + strDestSchemaName + "." + (string)row[0] + "(", new object[] { });
                foreach (DataRow sourceColumnRow in res)
                {

                    List<string> sourceColumn = new List<string>();

                    // The key joins table and column with "!", so one dictionary can hold the
                    // columns of all tables.
                    myColName = Convert.ToString(sourceColumnRow.ItemArray[0]) + "!" + Convert.ToString(sourceColumnRow.ItemArray[1]);

                    for (int i = 0; i < sourceColumnRow.ItemArray.Length; i++)
                        sourceColumn.Add(Convert.ToString(sourceColumnRow.ItemArray[i]));

                    // Add throws on a repeated key, which one schema cannot produce because table
                    // and column pairs are unique.
                    sourceColumns.Add(myColName, sourceColumn);

                    // Example: (orders, name, character varying, 50, Null, NO) adds name character
                    // varying (50)  NOT NULL followed by a comma.
                    createCommand += string.Format("{0} {1} {2} {3} {4}",
                        Convert.ToString(sourceColumnRow.ItemArray[1]),
                        Convert.ToString(sourceColumnRow.ItemArray[2]),
                        Convert.ToString(sourceColumnRow.ItemArray[3]) == "0" ? "" : "(" + Convert.ToString(sourceColumnRow.ItemArray[3]) + ")",
                        Convert.ToString(sourceColumnRow.ItemArray[4]) == "Null" ? "" : "DEFAULT " + Convert.ToString(sourceColumnRow.ItemArray[4]),
                        Convert.ToString(sourceColumnRow.ItemArray[5]) == "Null" ? "" : "NOT NULL");
                    createCommand += ",";
                }

                // Removes the trailing comma; for a table with no columns, it removes the opening
                // parenthesis instead.
                createCommand = createCommand.Remove(createCommand.Length - 1);
                createCommand += ");";
                createTableSource.Add((string)row[0], createCommand);
            }
            nsDB.DB.CloseConnection();

            // destintation DB
            nsDB.DB.CreateConnection(txtDestDBServerName.Text, Convert.ToInt32(nudDestDBPort.Value), txtDestDBDatabaseName.Text, txtDestDBUsername.Text, txtDestDBPassword.Text, false, false, 1000);
            // This mirrors the source pass for the destination schema; only the keys of
            // createTableDest are read below.
            createCommand = "";
            // Because table_schema is matched with LIKE, any _ or % in the schema name acts as a
            // wildcard.
            sql = string.Format(@"SELECT table_name FROM information_schema.tables WHERE table_type like 'BASE TABLE' AND table_schema like '{0}' ORDER BY 1", sqlDestSchemaName);

            DataRowCollection result = DB.GetDataSetFromSql(sql).Tables[0].Rows;

            Dictionary<string, List<string>> destColumns = new Dictionary<string, List<string>>();
            Dictionary<string, string> createTableDest = new Dictionary<string, string>();
            foreach (DataRow row in result)
            {
                sql = @"select 
                            table_name,
                            column_name, 
                            data_type,
                            CASE  WHEN character_maximum_length > 0 THEN character_maximum_length ELSE 0 END,
                            CASE  WHEN column_default <> 'Null' THEN column_default ELSE 'Null' END,
                            CASE  WHEN is_nullable = 'NO' THEN is_nullable ELSE 'Null' END
                        from  
                            INFORMATION_SCHEMA.COLUMNS 
                        where true
                            and table_schema = '" + sqlDestSchemaName + @"'
                            and table_name = '" + ((string)row[0]).Replace("'", "''") + @"'
                        order by 1, 2, 3";

                DataRowCollection res = DB.GetDataSetFromSql(sql).Tables[0].Rows;

                string myColName = "";

                // destination DB - Generating create statement
                createCommand = string.Format("CREATE TABLE " + strDestSchemaName + "." + (string)row[0] + "(", new object[] { });
                foreach (DataRow destColumnRow in res)
                {
                    List<string> destColumn = new List<string>();

                    myColName = Convert.ToString(destColumnRow[0]) + "!" + Convert.ToString(destColumnRow[1]);

                    for (int i = 0; i < destColumnRow.ItemArray.Length; i++)
                        destColumn.Add(Convert.ToString(destColumnRow[i]));

                    destColumns.Add(myColName, destColumn);

                    createCommand += string.Format("{0} {1} {2} {3} {4}",
                        Convert.ToString(destColumnRow[1]),
                        Convert.ToString(destColumnRow.ItemArray[2]),
                        Convert.ToString(destColumnRow.ItemArray[3]) == "0" ? "" : "(" + Convert.ToString(destColumnRow.ItemArray[3]) + ")",
                        Convert.ToString(destColumnRow.ItemArray[4]) == "Null" ? "" : "DEFAULT " + Convert.ToString(destColumnRow.ItemArray[4]),
                        Convert.ToString(destColumnRow.ItemArray[5]) == "Null" ? "" : "NOT NULL");
                    createCommand += ",";
                }
                createCommand = createCommand.Remove(createCommand.Length - 1);
                createCommand += ");";
                createTableDest.Add((string)row[0], createCommand);
            }


            // except is a lazy query, so it is evaluated again each time it is enumerated,
            // including inside the Where below. Each table found only in the source gets its full
            // CREATE TABLE.
            IEnumerable<string> except = createTableSource.Keys.Except(createTableDest.Keys);
            List<string> tblSourceDefinition = new List<string>();

            string createStatement = "";
            List<string> tblDestDefinition = new List<string>();
            foreach (var item in except)
            {
                createTableSource.TryGetValue(item.ToString(), out createStatement);
                _lCreateScr.Add(createStatement);
            }

            // data differences .... add / drop column
            IEnumerable<string> columnsToAdd = sourceColumns.Keys.Except(destColumns.Keys);
            // columnsToAdd, columnsToDrop and intersect compare the "table!column" keys of both
            // sides.
            IEnumerable<string> columnsToDrop = destColumns.Keys.Except(sourceColumns.Keys);
            IEnumerable<string> intersect = sourceColumns.Keys.Intersect(destColumns.Keys);

            // Example: orders!note in the source but not the destination gives ALTER TABLE
            // dst.orders ADD COLUMN note text; only type and length are carried, with no default
            // or NOT NULL.
            foreach (var item in columnsToAdd)
            {
                sourceColumns.TryGetValue(item.ToString(), out tblSourceDefinition);

                // Columns of tables created whole above are skipped, since their CREATE TABLE
                // already includes them.
                if (except.Where(x => x.Equals(tblSourceDefinition[0])).Count() == 0)
                    _lCreateScr.Add(string.Format("ALTER TABLE {0}.{1} ADD COLUMN {2} {3} {4};", strDestSchemaName, tblSourceDefinition[0], tblSourceDefinition[1], tblSourceDefinition[2], (tblSourceDefinition[3]) == "0" ? "" : "(" + tblSourceDefinition[3] + ")"));
            }

            // Drop statements go to the drop list. A table found only in the destination gets a
            // DROP COLUMN for each of its columns; no DROP TABLE is generated.
            foreach (var item in columnsToDrop)
            {
                destColumns.TryGetValue(item.ToString(), out tblDestDefinition);

                _lDropScr.Add(string.Format("ALTER TABLE {0}.{1} DROP COLUMN {2};", strDestSchemaName, tblDestDefinition[0], tblDestDefinition[1]));
            }

            // data differences .... alter column
            string alterCommand = "";
            tblSourceDefinition.Clear();
            foreach (var item in intersect)
            {
                sourceColumns.TryGetValue(item.ToString(), out tblSourceDefinition);
                destColumns.TryGetValue(item.ToString(), out tblDestDefinition);

                // Positions 0 and 1 are the key parts and always match; positions 2 to 5 decide
                // which ALTER is added.
                for (int i = 0; i < tblSourceDefinition.Count; i++)
                {
                    if (tblSourceDefinition[i] != tblDestDefinition[i])
                    {
                        // Both a type difference and a length difference build the same TYPE
                        // statement from the source type and length.
                        if (i == 2)
                        {
                            alterCommand = string.Format("ALTER TABLE {0}.{1} ALTER COLUMN {2} TYPE {3} {4};", strDestSchemaName, tblSourceDefinition[0], tblSourceDefinition[1], tblSourceDefinition[2], (tblSourceDefinition[3]) == "0" ? "" : "(" + tblSourceDefinition[3] + ")");
                            _lCreateScr.Add(alterCommand);
                        }
                        if (i == 3)
                        {
                            alterCommand = string.Format("ALTER TABLE {0}.{1} ALTER COLUMN {2} TYPE {3} {4};", strDestSchemaName, tblSourceDefinition[0], tblSourceDefinition[1], tblSourceDefinition[2], (tblSourceDefinition[3]) == "0" ? "" : "(" + tblSourceDefinition[3] + ")");
                            _lCreateScr.Add(alterCommand);
                        }
                        // Example: source default Null and destination default 0 give ALTER TABLE
                        // dst.orders ALTER COLUMN qty DROP DEFAULT;.
                        if (i == 4)
                        {
                            alterCommand = string.Format("ALTER TABLE {0}.{1} ALTER COLUMN {2} {3};", strDestSchemaName, tblSourceDefinition[0], tblSourceDefinition[1], (tblSourceDefinition[4] == "Null") ? "DROP DEFAULT" : "SET DEFAULT " + tblSourceDefinition[4]);
                            _lCreateScr.Add(alterCommand);
                        }
                        // Source NO against destination Null gives SET NOT NULL; the reverse gives
                        // DROP NOT NULL.
                        if (i == 5)
                        {
                            alterCommand = string.Format("ALTER TABLE {0}.{1} ALTER COLUMN {2} {3};", strDestSchemaName, tblSourceDefinition[0], tblSourceDefinition[1], (tblSourceDefinition[5] == "Null") ? "DROP NOT NULL" : "SET NOT NULL");
                            _lCreateScr.Add(alterCommand);
                        }
                    }
                }
            }
            nsDB.DB.CloseConnection();

            // File.CreateText replaces any earlier file; the statements are joined with \n.
            using (StreamWriter destinationFile = File.CreateText(_fileSqlDropObjects))
                destinationFile.WriteLine(string.Join("\n", _lDropScr));
            using (StreamWriter destinationFile = File.CreateText(_fileSqlCreateObjects))
                destinationFile.WriteLine(string.Join("\n", _lCreateScr));

            btnDBdc.Enabled = true;

        }




        /// <summary>
        /// Only lists problems: no sequence is changed and no update is run.
        /// </summary>
        private void _buttonCheck_Click(object sender, EventArgs e)
        {
            CheckSequencers(false);
            ResolveUsers(false);
        }

        /// <summary>
        /// Works on the current shared connection and takes the schema name from DB.Login. Each
        /// sequence is expected to be named table_column_suffix; its last value is compared with
        /// the column maximum, and it is restarted when updateSeqs is set.
        /// </summary>
        private void CheckSequencers(bool updateSeqs = false)
        {
            try
            {
                long last_value = 0;
                string seq = "";
                object maxValue = null;

                UseWaitCursor = true;
                _listBox.Items.Clear();

                foreach (DataRow row in DB.GetDataTableFromSql(string.Format(@"
                    select '""{0}"".'||sequence_name as seq from information_schema.sequences where sequence_schema = '{0}' ORDER BY 1", DB.Login)).Rows)
                {
                    seq = Convert.ToString(row[0]);

                    // Captures the last two underscore-separated parts. Example:
                    // "app".orders_id_seq gives whole match _id_seq, group 1 id, and table
                    // "app".orders.
                    System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(seq, "_([^_]+)_([^_]+)$");
                    if (m.Groups.Count != 3)
                        throw new Exception("Chyba pri parsovani nazvu sequencera. Nenasli sa pozadovane skupiny.");

                    string pureTableName = seq.Substring(0, seq.LastIndexOf(m.Groups[0].Value));
                    string pureColName = m.Groups[1].Value;

                    try
                    {
                        // A read failure only adds a warning line and moves on to the next
                        // sequence.
                        last_value = Convert.ToInt64(DB.GetFirstValueFromSql("select last_value from " + seq));
                    }
                    catch
                    {
                        _listBox.Items.Add("WARNING - Pre seq " + seq + " sa nepodarilo vycitat poslednu hodnotu.");
                        continue;
                    }

                    try
                    {
                        maxValue = DB.GetFirstValueFromSql(string.Format("select max({0}) from {1};", pureColName, pureTableName));
                    }
                    catch
                    {
                        _listBox.Items.Add("WARNING - Pre tabulku " + pureTableName + " a stlpec " + pureColName + " sa nepodarilo vycitat max hodnotu.");
                        continue;
                    }
                    // An empty table returns NULL from max, which counts as 1, so a fresh sequence
                    // whose last value is 1 is not flagged.
                    long max_value = 1;
                    if (maxValue != DBNull.Value)
                        max_value = Convert.ToInt64(maxValue);

                    // Example: last_value 40 and max(id) 57 are flagged, and with updateSeqs the
                    // sequence restarts with 58. Equal values are not flagged.
                    if (last_value < max_value)
                    {
                        _listBox.Items.Add(string.Format("WRONG VALUE - seq {0}, last_value = {1}, max_value = {2}.", seq, last_value, max_value));
                        if (updateSeqs)
                        {
                            DB.ExecuteSql(string.Format("ALTER SEQUENCE {0} RESTART WITH {1}", seq, max_value + 1));
                            _listBox.Items.Add(string.Format("UPDATE SEQ - seq {0}, last_value = {1}.", seq, max_value + 1));
                        }
                    }

                }
                UseWaitCursor = false;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown wrapped, with the inner message appended to a fixed
                // prefix.
                throw new Exception("Chyba pri kontrolovaní sequencerov.\n\n" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Runs the same checks as Check but also executes the changes; if CheckSequencers throws,
        /// ResolveUsers does not run.
        /// </summary>
        private void _buttonUpdateSeqs_Click(object sender, EventArgs e)
        {
            CheckSequencers(true);
            ResolveUsers(true);
        }

        /// <summary>
        /// Lists UPDATE statements for system user columns, runs them when updateUsers is set, and
        /// then closes the shared connection.
        /// </summary>
        private void ResolveUsers(bool updateUsers = false)
        {
            List<string> systemUserFields = new List<string>(new string[] { "createdbyfk", "deletedbyfk", "changedbyfk" });
            string sql = "";
            _listBox_resolveUsers.Items.Clear();

            UseWaitCursor = true;
            // Reads the tables listed in meta_system_tables in the login's schema.
            foreach (DataRow row in DB.GetDataTableFromSql(string.Format(@"SELECT DISTINCT table_schema||'.'||table_name FROM {0}.meta_system_tables WHERE table_schema = '{0}'", nsDB.DB.Login)).Rows)
            {
                string tableName = row[0].ToString();

                // The empty result is used only for its column names.
                DataTable data = DB.GetEmptyData(tableName);
                var setItemsPair = new List<string>();
                foreach (DataColumn col in data.Columns)
                {
                    if (systemUserFields.Contains(col.ColumnName))
                        setItemsPair.Add(col.ColumnName + " = " + nsAppObjects.Access.SystemUserId.ToString());
                }

                if (setItemsPair.Count > 0)
                {
                    // The UPDATE has no WHERE clause, so each matched column is set to the system
                    // user id on every row of the table.
                    sql = "UPDATE " + tableName + " SET " + String.Join(", ", setItemsPair) + ";";
                    _listBox_resolveUsers.Items.Add(sql);
                }
            }

            // Names are upper-cased; unquoted in the UPDATE, PostgreSQL folds them back to lower
            // case.
            foreach (DataRow row in DB.GetDataTableFromSql(string.Format(@"SELECT DISTINCT UPPER(table_schema||'.'||table_name) FROM information_schema.tables WHERE table_type like 'BASE TABLE' and table_schema = '{0}' and UPPER(table_name) not in (SELECT DISTINCT table_name as data_table FROM {0}.meta_system_tables)", DB.Login)).Rows)
            {
                DataTable data = DB.GetEmptyData(row[0].ToString());
                if (data.Columns.Contains("issystemrecord"))
                {
                    // Only rows flagged as system records get -1 in createdbyfk and changedbyfk.
                    sql = "UPDATE " + row[0].ToString() + " SET createdbyfk='-1', changedbyfk='-1' WHERE issystemrecord='true'";
                    _listBox_resolveUsers.Items.Add(sql);
                }
            }

            // Statements run in the order they were listed: the meta table updates first, then the
            // system record updates.
            if (updateUsers)
                foreach (string script in _listBox_resolveUsers.Items)
                    DB.ExecuteSql(script);

            nsDB.DB.CloseConnection();
            UseWaitCursor = false;
        }
    }
}
