/*
 * Loads application metadata from database views into static DataTables: elements, their
 * parent–child links, properties, group keys, menus and notification or email rows. It then serves
 * this data through lookups that are built the first time they are used. Load must run first: it
 * fills the base tables, sets their primary keys, clears every derived dictionary and creates
 * fresh cache objects. Until then most getters throw "Metadáta nie sú inicializované". The full
 * element and full property tables are instead fetched on first access through
 * LoadSpecialDataOnDemand. The public table properties return copies, while the Get* methods work
 * on the shared tables: they either group rows by an integer key into cached dictionaries or
 * filter the shared DefaultView into a new table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using nsDB;
using nsAppObjects;

namespace nsMetaObjects
{
    /// <summary>
    /// Struktura obsahujúca tabuľky s metadátami
    /// </summary>
    public static class MetaData
    {
        /// <summary>
        /// Základné dáta o elementoch
        /// Tabuľka meta_element_static_view
        /// </summary>
        private static System.Data.DataTable _elements = null;
        /// <summary>
        /// Tabuľka všetkych vrátane tých, ktoré nie sú v hierarchii 
        /// (t.j. vznikli manuálne mimo štandardnej funkcionality)
        /// Tabuľka meta_element_all_view
        /// </summary>
        private static System.Data.DataTable _allElements = null;
        /// <summary>
        /// Prepojovacie dáta PL
        /// </summary>
        private static System.Data.DataTable _plElements = null;
        /// <summary>
        /// Prepojovacie dáta MELE
        /// </summary>
        private static System.Data.DataTable _meleElements = null;
        /// <summary>
        /// Dáta o vlastnostiach elementov
        /// Tabuľka meta_property_valid_view
        /// </summary>
        private static System.Data.DataTable _properties = null;
        /// <summary>
        /// Tabuľka meta_property_valid_view + ep.elementfk
        /// (obsahuje dáta o všetkých vlastnostiach, bez ohľadu na príznak meta property)
        /// </summary>
        private static System.Data.DataTable _allProperties = null;
        /// <summary>
        /// Dáta len o Meta Properties
        /// </summary>
        private static System.Data.DataTable _metaProperties = null;

        /// <summary>
        /// Obsahuje dáta o kľúčoch skupín elementov
        /// (mele_elem_group_keys_valid_view, meta_egk_info_valid_view, meta_egk_type_valid_view,
        /// meta_key_valid_view - zdrojové aj cieľove)
        /// </summary>
        private static System.Data.DataTable _elementGroupKeys = null;

        /// <summary>
        /// Obsahuje dáta z meta_menu_valid_view + elementfk
        /// </summary>
        private static System.Data.DataTable _menuList = null;
        /// <summary>
        /// Obsahuje dáta z meta_email_valid_view (resp. meta_notification_valid_view) + elementfk
        /// </summary>
        private static System.Data.DataTable _emails = null;

        /// <summary>
        /// Load creates this as a new empty instance. Until Load has run, RefData throws.
        /// </summary>
        private static ElementRefDataSet _refData = null;

        /// <summary>
        /// AllElementsCache fills this from the static element rows on its first read. Each Load
        /// resets it to null, so it is rebuilt from the reloaded rows.
        /// </summary>
        private static MetaElement[] _allElementsCache = null;

        /// <summary>
        /// Each Load replaces every cache object from here down with a new instance, which drops
        /// whatever the old instance held. Their getters throw while they are still null.
        /// </summary>
        private static CachedElements _elementsCache = null;
        private static CachedElementProperties _propertiesCache = null;
        private static CachedElementProperties _allPropertiesCache = null;
        private static CachedElementProperties _metaPropertiesCache = null;
        private static CachedElementGroupKeys _elementGroupKeysCache = null;
        private static CachedElementEmails _emailsCache = null;
        private static CachedElementAllPossibleKeys _allPossibleKeysCache = null;
        private static CachedElementDataInitValues _dataInitValuesCache = null;

        #region Tabulkove "datasety"
        /// <summary>
        /// Backs Elements, ElementsList, ChildElementsList, AllElementsCache and the filtered
        /// GetElements. Unlike the on-demand tables, nothing here fetches it, so reading it before
        /// Load throws.
        /// </summary>
        private static System.Data.DataTable ElementsOriginal
        {
            get
            {
                if (_elements == null)
                {
                    throw new Exception("Metadáta nie sú inicializované");
                }
                else
                {
                    return _elements;
                }
            }
        }

        public static System.Data.DataTable Elements
        {
            // DataTable.Copy duplicates the schema and every row. Callers can change the result
            // without touching the shared table, but each read copies the whole table.
            get { return ElementsOriginal.Copy(); }
        }

        /// <summary>
        /// Unlike most tables here, a null field triggers a database fetch instead of an exception.
        /// The first read after startup, or after Load, queries meta_element_all_view.
        /// </summary>
        private static System.Data.DataTable AllElementsOriginal
        {
            get
            {
                if (_allElements == null)
                {
                    LoadSpecialDataOnDemand(nsEnums.OnDemandData.AllElements);
                }
                // If the on-demand fetch fails it throws, so this return is reached only with a
                // filled table.
                return _allElements;
            }
        }

        public static System.Data.DataTable AllElements
        {
            get { return AllElementsOriginal.Copy(); }
        }

        /// <summary>
        /// Property Link data tabuľka
        /// </summary>
        private static System.Data.DataTable PLElementsOriginal
        {
            // Holds one row per (elementid, parentelementfk) pair read by Load. An element can
            // appear under several parents, which is why the primary key is the pair.
            get
            {
                if (_plElements == null)
                {
                    throw new Exception("Metadáta nie sú inicializované");
                }
                return _plElements;
            }
        }

        public static System.Data.DataTable PLElements
        {
            get { return PLElementsOriginal.Copy(); }
        }

        /// <summary>
        /// MELE Element Link
        /// </summary>
        private static System.Data.DataTable MeleElementsOriginal
        {
            // Holds MELE link rows whose parent and child both exist in meta_element_valid_view,
            // ordered by parent. GetParentElements groups them by child, and GetMeleElements
            // filters them.
            get
            {
                if (_meleElements == null)
                {
                    throw new Exception("Metadáta nie sú inicializované");
                }
                return _meleElements;
            }
        }

        public static System.Data.DataTable MeleElements
        {
            get { return MeleElementsOriginal.Copy(); }
        }

        /// <summary>
        /// Tabuľka kľúčov skupín elementov
        /// </summary>
        private static System.Data.DataTable ElementGroupKeysOriginal
        {
            // Each row is one group-key link of an element, with its key name, type name and
            // source and destination key values. The four-column primary key rejects two links of
            // one element that have the same key values and type.
            get
            {
                if (_elementGroupKeys == null)
                {
                    throw new Exception("Metadáta nie sú inicializované");
                }
                return _elementGroupKeys;
            }
        }

        public static System.Data.DataTable ElementGroupKeys
        {
            get { return ElementGroupKeysOriginal.Copy(); }
        }
        /// <summary>
        /// Property dátová tabuľka
        /// </summary>
        private static System.Data.DataTable PropertiesOriginal
        {
            // Holds property rows joined to their element where ismetaproperty is 'False' or
            // empty. A property linked to several elements yields one row per element.
            get
            {
                if (_properties == null)
                {
                    throw new Exception("Metadáta nie sú inicializované");
                }
                return _properties;
            }
        }

        public static System.Data.DataTable Properties
        {
            get { return PropertiesOriginal.Copy(); }
        }

        /// <summary>
        /// všetky vlastnosti
        /// </summary>
        private static System.Data.DataTable AllPropertiesOriginal
        {
            // Fetched on first access, like AllElementsOriginal. Its query has no ismetaproperty
            // condition, so it holds the rows of both PropertiesOriginal and
            // MetaPropertiesOriginal.
            get
            {
                if (_allProperties == null)
                {
                    LoadSpecialDataOnDemand(nsEnums.OnDemandData.AllProperties);
                }
                return _allProperties;
            }
        }

        public static System.Data.DataTable AllProperties
        {
            get { return AllPropertiesOriginal.Copy(); }
        }

        /// <summary>
        /// meta properties
        /// </summary>
        private static System.Data.DataTable MetaPropertiesOriginal
        {
            // Holds rows whose ismetaproperty is 'True' or empty. A property with an empty flag is
            // therefore in both this table and PropertiesOriginal.
            get
            {
                if (_metaProperties == null)
                {
                    throw new Exception("Metadáta nie sú inicializované");
                }
                return _metaProperties;
            }
        }

        public static System.Data.DataTable MetaProperties
        {
            get { return MetaPropertiesOriginal.Copy(); }
        }

        /// <summary>
        /// Menu data tabuľka
        /// </summary>
        private static System.Data.DataTable MenuListOriginal
        {
            // Read through GetMenuList and MenuList. It holds one row per menu-and-element link.
            get
            {
                if (_menuList == null)
                {
                    throw new Exception("Metadáta nie sú inicializované");
                }
                return _menuList;
            }
        }

        public static System.Data.DataTable MenuList
        {
            get { return MenuListOriginal.Copy(); }
        }

        /// <summary>
        /// email v element
        /// </summary>
        private static System.Data.DataTable EmailsOriginal
        {
            // Its columns follow the view that Load picked for the database model version:
            // notification rows with notificationid from model 2.00 on, otherwise email rows with
            // emailid.
            get
            {
                if (_emails == null)
                {
                    throw new Exception("Metadáta nie sú inicializované");
                }
                return _emails;
            }
        }

        public static System.Data.DataTable Emails
        {
            get { return EmailsOriginal.Copy(); }
        }

        /// <summary>
        /// Load sets this from the element name stored under a fixed id in meta_element. It stays
        /// null until Load or the setter runs.
        /// </summary>
        private static string _metaApplicationName = null;
        /// <summary>
        /// DefaultValue is only descriptive metadata and does not set the field. The fallback in
        /// the setter is what actually supplies "MetaApp".
        /// </summary>
        [System.ComponentModel.DefaultValue("MetaApp")]
        public static string MetaApplicationName
        {
            get { return MetaData._metaApplicationName; }
            set
            {
                // Null or empty input falls back to "MetaApp", so after any set the property is
                // never null or empty. For example, a null value passed in by Load yields
                // "MetaApp".
                if (string.IsNullOrEmpty(value))
                {
                    _metaApplicationName = "MetaApp";
                }
                else
                {
                    _metaApplicationName = value;
                }
            }
        }
        #endregion

        #region Zoznamy s dátami na prístup po zoznamoch

        /// <summary>
        /// These lookups are built lazily by the Get* methods from the base tables, and Load sets
        /// them back to null. The list values are the cached instances themselves, so a caller that
        /// changes a returned list changes what later calls return.
        /// </summary>
        public static Dictionary<int, System.Data.DataRow> ElementsList { get; private set; }
        /// <summary>
        /// Keyed by the parentelementfk of the static element rows. Elements whose parent is DBNull
        /// are filed under MetaDataListEmptyKeyValue.
        /// </summary>
        public static Dictionary<int, List<System.Data.DataRow>> ChildElementsList { get; private set; }
        /// <summary>
        /// Keyed by child element id. Each value lists the full element rows of that child's
        /// parents, taken from the MELE links.
        /// </summary>
        public static Dictionary<int, List<System.Data.DataRow>> ParentElementsList { get; private set; }
        /// <summary>
        /// Keyed by parent id and built from the PL pairs. Each pair is replaced by the child's row
        /// from ElementsList.
        /// </summary>
        public static Dictionary<int, List<System.Data.DataRow>> ChildPLElementsList { get; private set; }
        /// <summary>
        /// Keyed by elementfk of the group-key rows. An element without keys has no entry, and
        /// GetGroupKeys returns an empty list for it.
        /// </summary>
        public static Dictionary<int, List<System.Data.DataRow>> ElementGroupKeysList { get; private set; }
        /// <summary>
        /// These three are keyed by elementfk of their property tables. Each list keeps the
        /// propertyid order of its source query.
        /// </summary>
        public static Dictionary<int, List<System.Data.DataRow>> PropertiesList { get; private set; }
        public static Dictionary<int, List<System.Data.DataRow>> AllPropertiesList { get; private set; }
        public static Dictionary<int, List<System.Data.DataRow>> MetaPropertiesList { get; private set; }

        #endregion
        
        #region Konstanty

        /// <summary>
        /// InitMetaDataList files rows whose key column is DBNull under this key, because the
        /// dictionaries need an int key.
        /// </summary>
        private const int MetaDataListEmptyKeyValue = -9999;

        #endregion

        /// <summary>
        /// Every base table is refetched on each call, so calling this again reloads the metadata
        /// and invalidates all derived lists and caches. The whole run is wrapped in an
        /// application-log operation.
        /// </summary>
        public static void Load()
        {
            // The returned id pairs this start with the EndOperation call in the finally block.
            int operationLogId = AppData.AppLog.StartOperation(-1, string.Empty, -1, string.Empty, nsEnums.AppLogOperationType.MetaData, nsEnums.AppLogOperationInfo.MetaDataLoad);

            // The element query sorts by zindex, reading null as 0, and then by elementid. For
            // example, zindex values null, 5 and -1 come out as -1, null, 5, and rows with equal
            // zindex follow elementid. This order becomes the row order of the elements table, of
            // the ChildElementsList values and of AllElementsCache.
            try
            {
                // STATIC VIEW
                string sqlElements = string.Format(@"
					SELECT *
					     , COALESCE(zindex, {1}) AS zindex_order
					  FROM {0}.meta_element_static_view
					 ORDER BY COALESCE(zindex, {1}) ASC, elementid ASC
					", DB.LoginWithQuotes, 0);

                // Pairs each element of the PL view with every parent its MELE links name, one row
                // per pair.
                string sqlElementsPLParents = string.Format(@"
					SELECT pl.elementid
						 , mele.parentelementfk
					  FROM {0}.meta_plelement_view pl
						 , {0}.mele_elements_valid_view mele
					 WHERE pl.elementid = mele.elementfk
					", DB.LoginWithQuotes);

				// The cross joins combined with the WHERE conditions act as inner joins. They keep
				// only links whose parent and child both exist in meta_element_valid_view.
				string sqlMELEData = string.Format(@"
					SELECT mele.*
					  FROM {0}.mele_elements_valid_view mele
					 CROSS JOIN {0}.meta_element_valid_view parent_element
					 CROSS JOIN {0}.meta_element_valid_view child_element
					 WHERE mele.parentelementfk = parent_element.elementid
					   AND mele.elementfk = child_element.elementid
					 ORDER BY mele.parentelementfk ASC
					", DB.LoginWithQuotes);

                // false.ToString() gives "False", so this selects properties flagged "False" or
                // with an empty flag, one row per element link.
                string sqlProperties = string.Format(@"
					SELECT p.*
					     , ep.elementfk
					  FROM {0}.meta_property_valid_view p
					     , {0}.mele_element_property_valid_view ep
					 WHERE p.propertyid = ep.propertyfk
					   AND p.ismetaproperty IN ('{1}', '')
					 ORDER BY p.propertyid ASC
					", DB.LoginWithQuotes, false.ToString());

                // true.ToString() gives "True". The empty-string branch also matches here, so rows
                // with an empty flag land in both this table and the properties table.
                string sqlMetaProperties = string.Format(@"
					SELECT p.*
					     , ep.elementfk
					  FROM {0}.meta_property_valid_view p
					     , {0}.mele_element_property_valid_view ep
					 WHERE p.propertyid = ep.propertyfk
					   AND p.ismetaproperty IN ('{1}', '')
					 ORDER BY p.propertyid ASC
					", DB.LoginWithQuotes, true.ToString());

                // Joins each group-key link to its key name, type name and both key values. A link
                // whose lookup is missing in any of the four joined views is dropped.
                string sqlElementGroupKeys = string.Format(@"
					SELECT mele.id
						 , mele.elementfk
						 , info.egkname
						 , type.egktypename
						 , source_key.keyvalue sourcekeyvalue
						 , dest_key.keyvalue destkeyvalue
					  FROM {0}.mele_elem_group_keys_valid_view mele
						 , {0}.meta_key_valid_view source_key
						 , {0}.meta_key_valid_view dest_key
						 , {0}.meta_egk_info_valid_view info
						 , {0}.meta_egk_type_valid_view type
					 WHERE mele.sourcekeyfk = source_key.keyid
					   AND mele.destkeyfk = dest_key.keyid
					   AND mele.egkinfofk = info.egkinfoid
					   AND mele.egktypefk = type.egktypeid
					", DB.LoginWithQuotes);

                string sqlMenu = string.Format(@"
					SELECT m.*
					     , em.elementfk
					  FROM {0}.meta_menu_valid_view m
					     , {0}.mele_element_menu_valid_view em
					 WHERE m.menuid = em.menufk
					", DB.LoginWithQuotes);
                // The notification views are used from database model 2.00 on, and the email views
                // before that. The primary key set later in Load and the sort in GetEmails repeat
                // the same version check.
                string sqlEmails;
                if (AppData.AppSettings.IsDBModelVersionOrHigher("2.00"))
                {
                    sqlEmails = string.Format(@"
					    SELECT e.*
					         , ee.elementfk
					      FROM {0}.meta_notification_valid_view e
					         , {0}.mele_element_notification_valid_view ee
					     WHERE e.notificationid = ee.notificationfk
					    ", DB.LoginWithQuotes);
                }
                else
                {
                    sqlEmails = string.Format(@"
 					    SELECT e.*
 					         , ee.elementfk
					      FROM {0}.meta_email_valid_view e
					         , {0}.mele_element_email_valid_view ee
					     WHERE e.emailid = ee.emailfk
                        ", DB.LoginWithQuotes);
                }

                // Reads the name of the element whose id is given below. Load stores it as
                // MetaApplicationName.
                string sqlMetaAppElemName = string.Format(@"

                    SELECT elementname
					  FROM {0}.meta_element
					 WHERE elementid = {1}
					", DB.LoginWithQuotes, -2);

                // A failure in any fetch jumps to the catch. Tables assigned before the failure
                // keep their new contents, while the lists and caches below keep their previous
                // state.
                _elements = DB.GetDataTableFromSql(sqlElements);
                _plElements = DB.GetDataTableFromSql(sqlElementsPLParents);
                _meleElements = DB.GetDataTableFromSql(sqlMELEData);
                _properties = DB.GetDataTableFromSql(sqlProperties);
                _metaProperties = DB.GetDataTableFromSql(sqlMetaProperties);
                _elementGroupKeys = DB.GetDataTableFromSql(sqlElementGroupKeys);
                _menuList = DB.GetDataTableFromSql(sqlMenu);
                _emails = DB.GetDataTableFromSql(sqlEmails);

                // zrusime nacitanie vsetkych dat
                MetaData._allElements = null;
                // Nulling _allElements and _allProperties makes the next read of AllElements or
                // AllProperties refetch through LoadSpecialDataOnDemand instead of serving rows
                // from before the reload.
                MetaData._allProperties = null;
                // tieto uz len inicializujeme
                MetaData._refData = new ElementRefDataSet();
                // Dropping the element array makes AllElementsCache rebuild it from the new rows.
                MetaData._allElementsCache = null;

                // Všetkých elementy
                MetaData._elementsCache = new CachedElements();
                // All Properties
                MetaData._propertiesCache = new CachedElementProperties();
                MetaData._allPropertiesCache = new CachedElementProperties();
                MetaData._metaPropertiesCache = new CachedElementProperties();
                // Group Keys
                MetaData._elementGroupKeysCache = new CachedElementGroupKeys();
                // Mails
                MetaData._emailsCache = new CachedElementEmails();
                MetaData._allPossibleKeysCache = new CachedElementAllPossibleKeys();
                MetaData._dataInitValuesCache = new CachedElementDataInitValues();

                // naplnenie zoznamu elementov
                MetaData.ElementsList = null;
                // Child a Parent elementyy
                MetaData.ChildElementsList = null;
                // Nulling the derived lists makes each Get* method rebuild its dictionary from the
                // new tables on first use.
                MetaData.ParentElementsList = null;
                MetaData.ChildPLElementsList = null;
                // kľúče do skupin
                MetaData.ElementGroupKeysList = null;
                // Properties
                MetaData.PropertiesList = null;
                MetaData.AllPropertiesList = null;
                MetaData.MetaPropertiesList = null;

                // A null result goes through the setter's "MetaApp" fallback.
                MetaData.MetaApplicationName = (string)DB.GetFirstValueFromSql(sqlMetaAppElemName);

                // A DataTable primary key requires unique, non-null values across all rows. If a
                // view returns duplicate rows, this throws and the run ends in the catch. The keys
                // also enable Rows.Find on these tables.
                _elements.PrimaryKey = new DataColumn[] { _elements.Columns["elementid"] };
                _plElements.PrimaryKey = new DataColumn[] { _plElements.Columns["elementid"], _plElements.Columns["parentelementfk"] };
                _meleElements.PrimaryKey = new DataColumn[] { _meleElements.Columns["elementfk"], _meleElements.Columns["parentelementfk"] };
                _properties.PrimaryKey = new DataColumn[] { _properties.Columns["propertyid"], _properties.Columns["elementfk"] };
                _metaProperties.PrimaryKey = new DataColumn[] { _metaProperties.Columns["propertyid"], _metaProperties.Columns["elementfk"] };
                _elementGroupKeys.PrimaryKey = new DataColumn[] { _elementGroupKeys.Columns["elementfk"],
                    _elementGroupKeys.Columns["sourcekeyvalue"], _elementGroupKeys.Columns["destkeyvalue"], _elementGroupKeys.Columns["egktypename"] };
                _menuList.PrimaryKey = new DataColumn[] { _menuList.Columns["menuid"], _menuList.Columns["elementfk"] };
                // Uses the same model-version split as the email query: notifications are keyed by
                // notificationid and emails by emailid, each paired with elementfk.
                _emails.PrimaryKey = AppData.AppSettings.IsDBModelVersionOrHigher("2.00") ? 
                    new DataColumn[] { _emails.Columns["notificationid"], _emails.Columns["elementfk"] } :
                    new DataColumn[] { _emails.Columns["emailid"], _emails.Columns["elementfk"] };
            }
            catch (Exception ex)
            {
                // Only the inner exception's message is carried into the new exception's text,
                // after a blank line. The original exception is not attached as InnerException.
                throw new Exception("Chyba pri načítavaní metadát z databázy" + "\n\n" + ex.Message);
            }
            finally
            {
                // Runs on success and on failure alike, so the log operation is always closed.
                AppData.AppLog.EndOperation(operationLogId);
            }
        }

        /// <summary>
        /// Načítavanie špeciálnych dát (Všetky properites, všetky elements)
        /// </summary>
        /// <param name="onDemandData"></param>
        private static void LoadSpecialDataOnDemand(nsEnums.OnDemandData onDemandData)
        {
            // Called from the AllElementsOriginal and AllPropertiesOriginal getters when their
            // field is null. An enum value without a case leaves both fields unchanged.
            try
            {
                switch (onDemandData)
                {
                    case nsEnums.OnDemandData.AllProperties:
                        // Uses the same join as the property query in Load but without the
                        // ismetaproperty condition, so it returns meta and non-meta rows together.
                        _allProperties = DB.GetDataTableFromSql(
                            string.Format(@"
								SELECT p.*
									 , ep.elementfk
								  FROM {0}.meta_property_valid_view p
									 , {0}.mele_element_property_valid_view ep
								 WHERE p.propertyid = ep.propertyfk
								 ORDER BY p.propertyid ASC
								", DB.LoginWithQuotes));
                        // The key (propertyid, elementfk) matches the one on PropertiesOriginal
                        // and MetaPropertiesOriginal. It throws if the view yields a repeated
                        // pair.
                        _allProperties.PrimaryKey = new DataColumn[] { _allProperties.Columns["propertyid"], _allProperties.Columns["elementfk"] };
                        break;

                    case nsEnums.OnDemandData.AllElements:
                        // Fetched as a whole view by name. The primary key on elementid requires
                        // each element id to occur only once.
                        _allElements = DB.GetAllData("meta_element_all_view");
                        _allElements.PrimaryKey = new DataColumn[] { _allElements.Columns["elementid"] };
                        break;
                }
            }
            catch (Exception ex)
            {
                // As in Load, only the failure's message text is kept.
                throw new Exception("Chyba pri načítavaní špeciálnych dát z databázy" + "\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Groups a table's rows into lists by an integer key column, keeping the table's row order
        /// within each list. When ValueLookupMethod is given, each row is replaced by the row it
        /// returns. For example, rows with elementfk 5, 7, 5 and DBNull give {5: [row1, row3], 7:
        /// [row2], -9999: [row4]}.
        /// </summary>
        private static Dictionary<int, List<DataRow>> InitMetaDataList(System.Data.DataTable table, string key, Func<System.Data.DataRow, System.Data.DataRow> ValueLookupMethod = null)
        {
            try
            {
                Dictionary<int, List<DataRow>> outList = new Dictionary<int, List<DataRow>>();
                int enumKey;

                foreach (DataRow element in table.Rows)
                {
                    // DBNull keys go to MetaDataListEmptyKeyValue. Any other value must convert to
                    // an int, or Convert.ToInt32 throws and the whole build fails.
                    enumKey = element[key] != System.Convert.DBNull ? System.Convert.ToInt32(element[key]) : MetaDataListEmptyKeyValue;

                    if (!outList.ContainsKey(enumKey))
                    {
                        outList[enumKey] = new List<DataRow>();
                    }

                    // With a lookup, the list holds whatever row the lookup returns. The lookups
                    // used in this class return rows from ElementsList, so an id missing there
                    // throws inside this loop.
                    outList[enumKey].Add(ValueLookupMethod != null ? ValueLookupMethod(element) : element);
                }

                return outList;
            }
            catch (Exception ex)
            {
                // This message wraps failures from key conversion and from the lookup alike.
                throw new Exception("Chyba pri transformácii tabuľky na zoznam riadkov priradených kľúčom" + "\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Maps each row to its key one to one. Unlike InitMetaDataList it has no DBNull fallback:
        /// a DBNull key makes Convert.ToInt32 throw InvalidCastException, and a repeated key throws
        /// "Daný kľúč už v zozname existuje".
        /// </summary>
        private static Dictionary<int, DataRow> InitMetaDataSimpleList(System.Data.DataTable table, string key)
        {
            try
            {
                Dictionary<int, DataRow> outList = new Dictionary<int, DataRow>();
                int enumKey;

                foreach (DataRow element in table.Rows)
                {
                    enumKey = Convert.ToInt32(element[key]);

                    // The check is needed because the indexer assignment below would silently
                    // overwrite an earlier row that has the same key.
                    if (outList.ContainsKey(enumKey))
                    {
                        throw new Exception("Daný kľúč už v zozname existuje");
                    }
                    outList[enumKey] = element;
                }

                return outList;
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri transformácii tabuľky na zoznam riadkov priradených kľúčom" + "\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Builds ElementsList on the first call, then looks up the id. An id not in the static
        /// elements throws KeyNotFoundException from the dictionary indexer, so callers unsure of
        /// an id should call ContainsElement first.
        /// </summary>
        public static DataRow GetElement(int elementId)
        {
            if (ElementsList == null) InitElementsList();

            return ElementsList[elementId];
        }

        /// <summary>
        /// Uses the same lazy build as GetElement, but reports absence instead of throwing.
        /// </summary>
        public static bool ContainsElement(int elementId)
        {
            if (ElementsList == null) InitElementsList();

            return ElementsList.ContainsKey(elementId);
        }

        /// <summary>
        /// Built from the static elements only, so ids present only in the all-elements view are
        /// not found here.
        /// </summary>
        private static void InitElementsList()
        {
            ElementsList = InitMetaDataSimpleList(ElementsOriginal, "elementid");
        }

        /// <summary>
        /// Makes a detached row with the element table's schema and only elementid filled in; the
        /// other columns hold their column defaults. The row comes from a fresh copy of the table
        /// and is never added to any table, so the shared metadata is left unchanged.
        /// </summary>
        public static DataRow GetNewEmptyElement(int elementId)
        {
            try
            {
                // Elements copies the whole table on every call, only to obtain the schema for
                // NewRow.
                DataRow nDataRow = Elements.NewRow();
                nDataRow["elementid"] = elementId;

                return nDataRow;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Concat("Chyba pri vytvarani prazdneho riadka tabulky ulozenej pod vlastnostnou Elements (meta_element_static_view)." + "\n\n" + ex.Message));
            }
        }

		/// <summary>
		/// The MetaElement overloads pass on its ElementId, so a null element throws
		/// NullReferenceException before any lookup. Overloads without onlyPL return direct
		/// children from the element table's parentelementfk.
		/// </summary>
		public static List<DataRow> GetElements(MetaElement parentElement)
        {
            return MetaData.GetElements(parentElement.ElementId);
        }

		public static List<DataRow> GetElements(int parentElementFk)
        {
            return MetaData.GetElements(parentElementFk, false);
        }

		public static List<DataRow> GetElements(MetaElement parentElement, bool onlyPL)
        {
            return MetaData.GetElements(parentElement.ElementId, onlyPL);
        }

		/// <summary>
		/// Returns a parent's child element rows, either from the parentelementfk column of the
		/// static elements (onlyPL false) or from the PL links (onlyPL true). Both dictionaries are
		/// built once and reused, and an unknown parent gets an empty list. Passing
		/// MetaDataListEmptyKeyValue with onlyPL false returns the elements whose parentelementfk
		/// is DBNull.
		/// </summary>
		public static List<DataRow> GetElements(int parentElementFk, bool onlyPL)
        {
            try
            {
                if (onlyPL)
                {
                    if (ChildPLElementsList == null)
                    {
						// Each PL pair is turned into the child's full row through GetElement. If
						// a PL element id is missing from the static elements, the build throws
						// and ChildPLElementsList stays null, so the next call tries again.
						ChildPLElementsList = InitMetaDataList(PLElementsOriginal, "parentelementfk", (DataRow element) =>
						{
							return MetaData.GetElement(Convert.ToInt32(element["elementid"]));
						});
                    }

                    // Returns the cached list itself, not a copy.
                    if (ChildPLElementsList.ContainsKey(parentElementFk))
                        return ChildPLElementsList[parentElementFk];

					// A new list is made on each call, so adding to it does not affect later
					// calls.
					return new List<DataRow>();
                }

                if (ChildElementsList == null)
                {
                    // No lookup is used here: the values are the element rows themselves, grouped
                    // by their own parentelementfk column from meta_element_static_view.
                    ChildElementsList = InitMetaDataList(ElementsOriginal, "parentelementfk", null);
                }

                if (ChildElementsList.ContainsKey(parentElementFk))
                    return ChildElementsList[parentElementFk];

				return new List<DataRow>();
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri získavaní metadát potomkov elementu" + "\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Applies a DataView filter expression to the shared element table and returns a new table
        /// of the matching rows. The filter stays on that table's DefaultView afterwards until the
        /// next filtered call replaces it. An invalid expression throws, and the error is rethrown
        /// with the message below.
        /// </summary>
        public static DataTable GetElements(string rowFilter)
        {
            try
            {
                System.Data.DataTable dt = ElementsOriginal;
                
                dt.DefaultView.RowFilter = rowFilter;
                return dt.DefaultView.ToTable();
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri získavaní metadát elementov podľa zadaného filtra" + "\n\n" + ex.Message);
            }
        }

        public static List<DataRow> GetParentElements(MetaElement childElement)
        {
            return MetaData.GetParentElements(childElement.ElementId);
        }

		/// <summary>
		/// Returns a child's parent rows from the MELE links. The links are grouped by elementfk,
		/// and each one is mapped through GetElement to the parent's full row, so a parent id
		/// missing from the static elements makes the build throw.
		/// </summary>
		public static List<DataRow> GetParentElements(int childElementFk)
        {
            try
            {
                if (ParentElementsList == null)
                {
                    ParentElementsList = InitMetaDataList(MeleElementsOriginal, "elementfk",
						(DataRow element) => { return MetaData.GetElement(Convert.ToInt32(element["parentelementfk"])); });
                }

                // A child with no MELE link (a root window) has no parents, as GetChildElements
                // gives an element without children an empty list.
                if (ParentElementsList.ContainsKey(childElementFk))
                    return ParentElementsList[childElementFk];

                // A child with no MELE link gets a new empty list.
                return new List<DataRow>();
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri získavaní metadát predkov elementu" + "\n\n" + ex.Message);
            }
        }

		public static List<DataRow> GetProperties(MetaElement element)
        {
            return MetaData.GetProperties(element.ElementId);
        }

		/// <summary>
		/// Unlike GetAllProperties and GetGroupKeys, this indexes the dictionary directly. An
		/// element with no non-meta property rows therefore throws KeyNotFoundException instead of
		/// getting an empty list.
		/// </summary>
		public static List<DataRow> GetProperties(int elementId)
        {
            if (PropertiesList == null)
            {
                PropertiesList = InitMetaDataList(PropertiesOriginal, "elementfk");
            }

            return PropertiesList[elementId];
        }

		public static List<DataRow> GetAllProperties(MetaElement element)
        {
            return MetaData.GetAllProperties(element.ElementId);
        }

		/// <summary>
		/// The first call may trigger the on-demand fetch of the full property table through
		/// AllPropertiesOriginal.
		/// </summary>
		public static List<DataRow> GetAllProperties(int elementId)
        {
            if (AllPropertiesList == null)
            {
                AllPropertiesList = InitMetaDataList(AllPropertiesOriginal, "elementfk");
            }

            if (AllPropertiesList.ContainsKey(elementId))
                return AllPropertiesList[elementId];

			return new List<DataRow>();
        }

        /// <summary>
        /// Filters the full property table, fetching it first if needed. Like the other filtered
        /// methods, it leaves the filter on the shared DefaultView.
        /// </summary>
        public static DataTable GetAllProperties(string rowFilter)
        {
            System.Data.DataTable dt = AllPropertiesOriginal;
            dt.DefaultView.RowFilter = rowFilter;
            return dt.DefaultView.ToTable();
        }

		public static List<DataRow> GetMetaProperties(MetaElement element)
        {
            return MetaData.GetMetaProperties(element.ElementId);
        }

		/// <summary>
		/// As with GetProperties, an element with no meta property rows throws KeyNotFoundException
		/// from the indexer.
		/// </summary>
		public static List<DataRow> GetMetaProperties(int elementId)
        {
            if (MetaPropertiesList == null)
            {
                MetaPropertiesList = InitMetaDataList(MetaPropertiesOriginal, "elementfk");
            }

            return MetaPropertiesList[elementId];
        }

        /// <summary>
        /// Filters the MELE link rows with a DataView expression, such as "parentelementfk = 10".
        /// The filter stays on the shared view.
        /// </summary>
        public static DataTable GetMeleElements(string rowFilter)
        {
            System.Data.DataTable dt = MeleElementsOriginal;
            dt.DefaultView.RowFilter = rowFilter;
            return dt.DefaultView.ToTable();
        }

        public static List<DataRow> GetGroupKeys(MetaElement element)
        {
            return MetaData.GetGroupKeys(element.ElementId);
        }

        /// <summary>
        /// Returns one element's group-key rows, grouped by elementfk on the first call. An element
        /// without keys gets a new empty list.
        /// </summary>
        public static List<DataRow> GetGroupKeys(int elementId)
        {
            if (ElementGroupKeysList == null)
            {
                ElementGroupKeysList = InitMetaDataList(ElementGroupKeysOriginal, "elementfk");
            }

            if (ElementGroupKeysList.ContainsKey(elementId))
                return ElementGroupKeysList[elementId];

            return new List<DataRow>();
        }

        public static DataTable GetElementGroupKeys(string rowFilter)
        {
            // Uses the same shared-DefaultView filtering as GetElements(string), here on the
            // group-key table.
            System.Data.DataTable dt = ElementGroupKeysOriginal;
            dt.DefaultView.RowFilter = rowFilter;
            return dt.DefaultView.ToTable();
        }

        public static System.Data.DataTable GetMenuList(MetaElement element)
        {
            return MetaData.GetMenuList(element.ElementId);
        }

        /// <summary>
        /// Filters the shared menu table to one element and sorts by menuid; for element 12 the
        /// filter is "elementfk = 12". Both the filter and the sort stay on the shared table's
        /// DefaultView after the call.
        /// </summary>
        public static System.Data.DataTable GetMenuList(int elementId)
        {
            System.Data.DataTable dt = MenuListOriginal;
            dt.DefaultView.RowFilter = "elementfk = " + elementId.ToString();
            dt.DefaultView.Sort = "menuid ASC";
            return dt.DefaultView.ToTable();
        }

        public static System.Data.DataTable GetEmails(MetaElement element)
        {
            return MetaData.GetEmails(element.ElementId);
        }

        /// <summary>
        /// Works like GetMenuList, but sorts by the id column of whichever table Load chose for the
        /// model version, so the sort column matches the columns actually fetched.
        /// </summary>
        public static System.Data.DataTable GetEmails(int elementId)
        {
            System.Data.DataTable dt = EmailsOriginal;
            dt.DefaultView.RowFilter = "elementfk = " + elementId.ToString();
            dt.DefaultView.Sort = (AppData.AppSettings.IsDBModelVersionOrHigher("2.00") ? 
                "notificationid" : "emailid") + " ASC";
            return dt.DefaultView.ToTable();
        }

        /// <summary>
        /// Returned as is, not copied. Load replaces it with a new empty instance on each run.
        /// </summary>
        public static ElementRefDataSet RefData
        {
            get
            {
                if (_refData == null)
                {
                    throw new Exception("Metadáta nie sú inicializované");
                }
                else
                {
                    return _refData;
                }
            }
        }

        /// <summary>
        /// Meta dáta elementov
        /// </summary>
        public static MetaElement[] AllElementsCache
        {
            // On the first read, builds one MetaElement per static element row in table order,
            // then returns the same array afterwards. The array is shared between callers.
            // ElementsOriginal is read first, so a read before Load fails with the uninitialized
            // error, wrapped below.
            get
            {
                try
                {
                    System.Data.DataTable elements = ElementsOriginal;
                    if (_allElementsCache == null)
                    {
                        _allElementsCache = new MetaElement[elements.Rows.Count];
                        for (int i = 0; i < elements.Rows.Count; i++)
                        {
                            _allElementsCache[i] = MetaElement.Create(elements.Rows[i], true);
                        }
                    }
                    return _allElementsCache;
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri získavaní všetkých elementov" + "\n\n" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Všetkých elementy
        /// </summary>
        /// <value>The elements chache.</value>
        public static CachedElements ElementsCache
        {
            // This getter and the cache getters below return the instances Load created, not
            // copies, and throw before the first Load.
            get
            {
                if (_elementsCache == null)
                {
                    throw new Exception("Metadáta nie sú inicializované");
                }
                return _elementsCache;
            }
        }

        public static CachedElementProperties PropertiesCache
        {
            get
            {
                if (_propertiesCache == null)
                {
                    throw new Exception("Metadáta nie sú inicializované");
                }
                return _propertiesCache;
            }
        }

        public static CachedElementProperties AllPropertiesCache
        {
            get
            {
                if (_allPropertiesCache == null)
                {
                    throw new Exception("Metadáta nie sú inicializované");
                }
                return _allPropertiesCache;
            }
        }

        public static CachedElementProperties MetaPropertiesCache
        {
            get
            {
                if (_metaPropertiesCache == null)
                {
                    throw new Exception("Metadáta nie sú inicializované");
                }
                return _metaPropertiesCache;
            }
        }

        public static CachedElementGroupKeys ElementGroupKeysCache
        {
            get
            {
                if (_elementGroupKeysCache == null)
                {
                    throw new Exception("Metadáta nie sú inicializované");
                }
                return _elementGroupKeysCache;
            }
        }

        public static CachedElementEmails EmailsCache
        {
            get
            {
                if (_emailsCache == null)
                {
                    throw new Exception("Metadáta nie sú inicializované");
                }
                return _emailsCache;
            }
        }

        public static CachedElementAllPossibleKeys AllPossibleKeysCache
        {
            get
            {
                if (_allPossibleKeysCache == null)
                {
                    throw new Exception("Metadáta nie sú inicializované");
                }
                return _allPossibleKeysCache;
            }
        }

        public static CachedElementDataInitValues DataInitValuesCache
        {
            get
            {
                if (_dataInitValuesCache == null)
                {
                    throw new Exception("Metadáta nie sú inicializované");
                }
                return _dataInitValuesCache;
            }
        }
    }
}
