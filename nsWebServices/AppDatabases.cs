using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;

using Npgsql;



namespace nsWebServices 
{
	public static class AppDatabases
	{
		/// <summary>
		/// Creates new database (schema) from script for application based on user login.
		/// <para>Database name is composition of user login and application name, so for each user and application combination new database (schema) is created.</para>
		/// <para>If customScript parameter is not set, application is taken from app_install_script_valid_view based on scriptId parameter.</para>
		/// </summary>
		/// <param name="serverName"> name of server. </param>
		/// <param name="port"> port. </param>
		/// <param name="centralDbName"> name of central databse ('central' usually). </param>
		/// <param name="creatorLogin"> login used for conenection to central databse. User that created a databse must have privileges for creation. </param>
		/// <param name="creatorPassword"> Password for creator login. </param>
		/// <param name="newDbPassword"> password of new database user. </param>
		/// <param name="newDbKey"> secret key for password encryption. </param>
		/// <param name="scriptId"> id of script in table app_install_script. </param>
		/// <param name="appAdminPassword"> Password for admin. </param>
		/// <param name="appUserLogin"> email. </param>
		/// <param name="appUserPassword"> pass. </param>
		/// <param name="appUserFirstName"> meno. </param>
		/// <param name="appUserLastName"> priezvisko. </param>
		/// <param name="skipIfAppUserLoginExists"> if user login already exists, nothing is created. </param>
		/// <param name="customApplicationName"> if is not null application name will be taken from this parameter and not from script. </param>
		/// <param name="customScript"> if is not null, this parameter is used instead of value from scriptId. </param>
		public static AppDatabasesCreationResultSet CreateApplicationInNewDatabaseForUser(
			string serverName, int port, string centralDbName, string creatorLogin, string creatorPassword, 
			string newDbPassword, string newDbKey, int scriptId, string appAdminPassword, 
			string appUserLogin, string appUserPassword, string appUserFirstName, string appUserLastName,
			bool skipIfAppUserLoginExists = true, string customApplicationName = null, string customScript = null)
		{
			bool originalMessageBoxAllowed = true;

			bool appNameUpdated = false;

			string scriptAppName = string.Empty;
			string scriptAppNameTemp = string.Empty;

			string newDbSchemaName = string.Empty;
			
			try
			{
				// A custom script that already mentions the login is rejected: the user would
				// exist in app_user, would not be inserted again, so no app_login row would be
				// made by the trigger and the user could not sign in.
				if (!nsCommon.Common.IsNullOrEmpty(customScript) && UserIsInScript(customScript, appUserLogin))
				{
					throw new Exception("Uzivateľ " + appUserLogin + " sa nachádza v skripte, a preto je pravdepodobné, že takýto uzívateľ už existuje.\\n\\n\r\n\t\t\t\t\t\t\t\t\t\t\t" +
															"Tým padom existuje v app_user a preto sa tam nepridá a to spôsobí, že sa cez trigger nepridá ani do app_login.\\n\r\n\t\t\t\t\t\t\t\t\t\t\t" +
															"Nebude existovať v app_login a nebude sa dať pod týmto užívateľom prihlásiť.");
				}
				else
				{
					// This method opens and closes the shared nsDB.DB connection itself, so an
					// open connection from elsewhere must be closed first or it would be replaced
					// and then closed.
					if (nsDB.DB.IsConnected)
					{
						throw new Exception("Pred vytváraním novej databázy je nutné ukončiť pripojenie na databázu");
					}

					if (!nsAppObjects.Access.IsEncryptionKeyValid(newDbKey))
					{
						throw new Exception("Neplatný kľúč šifrovania. Kľúč musí pozostávať z " + 24 + " znakov");
					}

					// The previous MessageBoxAllowed value is restored in the outer finally,
					// whatever path is taken.
					originalMessageBoxAllowed = nsDB.DB.MessageBoxAllowed;

					nsDB.DB.MessageBoxAllowed = false;

					nsDB.DB.CreateConnection(serverName, port, centralDbName, creatorLogin, creatorPassword, true, 1000);

					if (!nsDB.DB.IsConnected)
					{
						throw new Exception("Pripojenie na centrálnu databázu sa nepodarilo vytvoriť");
					}

					// Returns UserExists before any schema or script change, so nothing is created
					// for a known login.
					if (skipIfAppUserLoginExists)
					{
						if (Convert.ToBoolean(nsDB.DB.GetFirstValueFromSql("SELECT databases.user_exists(@username)", new NpgsqlParameter("username", appUserLogin))))
						{
							return new AppDatabasesCreationResultSet(nsEnums.AppDatabasesCreationResult.UserExists);
						}
					}

					if (nsCommon.Common.IsNullOrEmpty(customScript))
					{
						scriptAppName = (string)nsDB.DB.GetFirstValueFromSql("select appname from databases.app_install_script_valid_view where scriptid = @scriptid", new NpgsqlParameter("scriptid", scriptId));

						if (nsCommon.Common.IsNullOrEmpty(scriptAppName))
						{
							throw new Exception("Aplikácia s ID = " + scriptId + " neexistuje.");
						}
					}

					try
					{
						// The install script row is renamed in the central table only while
						// create_database runs; the finally block below restores the old name even
						// if creation fails, and a failure in that restore is suppressed.
						if (!nsCommon.Common.IsNullOrEmpty(customApplicationName) && nsCommon.Common.IsNullOrEmpty(customScript))
						{
							scriptAppNameTemp = scriptAppName;

							scriptAppName = customApplicationName;

							ChangeAppNameForScript(scriptId, scriptAppName);

							appNameUpdated = true;
						}

						// With a custom script scriptId is ignored and customApplicationName gives
						// both the schema name and the app name, so it must be set in that case.
						if (nsCommon.Common.IsNullOrEmpty(customScript))
						{
							newDbSchemaName = GenerateDbName(appUserLogin, scriptAppName);
						}
						else
						{
							newDbSchemaName = GenerateDbName(appUserLogin, customApplicationName);
							scriptAppName = customApplicationName;
						}

						//If desired database (schema) exists, no other changes should take place. DBExists result is returned.
						if (nsDB.DB.SchemaExists(newDbSchemaName))
						{
							return new AppDatabasesCreationResultSet(nsEnums.AppDatabasesCreationResult.DBExists);
						}

						// The role password is passed as 'md5' + md5(password + schema name), the
						// form PostgreSQL stores for md5 roles whose name is the schema name;
						// skipinit is true only for a custom script.
						nsDB.DB.GetDataTableFromSql("SELECT databases.create_database(@loginname, @server, @port, @dbname, 'md5'||md5(@dbpassword||@dbname), @dbpasswordapphash, @key, @apppassword, @skipinit)",
																		nsDB.DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter[]
																		{
																			new NpgsqlParameter("loginname", scriptAppName),
																			new NpgsqlParameter("server", serverName),
																			new NpgsqlParameter("port", port),
																			new NpgsqlParameter("dbname", newDbSchemaName),
																			new NpgsqlParameter("dbpassword", newDbPassword),
																			new NpgsqlParameter("dbpasswordapphash", nsAppObjects.Access.EncryptPassword(newDbPassword, newDbKey)),
																			new NpgsqlParameter("key", newDbKey),
																			new NpgsqlParameter("apppassword", nsAppObjects.Access.EncryptPassword(appAdminPassword)),
																			new NpgsqlParameter("skipinit", (nsCommon.Common.IsNullOrEmpty(customScript) ? 0 : 1) == 1)
																		}));
					}
					finally
					{
						if (appNameUpdated)
						{
							try
							{
								scriptAppName = scriptAppNameTemp;

								ChangeAppNameForScript(scriptId, scriptAppName);
							}
							catch { /* Suppress any exception */ }
						}
					}

					// From here on the connection is made as the new schema role with its own
					// password, not as the creator.
					nsDB.DB.CloseConnection();

					nsDB.DB.CreateConnection(serverName, port, centralDbName, newDbSchemaName, newDbPassword, true, 1000);

					if (!nsCommon.Common.IsNullOrEmpty(customScript))
					{
						ExecuteImportScript(customScript, newDbSchemaName, appUserLogin, newDbPassword, serverName, port, centralDbName, appAdminPassword, creatorLogin, creatorPassword);

						string query = "SELECT * FROM " + newDbSchemaName + ".app_user WHERE email = @email";

						NpgsqlParameter npgsqlParameter = new NpgsqlParameter("@email", appUserLogin);

						DataTable dataTable = nsDB.DB.GetDataTableFromSql(query, npgsqlParameter);

						// After import the user is looked up by email: more than one row is an
						// error, one row gets its password re-encrypted, none means the user is
						// created.
						if (dataTable.Rows.Count > 1)
						{
							throw new Exception("Bolo nájdených viacero používateľov s daným použivateľským menom (emailom): " + appUserLogin);
						}
						else if (dataTable.Rows.Count == 1)
						{
							dataTable.Rows[0]["password"] = nsAppObjects.Access.EncryptPassword(appUserPassword);

							if (nsDB.DB.Update(query, dataTable, npgsqlParameter) != 1)
							{
								throw new Exception("Nepodarilo sa aktualizovať heslo použivateľa: " + appUserLogin);
							}
						}
						else
						{
							nsAppObjects.Access.CreateNewUser(appUserFirstName, appUserLastName, appUserLogin, appUserPassword);
						}
					}
					else
					{
						nsAppObjects.Access.CreateNewUser(appUserFirstName, appUserLastName, appUserLogin, appUserPassword);
					}

					// Only the install-script path runs create_application; imported data must
					// stay as exported, without trigger side effects.
					try
					{
						//Import of custom script should insert data without triggers, so in case of custom scrip we cannot call this function.	
						if (nsCommon.Common.IsNullOrEmpty(customScript))
						{

							nsDB.DB.GetDataTableFromSql("SELECT databases.create_application(@appname)", new NpgsqlParameter("appname", scriptAppName));
						}
					}
					catch (Exception ex)
					{
						throw new Exception("Chyba v inštalačnom skripte\n\n" + ex.Message);
					}

					return new AppDatabasesCreationResultSet(nsEnums.AppDatabasesCreationResult.OK, string.Empty, newDbSchemaName, newDbPassword);
				}
			}	
			catch (Exception ex)
			{
				return new AppDatabasesCreationResultSet(nsEnums.AppDatabasesCreationResult.Error, "Chyba pri vytváraní novej databázy a zavádzaní aplikácie\n\n" + ex.Message);
			}
			finally
			{
				// Runs on every return, including the early UserExists and DBExists results, so
				// the shared connection is never left open.
				nsDB.DB.MessageBoxAllowed = originalMessageBoxAllowed;

				if (nsDB.DB.IsConnected)
				{
					nsDB.DB.CloseConnection();
				}
			}
		}

		/// <summary>
		/// Generates one word without space from two inputs, chnages '@' character to '_'
		/// </summary>
		private static string GenerateDbName(string appUserLogin, string appName)
		{
			return nsCommon.Common.RemoveAllProhibitedCharsForVariableName(appName + "_" + appUserLogin.Replace("@", "_")).ToLower();
		}

		/// <summary>
		/// Errors are rethrown with the script id so the caller can tell which row was being
		/// renamed.
		/// </summary>
		private static void ChangeAppNameForScript(int scriptId, string appName)
		{
			try
			{
				nsDB.DB.ExecuteSql("UPDATE databases.app_install_script " + 
																	"  SET appname = @appname " + 
																	"WHERE scriptid = @scriptid", 
					nsDB.DB.newNpgsqlParameterCollectionFromArray(new NpgsqlParameter[]
					{
						new NpgsqlParameter("appname", appName),
						new NpgsqlParameter("scriptid", scriptId)
					}));
			}
			catch (Exception ex)
			{
				throw new Exception("Chyba pri menení názvu skriptu s ID = " + scriptId +"\n\n" + ex.Message);
			}
		}

		/// <summary>
		/// Writes a copy of the script with "_Import" added to the file name, next to the original,
		/// and runs that copy under the new schema role.
		/// </summary>
		private static void ExecuteImportScript(string exportedScriptPath, string schemaName,  string userName, string dbPassword, string serverName, int port, string centralDbName, string appAdminPassword, string creatorLogin, string creatorPassword)
		{
			string suffix = "Import";

			string resultExportScript = Path.Combine(Path.GetDirectoryName(exportedScriptPath), Path.GetFileNameWithoutExtension(exportedScriptPath) + "_" + suffix + Path.GetExtension(exportedScriptPath));

			string oldSchemaName = GetSchemaNameFromExportedScript(exportedScriptPath);

			ModifyExportedScript(exportedScriptPath, schemaName, oldSchemaName, resultExportScript);

			ExecuteScript(resultExportScript, schemaName, dbPassword, serverName, port.ToString(), centralDbName);

			// The imported trigger on app_user is dropped and rebuilt by
			// databases.CREATE_USER_TRIGGER under the creator login, then the connection returns
			// to the schema role.
			nsDB.DB.ExecuteSql("DROP TRIGGER app_user_trigger_iud ON " + schemaName + ".app_user;");

			nsDB.DB.ExecuteSql("DROP FUNCTION " + schemaName + ".app_user_trigger_iud()");

			nsDB.DB.CloseConnection();

			nsDB.DB.CreateConnection(serverName, port, centralDbName, creatorLogin, creatorPassword, true, 1000);

			nsDB.DB.ExecuteSql("SELECT databases.CREATE_USER_TRIGGER(@dbName)", new NpgsqlParameter("dbName", schemaName));

			nsDB.DB.CloseConnection();

			nsDB.DB.CreateConnection(serverName, port, centralDbName, schemaName, dbPassword, true, 1000);

			//Change admin password since there is encrpted password in schema script and we want to set all password identique so enc_key column same as pass.
			nsDB.DB.ExecuteSql("UPDATE " + schemaName + ".app_user SET password = @password WHERE userid = " + -3, new NpgsqlParameter("@password", nsAppObjects.Access.EncryptPassword(appAdminPassword)) );
		}

		/// <summary>
		/// Returns the schema of a pg_dump file (line "CREATE SCHEMA x;") or a pgAdmin export
		/// (comment "Schema: x;"); empty if neither line is found. Lines with "Schema: -;" are
		/// skipped because they name no schema.
		/// </summary>
		public static string GetSchemaNameFromExportedScript(string exportedScriptPath)
		{
			string schemaName = string.Empty;
			string oneLine = null;

			using (StreamReader  sr = new StreamReader(exportedScriptPath))
			{
				while (!sr.EndOfStream)
				{
					oneLine = sr.ReadLine();

					//Checking what type of export script is used  for .sql script should be used pg_dump and 'CREATE SCHEMA ' should be available
					//pgAdmin 3 generates export contaiing 'Schema: [schemaName];' (in case user generates 'Schema: -' db role is not selected).
					if (oneLine.Contains("CREATE SCHEMA ") || (oneLine.Contains("Schema: ") && !oneLine.Contains("Schema: -;")))
					{
						break;
					}
				}
			}

			// If no line matched, oneLine holds the last line read, so this branch can still run
			// on that line; both branches below check the marker again.
			if (!nsCommon.Common.IsNullOrEmpty(oneLine))
			{

				if (oneLine.Contains("CREATE SCHEMA "))
				{
					schemaName = oneLine.Remove(0, "CREATE SCHEMA ".Length).Replace(";", string.Empty);
				}
				else if (oneLine.Contains("Schema: "))
				{
					// Example: "-- Name: t; Type: TABLE; Schema: shop_a; Owner: x" keeps "Schema:
					// shop_a; Owner: x" and yields "shop_a".
					string temp = oneLine.Remove(0, oneLine.LastIndexOf("Schema: "));
					schemaName = temp.Substring("Schema: ".Length, temp.IndexOf(";") - "Schema: ".Length).Replace(";", string.Empty);
				}
			}

			return schemaName;
		}

		/// <summary>
		/// CREATE SCHEMA lines are commented out because the schema already exists; every other
		/// line has the old schema name swapped for the new one, ignoring case.
		/// </summary>
		public static void ModifyExportedScript(string exportScript, string newSchemaName, string oldSchemaName, string resultScript)
		{
			// Truncates or creates the result file first; File.OpenWrite alone would leave
			// trailing bytes from a longer earlier file.
			File.Create(resultScript).Dispose();

			string oneLine = string.Empty;

			using (StreamReader streamReader = new StreamReader(exportScript))
			{
				using (StreamWriter streamWriter = new StreamWriter(File.OpenWrite(resultScript)))
				{
					while (!streamReader.EndOfStream)
					{
						oneLine = streamReader.ReadLine();

						if (oneLine.Contains("CREATE SCHEMA "))
						{
							streamWriter.WriteLine("-- " + oneLine);
						}
						else
						{
							// oldSchemaName is used as a regular expression and matches inside any
							// text, not only identifiers.
							streamWriter.WriteLine(nsCommon.Common.IsNullOrEmpty(oldSchemaName) ? oneLine : Regex.Replace(oneLine, oldSchemaName, newSchemaName, RegexOptions.IgnoreCase));
						}
					}

					streamWriter.Close();
				}

				streamReader.Close();
			}
		}

		/// <summary>
		/// Runs psql with the script file as -f; psqlScript, read here, is not used further. The
		/// bundled ExternalDll\psql.exe is used when present, otherwise psql from PATH.
		/// </summary>
		private static void ExecuteScript(string scriptPath, string schemaName, string password, string serverName, string port, string database)
		{
			string psqlScript = File.ReadAllText(scriptPath);

			string scriptErrors = string.Empty;

			try
			{
				string workingDirectory = Path.Combine(System.Windows.Forms.Application.StartupPath, "ExternalDll");

				// psql takes the password from PGPASSWORD because it cannot be given on the
				// command line; the variable stays set for this process afterwards.
				System.Environment.SetEnvironmentVariable("PGPASSWORD", password);

				string psqlFileName = File.Exists(Path.Combine(workingDirectory, "psql.exe")) ? Path.Combine(workingDirectory, "psql.exe") : "psql";

				string psqlArgument = "-h " + QuoteArgument(serverName) + " -d " + QuoteArgument(database) + " -U " + QuoteArgument(schemaName) + " -p " + QuoteArgument(port) + " -f " + QuoteArgument(scriptPath);
				
				System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(psqlFileName, psqlArgument);

				startInfo.UseShellExecute = false;

				startInfo.WorkingDirectory = workingDirectory;

				System.Diagnostics.Process process = new System.Diagnostics.Process()
				{
					EnableRaisingEvents = true,
					StartInfo = startInfo
				};

				process.Start();

				// Blocks until psql ends; its exit code and output are not checked.
				process.WaitForExit();

				process.Close();
			}	
			catch (Exception ex)
			{
				throw new Exception("Chyba pri vykonávaní skriptu. Skript: " + scriptPath + "\n\n" + ex.Message);
			}
		}

		private static string QuoteArgument(string value)
		{
			// Wraps the value in double quotes and backslash-escapes inner quotes; null becomes
			// "".
			return "\"" + (value ?? string.Empty).Replace("\"", "\\\"") + "\"";
		}

		/// <summary>
		/// Plain substring match, so a login that is part of a longer string on any line also
		/// counts.
		/// </summary>
		private static bool UserIsInScript(string scriptFile, string userName)
		{
			string oneLine = string.Empty;
			
			using (StreamReader sr = new StreamReader(scriptFile))
			{
				while (!sr.EndOfStream)
				{
					oneLine = sr.ReadLine();

					if (oneLine.Contains(userName))
					{
						return true;
					}
				}

				sr.Close();
			}

			return false;
		}
	}
}
