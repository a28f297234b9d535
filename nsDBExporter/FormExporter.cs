/*
 * A modal WinForms dialog builds a SQL script of the connected PostgreSQL database by running
 * pg_dump through cmd.exe and joining its output into one file. Init fills in the target path and
 * the connection labels. The Export button then picks ExportDatabase, ExportMetaAppWithData or
 * ExportMetaApp from the checked radio button and runs it inside a ShowProgressBar callback. Each
 * export writes a header with WriteAllText, appends fixed SQL, and calls PgDumpToFile once for
 * each table list; PgDumpToFile runs PgDump into a temp file next to the target, can strip the
 * pg_dump preamble, and appends the lines. Every step reads the shared nsDB.DB connection values,
 * and _buttonDropAll_Click drops the login-named schema after a Yes answer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using nsAppObjects;
using nsCommon;
using nsComponents.Forms;
using nsDB;
using nsMetaObjects;
using nsCommon.MDI;

namespace nsDBExporter
{
    /// <summary>
    /// A modal form. Its export methods are public or static and take every setting as a parameter,
    /// so they read no control state.
    /// </summary>
    public class FormExporter : FormBase
    {
        public FormExporter()
        {
            InitializeComponent();
            IsModal = true;
        }

        /// <summary>
        /// This value is written into the header line of every generated script.
        /// </summary>
        public static string MetaAppVersion { get; set; }


        /// <summary>
        /// Runs its block through MDI.MainGuiThreadSafeExecution. The target path is built before
        /// the radio button is checked, because that button's CheckedChanged handler splits
        /// _textLocation.Text at its last separator. On empty text LastIndexOfAny returns -1, and
        /// Substring(0, -1) would throw.
        /// </summary>
        public override void Init(object[] initParameters)
        {
            string dirDlls = "";
            MDI.MainGuiThreadSafeExecution(() =>
            {
                // The fallback adds Path.DirectorySeparatorChar itself, so the file name appended
                // below lands inside the Personal folder.
                if (ThisApplication.MyDocumentsPath != string.Empty)
                {
                    _textLocation.Text = ThisApplication.MyDocumentsPath;
                }
                else
                {
                    _textLocation.Text = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + Path.DirectorySeparatorChar;
                }

                // MyDocumentsPath is joined to the name directly, so it has to end with a
                // separator. An example result is C:\metaapp_20240101_120000_App_db.sql.
                _textLocation.Text += "metaapp_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + MetaData.MetaApplicationName + "_" + nsDB.DB.DbName + ".sql";

                // The default pg_dump path is the ExternalDll folder under
                // Application.StartupPath.
                dirDlls = Application.StartupPath + "\\ExternalDll";

                _textBoxPgDump.Text = dirDlls + "\\pg_dump.exe";
                _checkBoxLogs.Checked = true;
                // Checking this radio button fires its CheckedChanged handler, which renames the
                // metaapp_ prefix to database_.
                _radioButtonExportDatabase.Checked = true;


                // These labels show the same nsDB.DB values that PgDump later passes to pg_dump as
                // -h, -n, -U and the database name.
                _labelDbServer.Text = nsDB.DB.ServerName;
                _labelDbName.Text = nsDB.DB.DbName;
                _labelUser.Text = nsDB.DB.Login;
                _labelApplication.Text = MetaData.MetaApplicationName;
            });
        }
        /// <summary>
        /// These FormBase members hold no state of this form: ShowData does nothing, RecordId is
        /// -1, and RecordDeleted and Initialized are plain auto-properties.
        /// </summary>
        public override void ShowData(int recordId, object info)
        {
        }

        public override bool Initialized { get; set; }

        public override int RecordId
        {
            get { return -1; ; }
        }

        [System.ComponentModel.Browsable(false)]
        public override bool RecordDeleted { get; set; }

        [System.ComponentModel.Browsable(false)]
        public override bool FormDataChanged
        {
            get { return false; }
        }

        /// <summary>
        /// Click handler of _buttonExportData. Init checks one radio button, and buttons in one
        /// group exclude each other, so one branch below runs. The message and Close come only
        /// after that export returns without an exception.
        /// </summary>
        private void buttonExportData(object sender, EventArgs e)
        {
            MDI.ShowProgressBar(() =>
            {
                try
                {
                    // Only the folder of the chosen pg_dump path is used. The command always runs
                    // "pg_dump.exe" from that folder, whatever the file is named.
                    string sDirDlls = _textBoxPgDump.Text.Substring(0, _textBoxPgDump.Text.LastIndexOfAny(new[] { '\\', '/' }));

                    // The control values are read here and passed down as plain arguments, so the
                    // export methods never touch the form's controls.
                    bool ignoreMetaFilesData = _ignoreMetaFilesDataCheckBox.Checked;

                    if (_radioButtonExportDatabase.Checked)
                    {
                        // MetaAppVersion is a static property. If it is null, string concatenation
                        // turns it into an empty string, and the header reads "version []".
                        ExportDatabase(_textLocation.Text, sDirDlls, _checkBoxLogs.Checked, MetaAppVersion, ignoreMetaFilesData);
                    }
                    else if (_radioButtonMetaDataAppStructData.Checked)
                    {
                        ExportMetaAppWithData(_textLocation.Text, sDirDlls, _checkBoxLogs.Checked, MetaAppVersion, ignoreMetaFilesData);
                    }
                    else if (_radioButtonMetaTableStructureData.Checked)
                    {
                        ExportMetaApp(_textLocation.Text, sDirDlls, _checkBoxLogs.Checked, MetaAppVersion, ignoreMetaFilesData);
                    }

                    // Close goes through MainGuiThreadSafeExecution because this code runs inside
                    // the ShowProgressBar callback and not directly in the click handler.
                    MDI.ShowMessageBox("Database export is completed", "MetaExporter", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    MDI.MainGuiThreadSafeExecution(() =>
                    {
                        Close();
                    });

                }
                catch (Exception ex)
                {
                    // Any failure, including a pg_dump error, is rethrown with only the inner
                    // message kept.
                    throw new Exception("An unknown error occured while trying to perform the database backup/restore operation.\n\n" +
                                        "Exception: " + ex.Message);
                }
            });
        }

        /// <summary>
        /// Builds a script that clears and reloads the meta tables, recreates the app tables and
        /// restores constraints. All four dumps pass bRemGlobalVar true, so only the part of each
        /// dump from its first object header onward is appended, and the file does not repeat a
        /// pg_dump preamble between sections.
        /// </summary>
        public void ExportMetaAppWithData(string fileOut, string dirDlls, bool bLog, string strMetaAppVersion, bool ignoreMetaFilesData)
        {

            try
            {
                // The connection is checked before anything is written, so a missing connection
                // leaves an existing file at fileOut untouched.
                if (!nsDB.DB.IsConnected)
                    throw new Exception("Chýba pripojenie na databázu!\n\n");

                // WriteAllText overwrites any file at fileOut. Every later step only appends, so
                // the header is always the first line.
                File.WriteAllText(fileOut, "-- SCRIPT generated by MetaApp version [" + strMetaAppVersion + "], time: " + DateTime.Now.ToString("dd.MM.yyyy HH:mm.ss") + ".\n", Common.DefaultEncoding);
                File.AppendAllText(fileOut, "-- Export options: Application meta-data and data\n", Common.DefaultEncoding);
                File.AppendAllText(fileOut, "-- Database name: " + nsDB.DB.DbName + "\n\n\n", Common.DefaultEncoding);
                // The target tables are cleared and the constraints are removed before any data is
                // inserted, so rows can load in any order. The matching ADD_CONSTRAINTS call is
                // appended as the very last statement.
                File.AppendAllText(fileOut, @"
						DELETE from META_ELEMENT;
						DELETE from META_KEY;
						DELETE from META_EGK_TYPE;
						DELETE from APP_ACCESS_TYPE;
						DELETE from META_DUMMY_TABLE;
						--DELETE from APP_USER;

						SELECT databases.REMOVE_CONSTRAINTS_BEFORE_APP_DEPLOYMENT(current_schema);

", Common.DefaultEncoding);

                // System tables and their sequences are written as data only. The app tables below
                // are written with --create, so the script also builds them.
                PgDumpToFile(PGDumpSettings.DataOnly, bLog, nsDB.DB.GetColumnValues("META_SYSTEM_TABLES_TO_SAVE_VIEW", "TABLE_NAME"), fileOut, dirDlls, true, ignoreMetaFilesData);
                PgDumpToFile(PGDumpSettings.DataOnly, bLog, nsDB.DB.GetColumnValues("META_SYSTEM_TABLES_TO_SAVE_VIEW", "SEQUENCE_NAME"), fileOut, dirDlls, true, ignoreMetaFilesData);

                PgDumpToFile(PGDumpSettings.CreateCmdsAndData, bLog, nsDB.DB.GetColumnValues("META_APPS_TABLES_VIEW", "TABLE_NAME"), fileOut, dirDlls, true, ignoreMetaFilesData);
                // Only sequences whose column has no default are dumped here.
                PgDumpToFile(PGDumpSettings.CreateCmdsAndData, bLog, nsDB.DB.GetColumnValues("META_APPS_TABLES_VIEW", "SEQUENCE_NAME", "COLUMN_DEFAULT IS NULL"), fileOut, dirDlls, true, ignoreMetaFilesData);

                // This append passes no encoding, so File.AppendAllText writes UTF-8 here.
                File.AppendAllText(fileOut, @"



					SELECT databases.ADD_CONSTRAINTS_AFTER_APP_DEPLOYMENT(current_schema);");

            }
            catch (Exception ex)
            {
                // buttonExportData wraps this exception again, so the message shown carries both
                // prefixes followed by the original text.
                throw new Exception("Chyba pri exporte databazy.\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Builds a meta-data-only script: it deletes the meta rows and APP_USER, then reloads the
        /// system tables as data only. Unlike ExportMetaAppWithData it dumps no app tables and
        /// calls neither constraint function.
        /// </summary>
        public void ExportMetaApp(string fileOut, string dirDlls, bool bLog, string strMetaAppVersion, bool ignoreMetaFilesData)
        {

            try
            {
                if (!nsDB.DB.IsConnected)
                    throw new Exception("Chýba pripojenie na databázu!\n\n");

                File.WriteAllText(fileOut, "-- SCRIPT generated by MetaApp version [" + strMetaAppVersion + "], time: " + DateTime.Now.ToString("dd.MM.yyyy HH:mm.ss") + ".\n", Common.DefaultEncoding);
                File.AppendAllText(fileOut, "-- Export options: meta data only\n", Common.DefaultEncoding);
                File.AppendAllText(fileOut, "-- Database name: " + nsDB.DB.DbName + "\n\n\n", Common.DefaultEncoding);
                File.AppendAllText(fileOut, @"
						DELETE from MELE_ELEMENTS;
						DELETE from META_ELEMENT;
						DELETE from META_KEY;
						DELETE from META_EGK_TYPE;
						DELETE from APP_ACCESS_TYPE;
						DELETE from META_DUMMY_TABLE;
						DELETE from APP_USER;

						COMMIT;

", Common.DefaultEncoding);

                // The names are copied into lists so that entries can be removed before the dump.
                // The two lists are filtered separately, and each table removal has a matching
                // sequence removal.
                var systemTables = nsDB.DB.GetColumnValues("META_SYSTEM_TABLES_TO_SAVE_VIEW", "TABLE_NAME").ToList();
                var systemTablesSequences = nsDB.DB.GetColumnValues("META_SYSTEM_TABLES_TO_SAVE_VIEW", "SEQUENCE_NAME").ToList();

                // Which table is left out depends on the DB model version: APP_NOTIFICATION from
                // 2.00 on, APP_EMAIL below that. List.Remove drops the first match and does
                // nothing if the name is absent.
                if (AppData.AppSettings.IsDBModelVersionOrHigher("2.00"))
                {
                    systemTables.Remove("APP_NOTIFICATION");
                    systemTablesSequences.Remove("APP_NOTIFICATION_NOTIFICATIONID");
                }
                else
                {
                    systemTables.Remove("APP_EMAIL");
                    systemTablesSequences.Remove("APP_EMAIL_EMAILID");
                }

                // Users and file rows are not exported in this mode. The script above deletes
                // APP_USER instead.
                systemTables.Remove("APP_USER");
                systemTables.Remove("DALE_USERS");
                systemTables.Remove("META_FILE");


                systemTablesSequences.Remove("APP_USER_USERID");
                systemTablesSequences.Remove("DALE_USERS_ID");
                systemTablesSequences.Remove("META_FILE_FILEID");

                // If the removals leave a list empty, PgDumpToFile writes nothing for it, because
                // the mode is not Database.
                PgDumpToFile(PGDumpSettings.DataOnly, bLog, systemTables.ToArray(), fileOut, dirDlls, true, ignoreMetaFilesData);
                PgDumpToFile(PGDumpSettings.DataOnly, bLog, systemTablesSequences.ToArray(), fileOut, dirDlls, true, ignoreMetaFilesData);

                // The self-referencing foreign keys on APP_USER and META_ELEMENT_STATIC_VIEW are
                // added after the data is loaded.
                File.AppendAllText(fileOut, @"



					ALTER TABLE APP_USER
					ADD CONSTRAINT APP_USER_USER_U1_FK FOREIGN KEY (CREATEDBYFK)
					REFERENCES APP_USER (USERID);

					ALTER TABLE APP_USER
					ADD CONSTRAINT APP_USER_USER_U2_FK FOREIGN KEY (CHANGEDBYFK)
					REFERENCES APP_USER (USERID);

					ALTER TABLE META_ELEMENT_STATIC_VIEW
					ADD CONSTRAINT META_ELEMENT_SV_PARENT_FK FOREIGN KEY (PARENTELEMENTFK)
					REFERENCES META_ELEMENT_STATIC_VIEW (ELEMENTID);

					ALTER TABLE META_ELEMENT_STATIC_VIEW
					ADD CONSTRAINT META_ELEMENT_SV_REFELEM_FK FOREIGN KEY (REFELEMENTFK)
					REFERENCES META_ELEMENT_STATIC_VIEW (ELEMENTID);

					COMMIT;
					ANALYZE;
					COMMIT;");
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri exporte databazy.\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Static, so it can run without a form instance. It makes one dump of the whole
        /// login-named schema: the null table list is allowed only because the mode is Database.
        /// bRemGlobalVar is false, so pg_dump's SET preamble stays in, since no other dump follows
        /// it.
        /// </summary>
        public static void ExportDatabase(string fileOut, string dirDlls, bool bLog, string strMetaAppVersion, bool ignoreMetaFilesData)
        {
            try
            {
                if (!nsDB.DB.IsConnected)
                    throw new Exception("Chýba pripojenie na databázu!\n\n");

                File.WriteAllText(fileOut, "-- SCRIPT generated by MetaApp version [" + strMetaAppVersion + "], time: " + DateTime.Now.ToString("dd.MM.yyyy HH:mm.ss") + ".\n", Common.DefaultEncoding);
                File.AppendAllText(fileOut, "-- Export options: Whole database\n", Common.DefaultEncoding);
                File.AppendAllText(fileOut, "-- Database name: " + nsDB.DB.DbName + "\n\n\n", Common.DefaultEncoding);

                PgDumpToFile(PGDumpSettings.Database, bLog, null, fileOut, dirDlls, false, ignoreMetaFilesData);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri exporte databazy.\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Keeps every line from the first object header onward and drops the SET and configuration
        /// preamble that pg_dump writes before it. When a script is built from several dumps, this
        /// keeps the preamble from repeating in the middle of the file.
        /// </summary>
        private static string[] RemoveGlobalVariableSettingAndMetaConstants(string[] sqlLines)
        {
            // Example: for the lines "SET x = 0;", "", "-- Name: t; Type: TABLE" and "CREATE TABLE
            // t ...", the first two are dropped and the last two are returned.
            bool bStart = false;
            List<string> lRet = new List<string>();
            foreach (string s in sqlLines)
            {
                // Once a header is seen, bStart stays true and every later line is kept. A header
                // is a line whose first 9 characters contain "-- Name:" (for example "-- Name:
                // meta_key; Type: TABLE"), or whose first 17 characters are "-- Data for Name:".
                // If no header is found, the result is empty.
                if (bStart || ((s.Length > 10 && s.Substring(0, 9).Contains("-- Name:")) || (s.Length > 17 && s.Substring(0, 17).Contains("-- Data for Name:"))))
                    bStart = true;
                if (bStart)
                    lRet.Add(s);
            }
            return lRet.ToArray();
        }



        /// <summary>
        /// Appends one pg_dump run to fileOutput. The temp dump is written in the same folder as
        /// the script.
        /// </summary>
        private static void PgDumpToFile(PGDumpSettings settings, bool bLog, string[] lTableNames, string fileOutput, string dirDll, bool bRemGlobalVar, bool ignoreMetaFilesData)
        {
            // An empty or null table list is skipped, except in Database mode. Without -t, pg_dump
            // would dump the whole schema and not the intended subset.
            if (((lTableNames != null) && (lTableNames.Length > 0)) || settings == PGDumpSettings.Database)
            {
                // The folder is the part of the path before the last backslash or slash. A path without either
                // makes Substring throw.
                string dirOut = fileOutput.Substring(0, fileOutput.LastIndexOfAny(new[] { '\\', '/' }));
                // PgDump throws on any stderr text, so a failed dump leaves the script with its
                // header and whatever earlier sections were already appended.
                string[] output = PgDump(settings, bLog, lTableNames, dirOut, dirDll, ignoreMetaFilesData);
                if (bRemGlobalVar)
                    output = RemoveGlobalVariableSettingAndMetaConstants(output);

                // AppendAllLines ends every line with a newline, so the next literal block or dump
                // starts on a fresh line.
                File.AppendAllLines(fileOutput, output, Common.DefaultEncoding);
            }
        }

        /// <summary>
        /// Runs pg_dump once and returns its plain SQL output as lines. sDirOutput holds the temp
        /// file and the optional log. sDirDll becomes the working directory, where pg_dump.exe is
        /// found.
        /// </summary>
        public static string[] PgDump(PGDumpSettings settings, bool bLog, string[] lTableNames, string sDirOutput, string sDirDll, bool ignoreMetaFilesData)
        {

            string sErr = "";

            // pg_dump reads PGPASSWORD from its environment. cmd.exe and pg_dump inherit this
            // process's environment, so no password prompt appears in the hidden console.
            Environment.SetEnvironmentVariable("PGPASSWORD", nsDB.DB.Password);

            string sFileName = sDirOutput + "\\temp_sql_dump_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".sql";

            // The dump is limited with -n to the schema that has the same name as the login. The
            // same rule is used by the drop in _buttonDropAll_Click. The temp file name changes
            // only once per second, and it is placed next to the target script.
            string strCmd = "pg_dump.exe -h " + QuoteArgument(nsDB.DB.ServerName) + " -U " + QuoteArgument(nsDB.DB.Login) + " -p " + QuoteArgument(nsDB.DB.Port) + " -n " + QuoteArgument(nsDB.DB.Login) + " -f \"" + sFileName + "\"";

            // The output is a plain SQL file (-F p) encoded as UTF8, and it is read back below as
            // text lines. The data of app_log is always left out.
            strCmd += " -F p";
            strCmd += " -E UTF8";
            strCmd += " --exclude-table-data app_log";
            // --exclude-table-data keeps the meta_file table definition in the dump and leaves out
            // only its rows.
            if (ignoreMetaFilesData)
                strCmd += " --exclude-table-data meta_file";

            // PGDumpSettings.Database adds no switch, so it gives both schema and data. DataOnly
            // adds -a, which writes data only with no CREATE statements.
            switch (settings)
            {
                case PGDumpSettings.DataOnly:
                    strCmd += " -a";
                    break;
                case PGDumpSettings.CreateCmdsAndData:
                    strCmd += " --create";
                    break;
            }

            // Each -t limits the dump to the named table or sequence. With no -t, the whole schema
            // is dumped.
            if (lTableNames != null && lTableNames.Length > 0)
                foreach (string sTmp in lTableNames)
                    strCmd += " -t " + QuoteArgument(sTmp);

            // The database name goes last, after all options, as pg_dump's positional argument.
            strCmd += " " + QuoteArgument(nsDB.DB.DbName);

            // When logging is on, stderr is appended to dbs_dump_log.txt in the output folder.
            // pg_dump messages then do not reach StandardError and do not raise the exception
            // below.
            if (bLog)
                strCmd += " 2>>\"" + sDirOutput + "\\dbs_dump_log.txt\"";

            // The command runs through cmd.exe so that the 2>> redirection works. Because
            // WorkingDirectory is sDirDll, the bare "pg_dump.exe" is looked up in that folder
            // first.
            var psi = new System.Diagnostics.ProcessStartInfo("cmd.exe", "/c " + strCmd);
            psi.RedirectStandardError = true;
            psi.CreateNoWindow = true;
            // UseShellExecute must be false for stream redirection to work. CreateNoWindow hides
            // the cmd.exe console.
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.WorkingDirectory = sDirDll;

            var process = new System.Diagnostics.Process();
            process.EnableRaisingEvents = true;
            process.StartInfo = psi;
            process.Start();

            // ReadToEnd blocks until the stderr pipe closes, which normally happens when pg_dump
            // and cmd.exe end, so this loop usually makes one pass. Any stderr text, including a
            // warning, throws.
            while (!process.HasExited)
            {
                sErr = process.StandardError.ReadToEnd();
                if (!sErr.Equals(string.Empty))
                    throw new Exception("The operation could not be completed, following error occured:" + Environment.NewLine + Environment.NewLine + sErr);

                System.Threading.Thread.Sleep(1000);
            }

            // WaitForExit makes sure the process has ended before the temp file is read.
            process.WaitForExit();

            sErr = process.StandardError.ReadToEnd();
            if (!sErr.Equals(string.Empty))
                throw new Exception("The operation could not be completed, following error occured:" + Environment.NewLine + Environment.NewLine + sErr);

            // Close releases the process handle. The dump has finished by this point.
            process.Close();

            // The temp dump is read whole and then deleted. The caller appends these lines to the
            // real script.
            string[] sRes = File.ReadAllLines(sFileName);
            File.Delete(sFileName);

            return sRes;
        }

        /// <summary>
        /// Double quotes in the value are removed and the result is wrapped in quotes. For example,
        /// ab"c d becomes "abc d". A null value becomes "".
        /// </summary>
        private static string QuoteArgument(object value)
        {
            return "\"" + Convert.ToString(value).Replace("\"", "") + "\"";
        }


        /// <summary>
        /// Click handler of _buttonBrowseSaveAs. The dialog opens with the current path.
        /// AddExtension appends .sql when the chosen name has no extension.
        /// </summary>
        private void _buttonBrowseSaveAs_Click(object sender, EventArgs e)
        {
            var sd = new SaveFileDialog();
            sd.FileName = _textLocation.Text;
            sd.AddExtension = true;
            sd.DefaultExt = "sql";
            sd.Filter = "SQL script (*.sql)|*.sql";

            // The text box changes only on OK, so a cancelled dialog keeps the previous path and
            // its metaapp_ or database_ prefix.
            if (MDI.MdiShowDialog(sd) == DialogResult.OK)
                _textLocation.Text = sd.FileName;
        }

        private void buttonBrowsePgDump_Click(object sender, EventArgs e)
        {
            var sd = new OpenFileDialog();
            sd.FileName = _textBoxPgDump.Text;
            sd.DefaultExt = "exe";
            sd.Filter = "EXE program (*.exe)|*.exe";

            if (MDI.MdiShowDialog(sd) == DialogResult.OK)
                _textBoxPgDump.Text = sd.FileName;
        }

        private void _buttonDropAll_Click(object sender, EventArgs e)
        {

            // Any answer except Yes, including closing the box, returns before the progress bar
            // starts and drops nothing.
            if (MDI.ShowMessageBox("Warning! You are goinig to DROP the whole SCHEMA!\n\nAre you sure you want to continue?",
                "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                return;

            MDI.ShowProgressBar(() =>
            {
                try
                {
                    // Drops the schema named by the login together with everything in it, through
                    // CASCADE. It runs only after the Yes answer above.
                    nsDB.DB.ExecuteSql(String.Format("drop schema {0} cascade", nsDB.DB.LoginWithQuotes));

                    // Like the export handler, this shows its message and closes the form only
                    // when ExecuteSql returns without an exception.
                    MDI.ShowMessageBox("Dropping data is completed", "MetaExporter", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    MDI.MainGuiThreadSafeExecution(() =>
                    {
                        Close();
                    });
                }
                catch (Exception ex)
                {
                    // Only the inner message is kept, after two blank lines.
                    throw new Exception("\n\n" + ex.Message);
                }
            });
        }

        /// <summary>
        /// Escape closes the form, but the key is still passed to the base handler.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            try
            {
                // Only Escape is handled here. Every key, Escape included, still reaches
                // base.ProcessCmdKey.
                if (keyData == (Keys.Escape))
                {
                    MDI.MainGuiThreadSafeExecution(() =>
                    {
                        Close();
                    });
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri spracovávaní stlačenia klávesy\n\n" + ex.Message);
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void _radioButtonExportDatabase_CheckedChanged(object sender, EventArgs e)
        {
            // fileName keeps its leading backslash or slash, so joining the two parts again gives the full
            // path. For example, C:\x\metaapp_a.sql becomes C:\x\database_a.sql.
            string fileLocation = _textLocation.Text.Substring(0, _textLocation.Text.LastIndexOfAny(new[] { '\\', '/' }));
            string fileName = _textLocation.Text.Replace(fileLocation, "");

            _textLocation.Text = fileLocation + fileName.Replace(@"metaapp_", @"database_");
        }

        private void _radioButtonMetaDataAppStructData_CheckedChanged(object sender, EventArgs e)
        {
            // Example: C:\x\database_a.sql becomes C:\x\metaapp_a.sql. A path with no backslash or
            // slash makes LastIndexOfAny return -1, and Substring throws.
            string fileLocation = _textLocation.Text.Substring(0, _textLocation.Text.LastIndexOfAny(new[] { '\\', '/' }));
            string fileName = _textLocation.Text.Replace(fileLocation, "");

            _textLocation.Text = fileLocation + fileName.Replace(@"database_", @"metaapp_");
        }

        private void _radioButtonMetaDataOnly_CheckedChanged(object sender, EventArgs e)
        {
            // Meta-only export uses the same metaapp_ prefix as the metadata-with-data option.
            _radioButtonMetaDataAppStructData_CheckedChanged(sender, e);
        }


        #region Windows Forms Designer generated code
        /// <summary>
        /// Disposal is marshalled to the GUI thread, because the form may be closed from the
        /// progress-bar worker.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            MDI.MainGuiThreadSafeExecution(() =>
            {
                if (disposing && (this.components != null))                
                    this.components.Dispose();

                base.Dispose(disposing);
            });
        }

        /// <summary>
        /// Creates the controls and wires the Click and CheckedChanged handlers. The meta-files
        /// checkbox is set Checked twice and ends unchecked, because the last assignment wins. No
        /// radio button starts checked, so Init has to check one.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormExporter));
            this._buttonExportData = new System.Windows.Forms.Button();
            this._labelSaveAs = new System.Windows.Forms.Label();
            this._textLocation = new System.Windows.Forms.TextBox();
            this._buttonBrowseSaveAs = new System.Windows.Forms.Button();
            this._groupBoxInclude = new System.Windows.Forms.GroupBox();
            this._radioButtonMetaTableStructureData = new System.Windows.Forms.RadioButton();
            this._radioButtonMetaDataAppStructData = new System.Windows.Forms.RadioButton();
            this._radioButtonExportDatabase = new System.Windows.Forms.RadioButton();
            this._checkBoxLogs = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this._textBoxPgDump = new System.Windows.Forms.TextBox();
            this.buttonBrowsePgDump = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._labelApplication = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this._labelUser = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this._labelDbName = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this._labelDbServer = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._ignoreMetaFilesDataCheckBox = new System.Windows.Forms.CheckBox();
            this._groupBoxInclude.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _buttonExportData
            // 
            this._buttonExportData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonExportData.Location = new System.Drawing.Point(307, 195);
            this._buttonExportData.Name = "_buttonExportData";
            this._buttonExportData.Size = new System.Drawing.Size(134, 112);
            this._buttonExportData.TabIndex = 0;
            this._buttonExportData.Text = "Export";
            this._buttonExportData.UseVisualStyleBackColor = true;
            this._buttonExportData.Click += new System.EventHandler(this.buttonExportData);
            // 
            // _labelSaveAs
            // 
            this._labelSaveAs.AutoSize = true;
            this._labelSaveAs.Location = new System.Drawing.Point(9, 124);
            this._labelSaveAs.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this._labelSaveAs.Name = "_labelSaveAs";
            this._labelSaveAs.Size = new System.Drawing.Size(50, 13);
            this._labelSaveAs.TabIndex = 1;
            this._labelSaveAs.Text = "Save As:";
            // 
            // _textLocation
            // 
            this._textLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._textLocation.Location = new System.Drawing.Point(63, 121);
            this._textLocation.Margin = new System.Windows.Forms.Padding(2);
            this._textLocation.Name = "_textLocation";
            this._textLocation.Size = new System.Drawing.Size(315, 20);
            this._textLocation.TabIndex = 2;
            // 
            // _buttonBrowseSaveAs
            // 
            this._buttonBrowseSaveAs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonBrowseSaveAs.Location = new System.Drawing.Point(382, 121);
            this._buttonBrowseSaveAs.Margin = new System.Windows.Forms.Padding(2);
            this._buttonBrowseSaveAs.Name = "_buttonBrowseSaveAs";
            this._buttonBrowseSaveAs.Size = new System.Drawing.Size(56, 19);
            this._buttonBrowseSaveAs.TabIndex = 3;
            this._buttonBrowseSaveAs.Text = "Browse";
            this._buttonBrowseSaveAs.UseVisualStyleBackColor = true;
            this._buttonBrowseSaveAs.Click += new System.EventHandler(this._buttonBrowseSaveAs_Click);
            // 
            // _groupBoxInclude
            // 
            this._groupBoxInclude.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._groupBoxInclude.Controls.Add(this._ignoreMetaFilesDataCheckBox);
            this._groupBoxInclude.Controls.Add(this._radioButtonMetaTableStructureData);
            this._groupBoxInclude.Controls.Add(this._radioButtonMetaDataAppStructData);
            this._groupBoxInclude.Controls.Add(this._radioButtonExportDatabase);
            this._groupBoxInclude.Location = new System.Drawing.Point(12, 195);
            this._groupBoxInclude.Name = "_groupBoxInclude";
            this._groupBoxInclude.Size = new System.Drawing.Size(289, 112);
            this._groupBoxInclude.TabIndex = 9;
            this._groupBoxInclude.TabStop = false;
            this._groupBoxInclude.Text = "What to export";
            // 
            // _radioButtonMetaTableStructureData
            // 
            this._radioButtonMetaTableStructureData.AutoSize = true;
            this._radioButtonMetaTableStructureData.Location = new System.Drawing.Point(6, 65);
            this._radioButtonMetaTableStructureData.Name = "_radioButtonMetaTableStructureData";
            this._radioButtonMetaTableStructureData.Size = new System.Drawing.Size(164, 17);
            this._radioButtonMetaTableStructureData.TabIndex = 19;
            this._radioButtonMetaTableStructureData.TabStop = true;
            this._radioButtonMetaTableStructureData.Text = "Meta-table structure and data";
            this._radioButtonMetaTableStructureData.UseVisualStyleBackColor = true;
            this._radioButtonMetaTableStructureData.CheckedChanged += new System.EventHandler(this._radioButtonMetaDataOnly_CheckedChanged);
            // 
            // _radioButtonMetaDataAppStructData
            // 
            this._radioButtonMetaDataAppStructData.AutoSize = true;
            this._radioButtonMetaDataAppStructData.Location = new System.Drawing.Point(6, 42);
            this._radioButtonMetaDataAppStructData.Name = "_radioButtonMetaDataAppStructData";
            this._radioButtonMetaDataAppStructData.Size = new System.Drawing.Size(190, 17);
            this._radioButtonMetaDataAppStructData.TabIndex = 18;
            this._radioButtonMetaDataAppStructData.TabStop = true;
            this._radioButtonMetaDataAppStructData.Text = "Meta-data + app tables + user data";
            this._radioButtonMetaDataAppStructData.UseVisualStyleBackColor = true;
            this._radioButtonMetaDataAppStructData.CheckedChanged += new System.EventHandler(this._radioButtonMetaDataAppStructData_CheckedChanged);
            // 
            // _radioButtonExportDatabase
            // 
            this._radioButtonExportDatabase.AutoSize = true;
            this._radioButtonExportDatabase.Location = new System.Drawing.Point(6, 19);
            this._radioButtonExportDatabase.Name = "_radioButtonExportDatabase";
            this._radioButtonExportDatabase.Size = new System.Drawing.Size(104, 17);
            this._radioButtonExportDatabase.TabIndex = 16;
            this._radioButtonExportDatabase.Text = "Backup Schema";
            this._radioButtonExportDatabase.UseVisualStyleBackColor = true;
            this._radioButtonExportDatabase.CheckedChanged += new System.EventHandler(this._radioButtonExportDatabase_CheckedChanged);
            // 
            // _checkBoxLogs
            // 
            this._checkBoxLogs.AutoSize = true;
            this._checkBoxLogs.Location = new System.Drawing.Point(63, 172);
            this._checkBoxLogs.Name = "_checkBoxLogs";
            this._checkBoxLogs.Size = new System.Drawing.Size(283, 17);
            this._checkBoxLogs.TabIndex = 9;
            this._checkBoxLogs.Text = "Log errors and warnings to TXT file (dbs_dump_log.txt)";
            this._checkBoxLogs.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 149);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(54, 13);
            this.label1.TabIndex = 11;
            this.label1.Text = "pg_dump:";
            // 
            // _textBoxPgDump
            // 
            this._textBoxPgDump.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._textBoxPgDump.Location = new System.Drawing.Point(63, 146);
            this._textBoxPgDump.Name = "_textBoxPgDump";
            this._textBoxPgDump.Size = new System.Drawing.Size(315, 20);
            this._textBoxPgDump.TabIndex = 12;
            // 
            // buttonBrowsePgDump
            // 
            this.buttonBrowsePgDump.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBrowsePgDump.Location = new System.Drawing.Point(382, 146);
            this.buttonBrowsePgDump.Margin = new System.Windows.Forms.Padding(2);
            this.buttonBrowsePgDump.Name = "buttonBrowsePgDump";
            this.buttonBrowsePgDump.Size = new System.Drawing.Size(56, 19);
            this.buttonBrowsePgDump.TabIndex = 13;
            this.buttonBrowsePgDump.Text = "Browse";
            this.buttonBrowsePgDump.UseVisualStyleBackColor = true;
            this.buttonBrowsePgDump.Click += new System.EventHandler(this.buttonBrowsePgDump_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this._labelApplication);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this._labelUser);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this._labelDbName);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this._labelDbServer);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new System.Drawing.Point(7, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(432, 101);
            this.groupBox1.TabIndex = 20;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Database Connection";
            // 
            // _labelApplication
            // 
            this._labelApplication.AutoSize = true;
            this._labelApplication.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._labelApplication.Location = new System.Drawing.Point(76, 76);
            this._labelApplication.Name = "_labelApplication";
            this._labelApplication.Size = new System.Drawing.Size(57, 20);
            this._labelApplication.TabIndex = 27;
            this._labelApplication.Text = "label3";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 81);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(62, 13);
            this.label5.TabIndex = 26;
            this.label5.Text = "Application:";
            // 
            // _labelUser
            // 
            this._labelUser.AutoSize = true;
            this._labelUser.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._labelUser.Location = new System.Drawing.Point(76, 56);
            this._labelUser.Name = "_labelUser";
            this._labelUser.Size = new System.Drawing.Size(57, 20);
            this._labelUser.TabIndex = 25;
            this._labelUser.Text = "label3";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(36, 61);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(32, 13);
            this.label4.TabIndex = 24;
            this.label4.Text = "User:";
            // 
            // _labelDbName
            // 
            this._labelDbName.AutoSize = true;
            this._labelDbName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._labelDbName.Location = new System.Drawing.Point(76, 36);
            this._labelDbName.Name = "_labelDbName";
            this._labelDbName.Size = new System.Drawing.Size(57, 20);
            this._labelDbName.TabIndex = 23;
            this._labelDbName.Text = "label3";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(11, 41);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 13);
            this.label3.TabIndex = 22;
            this.label3.Text = "DB Name:";
            // 
            // _labelDbServer
            // 
            this._labelDbServer.AutoSize = true;
            this._labelDbServer.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._labelDbServer.Location = new System.Drawing.Point(76, 16);
            this._labelDbServer.Name = "_labelDbServer";
            this._labelDbServer.Size = new System.Drawing.Size(57, 20);
            this._labelDbServer.TabIndex = 21;
            this._labelDbServer.Text = "label3";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 21);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(59, 13);
            this.label2.TabIndex = 20;
            this.label2.Text = "DB Server:";
            // 
            // _ignoreMetaFilesDataCheckBox
            // 
            this._ignoreMetaFilesDataCheckBox.AutoSize = true;
            this._ignoreMetaFilesDataCheckBox.Checked = true;
            this._ignoreMetaFilesDataCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this._ignoreMetaFilesDataCheckBox.Location = new System.Drawing.Point(6, 89);
            this._ignoreMetaFilesDataCheckBox.Name = "_ignoreMetaFilesDataCheckBox";
            this._ignoreMetaFilesDataCheckBox.Size = new System.Drawing.Size(131, 17);
            this._ignoreMetaFilesDataCheckBox.TabIndex = 20;
            this._ignoreMetaFilesDataCheckBox.Text = "Ignore Meta Files data";
            this._ignoreMetaFilesDataCheckBox.UseVisualStyleBackColor = true;
            this._ignoreMetaFilesDataCheckBox.Checked = false;
            // 
            // FormExporter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(445, 319);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._checkBoxLogs);
            this.Controls.Add(this.buttonBrowsePgDump);
            this.Controls.Add(this._textBoxPgDump);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._groupBoxInclude);
            this.Controls.Add(this._buttonBrowseSaveAs);
            this.Controls.Add(this._textLocation);
            this.Controls.Add(this._labelSaveAs);
            this.Controls.Add(this._buttonExportData);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormExporter";
            this.Text = "DBExporter [0.05]";
            this._groupBoxInclude.ResumeLayout(false);
            this._groupBoxInclude.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// components is never assigned in InitializeComponent, so the null check in Dispose skips
        /// it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button _buttonExportData;
        private System.Windows.Forms.Label _labelSaveAs;
        private System.Windows.Forms.TextBox _textLocation;
        private System.Windows.Forms.Button _buttonBrowseSaveAs;
        private System.Windows.Forms.GroupBox _groupBoxInclude;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox _textBoxPgDump;
        private System.Windows.Forms.Button buttonBrowsePgDump;
        private System.Windows.Forms.CheckBox _checkBoxLogs;
        /// <summary>
        /// The three radio buttons choose the branch in buttonExportData. Their CheckedChanged
        /// handlers also switch the file name prefix between database_ and metaapp_.
        /// </summary>
        private System.Windows.Forms.RadioButton _radioButtonExportDatabase;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label _labelUser;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label _labelDbName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label _labelDbServer;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.RadioButton _radioButtonMetaDataAppStructData;
        private System.Windows.Forms.Label _labelApplication;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.RadioButton _radioButtonMetaTableStructureData;
        private System.Windows.Forms.CheckBox _ignoreMetaFilesDataCheckBox;
        #endregion
    }
}
