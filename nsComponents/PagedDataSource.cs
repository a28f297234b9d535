/*
 * Feeds a DevExpress server-mode grid from a SQL query and defines several related UI controls.
 * PagedDataSource wraps the given query with the grid's filter and sort, then fetches rows in
 * batches with OFFSET/LIMIT. Each row is stored as an ExpandoObject with lowercase column names,
 * in a dictionary keyed by absolute row index. Apply drops the cache and loads the first batch,
 * and the indexer fetches the next batch as reads approach the end of the cache. SimpleComparer
 * orders objects by a list of sort descriptors, AdvancedGroupBox keeps a comma-separated list of
 * contained element IDs, and AdvancedNavBar adds keyboard and first-letter navigation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.XtraEditors;
using nsCommon;
using nsCommon.MDI.Threads;
using nsDB;
using nsInterfaces;

namespace nsComponents
{
  #region Class: PagedDataSource

  /// <summary>
  /// Count is not the total row count of the query, only the number of rows cached so far. It
  /// starts at the batch size so the grid reads at least the first batch, and each fetch then
  /// raises it to the cache size.
  /// </summary>
  public class PagedDataSource : IListServer, IList, IPagedDataSource
  {
    #region Private variables

    private Hashtable _groups;
    /// <summary>
    /// Maps absolute row index to a row dictionary. Null means nothing is loaded; Apply sets it
    /// back to null to drop every cached row.
    /// </summary>
    private Dictionary<int, IDictionary<string, object>> _storage;
    /// <summary>
    /// Returned as is by GetTotalSummary; created empty in the constructor.
    /// </summary>
    private Dictionary<object, object> _totals;

    private int _groupCount;
    private int _pagingBatchSize;
    private CriteriaOperator _filter;
    /// <summary>
    /// One-entry cache of the last indexer result, paired with _lastUsedIndex, where -1 means no
    /// entry.
    /// </summary>
    private IDictionary<string, object> _lastUsedIndexObject;
    private IList<ServerModeOrderDescriptor> _sortInfo;
    private ICollection<ServerModeSummaryDescriptor> _groupSummaryInfo;
    private ICollection<ServerModeSummaryDescriptor> _totalSummaryInfo;

    private string _keyColumn = "";
    /// <summary>
    /// While true, the first read of index 0 fetches a single row instead of a whole batch.
    /// </summary>
    private bool _firstTimeLoadOnlyIndexZero = true;

    private int _lastUsedIndex = -1;

    private static string _logFile = "c:\\tmp_log.txt";

    #endregion

    #region Konstructor: PagedDataSource

    /// <summary>
    /// The key column name is lowercased because GetData lowercases every column name, so key
    /// lookups must use the same form. Count goes through the PagingBatchSize property, which
    /// returns the value stored just above.
    /// </summary>
    public PagedDataSource(string sql, string keyColumn, int pagingBatchSize)
    {
      _groups = new Hashtable();
      _totals = new Dictionary<object, object>();

      _sql = sql;
      _keyColumn = keyColumn.ToLower();

      PagingParentRecordId = -1;
      _pagingBatchSize = pagingBatchSize;
      Count = PagingBatchSize;
    }

    #endregion

    public int PagingParentRecordId { get; set; }

    #region Property: PagingEnabled

    /// <summary>
    /// Paging cannot be switched off: the getter always returns true and the setter ignores its
    /// value.
    /// </summary>
    public bool PagingEnabled { get => true; set { } }

    #endregion

    #region Property: PagingBatchSize

    public int PagingBatchSize
    {
      get => _pagingBatchSize;
      // The batch size is fixed by the constructor; assigning it always throws.
      set => throw new Exception("Hodnotu PagingBatchSize nie je možné meniť");
    }

    #endregion

    #region Property: PagingDataSourceSql

    private string _sql = string.Empty;

    public string PagingDataSourceSql { get => _sql; set => _sql = value; }

    #endregion

    #region SqlForPaging

    /// <summary>
    /// Builds "SELECT * FROM (&lt;query&gt;) XXX [WHERE ...] [ORDER BY ...] [OFFSET n] [LIMIT m]",
    /// omitting each empty part. Filter and sort therefore apply to the query's output columns. For
    /// example, GetData(50, 50) passes offset "50" and limit "50" and no extra where.
    /// </summary>
    private string SqlForPaging(string where = "", string offset = "", string limit = "")
    {
      var order = "";
      var wh = "";

      if (_sortInfo != null)
        foreach (var sortInfo in _sortInfo)
          order += (string.IsNullOrEmpty(order) ? "" : ", ") + sortInfo.ToString().Replace("[", "").Replace("]", "");
      if (_filter != null)
      {
        wh = CriteriaToWhereClauseHelper.GetDataSetWhere(_filter);
        // Brackets are stripped here too, and " like " becomes " ilike ", a case-insensitive match
        // in PostgreSQL.
        wh = wh.Replace("[", "").Replace("]", "").Replace(" like ", " ilike ");


        // A caller-supplied condition is kept and the filter is ANDed to it in parentheses.
        // Without a filter, the caller's condition is used as it is.
        if (!string.IsNullOrEmpty(where))
          where = where + " and (" + wh + ") ";
        else
          where = wh;
      }

      return "SELECT * FROM (" + _sql + ") XXX" +
             (string.IsNullOrEmpty(where) ? "" : " WHERE " + where) +
             (string.IsNullOrEmpty(order) ? "" : " ORDER BY " + order) +
             (string.IsNullOrEmpty(offset) ? "" : " OFFSET " + offset) +
             (string.IsNullOrEmpty(limit) ? "" : " LIMIT " + limit);
    }

    #endregion

    #region GetData

    /// <summary>
    /// Runs the paged query inside MDIx.ShowProgressBar and stores row i at key indexFrom + i, so
    /// keys remain absolute indexes. Example: with rows 0..49 cached, GetData(50, 50) returning 30
    /// rows fills keys 50..79 and sets Count to 80. Existing keys are overwritten, as when a full
    /// batch from 0 follows the single-row first load.
    /// </summary>
    private void GetData(int indexFrom, int limit)
    {
      // Created lazily because Apply nulls the cache.
      if (_storage == null) _storage = new Dictionary<int, IDictionary<string, object>>();
      MDIx.ShowProgressBar(() =>
      {
        var dt = DB.GetDataTableFromSql(SqlForPaging("", indexFrom.ToString(), limit.ToString()));

        for (var i = 0; i < dt.Rows.Count; i++)
        {
          dynamic eo = new ExpandoObject();
          var dp = (IDictionary<string, object>)eo;

          for (var j = 0; j < dt.Columns.Count; j++)
            dp.Add(dt.Columns[j].ColumnName.ToLower(), dt.Rows[i][j]);
          _storage[i + indexFrom] = eo;
        }

        Count = _storage.Count;

      });
    }

    #endregion

    #region SummaryCollect

    private void SummaryCollect(Dictionary<object, object> dict, ICollection<ServerModeSummaryDescriptor> info, object obj)
    {
    }

    #endregion

    #region SummarySetUp

    private void SummarySetUp(Dictionary<object, object> dict, ICollection<ServerModeSummaryDescriptor> info)
    {
    }

    #endregion

    #region ProcessCollection

    /// <summary>
    /// Only clears _groups; no other member reads it in this class.
    /// </summary>
    private void ProcessCollection()
    {
      _groups.Clear();
    }

    #endregion

    public event EventHandler<ServerModeExceptionThrownEventArgs> ExceptionThrown;

    public event EventHandler<ServerModeInconsistencyDetectedEventArgs> InconsistencyDetected;

    /// <summary>
    /// Stores the grid's filter and sort, copying the sort into a list that is empty when null,
    /// plus the grouping and summary settings. It then clears the cache and the last-used entry
    /// before loading the first batch. Nulling _storage first makes GetData start a fresh
    /// dictionary. The last-used entry must also go, or the indexer could return a row from the old
    /// filter.
    /// </summary>
    void IListServer.Apply(CriteriaOperator filterCriteria,
      ICollection<ServerModeOrderDescriptor> sortInfo,
      int groupCount,
      ICollection<ServerModeSummaryDescriptor> groupSummaryInfo,
      ICollection<ServerModeSummaryDescriptor> totalSummaryInfo)
    {
      _filter = filterCriteria;
      var sortDescriptors = new List<ServerModeOrderDescriptor>();
      if (sortInfo != null)
        sortDescriptors.AddRange(sortInfo);
      _sortInfo = sortDescriptors;

      _groupCount = groupCount;
      _groupSummaryInfo = groupSummaryInfo;
      _totalSummaryInfo = totalSummaryInfo;
      ProcessCollection();
      _lastUsedIndex = -1;
      _storage = null;
      Count = PagingBatchSize;
      _lastUsedIndexObject = null;
      GetData(0, PagingBatchSize);
    }

    void IListServer.Refresh()
    {
      throw new Exception("The method or operation is not implemented.");
    }

    int IListServer.FindIncremental(CriteriaOperator expression, string value, int startIndex,
      bool searchUp, bool ignoreStartRow, bool allowLoop)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    int IListServer.LocateByValue(CriteriaOperator expression, object value, int startIndex, bool searchUp)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    IList IListServer.GetAllFilteredAndSortedRows()
    {
      throw new Exception("The method or operation is not implemented.");
    }

    List<ListSourceGroupInfo> IListServer.GetGroupInfo(ListSourceGroupInfo parentGroup)
    {
      return null;
    }

    /// <summary>
    /// Searches only the rows already cached, comparing keys as Int32. It returns -1 when nothing is
    /// cached yet or when the key is not among the loaded rows.
    /// </summary>
    int IListServer.GetRowIndexByKey(object key)
    {
      // The key is converted before the null check, so a key that Convert.ToInt32 cannot handle
      // throws even with an empty cache. The scan is linear over the cached rows, and each row's
      // key column value is converted too.
      var keyInt = Convert.ToInt32(key);

      if (_storage == null)
        return -1;

      foreach (var kvpRow in _storage)
      {
        if (Convert.ToInt32(kvpRow.Value[_keyColumn]) == keyInt)
          return kvpRow.Key;
      }

      return -1;
    }

    object IListServer.GetRowKey(int index)
    {
      // Goes through the indexer, so asking for a key can trigger a fetch.
      return ((IDictionary<string, object>)this[index])[_keyColumn];
    }

    Dictionary<object, object> IListServer.GetTotalSummary()
    {
      return _totals;
    }

    object[] IListServer.GetUniqueColumnValues(CriteriaOperator expression, int maxCount, bool includeFilteredOut)
    {
      return null;
    }

    public int Add(object value)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    public void Clear()
    {
      throw new Exception("The method or operation is not implemented.");
    }

    public bool Contains(object value)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    public int IndexOf(object value)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    public void Insert(int index, object value)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    public bool IsFixedSize => throw new Exception("The method or operation is not implemented.");

    public bool IsReadOnly => throw new Exception("The method or operation is not implemented.");

    public void Remove(object value)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    public void RemoveAt(int index)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    /// <summary>
    /// Serves rows from the cache and fetches more when the requested index comes within 10 rows of
    /// the cache's end. Example with batch size 50: after the first single-row load, reading index
    /// 1 gives 1 + 10 &gt; 1 and Count 1 &lt;= 1, so GetData(1, 50) runs. With rows 0..49 cached,
    /// reading index 41 gives 51 &gt; 50, so GetData(50, 50) loads rows 50..99.
    /// </summary>
    public object this[int index]
    {
      get
      {
        // Repeated reads of the same index return the remembered object without touching the
        // cache.
        if (index == _lastUsedIndex)
          return _lastUsedIndexObject;

        if (_firstTimeLoadOnlyIndexZero && (index == 0))
        {
          _firstTimeLoadOnlyIndexZero = false;
          // After this single-row load, execution continues to the lookup of index 0 below.
          GetData(0, 1);
        }
        else
        {
          if (_storage == null)
          {
            // Covers a read after Apply has dropped the cache, or a first read at an index other
            // than 0.
            GetData(0, PagingBatchSize);
          }

          if (index + 10 > _storage.Count)
          {
            // Another batch is requested only when the cache holds at least one full batch or at
            // most one row (as after the single-row first load). Otherwise the last query returned
            // fewer rows than asked for, so no further fetch is made.
            if (_storage.Count >= PagingBatchSize || _storage.Count <= 1)
              GetData(_storage.Count, PagingBatchSize);
          }

          // The same short-cut is checked again after a possible fetch.
          if (index == _lastUsedIndex)
            return _lastUsedIndexObject;
        }

        // A missing key here throws from the dictionary lookup.
        _lastUsedIndexObject = _storage[index];
        _lastUsedIndex = index;

        return _lastUsedIndexObject;
      }
      set => throw new Exception("The method or operation is not implemented.");
    }

    public void CopyTo(Array array, int index)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    /// <summary>
    /// The setter is protected, so only this class and subclasses change Count.
    /// </summary>
    public int Count { get => _count; protected set => _count = value; }

    private int _count = -1;

    public bool IsSynchronized => throw new Exception("The method or operation is not implemented.");

    public object SyncRoot => throw new Exception("The method or operation is not implemented.");

    public IEnumerator GetEnumerator()
    {
      // Enumerates the cache dictionary itself, yielding index/row KeyValuePair entries in
      // dictionary order, not the row objects alone.
      return _storage.GetEnumerator();
    }
  }

  #endregion

  #region Class: SimpleListSourceGroupInfo

  /// <summary>
  /// Group info whose Summary is its own dictionary, created empty in the constructor.
  /// </summary>
  internal class SimpleListSourceGroupInfo : ListSourceGroupInfo
  {
    private Dictionary<object, object> summary;

    public override Dictionary<object, object> Summary => summary;

    public SimpleListSourceGroupInfo()
    {
      summary = new Dictionary<object, object>();
    }
  }

  #endregion

  #region Class: SimpleComparer

  /// <summary>
  /// Compares two objects descriptor by descriptor, and the first non-zero result decides. Example:
  /// sort by A ascending then B descending; with equal A values, x.B = 3 and y.B = 5,
  /// Comparer.Default gives a negative number. IsDesc flips it to positive, so x sorts after y.
  /// </summary>
  internal class SimpleComparer : IComparer
  {

    #region Private fields

    private ICollection<ServerModeOrderDescriptor> sortInfo;
    private Type objectType;

    #endregion
    #region Constructor

    public SimpleComparer(ICollection<ServerModeOrderDescriptor> sortInfo,
      Type objectType)
    {
      this.sortInfo = sortInfo;
      this.objectType = objectType;
    }

    #endregion

    #region IComparer Members

    public int Compare(object x, object y)
    {
      foreach (var order in sortInfo)
      {
        // A new evaluator is built for each descriptor on every call, reading values through the
        // property descriptors of objectType.
        var et = new ExpressionEvaluator(
          System.ComponentModel.TypeDescriptor.GetProperties(objectType), order.SortExpression);
        var xp = et.Evaluate(x);
        var yp = et.Evaluate(y);
        var compareResult = Comparer.Default.Compare(xp, yp);
        if (compareResult != 0)
          return order.IsDesc ? -compareResult : compareResult;
      }
      // Reached when all descriptors compare equal or the list is empty.
      return 0;
    }

    #endregion
  }

  #endregion

  #region Component: AdvancedGroupBox

  /// <summary>
  /// Group box that acts as a single panel, itself, and keeps the IDs of its meta components in
  /// Elements. The ControlAdded and ControlRemoved handlers append or remove IDs. AutoScroll and
  /// BorderStyle are kept consistent with each other.
  /// </summary>
  public class AdvancedGroupBox : DevExpress.XtraEditors.GroupControl, IPanelControl, INoTabStop
  {
    #region Private variables

    /// <summary>
    /// Null until Elements is first set; until then Elements reads as an empty string.
    /// </summary>
    private IMultiplePanelElements _multiplePanelElements;

    #endregion

    #region Consructor: AdvancedGroupBox

    public AdvancedGroupBox()
    {
      // -1 means no caption icon, matching the DefaultValue of CaptionIconFileId.
      _captionIconFileId = -1;
      TabStop = false;
    }

    #endregion

    #region Property: Elements

    private int _captionIconFileId;

    /// <summary>
    /// Zoznam elementov v jednotlivých paneloch. Ide o zoznam ID elementov, oddelených čiarkami, zaradených do panelov, oddelených bodkočiarkami.
    /// </summary>
    [Browsable(true)]
    [DefaultValue("")]
    [Description("Zoznam elementov v jednotlivých paneloch. Ide o zoznam ID elementov, oddelených čiarkami, zaradených do panelov, oddelených bodkočiarkami.")]
    public virtual string Elements
    {
      get
      {
        if (_multiplePanelElements != null)
          return _multiplePanelElements.Elements;
        else
          return string.Empty;
      }
      // Each assignment replaces the whole element holder with one built from the new string.
      set { _multiplePanelElements = new MultiplePanelElements(value); }
    }

    #endregion

    #region Property: MultiplePanelElements

    [Browsable(false)]
    public virtual IMultiplePanelElements MultiplePanelElements { get => _multiplePanelElements; }

    #endregion

    #region Property: Panels

    public virtual Control[] Panels => new Control[] { this };

    #endregion

    #region Method: Panel_ControlAdded

    /// <summary>
    /// Acts only when the sender is an IMetaComponent in the Ready state; controls added while the
    /// sender is in any other state leave Elements untouched.
    /// </summary>
    public void Panel_ControlAdded(object sender, ControlEventArgs e)
    {
      if (sender is IMetaComponent && ((sender as IMetaComponent).State == nsEnums.MetaComponentState.Ready))
        AddElementToPanel(e.Control);
    }

    #endregion

    #region Method: Panel_ControlRemoved

    public void Panel_ControlRemoved(object sender, ControlEventArgs e)
    {
      if (sender is IMetaComponent && ((sender as IMetaComponent).State == nsEnums.MetaComponentState.Ready))
        RemoveElementFromPanel(e.Control);
    }

    #endregion

    #region Property: CaptionIconFileId

    [Browsable(true)]
    [DefaultValue(-1)]
    [Description("ID ikony zobrazovanej v hlavičke")]
    public int CaptionIconFileId
    {
      get => _captionIconFileId;
      set
      {
        _captionIconFileId = value;

        // -1 clears the caption image. Any other value downloads the file from the database on the
        // calling thread, converts it to an image, and assigns CaptionImage on the main GUI thread
        // through MDIx.
        if (value == -1)
        {
          CaptionImage = null;
        }
        else
        {
          var icon = ConvertValue.ToImage(DbFileServices.DownloadFileFromDatabase(value));
          MDIx.MainGuiThreadSafeExecution(() => CaptionImage = icon);
        }
      }
    }

    #endregion
    #region Property: AutoScroll

    [Browsable(true)]
    [DefaultValue(false)]
    [Description("Príznak, či je aktivované automatické zobrazovanie scrollbaru podľa viditeľnosti jednotlivých elementov umiestnených v GroupBoxe")]
    public override bool AutoScroll
    {
      get => base.AutoScroll;
      set
      {
        // Turning AutoScroll on forces NoBorder. Since the BorderStyle setter changes AutoScroll
        // only for borders other than NoBorder, the two setters do not call each other in a loop.
        if (value)
          BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        base.AutoScroll = value;
      }
    }

    #endregion
    #region Property: BorderStyle

    [Browsable(true)]
    [DefaultValue(DevExpress.XtraEditors.Controls.BorderStyles.Default)]
    [Description("Vizuálny štýl okrajov GroupBoxu")]
    public new DevExpress.XtraEditors.Controls.BorderStyles BorderStyle
    {
      get => base.BorderStyle;
      set
      {
        // Any border other than NoBorder switches AutoScroll off, so scrolling is only ever
        // combined with no border.
        if (value != DevExpress.XtraEditors.Controls.BorderStyles.NoBorder)
          AutoScroll = false;
        base.BorderStyle = value;
      }
    }

    #endregion
    #region Property: FontCaption

    [Browsable(true)]
    [Description("Font textu v hlavičke GroupBoxu")]
    public System.Drawing.Font FontCaption { get => AppearanceCaption.Font; set => AppearanceCaption.Font = value; }

    #endregion
    #region Property: ForeColorCaption

    [Browsable(true)]
    [Description("Farba textu v hlavičke GroupBoxu")]
    public System.Drawing.Color ForeColorCaption { get => AppearanceCaption.ForeColor; set => AppearanceCaption.ForeColor = value; }

    #endregion
    #region Property: AccessRights

    [Browsable(false)]
    public nsEnums.ElementAccessType AccessRights { set => this.Parent<IMetaForm>().ApplyAccessRights(this, value); }

    #endregion

    #region Method: AddElementToPanel

    /// <summary>
    /// Pridá element do panelu. Lepšie povedané, pridá Id elementu do zoznamu Elements.
    /// </summary>
    /// <param name="element"></param>
    private void AddElementToPanel(Control element)
    {
      try
      {
        if (!(element is IMetaComponent))
          throw new Exception("Element nie je IMetaElement!");

        // Appends the new ID after ", ", or writes it alone when Elements is blank. Example: "3,
        // 7" plus ID 12 gives "3, 7, 12".
        Elements += (Elements.Trim().Equals(string.Empty)) ?
          (element as IMetaComponent).ElementId.ToString() :
          (", " + (element as IMetaComponent).ElementId);

      }
      catch (Exception e)
      {
        // The original exception is not kept as an inner exception; only its message is appended
        // to the new text.
        throw new Exception("Chyba pri pridávaní elementu do panelu." +
          Environment.NewLine + Environment.NewLine +
          e.Message);
      }
    }

    #endregion
    #region Method: RemoveElementFromPanel

    /// <summary>
    /// Odstráni element z panelu. Lepšie povedané, odstráni Id elementu zo zoznamu Elements.
    /// </summary>
    /// <param name="element"></param>
    private void RemoveElementFromPanel(Control element)
    {
      try
      {
        if (!(element is IMetaComponent))
          throw new Exception("Element nie je IMetaElement!");

        // IDs are split on commas and trimmed, so both ", " and "," separators are accepted.
        var panelElementsId = Elements.Split(',').Select(x => x.Trim()).ToArray();

        if (panelElementsId.Length == 0)
          throw new Exception("Nie je možné odstrániť element, lebo vlastnosť Elements neobsahuje žiadne elementy!");

        if (!panelElementsId.Contains((element as IMetaComponent).ElementId.ToString()))
          throw new Exception("Vlastnosť Elements neobsahuje element " + (element as IMetaComponent).ElementId);

        // Rejoins the remaining IDs with "," and no space. Example: "3, 7, 12" without 7 becomes
        // "3,12".
        Elements = string.Join(",", panelElementsId.Where(x => x != (element as IMetaComponent).ElementId.ToString()));
      }
      catch (Exception e)
      {
        throw new Exception("Chyba pri odstraňovaní elementu z panelu." +
          Environment.NewLine + Environment.NewLine +
          e.Message);
      }
    }

    #endregion

    #region Method: GetComponentByFindMode

    /// <summary>
    /// Vráti komponenty určené pre daný GroupBox podľa zvoleného spôsobu hľadania
    /// </summary>
    /// <param name="findComponentMode">Spôsob nájdenia zoznamu komponentov</param>
    public List<IMetaComponent> GetComponents(nsEnums.FindComponentMode findComponentMode)
    {
      // Dispatches on the find mode; any other mode value throws.
      if (findComponentMode == nsEnums.FindComponentMode.All)
        return GetAllComponents();

      if (findComponentMode == nsEnums.FindComponentMode.Empty)
        return GetEmptyComponents();

      if (findComponentMode == nsEnums.FindComponentMode.NonEmpty)
        return GetNonEmptyComponents();

      throw new Exception("Neznámy typ enumerátora FindElementMode");
    }

    private List<IMetaComponent> GetEmptyComponents()
    {
      var allControls = GetAllComponents();
      // IDs are parsed with ConvertValue.ToInt after trimming. Only components on the parent form
      // whose ElementId appears here are considered.
      var panelComponentIds = Elements.Split(',').Select(x => ConvertValue.ToInt(x.Trim())).ToList();
      var result = new List<IMetaComponent>();
      foreach (var control in allControls)
      {
        // The cast to IData throws InvalidCastException for a listed component that does not
        // implement IData.
        if (panelComponentIds.Contains(control.ElementId) && control != null && !((IData)control).HasDataValue)
          result.Add(control);
      }
      return result;
    }

    private List<IMetaComponent> GetNonEmptyComponents()
    {
      var allControls = GetAllComponents();
      var panelComponentIds = Elements.Split(',').Select(x => ConvertValue.ToInt(x.Trim())).ToList();
      var result = new List<IMetaComponent>();
      foreach (var control in allControls)
      {
        if (panelComponentIds.Contains(control.ElementId) && control != null && ((IData)control).HasDataValue)
          result.Add(control);
      }
      return result;
    }

    /// <summary>
    /// Collects every control of the parent IMetaForm that implements IMetaComponent, not only
    /// controls inside this box.
    /// </summary>
    private List<IMetaComponent> GetAllComponents()
    {
      return this.Parent<IMetaForm>().AllControls.Where(x => x is IMetaComponent)
                 .Select(x => (x as IMetaComponent)).ToList();
    }

    /// <summary>
    /// Only components deriving from ControlWithLabel contribute a caption. A space follows each
    /// delimiter, so "," yields "Name, City".
    /// </summary>
    private string GetCaptions(List<IMetaComponent> components, string delimeter)
    {
      var captions = new List<string>();
      foreach (var component in components)
      {
        if (component is ControlWithLabel)
          captions.Add((component as ControlWithLabel).Caption);
      }

      return string.Join(delimeter + " ", captions);
    }

    #endregion

    #region Method: GetNonEmptyActiveComponentsCaption

    /// <summary>
    /// Zo všetkých neprázdnych komponentov na danej zložke vráti reťazec ich Captionov.
    /// </summary>
    public string GetNonEmptyComponentsCaptions()
    {
      var components = GetComponents(nsEnums.FindComponentMode.NonEmpty);
      return GetCaptions(components, ",");
    }

    #endregion
  }

  #endregion

  #region Component: AdvancedNavBar

  /// <summary>
  /// Navigation bar with keyboard handling inside the active group and IData flags. Every handled
  /// key is still passed on to the base ProcessDialogKey afterwards.
  /// </summary>
  public class AdvancedNavBar : DevExpress.XtraNavBar.NavBarControl, ICustomComponent, IAccessRights, IData
  {
    public AdvancedNavBar()
    {
      InitializeComponent();
      // The error message defaults to the control's name as it is at construction time.
      DataErrorMessage = base.Name;
    }

    protected override bool ProcessDialogKey(Keys keyData)
    {
      try
      {
        switch (keyData)
        {
          case Keys.Return:
            // Enter raises a click on the selected link, but only when the active group has links.
            if (base.ActiveGroup.ItemLinks.Count <= 0)
              break;
            RaiseLinkClicked(base.ActiveGroup.SelectedLink);
            break;
          case Keys.Down:
            // Arrow keys do nothing while no link is selected (index -1), and they stop at the
            // first and last links instead of wrapping.
            if (base.ActiveGroup.SelectedLinkIndex == -1)
              break;
            if (base.ActiveGroup.ItemLinks.Count - 1 <= base.ActiveGroup.SelectedLinkIndex)
              break;
            base.ActiveGroup.SelectedLinkIndex++;
            this.ViewInfo.MakeLinkVisible(base.ActiveGroup.SelectedLink);
            break;
          case Keys.Up:
            if (base.ActiveGroup.SelectedLinkIndex == -1)
              break;
            if (base.ActiveGroup.SelectedLinkIndex <= 0)
              break;
            base.ActiveGroup.SelectedLinkIndex--;
            this.ViewInfo.MakeLinkVisible(base.ActiveGroup.SelectedLink);
            break;
          case Keys.Home:
          case Keys.Control | Keys.Home:
            if (base.ActiveGroup.SelectedLinkIndex == -1)
              break;
            base.ActiveGroup.SelectedLinkIndex = 0;
            this.ViewInfo.MakeLinkVisible(base.ActiveGroup.SelectedLink);
            break;
          case Keys.End:
          // This flag combination equals Ctrl+End, because Space, RButton and LButton together
          // make up the value of End.
          case Keys.Space | Keys.Control | Keys.RButton | Keys.LButton:
            if (base.ActiveGroup.SelectedLinkIndex == -1)
              break;
            base.ActiveGroup.SelectedLinkIndex = base.ActiveGroup.ItemLinks.Count - 1;
            this.ViewInfo.MakeLinkVisible(base.ActiveGroup.SelectedLink);
            break;
          // Page Up and Page Down are not handled here and go straight to the base handler.
          case Keys.Prior:
          case Keys.Next:
            break;
          default:
            // Jumps to a link by its first letter in up to two passes over enabled, visible links.
            // The first pass looks only after the current selection, and the second starts from
            // the top. Captions and key text are uppercased and have diacritics removed before the
            // prefix test. Example: selection at 4, key B, links "Banka" at 0 and "Byty" at 4 give
            // no match in pass one and "Banka" in pass two.
            var keyHandled = false;
            var kc = new KeysConverter();
            for (int counter = 0; counter < 2; counter++)
              if (!keyHandled)
                foreach (DevExpress.XtraNavBar.NavBarItemLink l in base.ActiveGroup.ItemLinks)
                  if (l.Enabled && l.Visible)
                    if (counter > 0 || base.ActiveGroup.ItemLinks.IndexOf(l) > base.ActiveGroup.SelectedLinkIndex)
                      if (nsCommon.Common.RemoveDiacritism(l.Caption.ToUpper()).StartsWith(
                        nsCommon.Common.RemoveDiacritism(kc.ConvertToString(keyData).ToUpper())))
                      {
                        base.ActiveGroup.SelectedLink = l;
                        this.ViewInfo.MakeLinkVisible(base.ActiveGroup.SelectedLink);
                        keyHandled = true;
                        // This break leaves only the inner loop; keyHandled is what stops the
                        // second pass.
                        break;
                      }
            break;
        }
      }
      catch (Exception e)
      {
        // Any failure is rethrown with a fixed prefix followed by the original message only.
        throw new Exception("Chyba pri spracovávaní stlačenia klávesy v navigačnom menu\n\n" + e.Message);
      }

      return base.ProcessDialogKey(keyData);
    }

    /// <summary>
    /// Matches on ItemName within the active group only and returns null when nothing matches.
    /// </summary>
    public DevExpress.XtraNavBar.NavBarItemLink FindItemLinkInActiveGroup(string itemName)
    {
      try
      {
        foreach (DevExpress.XtraNavBar.NavBarItemLink l in base.ActiveGroup.ItemLinks)
          if (l.ItemName == itemName)
            return l;
        return null;
      }
      catch (Exception e)
      {
        throw new Exception("Chyba pri hľadaní položky navigačného menu\n\n" + e.Message);
      }
    }

    public void MakeActiveGroupSelectedLinkVisible()
    {
      MakeSelectedLinkVisible(base.ActiveGroup);
    }

    public void MakeSelectedLinkVisible(DevExpress.XtraNavBar.NavBarGroup group)
    {
      ViewInfo.MakeLinkVisible(group.SelectedLink);
    }

    [Browsable(false)]
    [DefaultValue(false)]
    public virtual bool DataInitialized { get; set; }

    [Browsable(true)]
    [DefaultValue(false)]
    [Description("Príznak, či má používateľ povinnosť zadať dáta v danej komponente")]
    public virtual bool DataRequired { get; set; }

    [Browsable(false)]
    [DefaultValue(false)]
    public virtual bool? DataDefined => null;

    [Browsable(true)]
    [DefaultValue("")]
    [Description("Identifikácia GUI-elementu alebo správa, zobrazovaná pri nevalidných dátach položky")]
    public virtual string DataErrorMessage { get; set; }

    [DefaultValue(false)]
    [Browsable(false)]
    public bool HasDataValue { get => Items.Count > 0; }

    protected override void Dispose(bool disposing)
    {
      // Disposal runs through MDIx on the main GUI thread, including base.Dispose.
      MDIx.MainGuiThreadSafeExecution(() =>
      {
        if (disposing && (components != null))
          components.Dispose();
        base.Dispose(disposing);
      });
    }

    /// <summary>
    /// Enables a selected link in every group and fixes the skin and the navigation-pane view,
    /// ignoring the default look and feel.
    /// </summary>
    private void InitializeComponent()
    {
      this.AllowSelectedLink = true;
      this.EachGroupHasSelectedLink = true;
      this.LookAndFeel.SkinName = "Office 2010 Blue";
      this.LookAndFeel.UseDefaultLookAndFeel = false;
      this.PaintStyleKind = DevExpress.XtraNavBar.NavBarViewKind.NavigationPane;
    }

    #region Designer generated code

    private System.ComponentModel.IContainer components = null;

    #endregion

  }

  #endregion
}
