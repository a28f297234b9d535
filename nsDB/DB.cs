using System;
using System.Net.Sockets;
using System.Data;
using System.Linq;
using System.Threading;
using Npgsql;
using NpgsqlTypes;
using System.IO;
using nsConstants;
using System.Windows.Forms;
using nsCommon;
using nsCommon.MDI.Threads;
using System.Collections.Generic;
using nsInterfaces;
using nsExceptions;
using System.ComponentModel;
using System.Diagnostics;
using Npgsql.Logging;

namespace nsDB {
	/// <summary>
	/// Summary description for DB.
	/// </summary>
	public static class DB {
		#region declaration of variables

		#region public declaration of variables
	
		#endregion
	
		#region protected declaration of variables
	
		#endregion

		#region private declaration of variables

		private static NpgsqlConnection _connection;

		private static string _login;
		private static string _password;
		private static string _dbName;
		private static string _serverName;
		private static int _port;

		private static int _sessionId = 0;
		private static bool _sessionSourceExists = true;

		private static bool _isConnected = false;
		private static bool _isReconnecting = false;
		private static string _lastConnectionErrorMessage = string.Empty;

		private static string _logFileName = string.Empty;

		public static int UpdateFailed = -1;

		private static bool _showBrokenConnectionMessage = true;
		private static volatile object _dbLock = new object();
		private static int _dbLockEnterCount = 0;

		private static DateTime? _lastSynchronizedSystemDateTime = null;
		private static Stopwatch _systemDateTimeSynchronizationStopWatch = new Stopwatch();

		private static int _successfulForcedReconnectCount = 0;

		#endregion
	
		#endregion declaration of variables

		#region Overrides of base methods

		#endregion

		#region public properties

		public static string Login { get { return _login; } }

		public static string LoginWithQuotes { get { return "\"" + Login + "\""; } }

		public static string Password { get { return _password; } }

		public static string DbName { get { return _dbName; } }

		public static string ServerName { get { return _serverName; } }

		public static string Port { get { return _port.ToString(); } }

		public static int SessionId {
			get {
				if (!_sessionSourceExists)
					return -100;
				if (_sessionId == 0)
					throw new Exception("Aktuálne nie je otvorená žiadna session");
				else
					return _sessionId;
			}
		}

		public static bool MessageBoxAllowed { get; set; }
		#endregion




		#region constructors and destructors

		static DB() {
			MessageBoxAllowed = true;
			_systemDateTimeSynchronizationStopWatch.Start();
		}

		#endregion




		#region public methods

		#region connection methods

		/// <summary>
		/// This creates connection in DB
		/// </summary>        
		public static void CreateConnection(string serverName, int port, string dbName, string login, string password) {
			CreateConnection(serverName, port, dbName, login, password, false);
		}

		/// <summary>
		/// This creates connection in DB
		/// </summary>        
		public static void CreateConnection(string serverName, int port, string dbName, string login, string password, bool isSystemLogin) {
			CreateConnection(serverName, port, dbName, login, password, isSystemLogin, false, nsConstants.DBConstants.DefaultTimeout);
		}

		/// <summary>
		/// This creates connection in DB
		/// </summary>        
		public static void CreateConnection(string serverName, int port, string dbName, string login, string password, bool isSystemLogin, bool keepSessionId) {
			CreateConnection(serverName, port, dbName, login, password, isSystemLogin, keepSessionId, nsConstants.DBConstants.DefaultTimeout);
		}

		/// <summary>
		/// This creates connection in DB
		/// </summary>        
		public static void CreateConnection(string serverName, int port, string dbName, string login, string password, bool isSystemLogin, int commandTimeout) {
			CreateConnection(serverName, port, dbName, login, password, isSystemLogin, false, commandTimeout);
		}

		/// <summary>
		/// This creates connection in DB
		/// </summary>        
		public static void CreateConnection(string serverName, int port, string dbName, string login, string password, bool isSystemLogin, bool keepSessionId, int commandTimeout) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					bool createConnectionFailed = false;
					try {
						if (_isConnected)
							throw new Exception("Nepovolená operácia. Nie je možné vytvoriť databázové pripojenie, pretože pripojenie už existuje");

						_serverName = serverName;
						_port = port;
						_dbName = dbName;
						_login = login;
						_password = password;

						string connectionString =   "Server=" + serverName + ";" +
													"Port=" + port.ToString() + ";" +
					                                "Database=" + dbName + ";" +
					                                "User Id=" + login + ";" +
					                                "Password=" + password + ";" +
					                                "Pooling=" + false + "" +
													(commandTimeout == 0 ? string.Empty : ";CommandTimeout=" + commandTimeout + ";Timeout=" + 10) + ";" +
					                                "ApplicationName=MetaApp;";

						if (!string.IsNullOrEmpty(_logFileName)) {
							NpgsqlEventLog.Level = LogLevel.Debug;
							NpgsqlEventLog.LogName = _logFileName;
						}
						else
							NpgsqlEventLog.Level = LogLevel.None;

						_connection = new NpgsqlConnection(connectionString);
						_connection.Open();
					}
					catch (Exception ex) {
						createConnectionFailed = true;

						if (!_isReconnecting) {
							if (ex is NpgsqlException) {
								if (DBConstants.IsInvalidNameOrPassword(ex.Message)) {
									_isConnected = !createConnectionFailed;

									string message = isSystemLogin ? "Nesprávne systémové meno alebo heslo" : "Nesprávne používateľské meno (email) alebo heslo";

									if (CreatorEnabled) { message = message + ". (" + login + ")"; }

									if (MessageBoxAllowed)
										MDIx.ShowMessageBox(message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
									else {
										throw new Exception(message);
									}
								}
								else
									throw new Exception("Chyba pri pripájaní sa na databázu "+ _dbName + "\n\n" + ex.Message);

							}
							else
								throw new Exception("Chyba pri pripájaní sa na databázu " + _dbName + "\n\n" + ex.Message);
						}
						else {
							_lastConnectionErrorMessage = ex.Message;
						}
					}

					#region postprocess connection

					try {
						_isConnected = !createConnectionFailed;

						if (!keepSessionId) {
							if (_isConnected) {
								if (ExistsSequencer("app_log_sessionid_seq")) {
									_sessionId = GetSeqNextValue("app_log_sessionid_seq");
									_sessionSourceExists = true;
								}
								else {
									_sessionId = 0;
									_sessionSourceExists = false;
								}
							}
							else {
								_sessionId = 0;
								_sessionSourceExists = true;
							}
						}
						else if (_sessionSourceExists && _sessionId == 0)
							throw new Exception("Požiadavka na zachovanie existujúcej session bola neúspešná, pretože žiadna session nebola nájdená");
					}
					catch (Exception ex) {
						throw new Exception("Chyba v postprocese pripojenia na databázu\n\n" + ex.Message);
					}
					#endregion
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		public static void ReconnectConnection(int timeout) {
			if (IsConnected) {
				CloseConnection();
				CreateConnection(_serverName, _port, _dbName, _login, _password, true, true, timeout);
			}
		}

		/// <summary>
		/// This closes connection in DB
		/// </summary>        
		public static void CloseConnection() {
			CloseConnection(false);
		}

		/// <summary>
		/// This closes connection in DB
		/// </summary>        
		public static void CloseConnection(bool forceToClose) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (_isConnected == false)
						return;

					if (forceToClose) {
						try {
							_connection.Close();
						}
						catch { }
					}
					else {
						_connection.Close();
					}

					_isConnected = false;

					return;
				}
				catch (NpgsqlException ex) {
					HandleConnectionIfBroken(ex, "Chyba pri odpájaní sa z databázy " + _dbName + ". Pripojenie na databázu sa nedá ukončiť.\n\n" + ex.Message, false);
					return;
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri odpájaní sa z databázy " + _dbName + ". Pripojenie na databázu sa nedá ukončiť.\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// Returns a value identifying a connection state
		/// </summary>
		public static bool IsConnected { get { return _isConnected; } }

		/// <summary>
		/// This returns the text describing the database connection
		/// </summary>
		public static string ConnectionText {
			get {
				lock (_dbLock) {
					try {
						_dbLockEnterCount++;

						if (!_isConnected) { return string.Empty; }

						return	"Server " + _serverName +
								" (" + _port.ToString() + ");  "+
								"Databáza " + _dbName + ";  " +
								"Používateľ " + _login;
					}
					finally {
						_dbLockEnterCount--;
					}
				}
			}
		}

		/// <summary>
		/// This returns the DB log file name
		/// </summary>
		public static string LogFileName {
			get {
				lock (_dbLock) {
					try {
						_dbLockEnterCount++;
						return _logFileName;
					}
					finally {
						_dbLockEnterCount--;
					}
				}
			}
			set {
				lock (_dbLock) {
					try {
						_dbLockEnterCount++;
						if ((_isConnected) || (_connection != null))
							throw new Exception("DB Log musí byť nastavený ešte pred otvorením databázového spojenia.");
						_logFileName = value;
					}
					finally {
						_dbLockEnterCount--;
					}
				}
			}
		}

		[DefaultValue(false)]
		public static bool CreatorEnabled { get; set; }
		#endregion connection methods

		#region methods of the DataSet type

		/// <summary>
		/// This creates new DataSet object filled with values by invoking corresponding SQL statement
		/// </summary>
		public static DataSet GetDataSetFromSql(string sql) {
			return GetDataSetFromSql(sql, newNpgsqlParameterCollection);
		}

		/// <summary>
		/// This creates new DataSet object filled with values by invoking corresponding SQL statement
		/// </summary>
		public static DataSet GetDataSetFromSql(string sql, NpgsqlParameter parameter) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					var collection = newNpgsqlParameterCollection;
					collection.Add(parameter.Clone());
					return GetDataSetFromSql(sql, collection);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This creates new DataSet object filled with values by invoking corresponding SQL statement
		/// </summary>
		public static DataSet GetDataSetFromSql(string sql, NpgsqlParameterCollection parameterCollection) {
			lock (_dbLock) {
				var newParameterCollection = parameterCollection.Clone();
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					sql = DBSQL.RemoveTabs(sql);
					var dataAdapter = new NpgsqlDataAdapter(sql, _connection);
					parameterCollection.MoveTo(dataAdapter.SelectCommand.Parameters);
					DataSet ds = new DataSet();
					dataAdapter.Fill(ds);
					return ds;
				}
				catch (NpgsqlException ex) {
					HandleConnectionIfBroken(ex, "Chyba pri načítavaní tabuľky do DataSetu \n\n" + ex.Message + "\n\n" + sql, true);
					return GetDataSetFromSql(sql, newParameterCollection);
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri načítavaní tabuľky do DataSetu \n\n" + ex.Message + "\n\n" + sql);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This fills the passed object with the filled DataTable retrieved by invoking corresponding SQL statement
		/// </summary>
		public static void FillDataSetFromSql(string sql, DataSet dataSet, string dataTable) {
			FillDataSetFromSql(sql, dataSet, dataTable, newNpgsqlParameterCollection);
		}

		/// <summary>
		/// This fills the passed object with the filled DataTable retrieved by invoking corresponding SQL statement
		/// </summary>
		public static void FillDataSetFromSql(string sql, DataSet dataSet, string dataTable, NpgsqlParameter parameter) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					var collection = newNpgsqlParameterCollection;
					collection.Add(parameter.Clone());
					FillDataSetFromSql(sql, dataSet, dataTable, collection);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This fills the passed object with the filled DataTable retrieved by invoking corresponding SQL statement
		/// </summary>
		public static void FillDataSetFromSql(string sql, DataSet dataSet, string dataTable, NpgsqlParameterCollection parameterCollection) {
			lock (_dbLock) {
				var newParameterCollection = parameterCollection.Clone();
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					sql = DBSQL.RemoveTabs(sql);
					var dataAdapter = new NpgsqlDataAdapter(sql, _connection);
					parameterCollection.MoveTo(dataAdapter.SelectCommand.Parameters);
					dataAdapter.Fill(dataSet, dataTable);
				}
				catch (NpgsqlException ex) {
					HandleConnectionIfBroken(ex, "Chyba pri načítavaní tabuľky " + dataTable + "do DataSetu \n\n" + ex.Message + "\n\n" + sql, true);
					FillDataSetFromSql(sql, dataSet, dataTable, newParameterCollection);
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri načítavaní tabuľky " + dataTable + "do DataSetu \n\n" + ex.Message + "\n\n" + sql);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This creates new DataTable object filled with values by invoking corresponding SQL statement
		/// </summary>
		public static DataTable GetDataTableFromSql(string sql) {
			return GetDataTableFromSql(sql, newNpgsqlParameterCollection);
		}

		/// <summary>
		/// This creates new DataTable object filled with values by invoking corresponding SQL statement
		/// </summary>
		public static DataTable GetDataTableFromSql(string sql, NpgsqlParameter parameter) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;
				
					var collection = newNpgsqlParameterCollection;
					collection.Add(parameter.Clone());
					return GetDataTableFromSql(sql, collection);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This creates new DataTable object filled with values by invoking corresponding SQL statement
		/// </summary>
		public static DataTable GetDataTableFromSql(string sql, NpgsqlParameterCollection parameterCollection) {
			lock (_dbLock) {
				var newParameterCollection = parameterCollection.Clone();
				try {
					_dbLockEnterCount++;

					bool adapterIsCreated = false;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					sql = DBSQL.RemoveTabs(sql);
					var dataAdapter = new NpgsqlDataAdapter(sql, _connection);
					parameterCollection.MoveTo(dataAdapter.SelectCommand.Parameters);
					DataTable dataTable = new DataTable();

					if ((dataAdapter != null) && (dataTable != null))
						adapterIsCreated = true;

					try {
						dataAdapter.Fill(dataTable);
					}
					catch (NullReferenceException ex) {
						if (adapterIsCreated) {
							HandleConnectionIfBroken(ex, "Chyba pri načítavaní dát do DataTable \n\n" + ex.Message + "\n\n" + sql, true, null, true);
							return GetDataTableFromSql(sql, newParameterCollection);
						}
					}

					return dataTable;
				}
				catch (NpgsqlException ex) {
					HandleConnectionIfBroken(ex, "Chyba pri načítavaní dát do DataTable \n\n" + ex.Message + "\n\n" + sql, true);
					return GetDataTableFromSql(sql, newParameterCollection);
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri načítavaní dát do DataTable \n\n" + ex.Message + "\n\n" + sql);
				}
				finally {
					_dbLockEnterCount--;
					_successfulForcedReconnectCount = 0;
				}
			}
		}

		/// <summary>
		/// This fills the passed object with the filled DataTable retrieved by invoking corresponding SQL statement
		/// </summary>
		public static void FillDataTableFromSql(string sql, DataTable dataTable) {
			FillDataTableFromSql(sql, dataTable, newNpgsqlParameterCollection);
		}

		/// <summary>
		/// This fills the passed object with the filled DataTable retrieved by invoking corresponding SQL statement
		/// </summary>
		public static void FillDataTableFromSql(string sql, DataTable dataTable, NpgsqlParameter parameter) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					var collection = newNpgsqlParameterCollection;
					collection.Add(parameter.Clone());
					FillDataTableFromSql(sql, dataTable, collection);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This fills the passed object with the filled DataTable retrieved by invoking corresponding SQL statement
		/// </summary>
		public static void FillDataTableFromSql(string sql, DataTable dataTable, NpgsqlParameterCollection parameterCollection) {
			lock (_dbLock) {
				var newParameterCollection = parameterCollection.Clone();
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					sql = DBSQL.RemoveTabs(sql);
					var dataAdapter = new NpgsqlDataAdapter(sql, _connection);
					parameterCollection.MoveTo(dataAdapter.SelectCommand.Parameters);
					dataAdapter.Fill(dataTable);
				}
				catch (NpgsqlException ex) {
					HandleConnectionIfBroken(ex, "Chyba pri načítavaní dát do DataTable \n\n" + ex.Message + "\n\n" + sql, true);
					FillDataTableFromSql(sql, dataTable, newParameterCollection);
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri načítavaní dát do DataTable \n\n" + ex.Message + "\n\n" + sql);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This updates tableData changes in DB
		/// </summary>
		public static int UpdateTable(DataTable tableData) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;
					if (string.IsNullOrEmpty(tableData.TableName))
						throw new Exception("Názov tabuľky nie je definovaný");

					return UpdateTable(tableData.TableName, tableData);
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri aktualizácii dát do databázy \n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This updates rows changes in table in DB
		/// </summary>
		public static int UpdateTable(DataTable tableData, DataViewRowState rowsState) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;
					return DB.Update("select * from " + tableData.TableName.AddDbLoginSchemaPrefix(), tableData.Select("", "", rowsState));
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri aktualizovani dat do databazy s urcenym stavom (added,modified,...)\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This updates tableData changes in DB
		/// </summary>
		public static int UpdateTable(string tableName, DataTable tableData) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;
					return DB.Update("SELECT * FROM " + tableName.AddDbLoginSchemaPrefix() + " WHERE 1 = 2", tableData);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This updates DataTable changes by using SQL statment in DB
		/// </summary>
		public static int Update(string sqlSelect, DataTable tableNewData) {
			return Update(sqlSelect, tableNewData, newNpgsqlParameterCollection);
		}

		/// <summary>
		/// This updates DataTable changes by using SQL statment in DB
		/// </summary>
		public static int Update(string sqlSelect, DataTable tableNewData, NpgsqlParameter parameter) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					var collection = newNpgsqlParameterCollection;
					collection.Add(parameter.Clone());
					return Update(sqlSelect, tableNewData, collection);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This updates DataTable changes by using SQL statment in DB
		/// </summary>
		public static int Update(string sqlSelect, DataTable tableNewData, NpgsqlParameterCollection parameterCollection) {
			lock (_dbLock) {
				var newParameterCollection = parameterCollection.Clone();
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					sqlSelect = DBSQL.RemoveTabs(sqlSelect);
					//Create needed objects for execution
					var dataAdapter = new NpgsqlDataAdapter(sqlSelect, _connection);
					parameterCollection.MoveTo(dataAdapter.SelectCommand.Parameters);
					var commandBuilder = new NpgsqlCommandBuilder(dataAdapter);

					GenerateCommands(dataAdapter, commandBuilder);

					//Update data and return number of affected rows
					return dataAdapter.Update(tableNewData);
				}
				catch (NpgsqlException ex) {
					HandleConnectionIfBroken(ex, "Chyba pri aktualizácii dát do databázy \n\n" + ex.Message, true);
					return Update(sqlSelect, tableNewData, newParameterCollection);
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri aktualizácii dát do databázy \n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This updates DataRow changes by using SQL statment in DB
		/// </summary>
		public static int Update(string sqlSelect, DataRow rowNewData) {
			return Update(sqlSelect, rowNewData, newNpgsqlParameterCollection);
		}

		/// <summary>
		/// This updates DataRow changes by using SQL statment in DB
		/// </summary>
		public static int Update(string sqlSelect, DataRow rowNewData, NpgsqlParameter parameter) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					var collection = newNpgsqlParameterCollection;
					collection.Add(parameter.Clone());
					return Update(sqlSelect, rowNewData, collection);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This updates DataRow changes by using SQL statment in DB
		/// </summary>
		public static int Update(string sqlSelect, DataRow rowNewData, NpgsqlParameterCollection parameterCollection) {
			return Update(sqlSelect, new DataRow[] { rowNewData }, parameterCollection);
		}

		/// <summary>
		/// This updates DataRow changes by using SQL statment in DB
		/// </summary>
		public static int Update(string sqlSelect, DataRow[] rowsNewData) {
			return Update(sqlSelect, rowsNewData, newNpgsqlParameterCollection);
		}

		/// <summary>
		/// This updates DataRow changes by using SQL statment in DB
		/// </summary>
		public static int Update(string sqlSelect, DataRow[] rowsNewData, NpgsqlParameterCollection parameterCollection) {
			lock (_dbLock) {
				var newParameterCollection = parameterCollection.Clone();
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					sqlSelect = DBSQL.RemoveTabs(sqlSelect);
					//Create and fill dataAdapter by the SQL statment
					var dataAdapter = new NpgsqlDataAdapter(sqlSelect, _connection);
					parameterCollection.MoveTo(dataAdapter.SelectCommand.Parameters);
					//Create command builder to generate additional insert, update and delete commands - if they do not exist
					var commandBuilder = new NpgsqlCommandBuilder(dataAdapter);

					GenerateCommands(dataAdapter, commandBuilder);

					//Update data and return number of affected rows
					return dataAdapter.Update(rowsNewData);
				}
				catch (NpgsqlException ex) {
					HandleConnectionIfBroken(ex, "Chyba pri aktualizácii dát do databázy \n\n" + ex.Message, true);
					return Update(sqlSelect, rowsNewData, newParameterCollection);
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri aktualizácii dát do databázy \n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This generates insert, update and delete commands for the selectCommand in the dataAdapter - if they do not exist
		/// </summary>
		private static void GenerateCommands(NpgsqlDataAdapter adapter, NpgsqlCommandBuilder builder) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					adapter.InsertCommand = builder.GetInsertCommand();
					adapter.UpdateCommand = builder.GetUpdateCommand();
					adapter.DeleteCommand = builder.GetDeleteCommand();

					return;
				}
				catch (NpgsqlException ex) {
					try {
						HandleConnectionIfBroken(ex, "Chyba pri generovaní aktualizačných skriptov\n\n" + ex.Message, true);
						GenerateCommands(adapter, builder);
						return;
					}
					catch (Exception ex1) {
						try {
							HandleConnectionIfBroken(ex1, "Chyba pri generovaní aktualizačných skriptov [2]\n\n" + ex1.Message, true, null, true);
							GenerateCommands(adapter, builder);
							return;
						}
						catch (Exception ex2) {
							throw new Exception("Chyba pri generovaní aktualizačných skriptov [2]\n\n" + ex1.Message + "\n\n" + ex2.Message);
						}
					}
				}
				catch (Exception ex) {
					try {
						HandleConnectionIfBroken(ex, "Chyba pri generovaní aktualizačných skriptov\n\n" + ex.Message, true, null, true);
						GenerateCommands(adapter, builder);
						return;
					}
					catch (Exception ex1) {
						throw new Exception("Chyba pri generovaní aktualizačných skriptov\n\n" + ex.Message + "\n\n" + ex1.Message);
					}
				}
				finally {
					_dbLockEnterCount--;
					_successfulForcedReconnectCount = 0;
				}
			}
		}

		#endregion methods of the DataSet type

		#region other methods

		/// <summary>
		/// This gets first object from DataTable, which is created by using SQL statment
		/// </summary>
		public static object GetFirstValueFromSql(string sql) {
			return GetFirstValueFromSql(sql, newNpgsqlParameterCollection);
		}

		/// <summary>
		/// This gets first object from DataTable, which is created by using SQL statment
		/// </summary>
		public static object GetFirstValueFromSql(string sql, NpgsqlParameter parameter) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					var collection = newNpgsqlParameterCollection;
					collection.Add(parameter.Clone());
					return GetFirstValueFromSql(sql, collection);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This gets first object from DataTable, which is created by using SQL statment
		/// </summary>
		public static object GetFirstValueFromSql(string sql, NpgsqlParameterCollection parameterCollection) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					//Get DataTable
					DataTable dt = GetDataTableFromSql(sql, parameterCollection);

					//Return first cell
					if (dt.Rows.Count > 0)
						return dt.Rows[0][0];
					else
						return null;
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This executes non query SQL statement and writes it into DB
		/// </summary>
		public static void ExecuteSql(string sql) {
			ExecuteSql(sql, newNpgsqlParameterCollection, true);
		}

		/// <summary>
		/// This executes non query SQL statement and writes it into DB
		/// </summary>
		public static void ExecuteSql(string sql, bool removeTabs) {
			ExecuteSql(sql, newNpgsqlParameterCollection, removeTabs);
		}

		/// <summary>
		/// This executes non query SQL statement and writes it into DB
		/// </summary>
		public static void ExecuteSql(string sql, NpgsqlParameter parameter, bool removeTabs) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					var collection = newNpgsqlParameterCollection;
					collection.Add(parameter.Clone());
					ExecuteSql(sql, collection, removeTabs);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This executes non query SQL statement and writes it into DB
		/// </summary>
		public static void ExecuteSql(string sql, NpgsqlParameter parameter) {
			ExecuteSql(sql, parameter, true);
		}

		/// <summary>
		/// This executes non query SQL statement and writes it into DB
		/// </summary>
		public static void ExecuteSql(string sql, NpgsqlParameterCollection parameterCollection) {
			ExecuteSql(sql, parameterCollection, true);
		}

		/// <summary>
		/// This executes non query SQL statement and writes it into DB
		/// </summary>
		public static void ExecuteSql(string sql, NpgsqlParameterCollection parameterCollection, bool removeTabs) {
			lock (_dbLock) {
				var newParameterCollection = parameterCollection.Clone();
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					if (removeTabs)
						sql = DBSQL.RemoveTabs(sql);
					var cmdInsert = _connection.CreateCommand();
					cmdInsert.CommandText = sql;
					parameterCollection.MoveTo(cmdInsert.Parameters);

					cmdInsert.ExecuteNonQuery();
				}
				catch (NpgsqlException ex) {
					HandleConnectionIfBroken(ex, "Chyba pri vykonávaní sql príkazu \n\n" + ex.Message + "\n\n" + sql, true);
					ExecuteSql(sql, newParameterCollection);
					return;
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri vykonávaní sql príkazu \n\n" + ex.Message + "\n\n" + sql);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This executes non query SQL statement and writes it into DB
		/// with parameters passed by an additional parameters
		/// </summary>
		public static void ExecuteSql(string sql, string parameterName1, object parameterValue1, string parameterName2, object parameterValue2, string parameterName3, object parameterValue3) {
			ExecuteSql(
				sql,
				newNpgsqlParameterCollectionFromArray(
					new NpgsqlParameter[]{
						new NpgsqlParameter(parameterName1, parameterValue1),
						new NpgsqlParameter(parameterName2, parameterValue2),
						new NpgsqlParameter(parameterName3, parameterValue3)
					}
				)
			);
		}

		/// <summary>
		/// This execute the PostgreSQL Stored Procedure by its name.
		/// </summary>
		public static void ExecuteProcedure(string procedureName) {
			ExecuteProcedure(procedureName, newNpgsqlParameterCollection);
		}

		/// <summary>
		/// This execute the PostgreSQL Stored Procedure by its name.
		/// </summary>
		public static void ExecuteProcedure(string procedureName, NpgsqlParameter parameter) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					var parameterCollection = newNpgsqlParameterCollection;
					parameterCollection.Add(parameter.Clone());
					ExecuteProcedure(procedureName, parameterCollection);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This execute the PostgreSQL Stored Procedure by its name.
		/// </summary>
		public static void ExecuteProcedure(string procedureName, NpgsqlParameterCollection parameterCollection) {
			lock (_dbLock) {
				var newParameterCollection = parameterCollection.Clone();
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					var cmd = _connection.CreateCommand();
					cmd.CommandText = procedureName;
					cmd.CommandType = CommandType.StoredProcedure;
					parameterCollection.MoveTo(cmd.Parameters);
					cmd.ExecuteNonQuery();
				}
				catch (NpgsqlException ex) {
					HandleConnectionIfBroken(ex, "Chyba pri vykonávaní databázovej procedúry " + procedureName + " \n\n" + ex.Message, true);
					ExecuteProcedure(procedureName, newParameterCollection);
					return;
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri vykonávaní databázovej procedúry " + procedureName + " \n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This returns controller's system date and time
		/// </summary>
		public static DateTime SystemDateTime {
			get {
				lock (_dbLock) {
					try {
						_dbLockEnterCount++;

						if (!_isConnected)
							throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

						if ((_lastSynchronizedSystemDateTime == null) || (_systemDateTimeSynchronizationStopWatch.ElapsedMilliseconds > DBConstants.SystemDateTimeSynchronizationInterval)) {
							_lastSynchronizedSystemDateTime = DB.SystemDateTimeReal;
							_systemDateTimeSynchronizationStopWatch.Restart();
							return _lastSynchronizedSystemDateTime.Value;
						}
						return _lastSynchronizedSystemDateTime.Value.Add(_systemDateTimeSynchronizationStopWatch.Elapsed);
					}
					catch (Exception ex) {
						throw new Exception("Chyba pri zisťovaní databázového systémového dátumu a času \n\n" + ex.Message);
					}
					finally {
						_dbLockEnterCount--;
					}
				}
			}
		}

		public static DateTime SystemDateTimeReal {
			get {
				lock (_dbLock) {
					try {
						_dbLockEnterCount++;

						if (!_isConnected)
							throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

						string sql = "SELECT TO_CHAR(now(), 'DD.MM.YYYY HH24:MI:SS') AS datetime";
						System.Globalization.DateTimeFormatInfo nfi = new System.Globalization.DateTimeFormatInfo();
						nfi.ShortDatePattern = "dd.MM.yyyy HH:mm:ss";
						nfi.DateSeparator = ".";
						return Convert.ToDateTime(DB.GetFirstValueFromSql(sql), nfi);
					}
					catch (Exception ex) {
						throw new Exception("Chyba pri zisťovaní reálneho databázového systémového dátumu a času \n\n" + ex.Message);
					}
					finally {
						_dbLockEnterCount--;
					}
				}
			}
		}

		/// <summary>
		/// This method creates a DB invariant string for given DateTime.
		/// </summary>
		/// <param name="dateTime">A datetime to transform.</param>
		/// <returns>A DB invariant sql value of the datetime.</returns>
		public static string DateTimeSqlInvariantStringValue(DateTime dateTime) {
			return dateTime.ToSqlInvariantStringValue();
		}

		/// <summary>
		/// This method creates a DB invariant string for given DateTime.
		/// </summary>
		/// <param name="dateTime">A datetime to transform.</param>
		/// <returns>A DB invariant sql value of the datetime.</returns>
		public static string ToSqlInvariantStringValue(this DateTime dateTime) {
			return "TO_TIMESTAMP('" + dateTime.ToString("dd.MM.yyyy HH:mm:ss") + "', 'DD.MM.YYYY HH24:MI:SS')";
		}

		/// <summary>
		/// Converts the dict to the meta specific DB values - that means numbers are not converted,
		/// strings are cubed in apostrorphes, date times are converted to the DB invariant value.
		/// </summary>
		/// <typeparam name="TKey">A type of dict key.</typeparam>
		/// <param name="originalValues">Values before.</param>
		public static void ConvertToSqlValues<TKey, TValue>(this Dictionary<TKey, TValue> originalValues) {
			try {
				foreach (var originalValue in ConvertValue.CloneTo<TKey, TValue>(originalValues)) {
					if (!Common.IsNumber(originalValue.Value)) {
						if (originalValue.Value is string)
							originalValues[originalValue.Key] = (TValue)(object)("'" + ((string)(object)originalValue.Value).Replace("'", "''") + "'");
						else if (originalValue.Value is DateTime)
							originalValues[originalValue.Key] = (TValue)(object)((DateTime)(object)originalValue.Value).ToSqlInvariantStringValue();
						else
							throw new Exception("Neznáma (neimplementovaná) konverzia");
					}
				}
			}
			catch (Exception ex) {
				throw new Exception("Chyba pri konvertovaní slovníka hodnôt na hodnoty použiteľné v SQL výraze\n\n" + ex.Message);
			}
		}

		/// <summary>
		/// Test connection availability.
		/// </summary>
		/// <returns>True if connection is up.</returns>
		public static bool Ping() {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected) 
						return false;

					//Do not show "connection-broken" message in any case and than restore original _showBrokenConnectionMessage value
					bool originalShowBrokenConnectionMessage = _showBrokenConnectionMessage;

					try {
						_showBrokenConnectionMessage = false;
						var systemDateTimeTemp = DB.SystemDateTimeReal;
						return true;
					}
					catch {
						return false;
					}
					finally {
						_showBrokenConnectionMessage = originalShowBrokenConnectionMessage;
					}
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri pingovaní databázy\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		public static NpgsqlParameterCollection newNpgsqlParameterCollection {
			get {
				lock (_dbLock) {
					try {
						_dbLockEnterCount++;

						if ((!_isConnected) || (_connection == null))
							throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");
						else
							return _connection.CreateCommand().Parameters;
					}
					catch (Exception ex) {
						throw new Exception("Chyba pri vytváraní novej NpgsqlParameterCollection \n\n" + ex.Message);
					}
					finally {
						_dbLockEnterCount--;
					}
				}
			}
		}

		public static NpgsqlParameterCollection newNpgsqlParameterCollectionFromArray(params NpgsqlParameter[] parameters) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					var newCollection = newNpgsqlParameterCollection;
					foreach (NpgsqlParameter parameter in parameters) {
						newCollection.Add(parameter);
					}
					return newCollection;
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		internal static void CopyParameters(NpgsqlParameterCollection fromCollection, NpgsqlParameterCollection toCollection) {
			CopyOrMoveParameters(fromCollection, toCollection, false);
		}

		internal static void MoveParameters(NpgsqlParameterCollection fromCollection, NpgsqlParameterCollection toCollection) {
			CopyOrMoveParameters(fromCollection, toCollection, true);
		}

		private static void CopyOrMoveParameters(NpgsqlParameterCollection fromCollection, NpgsqlParameterCollection toCollection, bool moveParameters) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					NpgsqlParameter[] parameterArray = new NpgsqlParameter[fromCollection.Count];
					for (int i = 0; i < parameterArray.Length; i++) {
						parameterArray[i] = fromCollection[i];
					}

					if (moveParameters)
						fromCollection.Clear();

					foreach (var parameter in parameterArray) {
						toCollection.Add(moveParameters ? parameter : parameter.Clone());
					}
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri presune DB parametrov \n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		public static DataRow CopyRowToTable(DataRow originalRow, DataTable targetTable) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					DataRow targetRow = targetTable.NewRow();
					foreach (DataColumn column in targetTable.Columns) {
						targetRow[column.ColumnName] = originalRow[column.ColumnName];
					}
					targetTable.Rows.Add(targetRow);
					return targetRow;
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri kopírovaní dát záznamu do cieľovej tabuľky\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		public static void CopyRowToRow(DataRow originalRow, DataRow targetRow) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					foreach (DataColumn column in originalRow.Table.Columns) {
						targetRow[column.ColumnName] = originalRow[column.ColumnName];
					}
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri kopírovaní dát záznamu do cieľového záznamu\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		public static void CopyTo(this DataRow originalRow, DataRow targetRow) {
			DB.CopyRowToRow(originalRow, targetRow);
		}

		public static DataRow Clone(this DataRow originalRow) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					DataRow targetRow = originalRow.Table.NewRow();
					originalRow.CopyTo(targetRow);
					return targetRow;
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri klonovaní dátového záznamu\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This create table and serial primary key column
		/// </summary>        
		public static void CreateTableWithPrimaryKeySerial(string nameTable, string namePK) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					//Create table
					ExecuteSql("CREATE TABLE " + nameTable + " (" + namePK + " SERIAL NOT NULL )");
					AlterTableWithPrimaryKey(nameTable, namePK);
				}
				catch (Exception ex) {
					throw new Exception(string.Format("Chyba pri vytváraní novej tabuľky '{0}'\n\n", nameTable) + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This create table without any columns
		/// </summary>        
		public static void CreateTable(string nameTable) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					//Create table
					ExecuteSql("CREATE TABLE " + nameTable + " ()");
				}
				catch (Exception ex) {
					throw new Exception(string.Format("Chyba pri vytváraní novej tabuľky \'{0}\' bez stlpcov\n\n", nameTable) + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This alters table and add primary key column in exitent table
		/// </summary>        
		public static void AlterTableWithPrimaryKey(string nameTable, string nameColumn) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					ExecuteSql(string.Format("ALTER TABLE {0} ADD CONSTRAINT {1}_pk PRIMARY KEY ({2})", nameTable, nameTable.RemoveDbLoginSchemaPrefix(), nameColumn));
				}
				catch (Exception ex) {
					throw new Exception(string.Format("Chyba pri vytváraní primárneho kľúča {0} pre tabuľku \'{1}\'\n\n", nameColumn, nameTable) + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This adds new column into existing table.
		/// </summary>        
		public static void AddColumnToTable(string nameTable, string nameColumn, string type, bool bNull, string defaultValue, bool bDefaultFunction) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.\n\n");

					ExecuteSql("ALTER TABLE " + nameTable + " ADD COLUMN " + nameColumn + " " + type + (bNull ? "" : " NOT NULL ") + (bDefaultFunction ? (defaultValue != null ? " DEFAULT " + defaultValue : "") : (defaultValue != null ? " DEFAULT \'" + defaultValue.Replace("'", "''") + "\'" : "")));
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri pridávaní stĺpca do tabuľky.\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This removes column from selected table in DB.
		/// </summary>        
		public static void RemoveColumnFromTable(string nameTable, string nameColumn) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.\n\n");

					ExecuteSql(string.Format("ALTER TABLE {0} DROP COLUMN {1};", nameTable, nameColumn));
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri pridávaní stĺpca do tabuľky.\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		public static void DropTable(string nameTable) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					ExecuteSql("DROP TABLE " + nameTable);
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri mazaní tabuľky '" + nameTable + "' z databázy\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		public static void DropColumn(string nameTable, string nameColumn) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					ExecuteSql("ALTER TABLE " + nameTable + " DROP COLUMN " + nameColumn);
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri odstraňovaní stĺpca z tabuľky\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		public static void DropSequence(string nameSequence) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					ExecuteSql("DROP SEQUENCE " + nameSequence);
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri odstraňovaní stĺpca z tabuľky\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		public static void DropIndex(string nameTable, string nameColumn) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					ExecuteSql(string.Format("DROP INDEX {0}_idx_{1}", nameTable, nameColumn));
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri odstraňovaní indexera z databázy\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		public static void DropConstraint(string nameTable, string nameConstraint) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					ExecuteSql("ALTER TABLE " + nameTable + " DROP CONSTRAINT " + nameConstraint);
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri odstranovani obmedzenia tabulky.\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		public static bool IsConstraint(string nameTable, string nameConstraint) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					if (GetDataTableFromSql(@"
						select constraint_name 
						  from information_schema.constraint_column_usage 
						 where table_name = @tablename and constraint_name = @constraintname",
						newNpgsqlParameterCollectionFromArray(new NpgsqlParameter[] {
							new NpgsqlParameter("tablename", nameTable),
							new NpgsqlParameter("constraintname", nameConstraint)
						})).Rows.Count == 0)
						return false;
					else
						return true;
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri zistovani, ci zadane obmedzenie (constraint) existuje.\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This alters table and add foreign key column in exitent table
		/// </summary>        
		/// <param name="nameTableFK">Foreign key table name</param>
		/// <param name="nameColumnFK">Column name in foreign key table</param>
		/// <param name="nameTablePK">Primary key table name</param>
		/// <param name="nameColumnPK">Primary key column name</param>
		public static void AlterTableWithForeignKey(string nameTableFK, string nameColumnFK, string nameTablePK, string nameColumnPK) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					AlterTableWithForeignKey(nameTableFK, nameColumnFK, nameTablePK, nameColumnPK, nameTableFK + "_" + nameColumnFK + "_fk");
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This alters table and add foreign key column in exitent table
		/// </summary>        
		/// <param name="nameTableFK">Foreign key table name</param>
		/// <param name="nameColumnFK">Column name in foreign key table</param>
		/// <param name="nameTablePK">Primary key table name</param>
		/// <param name="nameColumnPK">Primary key column name</param>
		public static void AlterTableWithForeignKey(string nameTableFK, string nameColumnFK, string nameTablePK, string nameColumnPK, string nameConstraint) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					ExecuteSql(string.Format("ALTER TABLE {0} ADD CONSTRAINT {4} FOREIGN KEY ({1}) REFERENCES {2} ({3})", nameTableFK, nameColumnFK, nameTablePK, nameColumnPK, nameConstraint.RemoveDbLoginSchemaPrefix()));
				}
				catch (Exception ex) {
					throw new Exception(string.Format("Chyba pri vytváraní cudzieho kľúča pre tabuľku \'{0}\', stĺpec \'{1}\'\n", nameTableFK, nameColumnFK) + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This returns string array with names of database objects of given type in DB.
		/// </summary>        
		public static string[] GetDatabaseObjectsList(string objectType) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					List<string> returnList = new List<string>();

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					foreach (DataRow dr in GetDataTableFromSql(string.Format("select (OBJECT_NAME) from {0}.database_objects_view where OBJECT_TYPE = @objecttype", LoginWithQuotes), new NpgsqlParameter("objecttype", objectType)).Rows)
						returnList.Add(dr["OBJECT_NAME"].ToString());

					return returnList.ToArray();
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri načítavaní mien objektov databázy.\n" + string.Format("Typ objektov = \'{0}\'.\n\n", objectType) + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This returns string array with names of all system meta tables in DB.
		/// </summary>        
		public static string[] GetMetaSystemTablesList() {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					List<string> returnList = new List<string>();

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					foreach (DataRow dr in GetDataTableFromSql(string.Format("select TABLE_NAME from {0}.meta_system_tables", LoginWithQuotes)).Rows)
						returnList.Add(dr["TABLE_NAME"].ToString());

					return returnList.ToArray();
				}
				catch (Exception ex) {
					throw new Exception(string.Format("Chyba pri načítavaní mien meta-systémových tabuliek databázy.\n\n") + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This returns string array with values of selected column and selected table in DB.
		/// </summary>        
		public static string[] GetColumnValues(string table, string column) {
			return GetColumnValues(table, column, null);
		}

		/// <summary>
		/// This returns string array with values of selected column and selected table in DB.
		/// </summary>        
		public static string[] GetColumnValues(string table, string column, string condition) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					List<string> returnList = new List<string>();
					string sql = "select " + column + " from " + table.AddDbLoginSchemaPrefix();
					if (!string.IsNullOrEmpty(condition))
						sql = sql + " where " + condition;

					foreach (DataRow dr in GetDataTableFromSql(sql).Rows)
						returnList.Add(dr[column].ToString());

					return returnList.ToArray();
				}
				catch (Exception ex) {
					throw new Exception(string.Format("Chyba pri načítavaní hodnôt stlpca v danej tabulke databázy.\n\n") + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This creates sequencer in DB 
		/// </summary>
		/// <param name="nameColumnSerial">Serial column name</param>
		/// <param name="nameTable">Table name</param>
		/// <param name="iStartValue">Start value</param>
		public static void CreateSequencer(string nameColumnSerial, string nameTable, int iStartValue) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					ExecuteSql(string.Format(@"CREATE SEQUENCE {0}_{1}_SEQ START WITH {2}", nameTable, nameColumnSerial, iStartValue));
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri vytváraní sequencera\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This creates index in DB 
		/// </summary>
		/// <param name="bNullsLast">True - all nulls are last</param>
		public static void CreateIndex(string nameTable, string nameColumn, bool bNullsLast) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					ExecuteSql(string.Format(@"CREATE INDEX {0}_idx_{1} ON {0} USING btree ({1} DESC {2})", nameTable, nameColumn, bNullsLast ? "NULLS LAST" : ""));
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri vytváraní indexera pre danú tabuľku a stĺpec\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This gets current sequence value from DB
		/// </summary>
		/// <param name="nameColumnSerial">Sequencer column name</param>
		/// <param name="nameTable">Sequencer table name</param>
		/// <returns>Current serial value</returns>
		public static int GetSeqCurrentValue(string nameColumnSerial, string nameTable) {
			return GetSeqCurrentValue(nameTable.ToLower() + "_" + nameColumnSerial.ToLower() + "_seq");
		}

		/// <summary>
		/// This gets current sequence value from DB
		/// </summary>
		/// <param name="sequencerName">Sequencer name</param>
		/// <returns>Current serial value</returns>
		public static int GetSeqCurrentValue(string sequencerName) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					return Convert.ToInt32(DB.GetFirstValueFromSql(@"
						SELECT currval(@sequencename)", new NpgsqlParameter("sequencename", sequencerName.ToLower())));
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri získavaní ďalšej hodnoty zo sequenceru!\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This gets next sequence value from DB
		/// </summary>
		/// <param name="nameColumnSerial">Sequencer column name</param>
		/// <param name="nameTable">Sequencer table name</param>
		/// <returns>Next serial value</returns>
		public static int GetSeqNextValue(string nameColumnSerial, string nameTable) {
			return GetSeqNextValue(nameTable.ToLower() + "_" + nameColumnSerial.ToLower() + "_seq");
		}

		/// <summary>
		/// This gets next sequence value from DB
		/// </summary>
		/// <param name="sequencerName">Sequencer name</param>
		/// <returns>Next serial value</returns>
		public static int GetSeqNextValue(string sequencerName) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					return Convert.ToInt32(DB.GetFirstValueFromSql(@"
						SELECT nextval(@sequencename)", new NpgsqlParameter("sequencename", sequencerName.ToLower())));
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri získavaní ďalšej hodnoty zo sequenceru!\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This changes sequencer name due to table name changing
		/// </summary>
		/// <param name="nameColumnSerial">Serial column name</param>
		/// <param name="nameTableOld">Old table name</param>
		/// <param name="nameTableNew">New table name</param>
		public static void RenameSequencer(string nameColumnSerial, string nameTableOld, string nameTableNew) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					ExecuteSql(string.Format(@"ALTER TABLE {1}_{0}_seq RENAME TO {2}_{0}_seq", nameColumnSerial, nameTableOld, nameTableNew));
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri vytváraní sequencera\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This changes index name due to table name changing
		/// </summary>
		/// <param name="nameTableOld">Old table name</param>
		/// <param name="nameTableNew">New table name</param>
		/// <param name="nameColumn">Column name</param>
		public static void RenameIndex(string nameTableOld, string nameTableNew, string nameColumn) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					ExecuteSql(string.Format("ALTER INDEX {0}_idx_{2} RENAME TO {1}_idx_{2}", nameTableOld, nameTableNew, nameColumn).ToLower());
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri vytváraní sequencera\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This returns all data from selected table
		/// </summary>
		public static DataTable GetAllData(string tableName) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					DataTable DT = GetDataTableFromSql("select * from " + tableName.AddDbLoginSchemaPrefix());
					DT.TableName = tableName.AddDbLoginSchemaPrefix();
					return DT;
				}
				catch (Exception ex) {
					throw new Exception("\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		public static DataTable GetAllValidData(string tableName) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					DataTable DT = GetDataTableFromSql("select * from " + tableName.AddDbLoginSchemaPrefix() + " WHERE validto is null");//validto=invalid rows
					DT.TableName = tableName.AddDbLoginSchemaPrefix();
					return DT;
				}
				catch (Exception ex) {
					throw new Exception("\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This returns empty DataTable data with structure from selected table
		/// </summary>
		public static DataTable GetEmptyData(string tableName) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					DataTable DT = GetDataTableFromSql("select * from " + tableName.AddDbLoginSchemaPrefix() + " where 1 = 2");
					DT.TableName = tableName.AddDbLoginSchemaPrefix();
					return DT;
				}
				catch (Exception ex) {
					throw new Exception("\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This returns zoznam stlpcov pouzitych v omedzeni (constraint)
		/// </summary>        
		public static DataTable GetColumnsUsedInConstraint(string nameTable, string nameConstraint) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					return GetDataTableFromSql(@"  SELECT column_name
					  FROM information_schema.constraint_column_usage
					 WHERE  table_name = @tablename and constraint_name=@constraintname;",
						newNpgsqlParameterCollectionFromArray(new NpgsqlParameter[] {
							new NpgsqlParameter("tablename", nameTable),
							new NpgsqlParameter("constraintname", nameConstraint)
						}));
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri ziskavani zoznamu stlpcov pouzitych v omedzeni \'" + nameConstraint + "\'\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This adds column into unique constraint
		/// </summary>        
		public static void AddColumnToUniqueConstraint(string nameTable, string nameConstraint, string nameColumn) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					DataTable usedColumnsTable = GetColumnsUsedInConstraint(nameTable, nameConstraint);
					string command = "ALTER TABLE " + nameTable + " ADD CONSTRAINT " + nameConstraint + " UNIQUE (";

					//odstranim
					if (usedColumnsTable.Rows.Count != 0) {
						ExecuteSql("ALTER TABLE " + nameTable + " DROP CONSTRAINT " + nameConstraint);

						foreach (DataRow dr in usedColumnsTable.Rows) {
							command += dr["column_name"] + ",";
						}
					}

					command += nameColumn + ");";

					ExecuteSql(command);
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri pridavani stlpca do obmedzenia UNIQUE.\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This removes column from the unique constraint
		/// </summary>        
		public static void RemoveColumnFromUniqueConstraint(string nameTable, string nameConstraint, string nameColumn) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					DataTable usedColumnsTable = GetColumnsUsedInConstraint(nameTable, nameConstraint);
					if (usedColumnsTable.Rows.Count == 0)
						throw new Exception("Obmedzenie s nazvom \'" + nameConstraint + "\' neexistuje.");

					ExecuteSql("ALTER TABLE " + nameTable + " DROP CONSTRAINT " + nameConstraint);

					string command = "ALTER TABLE " + nameTable + " ADD CONSTRAINT " + nameConstraint + " UNIQUE (";
					foreach (DataRow dr in usedColumnsTable.Rows) {
						if (dr["column_name"].ToString().ToLower() != nameColumn.ToLower())
							command += dr["column_name"] + ",";
					}

					command = command.TrimEnd(',') + ")";
					ExecuteSql(command);
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri pridavani stlpca do obmedzenia UNIQUE.\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This alters table and renames exitent column
		/// </summary>        
		public static void AlterTableRenameColumn(string nameTable, string nameColumnOld, string nameColumnNew) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					ExecuteSql(string.Format("ALTER TABLE {0} RENAME COLUMN {1} TO {2};", nameTable, nameColumnOld, nameColumnNew));
				}
				catch (Exception ex) {
					throw new Exception(string.Format("Chyba pri premenovavani stlpca '{0}' tabulky \'{1}", nameColumnOld, nameTable) + "\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This renames existent table.
		/// </summary>        
		public static void RenameTable(string nameTableOld, string nameTableNew) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					ExecuteSql(string.Format("ALTER TABLE {0} RENAME TO {1};", nameTableOld, nameTableNew));
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri premenovavani tabulky.\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This removes all records in selected table where column is not null.
		/// </summary>        
		public static void RemoveAllDataWithNotNullInColumn(string tableName, string columnName) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					ExecuteSql(string.Format("DELETE FROM {0} WHERE {1} IS NOT NULL;", tableName.AddDbLoginSchemaPrefix(), columnName));
				}
				catch (Exception ex) {
					throw new Exception(string.Format("Chyba pri vymazavani zaznamov, ktore maju nenulovu hodnotu stlpca '{0}' v tabulke '{1}", columnName, tableName) + "\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This is for checking, whether the input table is selectable or not 
		/// </summary>
		/// <param name="tableName">table name</param>
		/// <returns>True - if it is selectable</returns>
		public static bool IsTableSelectable(string tableName) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					try {
						GetEmptyData(tableName);
					}
					catch { return false; }
					return true;
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri zisťovaní, či je možné zo zadanej tabuľky selectovať dáta.\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This is for checking, whether the input sequencer exists or not
		/// </summary>
		/// <param name="nameColumnSerial">Sequencer column name</param>
		/// <param name="nameTable">Sequencer table name</param>
		/// <returns>True - if sequencer exists</returns>
		public static bool ExistsSequencer(string nameColumnSerial, string nameTable) {
			return ExistsSequencer(nameTable.ToLower() + "_" + nameColumnSerial.ToLower() + "_seq");
		}

		/// <summary>
		/// This is for checking, whether the input sequencer exists or not
		/// </summary>
		/// <param name="sequencerName">Sequencer name</param>
		/// <returns>True - if sequencer exists</returns>
		public static bool ExistsSequencer(string sequencerName) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					return Convert.ToBoolean(DB.GetFirstValueFromSql("SELECT EXISTS(" +
																	"SELECT 0 FROM information_schema.sequences where sequence_schema=@schemaname and sequence_name = @sequencename)",
																	newNpgsqlParameterCollectionFromArray(new NpgsqlParameter[] {
																		new NpgsqlParameter("schemaname", Login),
																		new NpgsqlParameter("sequencename", sequencerName)
																	})));
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri zisťovaní, či existuje zadaný sekvencer.\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}

		/// <summary>
		/// This is for checking, whether the input database schema exists or not
		/// </summary>
		/// <param name="schemaName">Schema name</param>
		/// <returns>True - if database schema exists</returns>
		public static bool SchemaExists(string schemaName) {
			lock (_dbLock) {
				try {
					_dbLockEnterCount++;

					if (!_isConnected)
						throw new Exception("Nepovolená operácia. Nie je vytvorené databázové pripojenie.");

					return Convert.ToBoolean(DB.GetFirstValueFromSql("SELECT EXISTS(" +
																	"SELECT 1 FROM pg_namespace WHERE nspname = @schemaname)", new NpgsqlParameter("schemaname", schemaName)));
				}
				catch (Exception ex) {
					throw new Exception("Chyba pri zisťovaní, či existuje zadaná databázová schéma.\n\n" + ex.Message);
				}
				finally {
					_dbLockEnterCount--;
				}
			}
		}
		#endregion other methods

		#endregion public methods




		#region protected methods

		#endregion protected methods




		#region private methods

		/// <summary>
		/// Closes the application after shutting down a broken connection.
		/// </summary>
		private static void CloseApplicationOnBrokenConnection() {
			CloseApplicationOnBrokenConnection(string.Empty, false);
		}

		/// <summary>
		/// Closes the application after shutting down a broken connection - with an exception message.
		/// </summary>
		private static void CloseApplicationOnBrokenConnection(string exceptionMessage) {
			CloseApplicationOnBrokenConnection(exceptionMessage, false);
		}

		/// <summary>
		/// Closes the application after shutting down a broken connection - with an exception message - and eventually help determine whether exception will pass through
		/// </summary>
		private static void CloseApplicationOnBrokenConnection(string exceptionMessage, bool throwException) {
			bool applicationIsShuttingDown = ThisApplication.IsShuttingDown;

			string eMessage1 = "Spojenie s databázou bolo prerušené.";
			string eMessage2 = "Chyba pri poslednom pokuse o pripojenie: " + (string.IsNullOrEmpty(_lastConnectionErrorMessage) ? "Unknown" : _lastConnectionErrorMessage);
			string eMessage3 = "Aplikácia sa ukončí.";
			string eMessage = eMessage1 + "\n" + (string.IsNullOrEmpty(exceptionMessage) ? string.Empty : exceptionMessage + "\n") + eMessage2 + "\n\n" + eMessage3;

			nsCommon.ThisApplication.ExitAfterException = true;
			nsCommon.ThisApplication.IsShuttingDown = true;

			if (throwException)
				throw new Exception(eMessage);

			Exceptions.MainExceptionHandler(eMessage, true, applicationIsShuttingDown);
		}

		#region private methods of the DataTable type
		/// <summary>
		/// Writes rows of a text COPY ... FROM STDIN through Npgsql's text import (the Npgsql 2 serializer's part).
		/// </summary>
		private class NpgsqlCopySerializer {
			private readonly NpgsqlConnection _copyConnection;
			private readonly List<string> _fields = new List<string>();
			private TextWriter _writer;

			public NpgsqlCopySerializer(NpgsqlConnection connection) { _copyConnection = connection; }
			public void Start(string copyCommand) { _writer = _copyConnection.BeginTextImport(copyCommand); }
			public void AddNull() { _fields.Add(@"\N"); }
			public void AddBool(bool value) { _fields.Add(value ? "t" : "f"); }
			public void AddString(string value) { _fields.Add(value.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r")); }
			public void AddDateTime(DateTime value) { _fields.Add(value.ToString("yyyy-MM-dd HH:mm:ss.ffffff", System.Globalization.CultureInfo.InvariantCulture)); }
			public void AddInt32(int value) { _fields.Add(value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
			public void AddInt64(long value) { _fields.Add(value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
			public void AddNumber(double value) { _fields.Add(value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
			public void EndRow() { _writer.Write(string.Join("\t", _fields) + "\n"); _fields.Clear(); }
			public void Flush() { _writer?.Flush(); }
			public void FlushRows() { Flush(); }
			public void Close() { _writer?.Dispose(); }
		}

		private enum LogLevel { None, Debug }

		/// <summary>
		/// Npgsql's log (the Npgsql 2 event log's part): written to LogName while Level is not None. Npgsql takes
		/// its logging provider only before its first connection, so it is handed over when logging is first on.
		/// </summary>
		private class NpgsqlEventLog : INpgsqlLoggingProvider {
			private static LogLevel _level;
			private static bool _handedOver;
			public static string LogName { get; set; }
			public static LogLevel Level {
				set {
					if (value != LogLevel.None && !_handedOver) {
						NpgsqlLogManager.Provider = new NpgsqlEventLog();
						_handedOver = true;
					}
					_level = value;
				}
			}
			public NpgsqlLogger CreateLogger(string name) { return new FileLogger(); }

			private class FileLogger : NpgsqlLogger {
				public override bool IsEnabled(NpgsqlLogLevel level) { return _level != LogLevel.None; }
				public override void Log(NpgsqlLogLevel level, int connectorId, string msg, Exception exception = null) {
					if (IsEnabled(level))
						lock (typeof(NpgsqlEventLog)) File.AppendAllText(LogName, DateTime.Now + " " + level + " [" + connectorId + "] " + msg + (exception == null ? "" : " " + exception) + Environment.NewLine);
				}
			}
		}

		private static Dictionary<Type, Action<object>> InitRowSerializerDictionary(NpgsqlCopySerializer serializer) {
			return new Dictionary<Type, Action<object>> {
				{ typeof(bool), o => { if (o == null) serializer.AddNull();
									else serializer.AddBool((bool) o); } },
				{ typeof(string), o => { if (o == null) serializer.AddNull();
									else serializer.AddString((string) o); } },
				{ typeof(DateTime), o => { if (o == null) serializer.AddNull();
									else serializer.AddDateTime((DateTime) o); } },
				{ typeof(byte), o => { if (o == null) serializer.AddNull();
									else serializer.AddInt32((byte) o); } },
				{ typeof(int), o => { if (o == null) serializer.AddNull();
									else serializer.AddInt32((int) o); } },
				{ typeof(long), o => { if (o == null) serializer.AddNull();
									else serializer.AddInt64((long) o); } },
				{ typeof(double), o => { if (o == null) serializer.AddNull();
									else serializer.AddNumber((double) o); } },
				{ typeof(decimal), o => { if (o == null) serializer.AddNull();
									else serializer.AddNumber((double) (decimal) o); } },
				{ typeof(float), o => { if (o == null) serializer.AddNull();
									else serializer.AddNumber((float) o); } }
			};
		}

		public static int InsertTable(DataTable table, int batchSize, bool useCopy = true) {
			var queueCounter = 0;  //This will collect the number of rows that will be inserted in one bulk
			var splittedRows = 0;  //Counter of the bulks after the split
			var insertedRows = 0;  //Contains the value of inserted rows from each lowLevel insert
			var remainingRows = 0; //Counter of remaining rows after split
			var stringColumnNames = string.Empty; //This saves the names and positions of columns to make sure that we know which data goes where
			var colNames = new List<string>();
			var addedRows = table.Select(null, null, DataViewRowState.Added); //Only the new data should be inserted

			remainingRows = addedRows.Length;

			foreach (DataColumn column in table.Columns) //Saving tht column names is necessary since the insert script can differ from the table...
				colNames.Add(column.ColumnName);

			stringColumnNames = string.Join(",", colNames.ToArray());

			while (remainingRows > 0) {//This while will be manage the split of the dataTable...
                splittedRows = (remainingRows >= batchSize) ? batchSize : remainingRows;

				if (useCopy)
					insertedRows += DB.PrepareAndRunCopyScripts(table, addedRows, splittedRows, queueCounter, stringColumnNames);
				else
					insertedRows += DB.PrepareAndRunInsertScripts(table, addedRows, splittedRows, queueCounter, stringColumnNames);

				remainingRows -= splittedRows;
				queueCounter += batchSize;
			}
			return insertedRows;//return the number of inserted rows.
		}

		//This Method will Prepare the sql-insert script, do all the parameter stuff and run it
		public static int PrepareAndRunInsertScripts(DataTable table, DataRow[] rows, int rowsToProcess, int offset, string columnNames) {
			var startScript = string.Empty; //insert into table (columnNames ...)
			var valueScript = string.Empty;
			var paramIdenticator = 1;
			var addedRowCounter = 0;
			var insertedRows = 0;

            var script = new List<string>();
            startScript = "INSERT INTO " + table.TableName + " (" + columnNames + ") VALUES ";

			for (var i = 0; i < rowsToProcess; i++) {
				valueScript += "(";
				foreach (DataColumn column in table.Columns) {
					script.Add("@" + paramIdenticator++);
				}
				valueScript += string.Join(",", script.ToArray());

				script.Clear();
				if (addedRowCounter++ < rowsToProcess - 1)
					valueScript += "), ";
				else
					valueScript += ");"; //last insert gots no comma but other things...
			}
			var outputScript = startScript + valueScript;

			var insertCommand = new NpgsqlCommand(outputScript, _connection) {
				CommandType = CommandType.Text
			};

			paramIdenticator = 1; //Set identicator back...
			try {
				for (var i = offset; i < offset + rowsToProcess; i++) {
					foreach (DataColumn column in table.Columns) {
						insertCommand.Parameters.Add("@" + paramIdenticator++, column.DataType.ToNpgsqlDBType()).Value = rows[i][column];
					}
				}
				insertedRows += insertCommand.ExecuteNonQuery();
			}
			catch (NpgsqlException exNpgsql) {
				throw new Exception("Chyba pri insertovaní tabuľky dát do databázy." + exNpgsql.Message);
			}

			return insertedRows;
		}

		//This Method will Prepare the insert copy script, do all the parameter stuff and run it
		public static int PrepareAndRunCopyScripts(DataTable table, DataRow[] rows, int numRowsToProcess, int offset, string columnNames) {
			NpgsqlCommand command = null;
			NpgsqlCopySerializer serializer = null;
			Dictionary<Type, Action<object>>	serializeByType = null;
			List<Action<DataRow>> rowSerializers = null;
			var rowsAffected = 0;

			try {
				command = _connection.CreateCommand();
				command.CommandType = CommandType.Text;

				command.CommandText = "COPY " + table.TableName + " (" + columnNames + ") FROM STDIN;";

				serializer = new NpgsqlCopySerializer(_connection);
				serializeByType = InitRowSerializerDictionary(serializer);

				rowSerializers = new List<Action<DataRow>>();
				foreach (DataColumn column in table.Columns) {
					//Variables are used in closure...
					var columnName = column.ColumnName;
					var type = table.Columns[columnName].DataType;
					rowSerializers.Add(row => serializeByType[type](row.IsNull(columnName) ? null : row[columnName]));
				}

				serializer.Start(command.CommandText);
				for (int row = offset; row < offset+ numRowsToProcess; row++) {
					rowSerializers.ForEach(action => action(rows[row]));
					serializer.EndRow();
					serializer.Flush();
					rowsAffected++;
				}
            }
			catch (NpgsqlException exNpgsql) {
				throw new Exception("Chyba pri insertovaní tabuľky dát do databázy." + exNpgsql.Message);
			}

			finally {
				if (serializer != null) {
					serializer.FlushRows();
					serializer.Close();
				}
			}
			return rowsAffected;
		}

		public static NpgsqlDbType ToNpgsqlDBType(this Type DBType) {
			switch (DBType.FullName) {
				case "System.Int16":
					return NpgsqlDbType.Smallint;

				case "System.Int32":
					return NpgsqlDbType.Integer;

				case "System.Int64":
					return NpgsqlDbType.Bigint;

				case "System.Boolean":
					return NpgsqlDbType.Boolean;

				case "System.Byte[]":
					return NpgsqlDbType.Bytea;

				case "System.DateTime":
					return NpgsqlDbType.Timestamp;

				case "System.Decimal":
					return NpgsqlDbType.Numeric;

				case "System.Double":
					return NpgsqlDbType.Double;

				case "System.Single":
					return NpgsqlDbType.Real;

				case "System.String":
					return NpgsqlDbType.Varchar;

				case "System.TimeSpan":
					return NpgsqlDbType.Time;

				default:
					return NpgsqlDbType.Text;
			}
		}
		#endregion private methods of the DataTable type

		#region DB based names produce

		public static string AddDbLoginSchemaPrefix(this string tableName) {
			if (!tableName.Contains(".")) {
				return LoginWithQuotes + "." + tableName;
			}
			return tableName;
		}

		public static string RemoveDbLoginSchemaPrefix(this string tableName) {
			return tableName.Replace(LoginWithQuotes + ".", string.Empty).Replace(Login + ".", string.Empty);
		}
		#endregion DB based names produce

		private static void HandleConnectionIfBroken(Exception ex, string exceptionMessage, bool reconnect, int? maxAttempts = null, bool forced = false) {
			//Reconnect when forced regardless of the exception type, Common.IsBrokenConnectionErrorMessage can produce false because of forced exception (rows -1)
			//Also there comes new issue - after forced load all forms just closed - maybe connection was fake - force connection to show at least three times
			if (!forced && !(ex is NpgsqlException)) {
				return;
			}

			if (_showBrokenConnectionMessage) {
				if ((forced && _successfulForcedReconnectCount < 3) ||
					DBConstants.IsBrokenConnectionErrorMessage(ex.Message) ||
					(ex.InnerException != null) && (DBConstants.IsBrokenConnectionErrorMessage(ex.InnerException.Message) ||
					(ex.InnerException is IOException)
					&& ex.InnerException.InnerException != null &&
					ex.InnerException.InnerException is SocketException)) {
					if (reconnect && !ThisApplication.IsShuttingDown) {
						try {
							int attempt = 1;

							_isReconnecting = true;

							CloseConnection(true);

							//Allow releasing all locks
							int dbLockEnterCountOriginalValue = _dbLockEnterCount;
							for (int i = 0; i < dbLockEnterCountOriginalValue; i++) {
								Monitor.Exit(_dbLock);
								_dbLockEnterCount--;
							}

							try {
								Form brokenConnectionForm = null;
								MDIx.MainGuiThreadSafeExecution(new MethodInvoker(() => {
									brokenConnectionForm = DynamicObject.Create<Form>(ThisApplication.ApplicationPath + "MainGUI.dll", "nsMainGUI.FormBrokenConnection");
								}));

								((IForm)brokenConnectionForm).Init(new object[] {
									new Func<bool>(() => !_isConnected && !ThisApplication.IsShuttingDown && (maxAttempts == null || attempt++ <= maxAttempts)),
									new MethodInvoker(() => {
										DynamicObject.ExecuteMethod(brokenConnectionForm, "IncrementCounter");
										CreateConnection(_serverName, _port, _dbName, _login, _password, true, true);
										DynamicObject.SetPropertyValue(brokenConnectionForm, "LastConnectionErrorMessage", _isConnected ? string.Empty : _lastConnectionErrorMessage);
									}),
									new Action<string>(CloseApplicationOnBrokenConnection) });

								MDIx.MdiShowDialog(brokenConnectionForm);
								brokenConnectionForm.Dispose();

								if (!_isConnected && !ThisApplication.IsShuttingDown)
									CloseApplicationOnBrokenConnection("Nepodarilo sa obnoviť pripojenie na databázu ani po " + (maxAttempts == null ? "viacerých" : maxAttempts.ToString()) + " pokusoch.", true);

								if (_dbLockEnterCount != 0)
									throw new Exception(exceptionMessage + "\n\nNie je možné zotaviť aplikáciu do stavu pred stratou pripojenia, nakoľko počas zotavovania bol zistený nenulový počet vnorených databázových operácií.");

								if (forced)
									_successfulForcedReconnectCount++;
							}
							finally {
								//Prevent releasing all locks by nested methods
								for (int i = 0; i < dbLockEnterCountOriginalValue; i++) {
									Monitor.Enter(_dbLock);
									_dbLockEnterCount++;
								}

								_isReconnecting = false;
							}
						}
						catch (Exception reconnectException) {
							throw new Exception("Chyba pri obnovovaní pripojenia na databázu\n\n" + reconnectException.Message);
						}
					}
					else
						CloseApplicationOnBrokenConnection();
					return;
				}
			}

			throw new Exception("HandleConnectionIfBroken: [" + ((ex != null) ? ex.GetType().ToString() : "Unknown") + "] [" + ((ex != null) && (ex.InnerException != null) ? ex.InnerException.GetType().ToString() : "Unknown") + "] [" + ((ex != null) && (ex.InnerException != null) && (ex.InnerException.InnerException != null) ? ex.InnerException.InnerException.GetType().ToString() : "Unknown") + "] \n\n" + exceptionMessage);
		}
		#endregion private methods
	}
}
