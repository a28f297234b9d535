/*
 * Holds the process-wide login state in static fields: the application user and that user's
 * database connection settings. GetAppUserAndCheckPassword sets the current user id, name,
 * connection name and root user id. It does this after matching an email and hashed password
 * against the valid-user view. CurrentUserFullName later loads and caches the full name for that
 * id. Connection settings are read lazily from a per-user LoginSettings.xml, which is copied from
 * the bundled default on first use, and UpdateSystemLogins writes the last-used choice back to it.
 */
using System;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Data;
using nsCommon;
using nsEnums;
using nsConstants;
using nsDB;
using Npgsql;
using System.Security.Principal;

namespace nsAppObjects {
	public static class Access
	{
		/// <summary>
		/// -1 is the unset value, as for the current user id.
		/// </summary>
		private static int _systemUserId = -1;

		/// <summary>
		/// -1 means nobody is logged in; CurrentUserFullName refuses to query with it, and a failed
		/// login resets it to -1.
		/// </summary>
		private static int _currentUserId = -1;
		private static string _currentUserName = string.Empty;
		private static string _currentUserFullName = string.Empty;	// Obsahuje meno a priezvisko aktuálne prihláseného užívateľa v tvare:   meno priezvisko

		private static string _currentAppConnectionName = string.Empty;

		/// <summary>
		/// Both fields are filled together by GetSystemLogins, the first being the SystemLogins
		/// member of the second, so they always come from the same file read.
		/// </summary>
		private static SystemLogins _systemLogins = null;
		private static XmlSystemLogins _xmlSystemLogins = null;

		private static ElementAccessType _defaultAccessRight = ElementAccessType.AllAccess;

		public static int SystemUserId {
			get {
				return _systemUserId;
			}
		}

		public static int CurrentUserId {
			get {
				return _currentUserId;
			}
		}

		/// <summary>
		/// Set only by GetAppUserAndCheckPassword. Before any login it holds the int default 0.
		/// After a failed login, or when the user tree has a cycle, it equals the current user id;
		/// otherwise it is rootuserfk from app_user_tree_root.
		/// </summary>
		public static int RootUserId {
			get;
			private set;
		}

		public static string CurrentUserName {
			get {
				return _currentUserName;
			}
		}

		public static string CurrentUserFullName {
			get {
				try
				{
					// The name is cached after the first query, and every call to
					// GetAppUserAndCheckPassword clears it so the next read loads it for the new
					// user. coalesce keeps the space: firstname 'X' with a NULL lastname yields 'X
					// '.
					if (Common.IsNullOrEmpty(_currentUserFullName))
					{
						if (CurrentUserId == -1)
						{
							throw new Exception("ID používateľa nie je definované. Pravdepodobne žiaden používateľ aktuálne nie je prihlásený.");
						}

                        _currentUserFullName = DB.GetFirstValueFromSql(
                            @"
                            SELECT coalesce(firstname,'')||' '||coalesce(lastname,'')
                              FROM app_user
                             WHERE userid = @recordid
                            ",
                            new NpgsqlParameter("recordid", CurrentUserId)
                        ).ToString();                        
					}
					return _currentUserFullName;
				}
				catch (Exception e)
				{
					// Any inner error, including the not-logged-in one, is rewrapped so the caller
					// sees both messages separated by a blank line.
					throw new Exception("Chyba pri získavaní mena a priezviska aktuálne prihláseného používateľa" + "\n\n" + e.Message);
				}
			}
		}

		public static bool RootUserIsMe
		{
			get
			{
				// Before any login this compares 0 with -1 and gives false. After a failed login
				// both are -1, so it gives true.
				return (RootUserId == CurrentUserId);
			}
		}

		public static string CurrentAppConnectionName {
			get {
				return _currentAppConnectionName;
			}
			set {
				_currentAppConnectionName = value;
			}
		}

		/// <summary>
		/// On first read, either getter loads the file, which fills both cached fields.
		/// </summary>
		public static XmlSystemLogins XmlSystemLogins {
			get {
				if (_xmlSystemLogins == null)
				{
					GetSystemLogins();
				}
				return _xmlSystemLogins;
			}
		}

		public static SystemLogins SystemLogins {
			get {
				if (_systemLogins == null)
				{
					GetSystemLogins();
				}
				return _systemLogins;
			}
		}

		public static ElementAccessType DefaultAccessRight {
			get {
				return _defaultAccessRight;
			}
		}

		private static void GetSystemLogins()
		{
			// The file name is appended to CurrentUserApplicationDataPath by plain concatenation,
			// so that path must end with a separator for the file to land inside the folder.
			string sSystemLoginsXmlFile = ThisApplication.CurrentUserApplicationDataPath + Path.Combine("Resources", "LoginSettings.xml");

			// ak ešte neexistuje užívateľom definovaný XML súbor, skopíruj ho z masteru
			if (!File.Exists(sSystemLoginsXmlFile))
			{
				// This relative path is resolved against the process working directory.
				if (!File.Exists(Path.Combine("Resources", "LoginSettings.xml")))
				{
					throw new Exception("Nenájdený predvolený konfiguračný súbor databázových pripojení");
				}
				else
				{
					// File.Copy does not create missing folders, so the target directory is
					// created first.
					if (!Directory.Exists(Path.GetDirectoryName(sSystemLoginsXmlFile))) { Directory.CreateDirectory(Path.GetDirectoryName(sSystemLoginsXmlFile)); }
					// The copy happens only when the user file is absent, so an existing user file
					// and its edits are never overwritten.
					File.Copy(Path.Combine("Resources", "LoginSettings.xml"), sSystemLoginsXmlFile);
				}
			}

			// Each call replaces both cached fields with fresh objects read from the user file.
			_xmlSystemLogins = Common.ReadFromXmlFile<XmlSystemLogins>(sSystemLoginsXmlFile);
            _systemLogins = _xmlSystemLogins.SystemLogins;
		}

		public static void UpdateSystemLogins(string lastUsedLoginName, string lastUsedAppUserName)
		{
			try
			{
				// Reading through the property loads the file if needed, which also fills
				// _systemLogins, needed by the loop below.
				if (_xmlSystemLogins == null) { _xmlSystemLogins = Access.XmlSystemLogins; }
				_xmlSystemLogins.LastUsedLoginName = lastUsedLoginName;

				// Only the first entry with a matching name is marked, and flags on other entries
				// are left as they are. If no name matches, only LastUsedLoginName changes.
				foreach (SystemLogin systemLogin in _systemLogins)
				{
					if (systemLogin.LoginName == lastUsedLoginName)
					{
						systemLogin.LastUsedAppUserName = lastUsedAppUserName;
						systemLogin.IsLastUsedLogin = true;
						break;
					}
				}

				// overenie existencie LoginSettings.xml súboru užívateľa
				string sSystemLoginsXmlFile = ThisApplication.CurrentUserApplicationDataPath + Path.Combine("Resources", "LoginSettings.xml");

				// The user file is checked again before writing, and a missing file is reported
				// rather than re-created.
				if (!File.Exists(sSystemLoginsXmlFile))
				{
					throw new Exception("Nenájdený konfiguračný súbor databázových pripojení používateľa");
				}

				Common.WriteToXmlFile(_xmlSystemLogins, sSystemLoginsXmlFile);
			}
			catch (Exception e)
			{
				throw new Exception("Chyba pri aktualizácii systémových prihlásení do XML súboru" + "\n\n" + e.Message);
			}
		}

		public static SystemLogins GetDBLogins(string userName, string password)
		{
            try
            {
                // The password is hashed before being sent, so the function compares it against
                // stored hashes. The rows come back ordered by loginname.
                string sSql = @"SELECT * FROM databases.get_db_logins(@username, @password) order by loginname";
                Npgsql.NpgsqlParameterCollection npgsqlParameters = DB.newNpgsqlParameterCollectionFromArray(
                    new NpgsqlParameter("username", userName),
                    new NpgsqlParameter("password", EncryptPassword(password))
                );
                DataTable dtResult = DB.GetDataTableFromSql(sSql, npgsqlParameters);

                SystemLogins systemLogins = new SystemLogins();
                foreach (DataRow row in dtResult.Rows)
                {
                    SystemLogin systemLogin = new SystemLogin();
                    {
                        systemLogin.LoginId = Convert.ToInt32(row["loginid"]);
                        systemLogin.LoginName = row["loginname"].ToString();
                        systemLogin.Server = row["server"].ToString();
                        systemLogin.Port = Convert.ToInt32(row["port"]);
                        systemLogin.Database = row["database"].ToString();
                        systemLogin.UserName = row["dbusername"].ToString();
                        systemLogin.Password = row["dbpassword"].ToString();
                        systemLogin.Key = row["key"].ToString();
                        // A DB null or an empty string counts as false. Otherwise the column must
                        // hold text that Convert.ToBoolean parses, such as "true" or "False" in
                        // any case.
                        systemLogin.IsLastUsedLogin = (!Convert.IsDBNull(row["islastusedlogin"]) && (!string.IsNullOrEmpty((string)row["islastusedlogin"]) && Convert.ToBoolean(row["islastusedlogin"])));
                    }

                    systemLogins.Add(systemLogin);
                }

                return systemLogins;
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri získavaní zoznamu databáz priradených zadanému používateľovi" + "\n\n" + e.Message);
            }
        }

        public static void UpdateDBLogins(SystemLogin lastUsedDBLogin, string userName, string password)
        {
            try
            {
                // A null login returns quietly without touching the database.
                if (lastUsedDBLogin == null) { return; }

                DB.GetDataTableFromSql(
                    @"SELECT databases.set_db_login_usage(@loginid, @username, @password)",
                    DB.newNpgsqlParameterCollectionFromArray(
                        new NpgsqlParameter("loginid", lastUsedDBLogin.LoginId),
                        new NpgsqlParameter("username", userName),
                        new NpgsqlParameter("password", EncryptPassword(password))
                    )
                );
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri aktualizácii informácií o databázových pripojeniach" + "\n\n" + e.Message);
            }
        }

        /// <summary>
        /// Returns an empty string when the login succeeds. It returns a message for wrong
        /// credentials or a cyclic rights tree, and throws when the root lookup finds no row or
        /// several rows.
        /// </summary>
        public static string GetAppUserAndCheckPassword(string appConnectionName, string userName, string password)
		{
			try
			{
				string sErrorMessages = string.Empty;

				// Only the schema name from DB.LoginWithQuotes is formatted into the text; user
				// values are bound as parameters.
				string sqlApplicationUserId = string.Format(@"
					SELECT userid
					  FROM {0}.app_user_valid_view
					 WHERE email = @username
					   AND password = @password
					", DB.LoginWithQuotes);

				string sqlRootUserIdAndCycle = string.Format(@"
					SELECT rootuserfk
						 , cycle
					  FROM {0}.app_user_tree_root
					 WHERE userfk = @currentuserid
					", DB.LoginWithQuotes);

				DataTable dt = DB.GetDataTableFromSql(
					sqlApplicationUserId,
					DB.newNpgsqlParameterCollectionFromArray(
						new NpgsqlParameter("username", userName),
						new NpgsqlParameter("password", EncryptPassword(password))
					)
				);

				// Ak nenašiel prihlasovacie údaje:
				if (dt.Rows.Count == 0 || Convert.IsDBNull(dt.Rows[0][0]))
				{
					// A failed match clears all current-user state, so the values of an earlier
					// login do not linger.
					_currentUserId = -1;
					_currentUserName = string.Empty;
					_currentUserFullName = string.Empty;
					_currentAppConnectionName = string.Empty;
					RootUserId = _currentUserId;

					sErrorMessages = "Nesprávne používateľské meno (email) alebo heslo";
					// With DB.CreatorEnabled set, the rejected user name is appended to the
					// message.
					if (DB.CreatorEnabled)
						sErrorMessages += ". (" + userName + ")";
				}
				// Ak nájde prihlasovacie údaje:
				else
				{
					_currentUserId = Convert.ToInt32(dt.Rows[0][0].ToString());
					_currentUserName = userName;
					// The cached full name is cleared so CurrentUserFullName reloads it for this
					// user.
					_currentUserFullName = string.Empty;
					_currentAppConnectionName = appConnectionName;

					DataTable dt2 = DB.GetDataTableFromSql(
						sqlRootUserIdAndCycle,
						new NpgsqlParameter("currentuserid", _currentUserId)
					);

					// Exactly one root row is required; zero or several rows abort through the
					// catch below.
					if (dt2.Rows.Count == 0)
					{
						throw new Exception("Používateľ nebol nájdený");
					}

					if (dt2.Rows.Count > 1)
					{
						throw new Exception("Bolo nájdených viacero používateľov, pričom je hľadaný unikátny prihlásený používateľ");
					}

					DataRow row = dt2.Rows[0];
					int rootUserId = Convert.ToInt32(row["rootuserfk"]);
					// With a cycle, the user stays logged in with RootUserId set to their own id,
					// and the message is returned instead of thrown.
					if (Convert.ToBoolean(row["cycle"]))
					{
						RootUserId = _currentUserId;
						sErrorMessages = "V nastavení prístupových práv pre aktuálne prihláseného používateľa boli identifikované cyklické závislosti." +
							"\n" + "Aplikáciu bude možné používať až vtedy, keď administrátor prístupových práv odstráni cyklické definície.";
					}
					else
					{
						RootUserId = rootUserId;
					}
				}
				return sErrorMessages;
			}
			catch (Exception e)
			{
				throw new Exception("Chyba pri overovaní aplikačného používateľského mena a hesla" + "\n\n" + e.Message);
			}
		}

		/// <summary>
		/// Returns true when the valid-user view has a row with this id and the hashed password.
		/// </summary>
		public static bool IsUserPasswordValid(int userId, string password)
		{
			try
			{
				DataTable dt = DB.GetDataTableFromSql(
					string.Format(@"
					SELECT userid
					  FROM {0}.app_user_valid_view
					 WHERE userid = @userid
					   AND password = @password
					", DB.LoginWithQuotes),
					DB.newNpgsqlParameterCollectionFromArray(
						new NpgsqlParameter("userid", userId),
						new NpgsqlParameter("password", EncryptPassword(password))
					)
				);

				// Ak nenašiel záznam:
				if (dt.Rows.Count == 0 || Convert.IsDBNull(dt.Rows[0][0]))
				{
					return false;
				}
				// Ak je nájdené správne heslo:
				else
				{
					return true;
				}
			}
			catch (Exception e)
			{
				throw new Exception("Chyba pri kontrole platnosti hesla" + "\n\n" + e.Message);
			}
		}

		public static bool IsCurrentUserPasswordValid(string password)
		{
			// Before any login this checks the password for id -1.
			return IsUserPasswordValid(_currentUserId, password);
		}

		/// <summary>
		/// Loads the single row for the id, replaces its password with the hash, and writes it back
		/// through DB.Update using the same select.
		/// </summary>
		public static void SetNewUserPassword(int userId, string password)
		{
			try
			{
				string sqlUser = string.Format(@"
					SELECT userid, password
					  FROM {0}.app_user
					 WHERE userid = @userid
					", DB.LoginWithQuotes);

				DataTable dt = DB.GetDataTableFromSql(
					sqlUser,
					new NpgsqlParameter("userid", userId)
				);

				// Ak nenašiel záznam:
				if (dt.Rows.Count == 0 || Convert.IsDBNull(dt.Rows[0][0]))
				{
					// Zero rows or a null id is reported as a missing user, and more than one row
					// is rejected.
					throw new Exception("Zadaný používateľ nebol v databáze nájdený");
				}

				if (dt.Rows.Count > 1)
				{
					throw new Exception("Bolo nájdených príliš veľa používateľov so zadaným identifikátorom");
				}

				dt.Rows[0]["password"] = EncryptPassword(password);
				DB.Update(sqlUser, dt);
			}
			catch (Exception e)
			{
				throw new Exception("Chyba pri nastavovaní nového hesla pre používateľa" + "\n\n" + e.Message);
			}
		}

		public static void SetNewCurrentUserPassword(string password)
		{
			SetNewUserPassword(_currentUserId, password);
		}

        /// <summary>
        /// Passing null makes the overload below take the id from the userid sequence.
        /// </summary>
        public static void CreateNewUser(string firstName, string lastName, string loginEmail, string password)
        {
            CreateNewUser(firstName, lastName, loginEmail, password, null);
        }

        public static void CreateNewUser(string firstName, string lastName, string loginEmail, string password, int? userId)
		{
			try
			{
				DateTime now = DB.SystemDateTime;

				DataTable dtNewRecord = DB.GetEmptyData("app_user");
				DataRow row = dtNewRecord.NewRow();

                if (userId != null)
                {
                    row["userid"] = userId.Value;
                }
                else
                {
                    row["userid"] = DB.GetSeqNextValue("userid", "app_user");
                }
                // The login is built from the lowercased names, joined by "_" only when both are
                // non-empty: "Ann" and "Lee" give "ann_lee", while "Ann" and "" give "ann".
                row["login"] = firstName.ToLower()
					+ (string.IsNullOrEmpty(firstName) || string.IsNullOrEmpty(lastName) ? string.Empty : "_")
					+ lastName.ToLower();
				row["password"] = EncryptPassword(password);
				// The flag is stored as the text "False".
				row["isrightsmodel"] = false.ToString();
				row["firstname"] = firstName;
				row["lastname"] = lastName;
				row["email"] = loginEmail;
				row["validfrom"] = now;
				row["lastchange"] = now;
				row["validto"] = System.DBNull.Value;	// Nevyplnené
				// The creator and last changer are recorded as -1 rather than the current user id.
				row["createdbyfk"] = -1;
				row["changedbyfk"] = -1;

				dtNewRecord.Rows.Add(row);
				DB.UpdateTable(dtNewRecord);
			}
			catch (Exception e)
			{
				throw new Exception("Chyba pri vytváraní nového používateľa" + "\n\n" + e.Message);
			}
		}

		/// <summary>
		/// Every stored or compared application password goes through this same call, so a value
		/// only matches if it was produced here.
		/// </summary>
		public static string EncryptPassword(string password)
		{
			return Common.ComputeHash(password, 64);
		}

		/// <summary>
		/// This is reversible, unlike the one-argument overload. The key is validated, the password
		/// bytes come from Common.DefaultEncoding, and the ciphertext is returned as
		/// comma-separated numbers.
		/// </summary>
		public static string EncryptPassword(string password, string key)
		{
			try
			{
				if (!IsEncryptionKeyValid(key))
				{
					throw new Exception("Neplatný kľúč šifrovania");
				}

				byte[] Key = Common.GetBytesFromNumbersInString(key, ',');
				// DecryptPassword uses this same fixed IV, and the two must stay identical for a
				// value to decrypt.
				byte[] IV = Common.GetBytesFromNumbersInString("19, 150, 150, 16, 230, 10, 7, 113", ',');
				byte[] passwordBytes = Common.DefaultEncoding.GetBytes(password);

				return Common.GetNumbersInStringFromBytes(Common.Encrypt(passwordBytes, Key, IV), ',');
			}
			catch (Exception e)
			{
				throw new Exception("Chyba pri šifrovaní hesla" + "\n\n" + e.Message);
			}
		}

		/// <summary>
		/// Reverses the two-argument EncryptPassword and needs the same key.
		/// </summary>
		public static string DecryptPassword(string encryptedPassword, string key)
		{
			try
			{
				if (!IsEncryptionKeyValid(key))
				{
					throw new Exception("Neplatný kľúč šifrovania");
				}

				byte[] encryptedPasswordBytes = Common.GetBytesFromNumbersInString(encryptedPassword, ',');
				byte[] Key = Common.GetBytesFromNumbersInString(key, ',');
				byte[] IV = Common.GetBytesFromNumbersInString("19, 150, 150, 16, 230, 10, 7, 113", ',');

				byte[] plainTextBytes = Common.Decrypt(encryptedPasswordBytes, Key, IV);

				return Common.DefaultEncoding.GetString(plainTextBytes);
			}
			catch (Exception e)
			{
				throw new Exception("Chyba pri dešifrovaní hesla" + "\n\n" + e.Message);
			}
		}

		/// <summary>
		/// The key is a comma-separated list of byte numbers and is valid only with exactly 24 of
		/// them. Text that cannot be parsed throws a wrapped error instead of returning false.
		/// </summary>
		public static bool IsEncryptionKeyValid(string key)
		{
			try
			{
				byte[] Key = Common.GetBytesFromNumbersInString(key, ',');
				return (Key.Length == 24);
			}
			catch (Exception e)
			{
				throw new Exception("Chyba pri overovaní kľúča šifrovania" + "\n\n" + e.Message);
			}
		}
	}
}
