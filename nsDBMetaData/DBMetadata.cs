using nsDB;

namespace nsDBMetaData
{
    /// <summary>
    /// Class encapsulates methods for managing meta-data in the database.
    /// </summary>
    public class DBMetaData
    {
        /// <summary>
        /// True if meta-data editor has been deployed in database.
        /// </summary>
        public static bool IsMetaDataEditorInDB
        {
            get
            {
                try
                {
                    object firstElementId = DB.GetFirstValueFromSql(string.Format(
                    @"SELECT elementid from {0}.meta_element order by elementid asc limit 1", DB.LoginWithQuotes)
                    );
                    // Installed means the lowest elementid is below -2. An empty table yields null
                    // and reports false. A non-int elementid fails the cast and surfaces as the
                    // wrapped exception below.
                    if (firstElementId != null && (int)firstElementId < -2)
                        return true;
                    else
                        return false;
                }
                catch (System.Exception e)
                {
                    throw new System.Exception("Chyba pri zisťovaní, či je zavedení MetaDataEditor.\n\n" + e.Message);
                }
            }
        }


        public static bool IsElementInDB(int elementId)
        {
            // Unlike the other members, errors here are not wrapped and propagate as thrown by DB.
            object firstElementId = DB.GetFirstValueFromSql(string.Format(@"
                SELECT elementid 
                  FROM {0}.meta_element 
                 WHERE validto is null 
                   AND elementid = '{1}'
				", DB.LoginWithQuotes, elementId)
            );
            // Both a missing row and a NULL elementid count as absent. Only rows with validto null
            // are considered, so closed versions of an element are ignored.
            if (firstElementId == null || firstElementId == System.DBNull.Value)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Deploys meta-data editor objects to database.
        /// Objects will be will be deployed to release-schema.
        /// </summary>
        public static void DeployMetaDataEditor()
        {
            try
            {
                DB.ExecuteSql(
                    nsDBMetaData.Properties.Resources.MetaDataEditor
                );
            }
            catch (System.Exception e)
            {
                throw new System.Exception("Chyba pri zavádzaní editora meta-dát.\n\n" + e.Message);
            }
        }

        /// <summary>
        /// Removes MetaDataEditor objects from database.
        /// Objects will be will be removed from release-schema AND from history-tables (if are there). 
        /// </summary>
        public static void RemoveMetaDataEditor()
        {
            try
            {
                DB.ExecuteSql(
                    nsDBMetaData.Properties.Resources.MetaDataEditor_Remove
                );
            }
            catch (System.Exception e)
            {
                throw new System.Exception("Chyba pri odstraňovaní editora meta-dát z databazy.\n\n" + e.Message);
            }
        }

        /// <summary>
        /// Inits database schemas needed for meta-data editor.
        /// </summary>
        public static void InitDatabase()
        {
            try
            {
                // DB.Login goes into a string literal, so quotes are doubled. LoginWithQuotes is
                // used instead where the login names a schema.
                DB.ExecuteSql(string.Format(@"SELECT databases.INIT_DATABASE('{0}')", EscapeLiteral(DB.Login)));
            }
            catch (System.Exception e)
            {
                throw new System.Exception("Chyba pri inicializovaní databazy.\n\n" + e.Message);
            }
        }

        /// <summary>
        /// Completely deletes and recreates all the schemas (release + meta) with their DDL.
        /// METADATA IN THE SCHEMAS RELEASE WILL BE TOTALLY WIPED OUT!!!
        /// </summary>
        public static void ReinitDatabase()
        {
            try
            {
                // Drops and recreates the release and meta schemas, so their metadata is lost.
                DB.ExecuteSql(@"SELECT databases.RECREATE_DATABASE(); COMMIT;");
            }
            catch (System.Exception e)
            {
                throw new System.Exception("Chyba pri inicializovaní databazy.\n\n" + e.Message);
            }
        }

        /// <summary>
        /// Compiles database meta-data,
        /// usage of PL/pgSQL function COMPILE_METADATA.
        /// </summary>
        public static void CompileMetaData()
        {
            try
            {
                // Constraints are lifted and committed before compiling, so compile_metadata runs
                // with them removed.
                DB.ExecuteSql(string.Format(@"SELECT databases.remove_constraints_before_app_deployment('{0}'); COMMIT;", EscapeLiteral(DB.Login)));
                
                DB.ExecuteSql(string.Format(@"SELECT * FROM {0}.compile_metadata(); COMMIT;", DB.LoginWithQuotes));
                // Reconnects after compiling, before the finally block restores constraints, so
                // the restore runs on the new connection.
                DB.ReconnectConnection(nsConstants.DBConstants.DefaultTimeout); // neskor ak by DB.logIn vylietala exceptiona, tak problem, lebo vsetky kriticke parametre su na nule...
            }
            catch (System.Exception e)
            {
                throw new System.Exception("Chyba pri volaní DB procedúry COMPILE_METADATA().\n\n" + e.Message);
            }
            finally
            {
                // Runs whether compile succeeded or failed, so constraints removed at the start
                // are restored either way. If this call throws, its exception replaces any
                // exception raised in the try block.
                DB.ExecuteSql(string.Format(@"SELECT databases.add_constraints_after_app_deployment('{0}'); COMMIT;", EscapeLiteral(DB.Login)));
            }
        }

        /// <summary>
        /// Escapes a value for use inside a single-quoted SQL string literal.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            // Doubles each single quote, e.g. O'Hara becomes O''Hara. Null passes through
            // unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
