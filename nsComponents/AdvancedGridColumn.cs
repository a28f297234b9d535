/*
 * Extends the grid column so that visibility, display order, sort order and grouping are kept as
 * requested values on this class and then mapped onto the base grid properties. Each change to
 * VisibleIndex, Visible or SortIndex renumbers every column of the owning view, giving compact
 * base indexes 0..n-1 in ascending order of the requested ones. Sort mode, sort order and
 * empty-value placement are remembered per column in a dictionary, so they can be reapplied after
 * the base sort indexes are reset. Grouping is switched off while a column is hidden, and its
 * requested level is restored when the column is shown. The remaining members are wrappers for
 * format, appearance, filter, summary, group summary and merge options, plus DPI scaling of size
 * limits. Renumbering only works once View is set, and creating a group summary item throws
 * without it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Serializing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using nsCommon;
using nsEnums;
using nsInterfaces;
using ColumnSortOrder = DevExpress.Data.ColumnSortOrder;

namespace nsComponents
{
    /// <summary>
    /// Custom grid column component
    /// </summary>
    public abstract class AdvancedGridColumn : GridColumn, ICustomDpiHandling, ITagable, ILson
    {
        #region Private fields

        /// <summary>
        /// Requested visibility. base.Visible is set only by RefreshAllBaseVisibleIndexes, which
        /// also requires VisibleIndex &gt;= 0. Starting at false means the first Visible = true is
        /// not skipped by the setter's equality guard.
        /// </summary>
        private bool                                   _visible;
        /// <summary>
        /// While true, GroupIndex reports -1 and base.GroupIndex is held at -1. The requested level
        /// stays in _groupIndex.
        /// </summary>
        private bool                                   _groupingDisabled;
        /// <summary>
        /// Both group summary items are created on first assignment through
        /// CreateGridGroupSummaryItem, which needs View.
        /// </summary>
        private GridGroupSummaryItem                   _groupHeaderSummaryItem;
        private GridGroupSummaryItem                   _groupFooterSummaryItem;
        private AdvancedGridColumnEmptyValuesSortMode  _sortEmptyValues;
        /// <summary>
        /// True only while the reset loop of RefreshAllBaseSortIndexes runs. The sort setters skip
        /// recording into _lastSortValue while it is set.
        /// </summary>
        private bool                                   _lastSortValuesLocked;

        // SortMode values identifiers
        private const string __sortIndex       = "SortIndex";
        /// <summary>
        /// Keys into _lastSortValue. The SortIndex value is stored too, but only mode, order and
        /// empty-value placement are read back during renumbering.
        /// </summary>
        private const string __sortMode        = "SortMode";
        private const string __sortOrder       = "SortOrder";
        private const string __sortEmptyValues = "SortEmptyValues";

        // Defaultne hodnoty vlastnosti 
        private const int _defaultMaxHeight = -1;
        /// <summary>
        /// Defaults double as "unset" markers. The HasDefault...OnLoad properties compare against
        /// the OnLoad defaults, and ScaleToDpi skips any value equal to its default, so such values
        /// are never scaled.
        /// </summary>
        private const int _defaultMaxWidth = 0;
        private const int _defaultMaxWidthOnLoad = 0;
        private const int _defaultMinWidth = 20;
        private const int _defaultMinWidthOnLoad = 0;
        /// <summary>
        /// -1 means "no position" for group and sort indexes. It is also the declared default of
        /// SortIndex, VisibleIndex and GroupIndex.
        /// </summary>
        private const int _noGrouping = -1;

        /// <summary>
        /// Requested display position. With -1 the column stays hidden after renumbering, even when
        /// Visible is true.
        /// </summary>
        private int              _visibleIndex = -1;
        /// <summary>
        /// Requested sort priority; gaps are allowed because renumbering compacts them, so 2 and 5
        /// become base 0 and 1.
        /// </summary>
        private int              _sortIndex = -1;
        /// <summary>
        /// Requested grouping level. It is kept while grouping is disabled so it can be restored
        /// later.
        /// </summary>
        private int              _groupIndex = -1;
        /// <summary>
        /// Parsed form of ValueChangedRefElementId, in input order with duplicates kept.
        /// </summary>
        private List<int>        _valueChangedRefElementIds = new List<int>();
        private Dictionary<string, object> _lastSortValue = new Dictionary<string, object>();

        #endregion
        /*---------------------------------------------------------------*/
        #region Constructors and Initialization

        /// <summary>
        /// Konštruktor
        /// </summary>
        protected AdvancedGridColumn()
        {
            AutoFilterCondition = AutoFilterCondition.Contains;         // Change default AutoFilter mode
            MaxWidthOnLoad = _defaultMaxWidthOnLoad;
            MinWidthOnLoad = _defaultMinWidthOnLoad;
            // "-1" parses to the single id -1, so the property reads back "-1", matching its
            // DefaultValue.
            ValueChangedRefElementId = _noGrouping.ToString();
            // MergeCellsInternal writes only OptionsColumn.AllowMerge. It skips the MergeCells
            // setter's pass over the view's columns and its write to the grid.
            MergeCellsInternal = false;        // Change default CellMerge mode
        }
        
        /// <summary>
        /// Hlavný konštruktor triedy
        /// </summary>
        /// <param name="name"></param>
        /// <param name="caption"></param>
        /// <param name="fieldName"></param>
        /// <param name="visibleIndex"></param>
        protected AdvancedGridColumn(string name, string caption, string fieldName, int visibleIndex) : this()
        {
            // The parameterless constructor has already run, so these values override its
            // defaults.
            SetColumnIdentification(name, caption, fieldName, visibleIndex);
        }

        /// <summary>
        /// Nastaví identifikaciu stĺpca - základné nastavenie, ktoré musí byť zadané
        /// </summary>
        /// <param name="name"></param>
        /// <param name="caption"></param>
        /// <param name="fieldName"></param>
        /// <param name="visibleIndex"></param>
        protected virtual void SetColumnIdentification(string name, string caption, string fieldName, int visibleIndex)
        {
            Name = name;
            Caption = caption;
            FieldName = fieldName;
            // Visible is set before VisibleIndex. Each setter renumbers when a view exists, and
            // the second pass places this column at its index. Without a view nothing is
            // renumbered until the column collection reassigns VisibleIndex on insert.
            Visible = true;
            VisibleIndex = visibleIndex;
        }

        /// <summary>
        /// Prepíše interný assign metódy, pretože AdvancedGridColumn nemusí vždy byť priamo dedený od BandedGirdColumn
        /// </summary>
        /// <param name="column"></param>
        protected override void Assign(GridColumn column)
        {
            base.Assign(column);
        }

        #endregion
        /*---------------------------------------------------------------*/
        #region Public properties

        public string FormatString
        {
            get { return DisplayFormat.FormatString; }
            set { DisplayFormat.FormatString = value; }
        }

        public FormatType FormatType
        {
            get { return DisplayFormat.FormatType; }
            set { DisplayFormat.FormatType = value; }
        }

        public Color CellBackColor
        {
            get { return AppearanceCell.BackColor; }
            set { AppearanceCell.BackColor = value; }
        }

        public Font CellFont
        {
            get { return AppearanceCell.Font; }
            set { AppearanceCell.Font = value; }
        }

        public Font HeaderFont
        {
            get { return AppearanceHeader.Font; }
            set { AppearanceHeader.Font = value; }
        }

         /// <summary>
        /// Nastaví maximálnu výšku riadkov podľa dát v tomto stĺpci
        /// </summary>
        [Browsable(true),
        DefaultValue(_defaultMaxHeight),
        Description("Nastaví maximálnu výšku riadkov podľa dát v tomto stĺpci")]
        public int MaxHeight
        {
            get
            {
                // Only multiline text columns, whose ColumnEdit is cast to
                // RepositoryItemRichTextEdit, carry a height limit. Every other column reports -1,
                // which also makes ScaleToDpi skip it.
                return (this is AdvancedGridMultilineTextColumn) ? ((RepositoryItemRichTextEdit) ColumnEdit).MaxHeight : _defaultMaxHeight;
            }
            set
            {
                // For other column types the assigned value is discarded.
                if (this is AdvancedGridMultilineTextColumn)
                    ((RepositoryItemRichTextEdit) ColumnEdit).MaxHeight = value;
            }
        }

        /// <summary>
        /// Maximálna šírka stĺpca, ktorú myšou nemôže zmeniť ani používateľ 
        /// </summary>
        [Browsable(true),
        DefaultValue(_defaultMaxWidth),
        Description("Maximálna šírka stĺpca, ktorú myšou nemôže zmeniť ani používateľ ")]
        public override int MaxWidth
        {
            // Overridden to attach designer attributes and the default of 0; the value lives in
            // the base.
            get { return base.MaxWidth; }
            set { base.MaxWidth = value; }
        }

        /// <summary>
        /// Maximálna šírka stĺpca pri načítavaní dát, ktorú môže používateľ následne myšou zmeniť
        /// </summary>
        [Browsable(true),
        DefaultValue(_defaultMaxWidthOnLoad),
        Description("Maximálna šírka stĺpca pri načítavaní dát, ktorú môže používateľ následne myšou zmeniť")]
        public int MaxWidthOnLoad { get; set; }

        /// <summary>
        /// Pomocná premenná, obsahujúca príznak, či je našetovaná defaultná hodnota
        /// </summary>
        [Browsable(false)]
        public bool HasDefaultMaxWidthOnLoad
        {
            // True when MaxWidthOnLoad is 0. The column collection's
            // ApplyRestrictionsForWidthOnLoad then leaves the maximum unenforced.
            get { return MaxWidthOnLoad == _defaultMaxWidthOnLoad; }
        }

        /// <summary>
        /// Minimálna šírka stĺpca, ktorú myšou nemôže zmeniť ani používateľ 
        /// </summary>
        [Browsable(true),
        DefaultValue(_defaultMinWidth),
        Description("Minimálna šírka stĺpca, ktorú myšou nemôže zmeniť ani používateľ ")]
        public override int MinWidth
        {
            get { return base.MinWidth; }
            set { base.MinWidth = value; }
        }

        /// <summary>
        /// Minimálna šírka stĺpca pri načítavaní dát, ktorú môže používateľ následne myšou zmeniť
        /// </summary>
        [Browsable(true),
        DefaultValue(_defaultMinWidthOnLoad),
        Description("Minimálna šírka stĺpca pri načítavaní dát, ktorú môže používateľ následne myšou zmeniť")]
        public int MinWidthOnLoad { get; set; }

        /// <summary>
        /// Pomocná premenná, obsahujúca príznak, či je našetovaná defaultná hodnota
        /// </summary>
        [Browsable(false)]
        public bool HasDefaultMinWidthOnLoad
        {
            // True when MinWidthOnLoad is 0, in which case the collection's load-time minimum is
            // not applied.
            get { return MinWidthOnLoad == _defaultMinWidthOnLoad; }
        }

        internal int LastMaxWidth { get; set; }

        internal int LastMinWidth { get; set; }

        /// <summary>
        /// Nastavenie umiestňovania prázdnych hodnôt pri sortovaní, z pohľadu Ascending sortovania.
        /// Toto nastavenie je platné iba vtedy, ak je pre tento stĺpec nastavený SortMode = Custom
        /// </summary>
        [Browsable(true),
        DefaultValue(AdvancedGridColumnEmptyValuesSortMode.FirstPosition),
        Description(
            "Nastavenie umiestňovania prázdnych hodnôt pri sortovaní, z pohľadu Ascending sortovania. Toto nastavenie je platné iba vtedy, ak je pre tento stĺpec nastavený SortMode = Custom")
        ]
        public AdvancedGridColumnEmptyValuesSortMode SortEmptyValues
        {
            get { return _sortEmptyValues; }
            set
            {
                _sortEmptyValues = value;
                // Any placement other than FirstPosition forces SortMode to Custom, and that
                // setter records Custom as well. Setting FirstPosition again does not reset
                // SortMode.
                if (value != AdvancedGridColumnEmptyValuesSortMode.FirstPosition)
                    SortMode = ColumnSortMode.Custom;
                // Recorded so RefreshAllBaseSortIndexes can reapply it after base sort indexes are
                // cleared.
                if (!_lastSortValuesLocked)
                    _lastSortValue[__sortEmptyValues] = value;
            }
        }

        /// <summary>
        /// Nastaví spôsob sortovania stĺpca
        /// </summary>
        [Browsable(true),
        DefaultValue(ColumnSortMode.Default),
        Description("Nastaví spôsob sortovania stĺpca")]
        public new ColumnSortMode SortMode
        {
            get { return base.SortMode; }
            set
            {
                base.SortMode = value;
                // The last mode set from outside renumbering is what gets reapplied.
                if (!_lastSortValuesLocked)
                    _lastSortValue[__sortMode] = value;
            }
        }

        /// <summary>
        /// Nastaví poradie dát v rámci sortovania stĺpca
        /// </summary>
        [Browsable(true),
        DefaultValue(ColumnSortOrder.None),
        Description("Nastaví poradie dát v rámci sortovania stĺpca")]
        public new ColumnSortOrder SortOrder
        {
            get { return base.SortOrder; }
            set
            {
                // Writes base.SortOrder directly; the recorded value is restored to this column on
                // every sort renumbering.
                base.SortOrder = value;
                if (!_lastSortValuesLocked)
                    _lastSortValue[__sortOrder] = value;
            }
        }

        /// <summary>
        /// Nastaví pozíciu stĺpca v rámci sortovania
        /// </summary>
        [Browsable(true),
        DefaultValue(_noGrouping),
        Description("Nastaví pozíciu stĺpca v rámci sortovania")]
        public new int SortIndex
        {
            get { return _sortIndex; }
            set
            {
                // Stored before the refresh because the refresh reads SortIndex of every column,
                // this one included.
                _sortIndex = value;
                // Example: columns with SortIndex 3, -1 and 1 get base sort indexes 1, -1 and 0.
                RefreshAllBaseSortIndexes();
                if (!_lastSortValuesLocked)
                    _lastSortValue[__sortIndex] = value;
            }
        }

        /// <summary>
        /// Actual grid sort index, written only by RefreshAllBaseSortIndexes.
        /// </summary>
        [Browsable(false)]
        private int BaseSortIndex
        {
            get { return base.SortIndex; }
            set { base.SortIndex = value; }
        }

        /// <summary>
        /// Nastaví pozíciu stĺpca v rámci gridu
        /// </summary>
        [Browsable(true),
        DefaultValue(_noGrouping),
        Description("Nastaví pozíciu stĺpca v rámci gridu")]
        public new int VisibleIndex
        {
            get { return _visibleIndex; }
            set
            {
                // Stored first, because the refresh orders all columns by their VisibleIndex.
                _visibleIndex = value;
                RefreshAllBaseVisibleIndexes();
            }
        }

        /// <summary>
        /// Actual grid visible index, written only by RefreshAllBaseVisibleIndexes.
        /// </summary>
        [Browsable(false)]
        private int BaseVisibleIndex
        {
            get { return base.VisibleIndex; }
            set { base.VisibleIndex = value; }
        }

        /// <summary>
        /// Nastaví príznak, či je stĺpec viditeľný v gride
        /// </summary>
        [DefaultValue(false),
        Browsable(true),
        Description("Nastaví príznak, či je stĺpec viditeľný v gride")]
        public new bool Visible
        {
            get { return _visible; }
            set
            {
                // The equality guard means repeated assignments do not renumber or touch grouping.
                if (_visible == value)
                    return;
                _visible = value;
                // Hiding clears base.GroupIndex. Showing re-enables grouping and restores
                // _groupIndex if the base has no level. A GroupingDisabled = true set explicitly
                // therefore lasts only until Visible next changes.
                GroupingDisabled = !_visible;
                RefreshAllBaseVisibleIndexes();
            }
        }

        [Browsable(false)]
        private bool BaseVisible
        {
            get { return base.Visible; }
            set { base.Visible = value; }
        }

        /// <summary>
        /// Index zoskupovania dát podľa tohto stĺpca, určujúci úroveň zoskupenia
        /// </summary>
        [Browsable(true),
        DefaultValue(_noGrouping),
        Description("Index zoskupovania dát podľa tohto stĺpca, určujúci úroveň zoskupenia")]
        public new int GroupIndex
        {
            // While grouping is disabled this reports -1, even though _groupIndex may hold a
            // level.
            get { return GroupingDisabled ? _noGrouping : base.GroupIndex; }
            set
            {
                // A hidden column only remembers the group index; grouping is applied when it
                // becomes visible.
                _groupIndex = value;
                // A column never shown still has _groupingDisabled false from construction, so it
                // is set here. Otherwise making the column visible would not see a change and
                // would not restore the level.
                if (!Visible)
                {
                    GroupingDisabled = true;
                    return;
                }
                // Visible but disabled: the level is only remembered, for use when grouping is
                // enabled again.
                if (!GroupingDisabled)
                    base.GroupIndex = _groupIndex;
            }
        }

        /// <summary>
        /// Príznak, či je deaktivované zoskupovanie podľa tohto stĺpca
        /// </summary>
        [Browsable(true),
        DefaultValue(false),
        Description("Príznak, či je deaktivované zoskupovanie podľa tohto stĺpca")]
        public bool GroupingDisabled
        {
            get { return _groupingDisabled; }
            set
            {
                if (_groupingDisabled == value)
                    return;
                _groupingDisabled = value;
                // Disabling drops the grid grouping but keeps _groupIndex.
                if (_groupingDisabled)
                {
                    base.GroupIndex = _noGrouping;
                    return;
                }
                // Re-enabling restores the remembered level only if the base has none. Example:
                // GroupIndex = 1 set while hidden, then Visible = true, leaves base.GroupIndex at
                // 1.
                if (base.GroupIndex == _noGrouping && _groupIndex != _noGrouping)
                    base.GroupIndex = _groupIndex;
            }
        }

        /// <summary>
        /// Referencia na view instanciu
        /// </summary>
        [Browsable(false)]
        public new AdvancedGridView View
        {
            // Direct cast, so the owning view must be an AdvancedGridView. Before the column joins
            // a view this yields null.
            get { return (AdvancedGridView) base.View; }
        }

        /// <summary>
        /// Refreshes all base visible indexes according the current settings of Visible property and VisibleIndex property.
        /// </summary>
        private void RefreshAllBaseVisibleIndexes()
        {
            try
            {
                // Compact counter that produces gap-free base indexes.
                int index = 0;
                // Without a view the requested values are only stored and are applied by a later
                // refresh.
                if (View != null)
                {
                    // Reset all columns BaseVisibleIndex first
                    foreach (AdvancedGridColumn column in View.Columns)
                    {
                        // Every column is first hidden at -1, so stale base indexes never collide
                        // with new ones. The foreach casts each view column to AdvancedGridColumn.
                        column.BaseVisibleIndex = -1;
                        column.BaseVisible = false;
                    }
                    // Set VisibleIndexes
                    foreach (AdvancedGridColumn column in ConvertValue.ToList<AdvancedGridColumn>(View.Columns).Where(column => column.Visible &&
                                                                                                      column.VisibleIndex >=
                                                                                                      0).OrderBy(
                                                                                                          column =>
                                                                                                          column.
                                                                                                              VisibleIndex))
                    {
                        // Example: visible columns with VisibleIndex 5, 2 and 9 get base indexes
                        // 1, 0 and 2. Invisible columns, and those at -1, stay hidden.
                        column.BaseVisibleIndex = index++;
                        // Visible is always true here because of the filter, so this shows the
                        // column.
                        column.BaseVisible = column.Visible;
                    }
                }
            }
            catch (System.Exception err)
            {
                // Rethrown as a plain Exception: the message is prefixed to the inner message, and
                // the inner exception is not attached.
                throw new System.Exception(
                    "Chyba pri nastavovaní indexov zobrazovania susedných stĺpcov" + "\n\n" + err.Message);
            }
        }

        /// <summary>
        /// Refreshes all base sort indexes according the current settings of SortIndex property.
        /// </summary>
        private void RefreshAllBaseSortIndexes()
        {
            try
            {
                int index = 0;
                if (View != null)
                {
                    // Clearing base sort indexes happens under the lock, so the sort setters do
                    // not record anything during the reset.
                    _lastSortValuesLocked = true;
                    // Reset all columns BaseSortIndex first
                    foreach (AdvancedGridColumn column in View.Columns)
                    {
                        column.BaseSortIndex = _noGrouping;
                    }
                    // Unlocked before reapplying. The reapplied values are written back into
                    // _lastSortValue unchanged.
                    _lastSortValuesLocked = false;
                    // Set SortIndexes
                    foreach (AdvancedGridColumn column in ConvertValue.ToList<AdvancedGridColumn>(View.Columns).Where(column => column.SortIndex >= 0).OrderBy(column => column.SortIndex))
                    {
                        // Only columns with SortIndex >= 0 are renumbered and get their settings
                        // back; the others keep base -1.
                        column.BaseSortIndex = index++;
                        // Order matters here. A non-first placement forces SortMode to Custom,
                        // then the stored SortMode is applied after it, and SortOrder last.
                        if (column._lastSortValue.ContainsKey(__sortEmptyValues))
                            column.SortEmptyValues =
                                (AdvancedGridColumnEmptyValuesSortMode) column._lastSortValue[__sortEmptyValues];
                        if (column._lastSortValue.ContainsKey(__sortMode))
                            column.SortMode = (ColumnSortMode)column._lastSortValue[__sortMode];
                        if (column._lastSortValue.ContainsKey(__sortOrder))
                            column.SortOrder = (ColumnSortOrder)column._lastSortValue[__sortOrder];
                    }
                }
            }
            catch (System.Exception err)
            {
                // Wrapped the same way as the visible-index refresh, keeping only the inner
                // message text.
                throw new System.Exception(
                    "Chyba pri nastavovaní indexov zoraďovania susedných stĺpcov" + "\n\n" + err.Message);
            }
        }

        // AutoFilterCondition
        /// <summary>
        /// Spôsob porovnávania textu zadaného vo filtračnom riadku voči dátam v stĺpci gridu
        /// </summary>
        [Browsable(true),
         DefaultValue(AutoFilterCondition.Contains),
         Description("Spôsob porovnávania textu zadaného vo filtračnom riadku voči dátam v stĺpci gridu")]
        public AutoFilterCondition AutoFilterCondition
        {
            // Pass-through to OptionsFilter. The constructor sets Contains, and subclasses may
            // override it.
            get { return OptionsFilter.AutoFilterCondition; }
            set { OptionsFilter.AutoFilterCondition = value; }
        }

        // SummaryItemType
        /// <summary>
        /// Typ agregačnej funkcie pre daný stĺpec. 
        /// Agregačné hodnoty sa zobrazujú v gride v sumačnom riadku, ak je sumačný riadok zobrazený.
        /// </summary>
        [Browsable(true),
         DefaultValue(SummaryItemType.None),
         Description(
             "Typ agregačnej funkcie pre daný stĺpec. Agregačné hodnoty sa zobrazujú v gride v sumačnom riadku, ak je sumačný riadok zobrazený."
             )]
        public SummaryItemType SummaryType
        {
            // Acts on the column's own footer summary item, not on the group summaries.
            get { return SummaryItem.SummaryType; }
            set { SummaryItem.SummaryType = value; }
        }

        /// <summary>
        /// Formát agregačnej hodnoty pre daný stĺpec.
        /// Agregačné hodnoty sa zobrazujú v gride v sumačnom riadku, ak je sumačný riadok zobrazený.
        /// </summary>
        [Browsable(true),
         DefaultValue(""),
         Description(
             "Formát agregačnej hodnoty pre daný stĺpec. Agregačné hodnoty sa zobrazujú v gride v sumačnom riadku, ak je sumačný riadok zobrazený."
             )]
        public string SummaryDisplayFormat
        {
            get { return SummaryItem.DisplayFormat; }
            set { SummaryItem.DisplayFormat = value; }
        }

        /// <summary>
        /// Hodnota sumačného riadku pre daný stĺpec.
        /// </summary>
        [Browsable(true),
         ReadOnly(true),
         Description("Hodnota sumačného riadku pre daný stĺpec.")]
        public new object SummaryValue
        {
            // Read-only view of the computed footer value.
            get { return SummaryItem.SummaryValue; }
        }

        /// <summary>
        /// Typ agregačnej funkcie pre hlavičku grupovania, aplikovanej v danom stĺpci.
        /// </summary>
        [Browsable(true),
         DefaultValue(SummaryItemType.None),
         Description("Typ agregačnej funkcie pre hlavičku grupovania, aplikovanej v danom stĺpci.")]
        public SummaryItemType GroupHeaderSummaryType
        {
            get
            {
                // With no item yet this reads None without creating one, so the getters never need
                // View.
                return _groupHeaderSummaryItem == null
                           ? SummaryItemType.None
                           : _groupHeaderSummaryItem.SummaryType;
            }
            set
            {
                // Create new summary item if not exitsts
                if (_groupHeaderSummaryItem == null)
                    _groupHeaderSummaryItem = CreateGridGroupSummaryItem(false);
                // Apply property
                _groupHeaderSummaryItem.SummaryType = value;
            }
        }

        /// <summary>
        /// Formát agregačnej hodnoty pre hlavičku grupovania, vypočítanej v danom stĺpci.
        /// </summary>
        [Browsable(true),
         DefaultValue(""),
         Description("Formát agregačnej hodnoty pre hlavičku grupovania, vypočítanej v danom stĺpci.")]
        public string GroupHeaderSummaryDisplayFormat
        {
            // Empty string stands for "no header item".
            get { return _groupHeaderSummaryItem == null ? string.Empty : _groupHeaderSummaryItem.DisplayFormat; }
            set
            {
                // Create new summary item if not exitsts
                if (_groupHeaderSummaryItem == null)
                    _groupHeaderSummaryItem = CreateGridGroupSummaryItem(false);
                // Apply property
                _groupHeaderSummaryItem.DisplayFormat = value;
            }
        }

        /// <summary>
        /// Typ agregačnej funkcie pre pätičku grupovania, aplikovanej v danom stĺpci.
        /// </summary>
        [Browsable(true),
         DefaultValue(SummaryItemType.None),
         Description("Typ agregačnej funkcie pre pätičku grupovania, aplikovanej v danom stĺpci.")]
        public SummaryItemType GroupFooterSummaryType
        {
            get
            {
                // Reads None until a footer item exists.
                return _groupFooterSummaryItem == null
                           ? SummaryItemType.None
                           : _groupFooterSummaryItem.SummaryType;
            }
            set
            {
                // Create new summary item if not exitsts
                if (_groupFooterSummaryItem == null)
                    _groupFooterSummaryItem = CreateGridGroupSummaryItem(true);
                // Apply property
                _groupFooterSummaryItem.SummaryType = value;
            }
        }

        /// <summary>
        /// Formát agregačnej hodnoty pre pätičku grupovania, vypočítanej v danom stĺpci.
        /// </summary>
        [Browsable(true),
         DefaultValue(""),
         Description("Formát agregačnej hodnoty pre pätičku grupovania, vypočítanej v danom stĺpci.")]
        public string GroupFooterSummaryDisplayFormat
        {
            // Empty string stands for "no footer item".
            get { return _groupFooterSummaryItem == null ? string.Empty : _groupFooterSummaryItem.DisplayFormat; }
            set
            {
                // Create new summary item if not exitsts
                if (_groupFooterSummaryItem == null)
                    _groupFooterSummaryItem = CreateGridGroupSummaryItem(true);
                // Apply property
                _groupFooterSummaryItem.DisplayFormat = value;
            }
        }

        /// <summary>
        /// Vytvorí novú agregačnú položku agregácie v zoskupení pre tento stĺpec tabuľky
        /// </summary>
        /// <param name="showInGroupFooter"></param>
        /// <returns></returns>
        private GridGroupSummaryItem CreateGridGroupSummaryItem(bool showInGroupFooter)
        {
            try
            {
                // This exception is caught below and rethrown with the general prefix added to its
                // message.
                if (View == null)
                    throw new System.Exception("Novú agregačnú položku zoskupovania pre stĺpec tabuľky nie je možné vytvoriť v čase, keď tomuto stĺpcu ešte nebolo priradené žiadne view.");
                // Create and init new summary item
                var newSummaryItem = View.GroupSummary.Add();
                // FieldName is copied once here; later renames are propagated by the FieldName
                // setter.
                newSummaryItem.FieldName = FieldName;
                if (showInGroupFooter)
                    newSummaryItem.ShowInGroupColumnFooter = this;
                return newSummaryItem;
            }
            catch (System.Exception err)
            {
                throw new System.Exception("Chyba pri vytváraní novej agregačnej položky zoskupovania" + "\n\n" +
                                           err.Message);
            }
        }

        [Browsable(true),
         DefaultValue(""),
         Category("Data"),
         Description("Názov databázového stĺpca zviazaného s týmto GUI stĺpcom."),
         TypeConverter("DevExpress.XtraGrid.TypeConverters.FieldNameTypeConverter, DevExpress.XtraGrid.v11.2.Design"),
         Editor("DevExpress.XtraGrid.Design.GridColumnNameEditor, DevExpress.XtraGrid.v11.2.Design", typeof(UITypeEditor)),
         XtraSerializableProperty]
        public new string FieldName
        {
            get { return base.FieldName; }
            set
            {
                base.FieldName = value;
                // Keeps existing group summary items bound to the renamed field.
                if (_groupFooterSummaryItem != null)
                    _groupFooterSummaryItem.FieldName = value;
                if (_groupHeaderSummaryItem != null)
                    _groupHeaderSummaryItem.FieldName = value;
            }
        }

        [Browsable(true),
         DefaultValue(false),
         Description("Príznak, či je stĺpec v stave iba na čítanie")]
        public new bool ReadOnly
        {
            // Pass-through to OptionsColumn.ReadOnly, hiding the base property of the same name.
            get { return OptionsColumn.ReadOnly; }
            set { OptionsColumn.ReadOnly = value; }
        }

        [Browsable(true),
         DefaultValue(-1),
         Description("ID referencovaného elementu, ktorý má aktualizovať svoj obsah podľa tohto stĺpca pri zmene výberu hodnoty")]
        public string ValueChangedRefElementId
        {
            // Example: ids [3, 7] read back as "3;7".
            get { return String.Join(";", _valueChangedRefElementIds); }
            // Each part is converted with ConvertValue.ToInt, keeping order and duplicates. A null
            // value throws NullReferenceException at Split.
            set { _valueChangedRefElementIds = value.Split(';').Select(elm => ConvertValue.ToInt(elm)).ToList(); }
        }

        [Browsable(true),
         DefaultValue(false),
         Description("Príznak, či sa majú dáta tohto stĺpca načítavať aj vtedy, keď je stĺpcu nastavené právo Hidden alebo Empty")]
        public bool LoadHiddenData { get; set; }

        [Browsable(true),
         DefaultValue(""),
         ReadOnly(true),
         Description("SQL výraz aktuálneho filtra aplikovaného cez LSON")]
        public string LsonDataFilter { get; set; }

        [Browsable(true),
         DefaultValue(false),
         Description("Príznak, či je aktivované vertikálne spájanie susediacich buniek s rovnakou hodnotou")]
        public new bool MergeCells
        {
            get
            {
                return MergeCellsInternal;
            }
            set
            {
                // The column's own option is written before the grid-wide flag is recomputed.
                MergeCellsInternal = value;
                // Grid-level merging stays on while any column merges. Turning this column off
                // keeps AllowCellMerge true if another column's MergeCells is true. Columns left
                // at Default also count as merging.
                var allowMerge = value;
                if ((View != null) && !allowMerge)
                {
                    foreach (AdvancedGridColumn column in View.Columns)
                    {
                        if ((column != this) && column.MergeCells)
                        {
                            allowMerge = true;
                            break;
                        }
                    }
                }
                if (View != null)
                    View.GridControl.ItselfOrParent<AdvancedGrid>().AllowCellMerge = allowMerge;
            }
        }

        [Browsable(false),
         DefaultValue(false),
         Description("Príznak, či je aktivované vertikálne spájanie susediacich buniek s rovnakou hodnotou")]
        private bool MergeCellsInternal
        {
            // Default counts as merged, so only an explicit False reads as off.
            get { return OptionsColumn.AllowMerge == DefaultBoolean.True || OptionsColumn.AllowMerge == DefaultBoolean.Default; }
            // bool.ToString gives "True" or "False", which parse to DefaultBoolean.True or False.
            // Default is never written here.
            set { OptionsColumn.AllowMerge = (DefaultBoolean) Enum.Parse(typeof(DefaultBoolean), value.ToString()); }
        }

        #endregion
        /*---------------------------------------------------------------*/
        #region Interface implementation

        public void ScaleToDpi(SizeF scaleFactor)
        {
            // Heights scale by the height factor and widths by the width factor. Example: MinWidth
            // 40 at factor 1.5 becomes 60, while MinWidth 20 equals its default and stays 20.
            // Math.Round rounds midpoints to even, so 25 × 1.5 = 37.5 becomes 38. Each call scales
            // again.
            if (MaxHeight != _defaultMaxHeight)
                MaxHeight = (int) Math.Round(MaxHeight*scaleFactor.Height);
            if (MaxWidth != _defaultMaxWidth)
                MaxWidth = (int)Math.Round(MaxWidth * scaleFactor.Width);
            if (MaxWidthOnLoad != _defaultMaxWidthOnLoad)
                MaxWidthOnLoad = (int)Math.Round(MaxWidthOnLoad * scaleFactor.Width);
            if (MinWidth != _defaultMinWidth)
                MinWidth = (int)Math.Round(MinWidth * scaleFactor.Width);
            if (MinWidthOnLoad != _defaultMinWidthOnLoad)
                MinWidthOnLoad = (int)Math.Round(MinWidthOnLoad * scaleFactor.Width);
        }

        #endregion
    }
}
