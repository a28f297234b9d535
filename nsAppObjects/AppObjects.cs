/*
 * Keeps application-wide filter and access-right tables, settings and an operation log in static
 * state, and wraps one element's filters in a per-context view that selects user, fixed and offer
 * filters. AppData.Load reads the filter and access-right rows for the root and system users into
 * DataTables and starts a session log operation. LoadAppSettings reads the settings separately,
 * and Save ends the session and writes changed user filters and the log back to the database.
 * Until the matching load has run, the getters throw. AppFilters builds its list from
 * AppData.GetFilters and caches results per FilterContext, so switching Context selects another
 * set of caches instead of clearing them.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using nsEnums;
using nsCommon;
using nsDB;
using nsConstants;
using nsInterfaces;
using nsCommon.MDI.Threads;

namespace nsAppObjects
{
    /// <summary>
    /// Static store shared by the whole process. Every field starts as null or -1 and is filled by
    /// Load or LoadAppSettings. The Original getters return the live tables: SetUserFilter edits
    /// them, and SaveUserFilters reads the edits back by row state.
    /// </summary>
    static public class AppData
    {
        /// <summary>
        /// Holds one row per filter and element pair. Rows added or changed by SetUserFilter keep
        /// their DataRowState until saved, and that state is how SaveUserFilters finds them.
        /// </summary>
        private static DataTable _filters = null;
        /// <summary>
        /// Live working table for use inside this class. It throws when Load has not run, or failed
        /// before assigning the table.
        /// </summary>
        private static DataTable FiltersOriginal
        {
            get
            {
                if (_filters == null)
                {
                    throw new Exception("Aplikačné dáta nie sú inicializované");
                }
                return _filters;
            }
        }
        public static DataTable Filters { get { return FiltersOriginal.Copy(); } } // nevraciat pracovny zoznam filtrov priamo, v opacnom pripade nemoze neskor niekto metodami filktrov manipulovat jeho zoznamom

        /// <summary>
        /// Holds one row per element, user and access type code. Rows with elementid -2 are read by
        /// DefaultAccessRight and are added to every GetAccessRights result.
        /// </summary>
        private static DataTable _accessRights = null;
        private static DataTable AccessRightsOriginal
        {
            get
            {
                if (_accessRights == null)
                {
                    throw new Exception("Aplikačné dáta nie sú inicializované");
                }
                return _accessRights;
            }
        }
        public static DataTable AccessRights { get { return AccessRightsOriginal.Copy(); } } // nevraciat pracovny zoznam filtrov priamo, v opacnom pripade nemoze neskor niekto metodami filktrov manipulovat jeho zoznamom

        /// <summary>
        /// Stays -1 until Load succeeds. Save passes it to AppLog.EndOperation, so Save expects a
        /// successful Load before it.
        /// </summary>
        private static int _sessionOperationId = -1;
        private static CachedElementAccessRights _accessRightsCache = null;
        private static CachedElementPriorAccessRights _priorAccessRightsCache = null;
        private static CachedElementFilters _filtersCache = null;
        private static CachedFiles _filesCache = null;
        private static AppSettings _appSettings = null;
        private static AppLog _appLog = null;

        /// <summary>
        /// The log is created first so the load itself can be logged. The load operation is ended
        /// in finally whether reading succeeds or not. The session operation starts only after both
        /// tables, all caches and both keys are set.
        /// </summary>
        static public void Load()
        {
            _appLog = new AppLog();

            // The returned id is ended in the finally block below.
            int loadDataId = AppLog.StartOperation(-1, string.Empty, -1, string.Empty, AppLogOperationType.APP_DATA_LOAD, AppLogOperationInfo.NONE);
            try
            {
                // Selects each filter linked through dale_app_area to an element, for no user, the
                // root user or the system user, and only links without an access type. A filter
                // linked to two elements yields two rows, which is why the key set below uses two
                // columns.
                string filtersSelect = string.Format(@"
					SELECT f.filterid
						 , f.filtername
						 , f.filtervalue
						 , coalesce(f.filterpriority, 0) as filterpriority
						 , f.isselectionfilter
						   [DB_VER_2.00_COLUMNS]
						 , f.validto
						 , a.elementfk
					  FROM {0}.app_filter_valid_view f
						 , {0}.dale_app_area_valid_view a
					 WHERE a.filterfk = f.filterid
					   AND (a.userfk IS NULL OR a.userfk IN ({1}, {2}))
					   AND a.acctypefk IS NULL
					", DB.LoginWithQuotes, Access.RootUserId, Access.SystemUserId);

                // v starej databazovej verzii nebola tato kolonka - pridavame ju len ked sme pri appStartup nacitali hodnotu 
                // DBModelVersion (v tomto momente - tj. pri volani Load - nemame pristup k nastaveniam - tie nacitavame az v druhom
                // kole pokusu z databazy - az potom ich mame k dispozicii). Po aktualizacii apliakcie by sme obcas mali urobit
                // Touch konstanty AppDBModelVersion pre refresh metadat na klientskych staniciach - dosiahneme tym lepsie automaticke
                // nacitavanie informacie o aktualnej databazovej verzii.
                filtersSelect = filtersSelect.Replace(
                    "[DB_VER_2.00_COLUMNS]",
                    (AppSettings.HasDBModelVersion && AppSettings.DBModelVersion >= ConvertValue.VersionToInt32("2.00")) ? ", f.isinnerfilter" : string.Empty);

                // Access rights are the other kind of dale_app_area link: those with an access
                // type and no filter, limited to the root and system users and joined to the type
                // code.
                string accessRightsSelect = string.Format(@"
					SELECT e.elementid
						 , t.acctypecode
						 , a.userfk
					  FROM {0}.meta_element_valid_view e
						 , {0}.app_access_type_valid_view t
						 , {0}.dale_app_area_valid_view a
					 WHERE a.elementfk = e.elementid
					   AND a.acctypefk = t.acctypeid
					   AND a.userfk IN ({1}, {2})
					   AND a.filterfk IS NULL
					", DB.LoginWithQuotes, Access.RootUserId, Access.SystemUserId);

                // If the second query fails, _filters is already replaced while the caches and
                // keys below are not set.
                _filters = DB.GetDataTableFromSql(filtersSelect);
                _accessRights = DB.GetDataTableFromSql(accessRightsSelect);

                // After each Load, the cache getters return these new instances.
                _accessRightsCache = new CachedElementAccessRights();
                _priorAccessRightsCache = new CachedElementPriorAccessRights();
                _filtersCache = new CachedElementFilters();
                _filesCache = new CachedFiles();

                // Setting a primary key fails when the loaded rows hold duplicate key values.
                // Afterwards Rows.Add also rejects duplicates, for example a second row with the
                // same filterid and elementfk.
                _filters.PrimaryKey = new DataColumn[] { _filters.Columns["filterid"], _filters.Columns["elementfk"], };
                _accessRights.PrimaryKey = new DataColumn[] { _accessRights.Columns["elementid"], _accessRights.Columns["userfk"], _accessRights.Columns["acctypecode"], };

                // This id is kept until Save ends the session operation.
                _sessionOperationId = AppLog.StartOperation(
                    -1, string.Empty, -1, string.Empty, AppLogOperationType.SESSION, AppLogOperationInfo.NONE);
            }
            catch (Exception ex)
            {
                // Only the inner exception's message is kept, so callers lose its type and stack
                // trace; every catch in this document wraps errors the same way.
                throw new Exception("Chyba pri načítavaní aplikačných dát z databázy" + "\n\n" + ex.Message);
            }
            finally
            {
                AppLog.EndOperation(loadDataId);
            }
        }
        /// <summary>
        /// Reads the properties attached to element -2 into AppSettings, then applies the default
        /// timeout from those settings.
        /// </summary>
        static public void LoadAppSettings()
        {
            try
            {
                string appSettingsSelect = string.Format(@"
					SELECT p.*
					  FROM {0}.meta_element_valid_view e
						 , {0}.meta_property_valid_view p
						 , {0}.mele_element_property_valid_view ep
					 WHERE e.elementid = ep.elementfk
					   AND p.propertyid = ep.propertyfk
					   AND e.elementid = {1}
					", DB.LoginWithQuotes, -2);

                // The query returns all property columns (p.*), one row per property linked to
                // element -2.
                _appSettings = new AppSettings(DB.GetDataTableFromSql(appSettingsSelect));
                // DefaultTimeout is a shared setting. An open connection is reconnected with it so
                // the new timeout takes effect at once.
                DBConstants.DefaultTimeout = AppSettings.DefaultDBTimeOut;

                if (DB.IsConnected)
                {
                    DB.ReconnectConnection(DBConstants.DefaultTimeout);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri načítavaní aplikačných nastavení z databázy" + "\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// The session operation is ended before SaveAppLog walks the log records. The writing
        /// itself runs through MDIx.ShowProgressBar.
        /// </summary>
        static public void Save()
        {
            AppLog.EndOperation(_sessionOperationId);
            MDIx.ShowProgressBar(SaveInternal);
        }
        /// <summary>
        /// User filters are written before the log. If SaveUserFilters throws, SaveAppLog does not
        /// run.
        /// </summary>
        static private void SaveInternal()
        {
            SaveUserFilters();
            SaveAppLog();
        }
        /// <summary>
        /// Writes back the rows SetUserFilter added or changed in _filters. It loads the current
        /// user's open USER_FILTER rows from app_filter, edits or appends them, and saves them
        /// through the same select. It then inserts the dale_app_area links for new filters.
        /// </summary>
        static private void SaveUserFilters()
        {
            try
            {
                // Fetches only filters linked to the current user with an element and no access
                // type, named USER_FILTER and still open (VALIDTO null).
                string filtersSelect = string.Format(@"
					SELECT *
					  FROM {0}.app_filter f
					 WHERE f.filterid IN (
					       SELECT filterfk
					         FROM {0}.dale_app_area_valid_view
					        WHERE userfk = {1}
					          AND elementfk IS NOT NULL
					          AND acctypefk IS NULL)
					   AND f.filtername = '{2}'
					   AND f.VALIDTO IS NULL
					", DB.LoginWithQuotes, Access.CurrentUserId, "USER_FILTER");

                // One database timestamp is used for every lastchange and validfrom written in
                // this save.
                DateTime systemDateTime = DB.SystemDateTime;
                DataTable filters = DB.GetDataTableFromSql(filtersSelect);
                filters.PrimaryKey = new DataColumn[] { filters.Columns["filterid"], };

                // ModifiedCurrent picks rows in Modified state, i.e. value edits such as those
                // from SetUserFilter. Rows in Added state are taken separately below.
                foreach (DataRow filterFormClientRow in _filters.Select(string.Empty, string.Empty, DataViewRowState.ModifiedCurrent))
                {
                    // In _filters the key is filterid plus elementfk, but here filterid alone
                    // finds the database row.
                    DataRow filterFromDbRow = filters.Rows.Find(Convert.ToInt32(filterFormClientRow["filterid"]));
                    // A changed client row whose filter was closed or unlinked in the database
                    // meanwhile is not found. That aborts the save before anything is written.
                    if(filterFromDbRow == null)
                    {
                        throw new Exception("Zmenený filter nebol nájdený v databáze");
                    }

                    filterFromDbRow["filtervalue"] = filterFormClientRow["filtervalue"].ToString();
                    filterFromDbRow["lastchange"] = systemDateTime;
                    // validto is copied as is, so a row closed by SetUserFilter is closed in the
                    // database too.
                    filterFromDbRow["validto"] = filterFormClientRow["validto"];
                    filterFromDbRow["changedbyfk"] = Access.CurrentUserId;
                }

                // Added rows are the new USER_FILTER rows from SetUserFilter, which already carry
                // an id from the app_filter sequence.
                DataRow[] addedUserFilters = _filters.Select(string.Empty, string.Empty, DataViewRowState.Added);
                DataRow saveRow = null;
                DataTable accessRightsToSave = null;
                if (addedUserFilters.Count() > 0)
                {
                    DataRow newRow = null;
                    // Each new filter also needs a dale_app_area row linking it to its element for
                    // the current user; this is the kind of link Load's filter query follows.
                    accessRightsToSave = DB.GetEmptyData("dale_app_area");
                    foreach (DataRow row in addedUserFilters)
                    {
                        newRow = filters.NewRow();
                        newRow["filterid"] = Convert.ToInt32(row["filterid"]);
                        newRow["filtername"] = row["filtername"].ToString();
                        newRow["filtervalue"] = row["filtervalue"].ToString();
                        // DBNull stays DBNull, and any other value is converted to int, so the
                        // null priority set by SetUserFilter is stored as null.
                        newRow["filterpriority"] = Convert.IsDBNull(row["filterpriority"]) ? row["filterpriority"] : Convert.ToInt32(row["filterpriority"]);
                        newRow["isselectionfilter"] = row["isselectionfilter"].ToString();
                        // isinnerfilter is written only when app_filter has that column. If
                        // _filters lacks it because Load did not select it, False is stored.
                        if (filters.Columns.Contains("isinnerfilter")) newRow["isinnerfilter"] = _filters.Columns.Contains("isinnerfilter") ? row["isinnerfilter"].ToString() : false.ToString();
                        newRow["validfrom"] = systemDateTime;
                        newRow["lastchange"] = systemDateTime;
                        newRow["createdbyfk"] = Access.CurrentUserId;
                        newRow["changedbyfk"] = Access.CurrentUserId;
                        filters.Rows.Add(newRow);

                        saveRow = accessRightsToSave.NewRow();
                        saveRow["userfk"] = Access.CurrentUserId;
                        saveRow["elementfk"] = Convert.ToInt32(row["elementfk"]);
                        saveRow["acctypefk"] = DBNull.Value;
                        saveRow["filterfk"] = Convert.ToInt32(row["filterid"]);
                        saveRow["validfrom"] = systemDateTime;
                        saveRow["createdbyfk"] = Access.CurrentUserId;
                        accessRightsToSave.Rows.Add(saveRow);
                    }
                }

                // Filter rows are written before the links, which carry the new filter ids in
                // filterfk.
                DB.Update(filtersSelect, filters);
                if (addedUserFilters.Count() > 0 && accessRightsToSave != null)
                {
                    DB.UpdateTable(accessRightsToSave);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri ukladaní aplikačných dát do databázy (používateľské filtre)." + "\n\n" + ex.Message);
            }
        }
        /// <summary>
        /// Copies every AppLogRecord held by AppLog into a new app_log row and inserts them
        /// together. validfrom and lastchange use the client clock, unlike the database time used
        /// for filters.
        /// </summary>
        static private void SaveAppLog()
        {
            try
            {
                // GetEmptyData supplies an empty table shaped like app_log, so every column set
                // below must exist there.
                DataTable sourceTable = DB.GetEmptyData("app_log");
                DataRow newRow;
                DateTime dateTime = DateTime.Now;
                foreach (AppLogRecord record in AppLog)
                {
                    newRow = sourceTable.NewRow();
                    newRow["sessionid"] = record.SessionId;
                    newRow["servername"] = record.ServerName;
                    newRow["dbname"] = record.DbName;
                    newRow["appversion"] = record.AppVersion;
                    newRow["userid"] = record.UserId;
                    newRow["username"] = record.UserName;
                    newRow["windowid"] = record.WindowId;
                    newRow["windowname"] = record.WindowName;
                    newRow["elementid"] = record.ElementId;
                    newRow["elementname"] = record.ElementName;
                    newRow["operationtype"] = record.OperationType.ToString();
                    newRow["operationstartdate"] = record.OperationStartDate;
                    newRow["operationstarttime"] = record.OperationStartTime;
                    newRow["operationenddate"] = record.OperationEndDate;
                    newRow["operationendtime"] = record.OperationEndTime;
                    // A missing duration is stored as null.
                    newRow["operationduration"] = record.OperationDuration.HasValue ? (object)record.OperationDuration.Value : DBNull.Value;
                    // NONE is stored as an empty string and other values by enum name.
                    newRow["operationinfo"] = record.OperationInfo == AppLogOperationInfo.NONE ? string.Empty : record.OperationInfo.ToString();
                    newRow["validfrom"] = dateTime;
                    newRow["lastchange"] = dateTime;
                    newRow["validto"] = DBNull.Value;
                    newRow["createdbyfk"] = Access.CurrentUserId;
                    newRow["changedbyfk"] = Access.CurrentUserId;
                    sourceTable.Rows.Add(newRow);
                }
                // logid is removed so the insert supplies no value for it.
                sourceTable.Columns.Remove("logid");

                DB.InsertTable(sourceTable, 500, true);
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri ukladaní aplikačných dát do databázy (aplikačný log)." + "\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Returns the access-right row for element -2 and the system user. When none was loaded, a
        /// row with Access.DefaultAccessRight as its code is built.
        /// </summary>
        static public DataRow DefaultAccessRight
        {
            get
            {
                try
                {
                    // v DataTable select nemozme pouzit databazove funkcie, takze cez DataTable namiesto funkcie
                    DataTable accessRightsNew = AccessRightsOriginal;
                    // RowFilter is set on the DefaultView of the cached table itself and stays
                    // there until the next call of this or GetAccessRights replaces it. ToTable
                    // copies the visible rows into a new table.
                    accessRightsNew.DefaultView.RowFilter = "elementid = " + (-2).ToString() + " AND userfk = " + Access.SystemUserId;
                    DataTable defaultAccessRight = accessRightsNew.DefaultView.ToTable();

                    // Two matching rows mean several access type codes exist for the same element
                    // and user, and that is treated as an error.
                    if (defaultAccessRight.Rows.Count > 1)
                    {
                        throw new Exception("Nájdených viacero predvolených prístupových práv");
                    }

                    if (defaultAccessRight.Rows.Count == 0)
                    {
                        // The synthesized row is added only to the new table, so the cached access
                        // rights never gain it and each call builds a fresh one.
                        DataRow newRow = defaultAccessRight.NewRow();
                        newRow["elementid"] = -2;
                        newRow["userfk"] = Access.SystemUserId;
                        newRow["acctypecode"] = Access.DefaultAccessRight.ToString();
                        defaultAccessRight.Rows.Add(newRow);
                    }

                    // The returned row belongs to the new table, so changing it does not alter the
                    // cached access rights.
                    return defaultAccessRight.Rows[0];
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri vytváraní predvoleného prístupového práva" + "\n\n" + ex.Message);
                }
            }
        }
        static public DataTable GetAccessRights(IMetaElement element) { return GetAccessRights(element.ElementId); }
        /// <summary>
        /// The result holds the element's own rows plus every default row (elementid -2) for any
        /// loaded user. For example, elementId 15 gives all rows with elementid 15 or -2.
        /// </summary>
        static public DataTable GetAccessRights(int elementId)
        {
            try
            {
                DataTable accessRightsNew = AccessRightsOriginal;
                accessRightsNew.DefaultView.RowFilter = "elementid = " + elementId.ToString() + " OR elementid = " + (-2).ToString();
                return accessRightsNew.DefaultView.ToTable();
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri získavaní zoznamu prístupových práv na element pre aktuálneho používateľa." + "\n\n" + ex.Message);
            }
        }
        static public DataTable GetFilters(IMetaElement element) { return GetFilters(element.ElementId); }
        /// <summary>
        /// Returns a new table with all loaded filter rows for the element, including user filters
        /// added or changed but not saved yet. Unlike GetAccessRights, it adds no -2 rows.
        /// </summary>
        static public DataTable GetFilters(int elementId)
        {
            try
            {
                DataTable filtersNew = FiltersOriginal;
                filtersNew.DefaultView.RowFilter = "elementfk = " + elementId.ToString();
                return filtersNew.DefaultView.ToTable();
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri získavaní zoznamu filtrov elementu pre aktuálneho používateľa." + "\n\n" + ex.Message);
            }
        }
        static public bool SetUserFilter(IMetaElement element, string newFilterValue) { return SetUserFilter(element.ElementId, newFilterValue); }
        /// <summary>
        /// Changes only _filters in memory, and SaveUserFilters writes the change on Save. Returns
        /// true when a row was added or changed, and false when the value equals the current one.
        /// </summary>
        static public bool SetUserFilter(int elementId, string newFilterValue)
        {
            bool result;
            try
            {
                // Save links new filters to the current user, while Load reads filters of the root
                // user. These match only when the root user is the current user.
                if (!Access.RootUserIsMe) throw new Exception("Ukladanie používateľských filtrov nie je implementované pre prípad, keď používateľ dedí filtre od iného používateľa");

                // Select without a row state returns current rows, so a row added earlier in the
                // session is found and updated in place instead of duplicated.
                DataRow[] userFilters = _filters.Select("elementfk = " + elementId.ToString() + " AND filtername = 'USER_FILTER'");
                if (userFilters.Count() == 0)
                {
                    DataRow newRow = _filters.NewRow();
                    newRow["elementfk"] = elementId;
                    // The id is taken from the database sequence at once, so SaveUserFilters can
                    // insert the row with it and use it in the dale_app_area link.
                    newRow["filterid"] = DB.GetSeqNextValue("filterid", "app_filter");
                    newRow["filtername"] = "USER_FILTER";
                    newRow["filtervalue"] = newFilterValue;
                    newRow["filterpriority"] = DBNull.Value;
                    newRow["isselectionfilter"] = false.ToString();
                    // The column exists only when Load selected it, for database model version
                    // 2.00 or later.
                    if (_filters.Columns.Contains("isinnerfilter")) newRow["isinnerfilter"] = false.ToString();
                    _filters.Rows.Add(newRow);
                }
                else
                {
                    // The first match takes the new value, and any further matches are closed
                    // below.
                    DataRow currentUserFilter = userFilters[0];
                    if (currentUserFilter["filtervalue"].ToString() == newFilterValue)
                    {
                        // An equal value leaves the row unmodified, so Save does not rewrite it.
                        return false;
                    }
                    currentUserFilter["filtervalue"] = newFilterValue;
                    if (userFilters.Count() > 1)
                    {
                        // preraduj to na praceschopny stav ak v polovici prace sa zmenila konfiguracia a tym sa zmenul
                        // aj portet validnych filtrov
                        DateTime systemDateTime = nsDB.DB.SystemDateTime;
                        for (int i = 1; i < userFilters.Count(); i++)
                        {
                            // Setting validto marks the extra rows Modified, so SaveUserFilters
                            // copies the date to their database rows.
                            userFilters[i]["validto"] = systemDateTime;
                        }
                    }
                }
                result = true;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri ukladaní hodnoty filtra elementu." + "\n\n" + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// This getter and the other cache getters throw until Load has run.
        /// </summary>
        static public CachedElementAccessRights AccessRightsCache
        {
            get
            {
                if (_accessRightsCache == null)
                {
                    throw new Exception("Metadáta nie sú inicializované");
                }
                return _accessRightsCache;
            }
        }
        static public CachedElementPriorAccessRights PriorAccessRightsCache
        {
            get
            {
                if (_priorAccessRightsCache == null)
                {
                    throw new Exception("Metadáta nie sú inicializované");
                }
                return _priorAccessRightsCache;
            }
        }
        static public CachedElementFilters FiltersCache
        {
            get
            {
                if (_filtersCache == null)
                {
                    throw new Exception("Metadáta nie sú inicializované");
                }
                return _filtersCache;
            }
        }
        static public CachedFiles FilesCache
        {
            get
            {
                if (_filesCache == null)
                {
                    throw new Exception("Metadáta nie sú inicializované");
                }
                return _filesCache;
            }
        }
        /// <summary>
        /// Filled only by LoadAppSettings, not by Load, and throws before that.
        /// </summary>
        static public AppSettings AppSettings
        {
            get
            {
                if (_appSettings == null)
                {
                    throw new Exception("Aplikačné dáta nie sú inicializované");
                }
                return _appSettings;
            }
        }
        /// <summary>
        /// Created at the very start of Load, so it exists even when Load later fails.
        /// </summary>
        static public AppLog AppLog
        {
            get
            {
                if (_appLog == null)
                {
                    throw new Exception("Aplikačné dáta nie sú inicializované");
                }
                return _appLog;
            }
        }
    }

    /// <summary>
    /// Filters of one element split by Type, with results computed on first read and cached per
    /// FilterContext. Set Context before reading a filter property, because each property computes
    /// and caches for the current context. The caches are never cleared, so the list should be
    /// complete before the first property read.
    /// </summary>
    public class AppFilters : List<AppFilter>
    {
        private FilterContext _context;
        /// <summary>
        /// A null entry means the user filter was already looked up for that context and none was
        /// found.
        /// </summary>
        private Dictionary<FilterContext, AppFilter> _userFilter = new Dictionary<FilterContext, AppFilter>();
        private Dictionary<FilterContext, List<AppFilter>> _fixedFilters = new Dictionary<FilterContext, List<AppFilter>>();
        private Dictionary<FilterContext, List<AppFilter>> _offerFilters = new Dictionary<FilterContext, List<AppFilter>>();
        /// <summary>
        /// The internal lists hold every candidate of a type for a context. The public lists keep
        /// only those at top priority.
        /// </summary>
        private Dictionary<FilterContext, List<AppFilter>> _fixedFiltersInternal = new Dictionary<FilterContext, List<AppFilter>>();
        private Dictionary<FilterContext, List<AppFilter>> _offerFiltersInternal = new Dictionary<FilterContext, List<AppFilter>>();
        /// <summary>
        /// Keyed by context and then by the uppercased parameter.
        /// </summary>
        private Dictionary<FilterContext, Dictionary<string, bool>> _fixedFiltersAreUsingParameter = new Dictionary<FilterContext, Dictionary<string, bool>>();
        /// <summary>
        /// Keyed by the context argument of TopPriority and then by filter type.
        /// </summary>
        private Dictionary<FilterContext, Dictionary<FilterType, int>> _topPriority = new Dictionary<FilterContext, Dictionary<FilterType, int>>();
        /// <summary>
        /// Computed once, from the context current at the first read, and not per context.
        /// </summary>
        private bool? _hasFixedFiltersAlwaysTrue = null;

        public AppFilters() : base() { }
        /// <summary>
        /// Adds one AppFilter per row AppData.GetFilters returns for the element. Throws when
        /// element is null or AppData is not loaded.
        /// </summary>
        public AppFilters(IMetaElement element) : this()
        {
            try
            {
                if (element == null)
                {
                    throw new Exception("Element nemá nastavenú žiadnu hodnotu");
                }

                DataTable allFilters = AppData.GetFilters(element);

                foreach (DataRow row in allFilters.Rows)
                {
                    Add(new AppFilter(row));
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri inicializácii triedy AppFilters" + "\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Returns the first USER filter that fits the context: a non-selection filter for
        /// SPLITVIEW_LIST, a selection filter for SPLITVIEW_POPUP. A USER filter marked inner
        /// throws. An unknown context throws only once a USER filter is reached.
        /// </summary>
        public AppFilter UserFilter
        {
            get
            {
                try
                {
                    // A cached null counts too, so a context without a user filter is not scanned
                    // again.
                    if (_userFilter.ContainsKey(_context))
                    {
                        return _userFilter[_context];
                    }

                    foreach (AppFilter filter in this)
                    {
                        if (filter.Type == FilterType.USER)
                        {
                            if (filter.IsInnerFilter)
                            {
                                throw new Exception("Používateľský filter nemôže byť vnútorným filtrom");
                            }

                            switch (_context)
                            {
                                case FilterContext.SPLITVIEW_LIST:
                                    if (!filter.IsSelectionFilter)
                                    {
                                        _userFilter[_context] = filter;
                                        return filter;
                                    }
                                    break;

                                case FilterContext.SPLITVIEW_POPUP:
                                    if (filter.IsSelectionFilter)
                                    {
                                        _userFilter[_context] = filter;
                                        return filter;
                                    }
                                    break;

                                default:
                                    throw new Exception("Neznámy kontext filtrov");
                            }
                        }
                    }

                    // ak sme sa dostali sem, pouzivatel nema nastaveny filter (v tomto kontexte)
                    _userFilter[_context] = null;
                    return null;
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri získavaní používateľského filtra v rámci zoznamu filtrov elementu" + "\n\n" + ex.Message);
                }
            }
        }
        /// <summary>
        /// Keeps each fixed candidate whose priority equals the top priority of its own kind:
        /// selection filters are checked against the popup top, others against the list top. For
        /// example, with A (list, 1), B (list, 3) and C (selection, 2), SPLITVIEW_LIST gives [B]
        /// and SPLITVIEW_POPUP gives [B, C].
        /// </summary>
        public List<AppFilter> FixedFilters
        {
            get
            {
                try
                {
                    if (_fixedFilters.ContainsKey(_context) && _fixedFilters[_context] != null)
                    {
                        return _fixedFilters[_context];
                    }

                    Dictionary<FilterContext, int> contextTopPriority = new Dictionary<FilterContext, int>();
                    // The empty list is stored before TopPriority runs. Nested calls from the
                    // popup fallback use the SPLITVIEW_LIST key, so they never see this partial
                    // list.
                    _fixedFilters[_context] = new List<AppFilter>();

                    contextTopPriority[FilterContext.SPLITVIEW_LIST] = TopPriority(FilterType.FIXED, FilterContext.SPLITVIEW_LIST);
                    // Selection filters are candidates only in SPLITVIEW_POPUP, so in
                    // SPLITVIEW_LIST the popup entry is never looked up below.
                    if (_context == FilterContext.SPLITVIEW_POPUP)
                    {
                        contextTopPriority[FilterContext.SPLITVIEW_POPUP] = TopPriority(FilterType.FIXED, FilterContext.SPLITVIEW_POPUP);
                    }

                    foreach (AppFilter filter in FixedFiltersInternal)
                    {
                        // The key is chosen by the filter's own kind, not by the current context.
                        if (filter.Priority == contextTopPriority[filter.IsSelectionFilter ? FilterContext.SPLITVIEW_POPUP : FilterContext.SPLITVIEW_LIST])
                        {
                            _fixedFilters[_context].Add(filter);
                        }
                    }
                    return _fixedFilters[_context];
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri získavaní zoznamu povinných filtrov" + "\n\n" + ex.Message);
                }
            }
        }
        /// <summary>
        /// SPLITVIEW_LIST takes fixed non-selection filters, while SPLITVIEW_POPUP takes every
        /// fixed filter, so popup lists combine general and popup-specific conditions.
        /// </summary>
        private List<AppFilter> FixedFiltersInternal
        {
            get
            {
                try
                {
                    if (_fixedFiltersInternal.ContainsKey(_context) && _fixedFiltersInternal[_context] != null)
                    {
                        return _fixedFiltersInternal[_context];
                    }

                    _fixedFiltersInternal[_context] = new List<AppFilter>();

                    foreach (AppFilter filter in this)
                    {
                        if (filter.Type == FilterType.FIXED)
                        {
                            switch (_context)
                            {
                                case FilterContext.SPLITVIEW_LIST:
                                    if (! filter.IsSelectionFilter)
                                    {
                                        _fixedFiltersInternal[_context].Add(filter);
                                    }
                                    break;

                                case FilterContext.SPLITVIEW_POPUP:
                                    _fixedFiltersInternal[_context].Add(filter);
                                    break;

                                default:
                                    throw new Exception("Neznámy kontext filtrov");
                            }
                        }
                    }

                    // ak je aktualny context popup a neexistuje zaiadny filter definovany v tomto kontexte, pouzijeme zoznam filtrov zo
                    // vseobecnego kontextu (ma zmysel predpokladat, ze specificke filtre by mali obsahovat nielen DODATOCNE, ale v pripade
                    // existencie specifickeho filtra na popup manipulaciu aj VSEOBECNE podmienky - su to zakladne podmienky a specificky
                    // popup filter odvodzuje svoj filter od nej
                    if (_context == FilterContext.SPLITVIEW_POPUP && _fixedFiltersInternal[_context].Count == 0)
                    {
                        // docasny hack, aby sme mohli zavolat FixedFilters pre iny context a neskor sa k tomuto contextu vratili
                        _context = FilterContext.SPLITVIEW_LIST;
                        // In the fallback, the popup entry receives the list context's
                        // top-priority result, the same List object cached in _fixedFilters for
                        // SPLITVIEW_LIST. _context must be restored afterwards because every cache
                        // lookup reads it.
                        _fixedFiltersInternal[FilterContext.SPLITVIEW_POPUP] = FixedFilters;
                        _context = FilterContext.SPLITVIEW_POPUP;
                    }

                    return _fixedFiltersInternal[_context];
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri získavaní zoznamu povinných filtrov" + "\n\n" + ex.Message);
                }
            }
        }
        /// <summary>
        /// Keeps offer candidates at top priority: selection filters against the current context's
        /// top, others against the list top. For example, in SPLITVIEW_POPUP with selection offers
        /// of priority 2 and 5, only the priority-5 filter remains.
        /// </summary>
        public List<AppFilter> OfferFilters
        {
            get
            {
                try
                {
                    if (_offerFilters.ContainsKey(_context) && _offerFilters[_context] != null)
                    {
                        return _offerFilters[_context];
                    }

                    _offerFilters[_context] = new List<AppFilter>();
                    int topPriority = TopPriority(FilterType.OFFER);

                    foreach (AppFilter filter in OfferFiltersInternal)
                    {
                        if (filter.Priority == (filter.IsSelectionFilter ? topPriority : TopPriority(FilterType.OFFER, FilterContext.SPLITVIEW_LIST)))
                        {
                            _offerFilters[_context].Add(filter);
                        }
                    }
                    return _offerFilters[_context];
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri získavaní zoznamu ponukových filtrov" + "\n\n" + ex.Message);
                }
            }
        }
        /// <summary>
        /// Unlike fixed filters, the popup context takes only selection offer filters, so general
        /// offers reach a popup only through the fallback below.
        /// </summary>
        private List<AppFilter> OfferFiltersInternal
        {
            get
            {
                try
                {
                    if (_offerFiltersInternal.ContainsKey(_context) && _offerFiltersInternal[_context] != null)
                    {
                        return _offerFiltersInternal[_context];
                    }

                    _offerFiltersInternal[_context] = new List<AppFilter>();

                    foreach (AppFilter filter in this)
                    {
                        if (filter.Type == FilterType.OFFER)
                        {
                            if (filter.IsInnerFilter)
                            {
                                // Offer filters marked inner throw here in every context.
                                throw new Exception("Ponukový filter nemôže byť vnútorným filtrom - táto funkcionalita zatiaľ nie je implementovaná");
                            }

                            switch (_context)
                            {
                                case FilterContext.SPLITVIEW_LIST:
                                    if (!filter.IsSelectionFilter)
                                    {
                                        _offerFiltersInternal[_context].Add(filter);
                                    }
                                    break;

                                case FilterContext.SPLITVIEW_POPUP:
                                    if (filter.IsSelectionFilter)
                                    {
                                        _offerFiltersInternal[_context].Add(filter);
                                    }
                                    break;

                                default:
                                    throw new Exception("Neznámy kontext filtrov");
                            }
                        }
                    }

                    // ak je aktualny context popup a neexistuje zaiadny filter definovany v tomto kontexte, pouzijeme zoznam filtrov zo
                    // vseobecnego kontextu (ma zmysel predpokladat, ze specificke filtre by mali obsahovat nielen DODATOCNE, ale v pripade
                    // existencie specifickeho filtra na popup manipulaciu aj VSEOBECNE podmienky - su to zakladne podmienky a specificky
                    // popup filter odvodzuje svoj filter od nej
                    if (_context == FilterContext.SPLITVIEW_POPUP && _offerFiltersInternal[_context].Count == 0)
                    {
                        // docasny hack, aby sme mohli zavolat OfferFilters pre iny context a neskor sa k tomuto contextu vratili
                        _context = FilterContext.SPLITVIEW_LIST;
                        // The fallback stores the list context's top-priority OfferFilters result
                        // as the popup candidates.
                        _offerFiltersInternal[FilterContext.SPLITVIEW_POPUP] = OfferFilters;
                        _context = FilterContext.SPLITVIEW_POPUP;
                    }

                    return _offerFiltersInternal[_context];
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri získavaní zoznamu ponukových filtrov" + "\n\n" + ex.Message);
                }
            }
        }
        /// <summary>
        /// Reports whether any fixed filter of the current context mentions the parameter, using a
        /// case-insensitive substring search. So ':ID' also matches filter text containing ':IDX'.
        /// </summary>
        public bool FixedFiltersAreUsingParameter(string sqlParameter)
        {
            try
            {
                // Uppercasing first makes the cache key case-insensitive as well. A null parameter
                // throws here, and the catch below wraps the error.
                sqlParameter = sqlParameter.ToUpper();
                if (! _fixedFiltersAreUsingParameter.ContainsKey(_context))
                {
                    _fixedFiltersAreUsingParameter[_context] = new Dictionary<string, bool>();
                }


                if (_fixedFiltersAreUsingParameter[_context].ContainsKey(sqlParameter))
                {
                    // Cached answers are kept per context, because the fixed filters differ
                    // between contexts.
                    return _fixedFiltersAreUsingParameter[_context][sqlParameter];
                }

                // dame este pred foreach ci sa zacyklime
                _fixedFiltersAreUsingParameter[_context][sqlParameter] = false;

                foreach (AppFilter filter in FixedFilters)
                {
                    if (filter.Value.ToUpper().Contains(sqlParameter))
                    {
                        _fixedFiltersAreUsingParameter[_context][sqlParameter] = true;
                        break;
                    }
                }

                return _fixedFiltersAreUsingParameter[_context][sqlParameter];
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri zisťovaní výskytu zadaného parametra vo fixných filtroch elementu" + "\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// DefaultValue only informs designers and serializers. It does not set _context, which
        /// starts at the enum's default value.
        /// </summary>
        [DefaultValue(FilterContext.SPLITVIEW_LIST)]
        public FilterContext Context { get { return _context; } set { _context = value; } }
        /// <summary>
        /// Uses the current Context as the context argument.
        /// </summary>
        public int TopPriority(FilterType collectionType)
        {
            return TopPriority(collectionType, _context);
        }
        /// <summary>
        /// Finds the highest Priority among candidates of the given type and context, cached per
        /// context and type. It starts at 0, so a collection whose priorities are all negative
        /// yields 0 and none of its filters equals that top. USER throws, since user filters take
        /// no priority.
        /// </summary>
        public int TopPriority(FilterType collectionType, FilterContext context)
        {
            try
            {
                if (! _topPriority.ContainsKey(context))
                {
                    _topPriority[context] = new Dictionary<FilterType, int>();
                }

                if (_topPriority[context].ContainsKey(collectionType))
                {
                    return _topPriority[context][collectionType];
                }

                int topPriority = 0;
                List<AppFilter> filterCollection = null;
                switch (collectionType)
                {
                    case FilterType.FIXED:
                        // Candidates come from the internal list of the current _context, not of
                        // the context argument. The loop below then keeps only the kind that
                        // matches the argument.
                        filterCollection = FixedFiltersInternal;
                        break;

                    case FilterType.OFFER:
                        filterCollection = OfferFiltersInternal;
                        break;

                    case FilterType.USER:
                        throw new Exception("Filtre typu \"USER\" nemôžu zohľadňovať priority");

                    default:
                        throw new Exception("Neznámy typ zoznamu filtrov");
                }

                foreach (AppFilter filter in filterCollection)
                {
                    switch (context)
                    {
                        case FilterContext.SPLITVIEW_LIST:
                            if (!filter.IsSelectionFilter && (filter.Priority > topPriority))
                            {
                                topPriority = filter.Priority;
                            }
                            break;

                        case FilterContext.SPLITVIEW_POPUP:
                            if (filter.IsSelectionFilter && (filter.Priority > topPriority))
                            {
                                topPriority = filter.Priority;
                            }
                            break;

                        default:
                            throw new Exception("Neznámy kontext filtrov");
                    }
                }

                _topPriority[context][collectionType] = topPriority;

                return topPriority;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri zisťovaní najvyššej priority filtrov v rámci aktuálneho filtračného kontextu" + "\n\n" + ex.Message);
            }
        }
        /// <summary>
        /// True only when exactly one fixed filter exists and its text without spaces is 1=1. For
        /// example, '1 = 1' gives true, while '(1=1)' or two fixed filters give false.
        /// </summary>
        public bool HasFixedFiltersAlwaysTrue
        {
            get
            {
                try
                {
                    if(! _hasFixedFiltersAlwaysTrue.HasValue)
                    {
                        if(FixedFilters.Count != 1)
                        {
                            _hasFixedFiltersAlwaysTrue = false;
                        }
                        else if(FixedFilters[0].Value.Replace(" ", "") == "1=1")
                        {
                            _hasFixedFiltersAlwaysTrue = true;
                        }
                        else
                        {
                            _hasFixedFiltersAlwaysTrue = false;
                        }
                    }

                    return _hasFixedFiltersAlwaysTrue.Value;
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri zisťovaní, či je fixný filter vždy pravdivý" + "\n\n" + ex.Message);
                }
            }
        }
    }
}
