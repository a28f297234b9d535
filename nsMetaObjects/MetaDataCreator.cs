/*
 * Keeps in-memory copies of the metadata tables for elements, properties, parent links, keys, key
 * groups and access rights, and changes them in place. It also models the structure of a window's
 * data table and of the shared dale table as DataTables whose columns carry a pending state. The
 * Add, Set and Remove methods stamp system columns on new or changed rows, and most removals set
 * validto instead of deleting the row. Nothing reaches the database until UpdateMetaData writes
 * the pending rows, or UpdateDatabase does that and then applies the table structures. Load, or at
 * least LoadMetaData, must run before any other member, because every method reads the static
 * fields these fill.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using nsAppObjects;
using nsCommon;
using nsCommon.MDI.Threads;
using nsComponents;
using nsDB;
using nsEnums;
using nsInterfaces;

namespace nsMetaObjects {

  /// <summary>
  /// All state is held in static fields, so every caller in the process shares one editing session.
  /// Load replaces the cached tables and resets the per-window fields.
  /// </summary>
  public static class MetaDataCreator {

    #region fields

    /// <summary>
    /// The cached metadata tables below are filled by LoadMetaData. Rows added, changed or deleted
    /// in them exist only in memory until UpdateMetaData sends them to the database by row state.
    /// </summary>
    private static DataTable _tblMetaElement = null;
    private static DataTable _tblMetaProperty = null;
    private static DataTable _tblMeleElementProperty = null;
    private static DataTable _tblMetaKey = null;
    private static DataTable _tblMeleElements = null;
    private static DataTable _tblMeleElemGroupKeys = null;
    private static DataTable _tblMetaEgkType = null;
    private static DataTable _tblMetaEgkInfo = null;
    private static DataTable _tblAppUser = null;
    private static DataTable _tblAppAccessType = null;
    private static DataTable _tblDaleAppArea = null;
    /// <summary>
    /// Loaded with no rows through GetEmptyData, unlike the other metadata tables, so it holds only
    /// rows added after loading.
    /// </summary>
    private static DataTable _tblMeleElementToCompile = null;
    /// <summary>
    /// Names of database tables, filled at the end of Load. GetTableNameFromWndName compares
    /// lower-cased candidate names against this list.
    /// </summary>
    private static List<string> _listTblNames = null; //list of all table names in database

    /// <summary>
    /// Listing of database objects that IsTable filters by object type and name.
    /// </summary>
    private static DataTable _tblDatabaseObjs = null;
    /// <summary>
    /// Column structure of the edited window's data table and of the dale table; SaveTableStructure
    /// turns their pending column states into schema changes.
    /// </summary>
    private static DataTable _tblData = null;
    private static DataTable _tblDale = null;
    /// <summary>
    /// True when the table has to be created by UpdateDatabase; false when it already exists in the
    /// database and only needs renaming or altering.
    /// </summary>
    private static bool _bDataTableOnlyInMem = false; //this flag tells me if the structure of data table is only in memory - to know if it has to be created or just changed
    private static bool _bDaleTableOnlyInMem = false;
    /// <summary>
    /// Name the data table has in the database before this session renamed or removed it;
    /// UpdateDatabase uses it to rename or drop that table.
    /// </summary>
    private static string _nameDataTableOld = null;
    /// <summary>
    /// Cache built by GetReferencableWindowsDictionary and cleared by Load.
    /// </summary>
    private static Dictionary<string, int> _dicReferencableWndNames = null;

    /// <summary>
    /// "[NO_DATA]" is the same text Load checks on a window's Table to decide that the window has
    /// no data table.
    /// </summary>
    public static string DataTableName {
      get {
        if (HasDataTable)
          return DataTable.TableName;
        return "[NO_DATA]";
      }
      // For a table that already exists in the database, only the first rename records the old
      // name. For example, renaming DATA_A to DATA_B and then to DATA_C keeps _nameDataTableOld as
      // DATA_A, so UpdateDatabase renames DATA_A straight to DATA_C. A table that exists only in
      // memory is renamed with no record kept.
      set {
        if (HasDataTable) {
          if (!HasNewDataTable) {
            if (string.IsNullOrEmpty(_nameDataTableOld))  //if it's the first change of table name, the old one is retained
              _nameDataTableOld = DataTable.TableName;
            DataTable.TableName = value;
          }
          else //if its an brand new table (not yet saved to DB) - just rename it without saving old name
            DataTable.TableName = value;
        }
        else
          throw new Exception("Chyba pri nastaveni nazvu dataovej tabulky editovaneho okna. Okno zatial nema datovu tabulku!");
      }
    }
    /// <summary>
    /// True both for a table that is not yet in the database and, after RemoveDataTable, for a
    /// removed one.
    /// </summary>
    public static bool HasNewDataTable { get { return _bDataTableOnlyInMem; } }
    /// <summary>
    /// Returns a copy, so callers cannot add or change rows in the cached table through it;
    /// GetElement returns live rows instead.
    /// </summary>
    public static DataTable MetaElement {
      get { return _tblMetaElement.Copy(); }
    }
    public static DataTable MeleElements {
      get { return _tblMeleElements.Copy(); }
    }
    /// <summary>
    /// The setter replaces the table without touching _bDataTableOnlyInMem or _nameDataTableOld.
    /// </summary>
    public static DataTable DataTable { get { return _tblData; } set { _tblData = value; } }
    public static bool HasDataTable { get { return _tblData != null; } }

    #endregion

    #region methods
    /// <summary>
    /// Reloads every metadata table from the database and drops any unsaved in-memory changes. Any
    /// failure is rethrown with its message appended.
    /// </summary>
    public static void LoadMetaData() {
      try {
        _tblMetaElement = DB.GetAllValidData("meta_element");
        _tblMeleElementProperty = DB.GetAllValidData("mele_element_property");
        _tblMetaProperty = DB.GetAllValidData("meta_property");
        _tblMetaKey = DB.GetAllValidData("meta_key");
        _tblMeleElements = DB.GetAllValidData("mele_elements");
        _tblMeleElemGroupKeys = DB.GetAllValidData("mele_elem_group_keys");
        _tblMetaEgkType = DB.GetAllValidData("meta_egk_type");
        _tblMetaEgkInfo = DB.GetAllValidData("meta_egk_info");
        _tblDatabaseObjs = DB.GetAllData("database_objects_view");
        _tblAppUser = DB.GetAllValidData("app_user");
        _tblMeleElementToCompile = DB.GetEmptyData("mele_element_to_compile");
        _tblAppAccessType = DB.GetAllValidData("app_access_type");
        _tblDaleAppArea = DB.GetAllValidData("dale_app_area");

        // Primary keys are set so that Rows.Find works in GetMetaProperty, AddMeleElements and
        // GetElement. Find takes the key values in the column order given here, for example
        // elementfk then parentelementfk. _tblMetaKey gets no primary key, so lookups in it go
        // through row filters.
        _tblMetaElement.PrimaryKey = new DataColumn[] { _tblMetaElement.Columns["elementid"] };
        _tblMetaProperty.PrimaryKey = new DataColumn[] { _tblMetaProperty.Columns["propertyid"] };
        _tblMeleElemGroupKeys.PrimaryKey
          = new DataColumn[] { _tblMeleElemGroupKeys.Columns["elementfk"], _tblMeleElemGroupKeys.Columns["sourcekeyfk"], _tblMeleElemGroupKeys.Columns["destkeyfk"] };
        _tblMeleElements.PrimaryKey
          = new DataColumn[] { _tblMeleElements.Columns["elementfk"], _tblMeleElements.Columns["parentelementfk"] };
        _tblMeleElementProperty.PrimaryKey
          = new DataColumn[] { _tblMeleElementProperty.Columns["elementfk"], _tblMeleElementProperty.Columns["propertyfk"] };
      }
      catch (Exception e) {
        throw new Exception("Chyba pri načitavaní metadát z databázy." + "\n\n" + e.Message);
      }
    }
    /// <summary>
    /// Starts an editing session for a window. It loads the metadata, decides whether the dale
    /// table must be created, resets the data table state and, for an existing window, loads that
    /// window's data table structure. Pass -1 when there is no window yet.
    /// </summary>
    public static void Load(int idElementWindow) {
      try {
        LoadMetaData();
        // IsTable reads _tblDatabaseObjs, so it only works after LoadMetaData above has filled it.
        if (IsTable("dale")) {
          _tblDale = DB.GetEmptyData("dale");
          _bDaleTableOnlyInMem = false;
        }
        else {
          // With no dale table in the database, an in-memory one with system columns is built and
          // marked for creation by UpdateDatabase.
          _tblDale = CreateDaleTable("dale");
          _bDaleTableOnlyInMem = true;
        }
        // Until a window with a data table is loaded, the session has no data table, and one
        // created later counts as new.
        _tblData = null;
        _bDataTableOnlyInMem = true;
        _nameDataTableOld = null;
        _dicReferencableWndNames = null;

        if (idElementWindow != -1) {
          MetaElement mwnd = nsMetaObjects.MetaElement.Create(idElementWindow, true);
          // A window whose Table is "[NO_DATA]" leaves _tblData null; otherwise the existing
          // table's structure is loaded and marked as already in the database.
          if (mwnd.Table != "[NO_DATA]") {
            _tblData = DB.GetEmptyData(mwnd.Table);
            _bDataTableOnlyInMem = false;
          }
        }
        _listTblNames = DB.GetDatabaseObjectsList("TABLE").ToList();
      }
      catch (Exception e) {
        throw new Exception("Chyba pri načítavaní metadát z databázy" + "\n\n" + e.Message);
      }
    }

    /// <summary>
    /// Stamps audit columns on a new or changed row: validfrom and createdbyfk are written on every
    /// call, so the row's table must have them, while lastchange, changedbyfk and deletedbyfk are
    /// set only when the table has those columns. Callers reuse it on updates as well, which
    /// rewrites validfrom and createdbyfk.
    /// </summary>
    private static DataRow FillSystemColumns(DataRow row) {
      try {
        if (row == null)
          throw new Exception("Pristupovany riadok nie je inicializovany.");
        row["validfrom"] = DB.SystemDateTime;
        row["createdbyfk"] = Access.SystemUserId;
        if (row.Table.Columns.Contains("lastchange"))
          row["lastchange"] = row["validfrom"];
        if (row.Table.Columns.Contains("changedbyfk"))
          row["changedbyfk"] = Access.SystemUserId;
        if (row.Table.Columns.Contains("deletedbyfk"))
          row["deletedbyfk"] = System.DBNull.Value;
        return row;
      }
      catch (Exception e) {
        throw new Exception("Chyba pri vyplnani systemovych stlpcov daneho zaznamu (riadka)." + "\n\n" + e.Message);
      }
    }
    /// <summary>
    /// Creates a meta_element row in memory and returns its id. The stored element name is the
    /// short form Common.ShortElementType makes from the given type.
    /// </summary>
    public static int AddNewMetaElementId(string strElementType) {
      try {
        // The id is taken from the database sequence at once, while the row itself stays in memory
        // until UpdateMetaData; the id is therefore usable straight away in link rows.
        int new_elementId = DB.GetSeqNextValue("elementid", _tblMetaElement.TableName);
        DataRow row = _tblMetaElement.NewRow();
        row["elementid"] = new_elementId;
        row["elementname"] = Common.ShortElementType(strElementType);
        row = FillSystemColumns(row);
        _tblMetaElement.Rows.Add(row);
        return new_elementId;
      }
      catch (Exception exc) {
        throw new Exception("Chyba pri vytvarani noveho meta elementu do tabulky " + "meta_element" + "." + "\n\n" + exc.Message);
      }
    }

    /// <summary>
    /// Jej ulohou je zistiovať, ci meta element tohto id (elementFk) už nepoužíva meta_property s nazvom propertyName. 
    /// Vrati prislusnu meta vlastnost alebo null
    /// </summary>
    /// <param name="elementFk"></param>
    /// <param name="propertyName"></param>
    /// <returns></returns>
    private static DataRow GetMetaProperty(int elementFk, string propertyName) {
      try {
        DataTable tbl = null; ;
        // Setting RowFilter on DefaultView changes the table's shared default view, and the filter
        // stays set after this method returns; ToTable copies the filtered rows into a separate
        // table.
        _tblMeleElementProperty.DefaultView.RowFilter = "elementfk" + "=" + elementFk;
        tbl = _tblMeleElementProperty.DefaultView.ToTable();
        if (tbl.Rows.Count == 0) //meta element este nema ziadne meta_property
          return null;
        foreach (DataRow row in tbl.Rows) {
          // Each link row's propertyfk is resolved through the meta_property primary key. The name
          // comparison is exact and case-sensitive, and the first matching property is returned.
          DataRow rowProp = _tblMetaProperty.Rows.Find(row["propertyfk"]);
          if (rowProp != null && rowProp["propertyname"].ToString() == propertyName)
            return rowProp;
        }
        return null;
      }
      catch (Exception e) {
        throw new Exception("Chyba pri ziskavani meta vlastnosti =" + propertyName + " pre element = " + elementFk + "." + "\n\n" + e.Message);
      }
    }

    /// <summary>
    /// Creates or updates a named property of an element. When the element has no property with
    /// this name, a new meta_property row and a mele_element_property link row are added. Otherwise
    /// only the value and the system columns of the existing property row change. An elementFk of
    /// -1 is rejected before any lookup.
    /// </summary>
    public static void SetMetaProperty(int elementFk, string propertyName, string propertyValue, bool isMetaProperty = true) {
      if (elementFk == -1)
        throw new Exception("Chyba pri ukladani meta vlastnosti! elementFk=-1!" + "\n\n");
      try {
        DataRow rowProp = GetMetaProperty(elementFk, propertyName);
        DataRow rowMele = null;
        if (rowProp == null) {
          rowProp = _tblMetaProperty.NewRow();
          rowProp["propertyid"] = DB.GetSeqNextValue("propertyid", _tblMetaProperty.TableName);
          rowProp["propertyname"] = propertyName;
          // The flag is stored as the text "True" or "False", which is what bool.ToString returns.
          rowProp["ismetaproperty"] = isMetaProperty ? true.ToString() : false.ToString();
          rowProp["propertyvalue"] = propertyValue;
          rowProp = FillSystemColumns(rowProp);
          _tblMetaProperty.Rows.Add(rowProp);
          // The link row ties the new property to the element; GetMetaProperty and
          // GetElementProperties find properties only through such rows.
          rowMele = _tblMeleElementProperty.NewRow();
          rowMele = FillSystemColumns(rowMele);
          rowMele["elementfk"] = elementFk;
          rowMele["propertyfk"] = rowProp["propertyid"];
          _tblMeleElementProperty.Rows.Add(rowMele);
        }
        else {
          // The isMetaProperty argument is ignored here; an existing property keeps its stored
          // flag.
          rowProp["propertyvalue"] = propertyValue;
          rowProp = FillSystemColumns(rowProp);
        }
      }
      catch (Exception e) {
        throw new Exception(string.Format("Chyba pri ukladani meta vlastnosti: elementFk={0} name={1} value={2}", elementFk, propertyName, propertyValue) + "\n\n" + e.Message);
      }
    }

    /// <summary>
    /// Links an element under a parent in mele_elements. The pair is looked up by the composite
    /// primary key set in LoadMetaData, and a pair that is still valid makes the method throw.
    /// </summary>
    public static void AddMeleElements(int elementFk, int parentElementFk) {
      try {
        DataRow row = _tblMeleElements.Rows.Find(new object[] { elementFk, parentElementFk });
        // A link that was invalidated (validto set) may be added again. Because the primary key is
        // (elementfk, parentelementfk), the invalidated row is made valid again instead of adding
        // a second row with the same pair.
        if (row == null || row["validto"] != System.DBNull.Value) {  //relationship doesn't exist yet, or it was invalidated, so Add is possible
          if (row == null) {
            row = _tblMeleElements.NewRow();
            row["elementfk"] = elementFk;
            row["parentelementfk"] = parentElementFk;
            row = FillSystemColumns(row);
            _tblMeleElements.Rows.Add(row);
          }
          else {
            row["validto"] = System.DBNull.Value;
            row = FillSystemColumns(row);
          }
        }
        else
          throw new Exception("Prepojenie medzi danym elementom a rodicom uz existuje." + "\n\n");
      }
      catch (Exception e) {
        throw new Exception("Chyba pri prepajani elementu na rodica. (novy zaznam v mele_elements)" + "\n\n" + e.Message);
      }
    }
    /// <summary>
    /// Soft removal: only the currently valid link for this pair gets validto set, and the row
    /// stays in the table, so AddMeleElements can later make it valid again.
    /// </summary>
    public static void RemoveMeleElements(int elementFk, int parentElementFk) {
      try {
        InvalidateRowsInTable(_tblMeleElements, "elementfk=" + elementFk + " and parentelementfk=" + parentElementFk + " and validto is null");
      }
      catch (Exception e) {
        throw new Exception("Chyba pri ruseni prepajania elementu na rodica. (vymaz zaznam v mele_elements)" + "\n\n" + e.Message);
      }
    }

    /// <summary>
    /// Shorthand that creates the key group as EGKType.Link.
    /// </summary>
    public static void AddMeleElemGroupKeys(int idElement, int fkSource, int fkDest) {
      AddMeleElemGroupKeys(idElement, fkSource, fkDest, EGKType.Link);
    }
    /// <summary>
    /// Each call adds a new meta_egk_info row and a mele_elem_group_keys row that points to it.
    /// Adding a second group key with the same element, source key and destination key fails in
    /// Rows.Add, because those three columns form the table's primary key.
    /// </summary>
    public static void AddMeleElemGroupKeys(int idElement, int fkSource, int fkDest, EGKType fkType)  //na vytvaranie novych linkov medzi datovy tabulkami (v mele vezmeme elementfk = data tabulka to je fk + napr elementfk=-1481)
    {
      try {
        //vytvorime novy egkInfo  (jedinecny nezavysly nazov)
        DataRow rowInfo = _tblMetaEgkInfo.NewRow();
        rowInfo["egkinfoid"] = DB.GetSeqNextValue("egkinfoid", "meta_egk_info");
        // The group name is built from the two key ids, for example source 12 and destination 34
        // give "Link_12_34".
        rowInfo["egkname"] = string.Format("Link_{0}_{1}", fkSource, fkDest);
        rowInfo = FillSystemColumns(rowInfo);
        _tblMetaEgkInfo.Rows.Add(rowInfo);

        //vytvorime mele_elem_group_keys
        DataRow rowEgk = _tblMeleElemGroupKeys.NewRow();
        rowEgk["elementfk"] = idElement;
        rowEgk["sourcekeyfk"] = fkSource;
        rowEgk["destkeyfk"] = fkDest;
        rowEgk["egkinfofk"] = rowInfo["egkinfoid"];
        // The type id is looked up by the enum's name in meta_egk_type; an unknown type throws
        // there.
        rowEgk["egktypefk"] = GetIdForEgkType(fkType);
        rowEgk = FillSystemColumns(rowEgk);
        //mele_elem_group_keys
        _tblMeleElemGroupKeys.Rows.Add(rowEgk);
      }
      catch (Exception exc) {
        throw new Exception("Chyba pri vytvarani noveho zaznamu do tabulky " + "mele_elem_group_keys" + "\n\n" + exc.Message);
      }
    }

    /// <summary>
    /// Before linking two keys, each key is given a column in the dale table if it has none yet,
    /// named by the key's value (for example FK7) and pointing at the ID column of the given table.
    /// </summary>
    public static void AddElementToGroupKey(int idElement, int fkSource, string nameSourceTable, int fkDest, string nameDestTable) {
      if (!HasDaleTableMetaKey(fkSource))
        AddForeignKeyToDaleTable(fkSource, nameSourceTable, "ID");
      if (!HasDaleTableMetaKey(fkDest))
        AddForeignKeyToDaleTable(fkDest, nameDestTable, "ID");

      AddMeleElemGroupKeys(idElement, fkSource, fkDest);
    }
    /// <summary>
    /// Creates a meta_key row in memory and returns its id.
    /// </summary>
    public static int AddMetaKey() {
      try {
        DataRow rowKey = _tblMetaKey.NewRow();
        int idNewKey = DB.GetSeqNextValue("keyid", "meta_key");
        rowKey["keyid"] = idNewKey;
        // The key value is "FK" plus the id, for example 42 gives "FK42"; this text later serves
        // as the dale column name in GetMetaKeyName and AddForeignKeyToDaleTable.
        rowKey["keyvalue"] = "FK" + idNewKey;
        rowKey = FillSystemColumns(rowKey);
        _tblMetaKey.Rows.Add(rowKey);
        return idNewKey;
      }
      catch (Exception exc) {
        throw new Exception("Chyba pri vytvarani noveho kluca (" + "meta_key" + ")" + "\n\n" + exc.Message);
      }
    }
    /// <summary>
    /// Adds a dale_app_area row that grants the user the access type on the element; the row's
    /// other columns keep their defaults.
    /// </summary>
    public static void AddAppAccessRight(int elementId, int userId, int accessType) {
      try {
        DataRow rowArea = _tblDaleAppArea.NewRow();
        rowArea["userfk"] = userId;
        rowArea["elementfk"] = elementId;
        rowArea["acctypefk"] = accessType;
        rowArea = FillSystemColumns(rowArea);
        _tblDaleAppArea.Rows.Add(rowArea);
      }
      catch (Exception e) {
        throw new Exception("Chyba pri pridávaní prístupového práva do meta-dát kreátora." + e.Message);
      }
    }

    /// <summary>
    /// Copies an element and places the copy in the same hierarchy. The copy gets the source's
    /// children as its own children, since the children are linked and not cloned. It is also put
    /// under those of the source's parents that MetaData knows and whose ElementType does not
    /// contain "Column".
    /// </summary>
    public static int CopyElement(MetaElement elmSource) {
      try {
        int iIdTargetElm = CloneElement(elmSource);

        // A copied column gets its own DataDefault of "c" plus its new id, for example element 105
        // gets "c105", so it does not share the source's value.
        if (elmSource.ElementType.Contains("Column"))
          SetMetaProperty(iIdTargetElm, "DataDefault", "c" + iIdTargetElm, true);
        foreach (int idChild in GetElementChildren(elmSource.ElementId))
          AddMeleElements(idChild, iIdTargetElm);
        foreach (int idParent in GetElementParents(elmSource.ElementId)) {
          if (MetaData.ContainsElement(idParent) && !MetaData.GetElement(idParent)["ElementType"].ToString().Contains("Column"))
            AddMeleElements(iIdTargetElm, idParent);
        }
        return iIdTargetElm;
      }
      catch (Exception e) {

        throw new Exception(e.Message);
      };
    }

    ///  <summary>
    ///  Vytvorí klon elementu (skopíruje meta-dáta) a pomenuje ho (nastaví mu Text)
    ///  (takto sa vytvara subor) 
    ///  </summary>
    ///  <param name="elmSource">Element, ktory ma byt klonovany.</param>
    public static int CloneElement(MetaElement elmSource) {
      try {
        // The copy gets a new id, every property of the source, the source's key groups and its
        // access rights. Parent and child links are left to the caller.
        int iIdTargetWnd = AddNewMetaElementId(elmSource.ElementType);
        foreach (MetaProperty p in elmSource.AllProperties)
          SetMetaProperty(iIdTargetWnd, p.Name, p.Value, p.IsMetaProperty);
        // Group keys carry key names, so each name is turned back into a key id through
        // GetMetaKeyID; that call needs exactly one matching meta_key row.
        if (elmSource.GroupKeys != null)
          foreach (MetaGroupKey mgk in elmSource.GroupKeys)
            AddMeleElemGroupKeys(iIdTargetWnd, GetMetaKeyID(mgk.SourceKey), GetMetaKeyID(mgk.DestKey), mgk.Type);
        // Only access rights that are still valid, have an access type and have no filter are
        // copied. The casts to int expect both columns to hold Int32 values.
        foreach (DataRow row in _tblDaleAppArea.Select("elementfk" + "=" + elmSource.ElementId + " AND " + "acctypefk" + " IS NOT NULL AND " + "filterfk" + " IS NULL AND " + "validto" + " IS NULL"))
          AddAppAccessRight(iIdTargetWnd, (int)row["userfk"], (int)row["acctypefk"]);
        return iIdTargetWnd;
      }
      catch (Exception e) {
        throw new Exception("Chyba pri kopírovaní elementu (ID = " + elmSource.ElementId + ")." + "\n\n" + e.Message);
      }
    }

    public static void CloneWindow(MetaElement elmWndSource) {
      // Maps each source element id to the id of its clone; later steps use it to rewrite panel
      // contents and element references in the LSON script.
      Dictionary<int, int> elementsIdMap = new Dictionary<int, int>();  // pomocny dictionary

      // The whole copy runs as a MethodInvoker handed to MDIx.MainGuiThreadSafeExecution.
      MDIx.MainGuiThreadSafeExecution(new System.Windows.Forms.MethodInvoker(() => {

        try {
          if (!elmWndSource.IsWindow)
            throw new Exception("Kopírovné okno nie je okno.");

          // The window element is cloned and then renamed: an empty Text becomes a fixed default
          // title, and any other Text gets a suffix, for example "Orders" becomes "Orders -
          // kópia".
          int iIdTargetWnd = CloneElement(elmWndSource);
          if (string.IsNullOrEmpty(elmWndSource.AllProperties["Text"].Value))
            SetMetaProperty(iIdTargetWnd, "Text", "Kópia okna bez názvu", false);
          else
            SetMetaProperty(iIdTargetWnd, "Text", (elmWndSource.AllProperties["Text"].Value + " - kópia"), false);

          // Every direct child of the window (a section) is cloned and linked under the new
          // window, and its old id is recorded in the map.
          foreach (MetaElement elmSection in elmWndSource.ChildElements) {
            int iIdSection = CloneElement(elmSection);
            elementsIdMap.Add(elmSection.ElementId, iIdSection);
            AddMeleElements(iIdSection, iIdTargetWnd);
            // Controls are cloned only inside sections that reference data, and child windows are
            // skipped. A control or section that has a reference element gets that same referenced
            // element linked as its child, so the clones keep pointing to the original target.
            if (elmSection.IsReferencingData) {
              foreach (MetaElement elmCtrl in elmSection.ChildElements) {
                if (!elmCtrl.IsWindow) {
                  int iIdCtrl = CloneElement(elmCtrl);
                  elementsIdMap.Add(elmCtrl.ElementId, iIdCtrl);
                  AddMeleElements(iIdCtrl, iIdSection);
                  if (elmCtrl.HasRefElement)
                    AddMeleElements(elmCtrl.RefElementFk, iIdCtrl);
                }
              }
              if (elmSection.HasRefElement)
                AddMeleElements(elmSection.RefElementFk, iIdSection);
            }
          }

          // Panel controls store the ids of their elements in an "Elements" property, and these
          // are rewritten to the cloned ids. Ids with no entry in the map are dropped, for example
          // panel ids {5, 8} with only 5 mapped to 21 give {21}.
          foreach (MetaElement elmChild in elmWndSource.ChildElements) {
            if (elmChild.GuiElement is IPanelControl) {
              MultiplePanelElements panels = new MultiplePanelElements((elmChild.GuiElement as IPanelControl).Elements);
              MultiplePanelElements panelsOrig = new MultiplePanelElements();
              foreach (PanelElements panel in panels) {
                var idWithNewIds = new List<int>();
                foreach (int value in (List<int>)panel) {
                  if (elementsIdMap.ContainsKey(value))
                    idWithNewIds.Add(elementsIdMap[value]);
                }
                panelsOrig.Add(new PanelElements(panel.PanelIndex, idWithNewIds));
              }
              // Each direct child was added to the map in the first loop, so this lookup finds the
              // clone of the panel itself.
              SetMetaProperty(elementsIdMap[elmChild.ElementId], "Elements", panelsOrig.Elements, false);
            }
          }

          // The window's LSON script is parsed as JSON, and its element references are rewritten
          // in place before the result is stored on the new window as indented text.
          JToken jtToken = JsonConvert.DeserializeObject<JToken>((elmWndSource.GuiElement as IMetaForm).LsonScript);
          // The window's own id is mapped only here, so references to the source window inside the
          // script are rewritten to the new window as well.
          elementsIdMap.Add(elmWndSource.ElementId, iIdTargetWnd);

          ModifyLsonScript(jtToken, elementsIdMap);
          SetMetaProperty(iIdTargetWnd, "LsonScript", jtToken.ToString(Newtonsoft.Json.Formatting.Indented), false);
        }
        catch (Exception e) {
          throw new Exception("Chyba pri kopírovaní okna." + e.Message);
        }
      }));
    }

    /// <summary>
    /// Walks the JSON tree recursively. Arrays and object-valued properties are descended into, and
    /// any property named "Element" whose value converts to an id present in the map gets the
    /// mapped id; for example {"Element": 15} with 15 mapped to 230 becomes {"Element": 230}.
    /// Values not found in the map stay unchanged.
    /// </summary>
    private static void ModifyLsonScript(JToken jToken, Dictionary<int, int> elementsIdMap) {
      if (jToken.Type == JTokenType.Object) {
        foreach (JProperty jproperty in (jToken as JObject).Properties()) {
          if (jproperty.Value.Type == JTokenType.Array) {
            ModifyLsonScript(jproperty.Value, elementsIdMap);
          }
          else if (jproperty.Children<JObject>().Count() != 0) {
            foreach (JObject child in jproperty.Children<JObject>()) {
              ModifyLsonScript(child, elementsIdMap);
            }
          }
          if (jproperty.Value is JValue && jproperty.Name.Equals("Element") && elementsIdMap.ContainsKey(ConvertValue.ToInt(jproperty.Value)))
            jproperty.Value = elementsIdMap[ConvertValue.ToInt(jproperty.Value)];
        }
      }
      else if (jToken.Type == JTokenType.Array) {
        foreach (JToken jt in jToken.Children()) {  // tu postupne prechadzame kazdu jednotlivu vlastnost
          ModifyLsonScript(jt, elementsIdMap);
        }
      }
    }
    /// <summary>
    /// Returns the value text of a meta key, such as "FK42". A missing key, a null value and an
    /// empty value each throw. The lookup uses the table's shared default view filter, which stays
    /// set afterwards.
    /// </summary>
    public static string GetMetaKeyName(int idKey) {
      try {
        _tblMetaKey.DefaultView.RowFilter = "keyid" + "=" + idKey;
        DataTable tbl = _tblMetaKey.DefaultView.ToTable();
        if (tbl.Rows.Count == 0)
          throw new Exception("Zistujem nazov neexistujuceho ID kluca! ID=" + idKey);
        DataRow row = tbl.Rows[0];
        if (row["keyvalue"] == DBNull.Value || string.IsNullOrEmpty(row["keyvalue"].ToString()))
          throw new Exception("Nazov kluca je prazdny retazec!");
        return row["keyvalue"].ToString();
      }
      catch (Exception e) {
        throw new Exception("Chyba pri zistovani nazvu meta kluca!" + "\n\n" + e.Message);
      }
    }

    /// <summary>
    /// Returns the id of the one meta_key row whose value equals the given text; zero matches and
    /// several matches both throw.
    /// </summary>
    public static int GetMetaKeyID(string nameSourceKey) {
      try {
        // Single quotes are doubled so that the value stays one string literal in the filter
        // expression, and a null name is searched as an empty string.
        _tblMetaKey.DefaultView.RowFilter = "keyvalue" + "='" + (nameSourceKey ?? "").Replace("'", "''") + "'";
        DataTable dtbl = _tblMetaKey.DefaultView.ToTable();
        if (dtbl.Rows.Count != 1)
          throw new Exception("Pre zadanú hodnotu meta-kľúča sa žiadny kľúč nenasieľ alebo sa našlo viac kľúčov (Hodnota = " + nameSourceKey + ")");
        return (int)dtbl.Rows[0]["keyid"];
      }
      catch (Exception e) {
        throw new Exception("Chyba pri zisťovaní ID meta-kľuča podľa hodnoty (hodnota = " + nameSourceKey + ")." + e.Message);
      }
    }
    /// <summary>
    /// Sends the pending in-memory changes to the database in three passes: added rows, then
    /// deleted rows, then modified rows. The metadata tables are written before the link tables
    /// that hold their ids, and in the delete pass the link tables come first. With bOnlyAddedRows
    /// true, only the added rows are sent.
    /// </summary>
    public static void UpdateMetaData(bool bOnlyAddedRows = false) {
      try {
        DB.UpdateTable(_tblMetaElement, DataViewRowState.Added);
        DB.UpdateTable(_tblMetaProperty, DataViewRowState.Added);
        DB.UpdateTable(_tblMetaEgkInfo, DataViewRowState.Added);
        DB.UpdateTable(_tblMetaKey, DataViewRowState.Added);
        DB.UpdateTable(_tblMeleElementProperty, DataViewRowState.Added);
        DB.UpdateTable(_tblMeleElements, DataViewRowState.Added);
        DB.UpdateTable(_tblMeleElemGroupKeys, DataViewRowState.Added);
        DB.UpdateTable(_tblMeleElementToCompile, DataViewRowState.Added);
        DB.UpdateTable(_tblAppAccessType, DataViewRowState.Added);
        DB.UpdateTable(_tblDaleAppArea, DataViewRowState.Added);

        //vymaze z MeleElemGroupKeys, MetaEgkInfo, MeleElements, MetaKey, MeleElementProperty, MetaElement, MetaProperty
        if (!bOnlyAddedRows) {
          // This pass sends the rows marked with DataRow.Delete, which in this class come from
          // RemoveMetaKey; soft removals set validto and are sent by the modified-rows pass below.
          DB.UpdateTable(_tblMeleElemGroupKeys, DataViewRowState.Deleted);
          DB.UpdateTable(_tblMetaEgkInfo, DataViewRowState.Deleted);
          DB.UpdateTable(_tblMeleElements, DataViewRowState.Deleted);
          DB.UpdateTable(_tblMetaKey, DataViewRowState.Deleted);
          DB.UpdateTable(_tblMeleElementProperty, DataViewRowState.Deleted);
          DB.UpdateTable(_tblMetaElement, DataViewRowState.Deleted);
          DB.UpdateTable(_tblMetaProperty, DataViewRowState.Deleted);
          DB.UpdateTable(_tblAppAccessType, DataViewRowState.Deleted);
          DB.UpdateTable(_tblDaleAppArea, DataViewRowState.Deleted);

          //PRIAME ZMENY
          DB.UpdateTable(_tblMetaElement, DataViewRowState.ModifiedCurrent);
          DB.UpdateTable(_tblMetaProperty, DataViewRowState.ModifiedCurrent);
          DB.UpdateTable(_tblMetaEgkInfo, DataViewRowState.ModifiedCurrent);
          DB.UpdateTable(_tblMetaKey, DataViewRowState.ModifiedCurrent);
          DB.UpdateTable(_tblMeleElementProperty, DataViewRowState.ModifiedCurrent);
          DB.UpdateTable(_tblMeleElements, DataViewRowState.ModifiedCurrent);
          DB.UpdateTable(_tblMeleElemGroupKeys, DataViewRowState.ModifiedCurrent);
          DB.UpdateTable(_tblAppAccessType, DataViewRowState.ModifiedCurrent);
          DB.UpdateTable(_tblDaleAppArea, DataViewRowState.ModifiedCurrent);
        }
      }
      catch (Exception exc) {
        throw new Exception("Chyba pri update metadát." + "\n\n" + exc.Message);
      }
    }

    /// <summary>
    /// Writes the metadata and then applies the structure of the dale and data tables to the
    /// database. New tables are created empty, their columns come from SaveTableStructure, and
    /// indexes are created last, once the indexed columns exist.
    /// </summary>
    public static void UpdateDatabase(int idMasterKey) {
      bool bCreateDataIndex = false;
      bool bCreateDaleIndex = false;

      UpdateMetaData();
      // A dale table that exists only in memory is created here; its columns, all in the Added
      // state, are added by SaveTableStructure further down.
      if (_bDaleTableOnlyInMem) {
        DB.CreateTable(_tblDale.TableName);
        bCreateDaleIndex = true;
      }
      if (HasDataTable) {
        // A new data table is created together with a sequencer named for its ID column starting
        // at 1, and its lastchange index is created only after SaveTableStructure has added that
        // column.
        if (_bDataTableOnlyInMem) {
          DB.CreateTable(DataTableName);
          DB.CreateSequencer("ID", DataTableName, 1);
          bCreateDataIndex = true;
        }
        else if (!string.IsNullOrEmpty(_nameDataTableOld)) {
          DB.RenameTable(_nameDataTableOld, DataTableName);
          DB.RenameSequencer("ID", _nameDataTableOld, DataTableName);
          DB.RenameIndex(_nameDataTableOld, DataTableName, "lastchange");
        }
        // The data table's structure is saved before the dale table's, so a dale foreign key
        // column added below points at a table that already exists.
        SaveTableStructure(_tblData);
        // The dale table gets a foreign key column for the master key only when some key group
        // uses the key and the column is not there yet.
        if (IsMetaKeyNeeded(idMasterKey) && !HasDaleTableMetaKey(idMasterKey))
          AddForeignKeyToDaleTable(idMasterKey, _tblData.TableName, "ID");
      }
      else if (!string.IsNullOrEmpty(_nameDataTableOld)) {
        // With no data table left but an old name recorded (after RemoveDataTable), the old
        // table's sequence, index and table are dropped; the sequence name is the old table name
        // plus "_id_seq".
        DB.DropSequence(_nameDataTableOld + "_id_seq");
        DB.DropIndex(_nameDataTableOld, "lastchange");
        DB.DropTable(_nameDataTableOld);
      }

      SaveTableStructure(_tblDale);

      if (bCreateDataIndex)
        DB.CreateIndex(DataTableName, "lastchange", false);
      if (bCreateDaleIndex) {
        // The dale indexes are created only for a dale table that was just created; the second
        // call passes true, the first false.
        DB.CreateIndex(_tblDale.TableName, "validfrom", false);
        DB.CreateIndex(_tblDale.TableName, "validto", true);
      }
    }

    /// <summary>
    /// Builds a column that carries its SQL type, nullability and SQL default separately and marks
    /// it as Added, so SaveTableStructure issues the database change for it. The .NET DataType is
    /// set to Int32 whatever the SQL type is.
    /// </summary>
    private static DataColumnWithSqlType AddColumnToTable(DataTable tbl, string colName, string colType, bool bNull, string defaultValue) {
      try {
        DataColumnWithSqlType newColumn = new DataColumnWithSqlType(colName);
        newColumn.DataType = typeof(System.Int32);
        newColumn.SqlType = colType;
        newColumn.AllowDBNull = bNull;
        newColumn.State = DataColumnState.Added;
        newColumn.SqlDefaultValue = defaultValue;
        tbl.Columns.Add(newColumn);
        return newColumn;
      }
      catch (Exception e) {
        throw new Exception("Chyba pri pridavani noveho stlpca '" + colName + "' typu '" + colType.ToString() + "'do DataTable" + "\n\n" + e.Message);
      }
    }

    /// <summary>
    /// Adds a column to the current data table under a free name and returns the name actually
    /// used, which can differ from colName; _tblData must already exist.
    /// </summary>
    public static string AddColumnToDataTable(string colName, string colType, bool bNull, string defaultValue) {
      string uniqueName = GetUniqueDataTableColumnName(colName);
      AddColumnToTable(_tblData, uniqueName, colType, bNull, defaultValue);
      return uniqueName;
    }
    /// <summary>
    /// Builds an in-memory data table with the system columns and returns it without storing it.
    /// Every column is in the Added state.
    /// </summary>
    public static DataTable CreateDataTableWithSystemColumns(string nameTable) {
      try {

        DataTable table = new DataTable(nameTable);
        DataColumnWithSqlType colCreatedbyfk = null;
        DataColumnWithSqlType colChangedbyfk = null;
        // ID is an INTEGER primary key; UpdateDatabase creates the sequencer that supplies its
        // values when it creates the table.
        AddColumnToTable(table, "ID", "INTEGER", false, null).PrimaryKey = true;
        AddColumnToTable(table, "VALIDFROM", "TIMESTAMP", false, null);
        AddColumnToTable(table, "LASTCHANGE", "TIMESTAMP", false, null);
        AddColumnToTable(table, "VALIDTO", "TIMESTAMP", true, null);
        // The creator and changer columns default to the current system user's id and are foreign
        // keys to app_user.userid, so SaveTableStructure adds those foreign keys.
        colCreatedbyfk = AddColumnToTable(table, "CREATEDBYFK", "INTEGER", false, Access.SystemUserId.ToString());
        colChangedbyfk = AddColumnToTable(table, "CHANGEDBYFK", "INTEGER", false, Access.SystemUserId.ToString());
        AddColumnToTable(table, "ISRECORDCLOSED", "VARCHAR(5)", true, null);
        AddColumnToTable(table, "ISSYSTEMRECORD", "VARCHAR(5)", true, null);
        colCreatedbyfk.DestinationColumnWithPK = _tblAppUser.Columns["userid"];
        colChangedbyfk.DestinationColumnWithPK = _tblAppUser.Columns["userid"];
        return table;
      }
      catch (Exception e) {
        throw new Exception("Chyba pri vytvarani data table '" + nameTable + "'" + "\n\n" + e.Message);
      }
    }

    /// <summary>
    /// Builds the in-memory dale table with its system columns. Unlike a data table, its ID column
    /// is SERIAL, and it has DELETEDBYFK in place of LASTCHANGE, CHANGEDBYFK and the record flags.
    /// </summary>
    public static DataTable CreateDaleTableWithSystemColumns(string nameTable) {
      try {
        DataTable table = new System.Data.DataTable(nameTable);
        DataColumnWithSqlType colCreatedbyfk = null;
        AddColumnToTable(table, "ID", "SERIAL", false, null).PrimaryKey = true;
        AddColumnToTable(table, "VALIDFROM", "TIMESTAMP", false, null);
        // VALIDTO is given the constraint name dale_uk and the table name, which makes
        // SaveTableStructure add it to that unique constraint when the column is created.
        DataColumnWithSqlType colVt = AddColumnToTable(table, "VALIDTO", "TIMESTAMP", true, null);
        colVt.NameConstraint = "dale_uk";
        colVt.NameTable = nameTable;
        colCreatedbyfk = AddColumnToTable(table, "CREATEDBYFK", "INTEGER", false, Access.SystemUserId.ToString());
        // DELETEDBYFK allows null even though it is given the system user's id as its SQL default.
        DataColumnWithSqlType colDeletedby = AddColumnToTable(table, "DELETEDBYFK", "INTEGER", true, Access.SystemUserId.ToString());
        colCreatedbyfk.DestinationColumnWithPK = _tblAppUser.Columns["userid"];
        colDeletedby.DestinationColumnWithPK = _tblAppUser.Columns["userid"];
        return table;
      }
      catch (Exception e) {
        throw new Exception("Chyba pri vytvarani data table '" + nameTable + "'" + "\n\n" + e.Message);
      }
    }
    /// <summary>
    /// Creates the session's data table with a free name derived from the window name and returns
    /// that name. It throws when a data table already exists, so RemoveDataTable has to come first.
    /// </summary>
    public static string CreateDataTable(string nameWnd) {
      try {
        if (HasDataTable)
          throw new Exception("Datova tabulka uz v MetaDataCreator existuje.");

        string nameTable = GetTableNameFromWndName(nameWnd);
        _tblData = CreateDataTableWithSystemColumns(nameTable);
        return nameTable;
      }
      catch (Exception e) {
        throw new Exception("Chyba pri vytvarani datovej tabulky." + "\n\n" + e.Message);
      }
    }
    /// <summary>
    /// Drops the data table from the session. When the table already exists in the database, its
    /// name is kept and the state switches to new, so UpdateDatabase drops the table unless a data
    /// table is present again.
    /// </summary>
    public static void RemoveDataTable() {
      try {
        if (!HasDataTable)
          throw new Exception("Datova tabulka v MetaDataCreator neexistuje!");
        if (!_bDataTableOnlyInMem) {
          _nameDataTableOld = DataTableName;
          _bDataTableOnlyInMem = true;
        }
        _tblData = null;
      } catch (Exception e) {
        throw new Exception("Chyba pri vymazavani datovej tabulky." + "\n\n" + e.Message);
      }
    }

    /// <summary>
    /// Vytvorenie dale tabulky so systemovymi stlpcami
    /// </summary>
    public static DataTable CreateDaleTable(string nameTable) {
      try {
        // Returns the new table and also stores it as the session's dale table.
        return _tblDale = CreateDaleTableWithSystemColumns(nameTable);
      }
      catch (Exception e) {
        throw new Exception("Chyba pri vytvarani DALE tabulky." + "\n\n" + e.Message);
      }
    }
    /// <summary>
    /// A key counts as present when the dale table has a column named by the key's value, for
    /// example FK42. It throws when the dale table has not been loaded or created.
    /// </summary>
    public static bool HasDaleTableMetaKey(int idMetaKey) {
      try {
        if (_tblDale == null)
          throw new Exception("DALE tabulka nie je inicializovana." + "\n\n");
        return _tblDale.Columns.Contains(GetMetaKeyName(idMetaKey));
      }
      catch (Exception e) {
        throw new Exception("Chyba pri zistovani, ci DALE tabulka obsahuje stlpec s meta klucom." + "\n\n" + e.Message);
      }
    }
    /// <summary>
    /// Adds a nullable INTEGER foreign key column for the key to the dale table and returns the key
    /// id unchanged; a column that already exists makes it throw.
    /// </summary>
    public static int AddForeignKeyToDaleTable(int idMetaKey, string nameTableDest, string nameColumnDest) {
      DataColumnWithSqlType colFK = null;
      try {
        if (HasDaleTableMetaKey(idMetaKey)) throw new Exception(string.Format("Pridavany stlpec fk'{0}' do DALE tabulky uz existuje." + "\n\n", idMetaKey));
        colFK = new DataColumnWithSqlType(GetMetaKeyName(idMetaKey));
        // When the target is the session's data table, the column object itself is used as the
        // destination, so the foreign key works even for a data table that does not exist in the
        // database yet.
        if (nameTableDest == _tblData.TableName)
          colFK.SetForeignKeyDestination(_tblData.Columns[nameColumnDest]);
        else
          colFK.SetForeignKeyDestination(nameTableDest, nameColumnDest);
        colFK.SqlType = "INTEGER";
        colFK.AllowDBNull = true;
        // The column joins the dale_uk unique constraint on the dale table, together with VALIDTO.
        colFK.SetUniqueConstraint("dale", "dale_uk");
        _tblDale.Columns.Add(colFK);
        return idMetaKey;
      }
      catch (Exception e) {
        throw new Exception("Chyba pri pridavani stlpca do DALE tabulky." + "\n\n" + e.Message);
      }
    }
    /// <summary>
    /// Marks a dale column for removal; passing dale_uk makes the later drop also take the column
    /// out of that unique constraint.
    /// </summary>
    public static void RemoveColumnFromDaleTable(string nameColumn) {
      try {
        if (!_tblDale.Columns.Contains(nameColumn)) throw new Exception(string.Format("Vymazavany stlpec '{0}' v DALE tabulke neexistuje." + "\n\n", nameColumn));
        RemoveColumn(_tblDale, nameColumn, "dale_uk");
      }
      catch (Exception e) {
        throw new Exception("Chyba pri pridavani stlpca do DALE tabulky." + "\n\n" + e.Message);
      }
    }
    /// <summary>
    /// Marks a data table column for removal; data table columns belong to no named unique
    /// constraint, so an empty constraint name is passed.
    /// </summary>
    public static void RemoveColumnFromDataTable(string nameColumn) {
      try {
        if (!_tblData.Columns.Contains(nameColumn)) throw new Exception(string.Format("Vymazavany stlpec '{0}' v DATA tabulke neexistuje." + "\n\n", nameColumn));
        RemoveColumn(_tblData, nameColumn, "");
      }
      catch (Exception e) {
        throw new Exception("Chyba pri vymazavani stlpca z DATA tabulky." + "\n\n" + e.Message);
      }
    }

    /// <summary>
    /// Overuje ci meno DB objektu je tabulka
    /// </summary>
    /// <param name="nameTable">nazov objektu v DB</param>
    private static bool IsTable(string nameTable) {
      // The object type must equal 'table' exactly and the name must match exactly. The filter
      // stays on the shared default view after the call.
      _tblDatabaseObjs.DefaultView.RowFilter = "object_type='table' AND object_name='" + nameTable + "'";
      if (_tblDatabaseObjs.DefaultView.ToTable().Rows.Count > 0) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Vrati dostupny unikatny nazov stlpca datovej tabulky
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static string GetUniqueDataTableColumnName(string name) {
      try {
        if (_tblData == null) throw new Exception("Datova tabulka nie je inicializovana!" + "\n\n");
        // Spaces are removed and the name is lower-cased, for example "Total Price" becomes
        // "totalprice", or "totalprice1" when "totalprice" is taken, then "totalprice2", and so
        // on.
        string checkingName = name.Replace(" ", "").ToLower();
        if (!_tblData.Columns.Contains(checkingName)) return checkingName;
        //Kod je nastaveny na 90000 pripadov. Ak by bolo vela stlpcov s rovnakym nazvom algoritmus je nastaveny na zvacsenie.
        for (int i = 1; i < 90000; i++) {
          if (!_tblData.Columns.Contains(checkingName + i)) return checkingName + i;
        }
        // Reached only when every suffix from 1 to 89999 is taken.
        return null;
      }
      catch (Exception e) {
        throw new Exception("Chyba pri pridavani stlpca '" + name + "' do datovej tabulky." + "\n\n" + e.Message);
      }
    }

    /// <summary>
    /// Serves to save changes to the DB
    /// </summary>
    /// <param name="table">Table which structure is being changed</param>
    private static void SaveTableStructure(DataTable table) {
      DataColumnWithSqlType colCasted;
      // Turns each column's pending state into database calls. Plain DataColumns are first wrapped
      // in DataColumnWithSqlType to read their state, and columns in any other state cause no
      // call.
      foreach (DataColumn col in table.Columns) {
        if (col is DataColumnWithSqlType)
          colCasted = (DataColumnWithSqlType)col;
        else
          colCasted = new DataColumnWithSqlType(col);
        switch (colCasted.State) {
          // A new column is added, and then, as set on it, its primary key, its foreign key and
          // its membership in a unique constraint are applied. A foreign key uses the name its
          // destination table has at this moment.
          case DataColumnState.Added:
            DB.AddColumnToTable(table.TableName, colCasted.ColumnName, colCasted.SqlType, colCasted.AllowDBNull, colCasted.SqlDefaultValue, false);
            if (colCasted.PrimaryKey) DB.AlterTableWithPrimaryKey(table.TableName, colCasted.ColumnName);
            if (colCasted.DestinationColumnWithPK != null) DB.AlterTableWithForeignKey(table.TableName, colCasted.ColumnName, colCasted.DestinationColumnWithPK.Table.TableName, colCasted.DestinationColumnWithPK.ColumnName);
            if (!string.IsNullOrEmpty(colCasted.NameTable) && !string.IsNullOrEmpty(colCasted.NameConstraint)) DB.AddColumnToUniqueConstraint(colCasted.NameTable, colCasted.NameConstraint, colCasted.ColumnName);
            break;
          // The rename goes from the name stored in the database (ColumnNameInDb) to the column's
          // current name.
          case DataColumnState.Renamed:
            DB.AlterTableRenameColumn(table.TableName, colCasted.ColumnNameInDb, colCasted.ColumnName);
            break;
          // Removal first takes the column out of its unique constraint when one is named, then
          // drops it using the table name stored on the column and its database name.
          case DataColumnState.Deleted:
            if (!string.IsNullOrEmpty(colCasted.NameConstraint)) DB.RemoveColumnFromUniqueConstraint(colCasted.NameTable, colCasted.NameConstraint, colCasted.ColumnName);
            DB.RemoveColumnFromTable(colCasted.NameTable, colCasted.ColumnNameInDb);
            break;
          default:
            break;
        }
      }
    }
    /// <summary>
    /// Soft-removes all key groups of an element. The egk info row of each group is invalidated
    /// when the lookup by its id finds exactly one row, and then the group rows themselves are
    /// invalidated.
    /// </summary>
    public static void RemoveKeyGroups(int idElm) {
      try {
        foreach (DataRow row in _tblMeleElemGroupKeys.Select("elementfk=" + idElm)) {
          if (_tblMetaEgkInfo.Select("egkinfoid=" + row["egkinfofk"]).Length == 1)
            InvalidateRowsInTable(_tblMetaEgkInfo, "egkinfoid=" + row["egkinfofk"]);
        }
        InvalidateRowsInTable(_tblMeleElemGroupKeys, "elementfk=" + idElm);
      }
      catch (Exception e) {
        throw new Exception("Chyba pri odstrňovaní elementu zo skupín kľúcov (elementfk = " + idElm + ")" + "\n\n " + e.Message);
      }
    }

    /// <summary>
    /// Removes a key that links to a key group as destination, together with that link's egk info
    /// row, the group row, the key row and the key's dale column. A key with no such link is left
    /// untouched.
    /// </summary>
    public static void RemoveMetaKey(int idMetaKey) {
      try {
        string metaKeyName = GetMetaKeyName(idMetaKey);
        DataRow[] arrRows = _tblMeleElemGroupKeys.Select("destkeyfk" + " = " + idMetaKey);
        if (arrRows.Length == 0) //meta kluc nema naviazany ziadny gey
          return;
        // More than one group row with this key as destination throws before anything is deleted.
        if (arrRows.Length > 1) //malo ma naviazany max 1 ale trebal by 0.
          throw new Exception("Chyba meta kluc ma viacero naviazani.");
        DeleteRowsFromTable(_tblMetaEgkInfo, "egkinfoid=" + arrRows[0]["egkinfofk"]);  //nemusi tam byt vzdy - tato podmienka zabranuje chybe, ak meta kluc miel viacero naviazani
        DeleteRowsFromTable(_tblMeleElemGroupKeys, "destkeyfk" + "=" + idMetaKey);
        // Unlike most removals here, these rows are marked with DataRow.Delete; rows still in the
        // Added state are dropped from the table at once, and the rest are deleted in
        // UpdateMetaData's delete pass.
        DeleteRowsFromTable(_tblMetaKey, "keyid" + "=" + idMetaKey);
        RemoveColumnFromDaleTable(metaKeyName);
      }
      catch (Exception e) {
        throw new Exception(string.Format("Chyba pri vymazavani meta kluca s ID = {0} ", idMetaKey) + "\n\n" + e.Message);
      }
    }

    /// <summary>
    /// Zisťuje, či je daný kľúč nepotreby. Ak dany kluč nie je použitý, 
    /// nemá sa ukladať do DALE, ani vytvaárať v dale po novo.
    /// </summary>
    /// <param name="idMetaKey">id kluča</param>
    /// <returns>Vráti true ak sa najde jeho použitie alebo false ak nie je použitý.</returns>
    public static bool IsMetaKeyNeeded(int idMetaKey) {
      try {
        if (idMetaKey == -1)
          throw new Exception("Neplatne ID meta kluca");
        // The key counts as needed when any group row uses it as source or destination; rows whose
        // validto is set are counted as well.
        _tblMeleElemGroupKeys.DefaultView.RowFilter = string.Format("sourcekeyfk={0} or destkeyfk={0}", idMetaKey);
        if (_tblMeleElemGroupKeys.DefaultView.ToTable().Rows.Count > 0)
          return true;
        return false;
      }
      catch (Exception e) {
        throw new Exception("Chyba pri zistovani, ci je dany meta kluc potrebny" + "\n\n" + e.Message);
      }
    }

    /// <summary>
    /// Renames a data table column in memory so that SaveTableStructure can apply the rename later.
    /// Only the first column with this exact name is handled, and a missing name throws.
    /// </summary>
    public static void RenameDataColumn(string nameOld, string nameNew) {
      try {
        DataColumnWithSqlType colCasted = null;
        foreach (DataColumn col in _tblData.Columns) {
          if (col.ColumnName == nameOld) {
            if (col is DataColumnWithSqlType) {
              // A column that is already typed keeps its state, so an Added column is still
              // created under the new name, and a Renamed one still renames from its original
              // database name.
              col.ColumnName = nameNew;
            }
            else {
              // A plain column is replaced with a typed copy marked Renamed, which keeps the old
              // name as its database name; the copy goes to the end of the column collection.
              colCasted = new DataColumnWithSqlType(col);
              colCasted.State = DataColumnState.Renamed;
              colCasted.ColumnName = nameNew;
              colCasted.ColumnNameInDb = col.ColumnName;
              _tblData.Columns.Remove(col);
              _tblData.Columns.Add(colCasted);
            }
            // Returning right after the collection has been changed is needed, since the foreach
            // over Columns would fail on its next step.
            return;
          }
        }
        throw new Exception(string.Format("Stlpec s nazvom '{0}' neexistuje." + "\n\n", nameOld));
      }
      catch (Exception e) {
        throw new Exception("Chyba pri premenovavani stlpca v data tabulke." + "\n\n" + e.Message);
      }
    }

    /// <summary>
    /// Marks a column for removal according to its state. A column added in this session is simply
    /// dropped from the table, because it does not exist in the database. A renamed column is
    /// marked Deleted and kept, so its database name can still be dropped. A plain column is
    /// replaced by a typed copy marked Deleted.
    /// </summary>
    private static void RemoveColumn(DataTable table, string nameColumn, string nameUniqueConstr) {
      try {
        DataColumnWithSqlType colCasted = null;
        if (!table.Columns.Contains(nameColumn)) throw new Exception("Dany stlpec sa v tabulke nenachadza!");
        DataColumn col = table.Columns[nameColumn];
        if (col is DataColumnWithSqlType) {
          colCasted = (DataColumnWithSqlType)col;
          switch (colCasted.State) {
            case DataColumnState.Added:
              table.Columns.Remove(colCasted);
              break;
            case DataColumnState.Renamed:
              colCasted.State = DataColumnState.Deleted;
              colCasted.NameTable = table.TableName;
              break;
            // A typed column in any other state, including one already marked Deleted, is left as
            // it is.
            default:
              break;
          }
        }
        else {
          colCasted = new DataColumnWithSqlType(col);
          colCasted.State = DataColumnState.Deleted;
          colCasted.ColumnName = nameColumn;
          colCasted.ColumnNameInDb = nameColumn;
          colCasted.NameTable = table.TableName;
          if (!string.IsNullOrEmpty(nameUniqueConstr)) colCasted.NameConstraint = nameUniqueConstr;

          table.Columns.Remove(col);
          table.Columns.Add(colCasted);
        }
      }
      catch (Exception e) {
        throw new Exception("Chyba pri premenovavani stlpca v data tabulke." + "\n\n" + e.Message);
      }
    }

    private static void DeleteRowsFromTable(DataTable table, string sqlWhereCondition) {
      try {
        // Each matching row is marked with DataRow.Delete; rows added in this session are removed
        // from the table at once, and the others wait for UpdateMetaData.
        foreach (DataRow row in table.Select(sqlWhereCondition)) row.Delete();
      }
      catch (Exception e) {
        throw new Exception(string.Format("Chyba pri mazani riadkov v tabulke '{0};, podmienka '{1}' " + "\n\n", table, sqlWhereCondition) + e.Message);
      }
    }

    /// <summary>
    /// Soft-deletes the matching rows by setting validto to one timestamp read once for all rows;
    /// deletedbyfk and changedbyfk are set to the system user only where the table has those
    /// columns.
    /// </summary>
    private static void InvalidateRowsInTable(DataTable table, string sqlWhereCondition) {
      try {
        DateTime dtNow = DB.SystemDateTime;
        DataRow[] rows = table.Select(sqlWhereCondition);
        for (int i = 0; i < rows.Length; i++) {
          rows[i]["validto"] = dtNow;
          if (table.Columns.Contains("deletedbyfk"))
            rows[i]["deletedbyfk"] = Access.SystemUserId;
          if (table.Columns.Contains("changedbyfk"))
            rows[i]["changedbyfk"] = Access.SystemUserId;
        }
      }
      catch (Exception e) {
        throw new Exception(string.Format("Chyba pri mazani riadkov v tabulke '{0};, podmienka '{1}' " + "\n\n", table, sqlWhereCondition) + e.Message);
      }
    }

    /// <summary>
    /// Soft-removes an element's properties. A property row is invalidated only when exactly one
    /// link row, valid or not, refers to it; for example a property linked to elements 3 and 9
    /// stays valid when element 3 is removed. All of the element's link rows are then invalidated.
    /// </summary>
    private static void RemoveMetaProperties(int idElement) {
      try {
        DateTime dtNow = DB.SystemDateTime;
        _tblMeleElementProperty.DefaultView.RowFilter = "elementfk" + "=" + idElement;
        foreach (DataRow row in _tblMeleElementProperty.DefaultView.ToTable().Rows) {
          if (_tblMeleElementProperty.Select("propertyfk=" + row["propertyfk"]).Length == 1)
            InvalidateRowsInTable(_tblMetaProperty, "propertyid" + "=" + row["propertyfk"]);
        }
        InvalidateRowsInTable(_tblMeleElementProperty, "elementfk" + "=" + idElement);
      }
      catch (Exception e) {
        throw new Exception("Chyba pri odstranovani meta_properties z MetaDataCreator pre dany element." + "\n\n" + e.Message);
      }
    }
    /// <summary>
    /// Soft-removes an element: its properties, its links both as parent and as child, and its
    /// meta_element row.
    /// </summary>
    public static void RemoveMetaElement(int idElement) {
      try {
        RemoveMetaProperties(idElement);
        InvalidateRowsInTable(_tblMeleElements, "parentelementfk" + "=" + idElement);
        InvalidateRowsInTable(_tblMeleElements, "elementfk" + "=" + idElement);
        InvalidateRowsInTable(_tblMetaElement, "elementid" + "=" + idElement);
      }
      catch (Exception e) {
        throw new Exception("Chyba pri odstranovani meta elementu z MetaDataCreator." + "\n\n" + e.Message);
      }
    }

    /// <summary>
    /// Returns the live cached row, or null when the id is not loaded; changes made to it count as
    /// pending changes for UpdateMetaData.
    /// </summary>
    public static DataRow GetElement(int elementId) {
      return _tblMetaElement.Rows.Find(elementId);
    }

    public static List<int> GetElementChildren(int idElement) {
      try {
        List<int> list = new List<int>();
        // Only links whose validto is null count, so links removed in this session are not
        // returned.
        foreach (DataRow row in _tblMeleElements.Select("parentelementfk = " + idElement + " and validto is null")) {
          list.Add(Int32.Parse(row["elementfk"].ToString()));
        }
        return list;
      }
      catch (Exception e) {
        throw new Exception("Chyba pri zistovani potomkov daneho elementu." + "\n\n" + e.Message);
      }
    }
    public static List<int> GetElementParents(int idElement) {
      try {
        List<int> list = new List<int>();
        // Returns the parents of currently valid links only.
        foreach (DataRow row in _tblMeleElements.Select("elementfk = " + idElement + " and validto is null")) {
          list.Add(Int32.Parse(row["parentelementfk"].ToString()));
        }
        return list;
      }
      catch (Exception e) {
        throw new Exception("Chyba pri zistovani rodicov daneho elementu." + "\n\n" + e.Message);
      }
    }


    private static int GetIdForEgkType(EGKType type) {
      try {
        // The enum's name is compared with egktypename, and the first matching row's id is used;
        // no match throws.
        DataRow[] dr = _tblMetaEgkType.Select("egktypename='" + type.ToString() + "'");
        if (dr.Length == 0) throw new Exception("Pozadovany typ vazby sa nenasiel v databaze! (" + type.ToString() + ")" + "\n\n");
        return Int32.Parse(dr[0]["egktypeid"].ToString());
      }
      catch (Exception e) {
        throw new Exception("Chyba pri zistovani IDcka typu vazby." + "\n\n" + e.Message);
      }
    }

    public static DataRow[] GetElementProperties(int idElement) /* gets properties of MetaElement from MetaDataCreator.Tables.Properties*/ {
      try {
        DataRow[] edited = _tblMeleElementProperty.Select("elementfk=" + idElement);//vyfiltruje vsetky meta_properties pre dany element
        // Builds one IN filter from the element's link rows, for example property ids 4 and 9 give
        // "propertyid IN (4,9)". The returned rows are live rows of the cached table, and link
        // rows are used whatever their validto.
        string cond = "propertyid IN (";
        foreach (DataRow row in edited) cond += (row["propertyfk"] + ",");

        cond = cond.TrimEnd(',') + ")";
        return _tblMetaProperty.Select(cond);
      }
      catch (Exception e) {
        throw new Exception("Chyba pri ziskavani vlastnosti elementu z MetaDataCreator vrstvy." + "\n\n" + e.Message);
      }
    }

    /// <summary>
    /// Returns only the cached keys, so GetReferencableWindowsDictionary must have run since the
    /// last Load, because Load clears the cache.
    /// </summary>
    public static string[] GetReferencableWindows() {
      return _dicReferencableWndNames.Keys.ToArray();
    }
    /// <summary>
    /// Builds a name-to-id map once per session from windows that have data. A window gets one
    /// entry for each property named Text, with a key such as "Orders (12)" for window 12. A fixed
    /// entry for id -1 is always present.
    /// </summary>
    public static Dictionary<string, int> GetReferencableWindowsDictionary() {
      try {
        if (_dicReferencableWndNames != null)
          return _dicReferencableWndNames;
        _dicReferencableWndNames = new Dictionary<string, int>();
        _dicReferencableWndNames.Add("Nešpecifikované okno (-1)", -1);
        foreach (MetaElement elt in MetaElements.All) {
          if (elt.IsWindow && elt.HasData) {
            foreach (MetaProperty prop in elt.Properties) {
              if (prop.Name == "Text")
                _dicReferencableWndNames.Add(prop.Value + " (" + elt.ElementId.ToString() + ")", elt.ElementId);
            }
          }
        }
        // Sorting replaces the cached field itself, so the dictionary built above is not the one
        // returned.
        SortReferencableWindowNames(_dicReferencableWndNames);
        return _dicReferencableWndNames;
      }
      catch (Exception e) {
        throw new Exception("Chyba pri ziskavani dictionary s referencovatelnymi oknami." + "\n\n" + e.Message);
      }
    }

    /// <summary>
    /// Rebuilds the map in insertion order: first the -1 entry, then the entries with ids of 0 or
    /// more sorted by key text, then the other negative ids sorted by key text. The result is
    /// written to the cache field, not returned.
    /// </summary>
    private static void SortReferencableWindowNames(Dictionary<string, int> dicReferencableWindowNames) {
      List<int> valuesDic = dicReferencableWindowNames.Values.ToList();
      List<string> specials = new List<string>();
      List<string> writable = new List<string>();
      Dictionary<string, int> sorted = new Dictionary<string, int>();

      foreach (int valueLoop in valuesDic) {
        if (valueLoop < 0) {
          // Each id is mapped back to the first key holding that id.
          specials.Add(dicReferencableWindowNames.Where(x => x.Value == valueLoop).First().Key);
        }
        else {
          writable.Add(dicReferencableWindowNames.Where(x => x.Value == valueLoop).First().Key);
        }
      }

      specials.Sort();
      writable.Sort();

      //manualy add nonspecivied
      sorted.Add("Nešpecifikované okno (-1)", -1);

      // The -1 entry is taken out of the negative list because it was already added at the front.
      specials.Remove("Nešpecifikované okno (-1)");

      foreach (string item in writable) {
        sorted.Add(item, dicReferencableWindowNames[item]);
      }

      foreach (string item in specials) {
        sorted.Add(item, dicReferencableWindowNames[item]);
      }

      _dicReferencableWndNames = sorted;
    }
    /// <summary>
    /// Turns text into an identifier. Diacritics are removed through Common.RemoveDiacritism, the
    /// text is lower-cased and trimmed, and every character other than letters, digits, underscore
    /// and space is dropped. Runs of spaces shrink to one, a leading digit gets an underscore in
    /// front, and spaces become underscores. For example "2 Stock  List!" gives "_2_stock_list".
    /// Text left empty by this makes s[0] fail, and that failure is rethrown.
    /// </summary>
    public static string RemoveSpecialCharacters(string str) {
      //vysledna funkcia vyhovuje pravidlam Postgresu:	
      try {
        string s = Common.RemoveDiacritism(str).ToLower().Trim();
        s = Regex.Replace(s, "[^a-zA-Z0-9_ ]", "");
        s = Regex.Replace(s, "[ ]{2,}", " ");
        if (Common.IsRegularDigit(s[0])) s = "_" + s;
        return s.Replace(" ", "_");
      }
      catch (Exception e) {
        throw new Exception("Chyba pri odstraňovaní nepovolených znakov z retazca." + "\n\n" + e.Message);
      }
    }
    /// <summary>
    /// Needs the table list that Load fills. The result is upper-case, while the uniqueness check
    /// compares lower-cased names.
    /// </summary>
    public static string GetTableNameFromWndName(string nameWnd) {
      try {
        string newTableName = RemoveSpecialCharacters(nameWnd).ToUpper();
        // The "DATA_" prefix is added only when the window name does not already contain "DATA_";
        // the uniqueness check below runs on the prefixed name, against the lower-case names the
        // database lists, e.g. "Faktury" gives "DATA_FAKTURY" when that name is free, and
        // "DATA_FAKTURY1" when "data_faktury" already exists.
        if (!nameWnd.Contains("DATA_")) newTableName = "DATA_" + newTableName;
        //toto zistuje ci meno dat table s takym menom nie je uz pouzite v DB
        string iterator = "";
        // The suffix starts empty and then counts 1, 2, 3 until the lower-cased candidate is not
        // in the list.
        int i = 1;
        while (_listTblNames.Contains((newTableName + iterator).ToLower())) iterator = (i++).ToString();
        return newTableName + iterator;
      }
      catch (Exception e) {
        throw new Exception("Chyba pri generovaní jedinečného názvu tabuľky." + "\n\n" + e.Message);
      }
    }
    #endregion
  }
}
