/*
 * Wraps a DevExpress search lookup editor so that its dropdown is a styled grid view fed from a
 * BindingSource over a DataTable, with ValueMember mapping EditValue to a row. Setting DataSource
 * keeps the current selection, raises DataSourceChanged and sets two flags. The Popup handler
 * reads those flags on the next dropdown to best-fit columns and recheck auto column width. Column
 * width, position and insert changes all go through one width check, which turns ColumnAutoWidth
 * on only while the visible columns plus the vertical scrollbar are narrower than the grid. Clicks
 * in the popup grid are hit-tested and raised again later through BeginInvoke as header, row or
 * empty-space events.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.Data.Helpers;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

using nsCommon;
using nsCommon.WinMsg;
using nsCommon.MDI.Threads;

using nsInterfaces;
using nsEnums;

namespace nsComponents
{
    /// <summary>
    /// Besides the base editor's behaviour, it exposes the column, access-rights, data-state and
    /// popup interfaces, mostly through the properties below.
    /// </summary>
    public class AdvancedComboBox : DevExpress.XtraEditors.SearchLookUpEdit, IColumnCollection, ICustomComponent, IAccessRights, IData, IPopupControl
    {
        /// <summary>
        /// Raised for a click on a popup column header. The column is passed through an "as" cast,
        /// so a column of another type arrives as null.
        /// </summary>
        public delegate void ComboBoxPopupColumnHeaderClickHandler(AdvancedComboBox sender, EventArgs e, AdvancedGridColumn comboBoxPopupGridColumn);
        public event ComboBoxPopupColumnHeaderClickHandler PopupColumnHeaderClick;

        /// <summary>
        /// Raised only when the clicked row handle resolves to a DataRow, so the dataRow argument
        /// is never null.
        /// </summary>
        public delegate void ComboBoxPopupRowClickHandler(AdvancedComboBox sender, EventArgs e, int rowHandle, DataRow dataRow);
        public event ComboBoxPopupRowClickHandler PopupRowClick;

        public delegate void ComboBoxPopupEmptySpaceClickHandler(AdvancedComboBox sender, EventArgs e);
        public event ComboBoxPopupEmptySpaceClickHandler PopupEmptySpaceClick;

        /// <summary>
        /// Reload() only raises this event. A subscriber must refill DataSource, because the
        /// control loads no data itself.
        /// </summary>
        public delegate void ReloadRequestHandler(AdvancedComboBox sender);
        public event ReloadRequestHandler ReloadRequest;

        /// <summary>
        /// Raised on each EditValueChanged, with the combo box as sender and empty EventArgs.
        /// </summary>
        public event EventHandler SelectedValueChanged;
        public event EventHandler DataSourceChanged;

        /// <summary>
        /// DropDown is raised inside the Popup handler while view updates are suspended and before
        /// the filter row and column widths are adjusted, so a handler can still change the data
        /// they depend on.
        /// </summary>
        public event EventHandler DropDown;
        public event EventHandler DropDownClosed;
            
        /// <summary>
        /// Replaces the default popup view. The width logic, BeginUpdate and EndUpdate all act on
        /// this instance.
        /// </summary>
        private AdvancedComboBoxView _comboBoxViewMain;

        /// <summary>
        /// Set by the DataSource setter when a table arrives, consumed and cleared by the next
        /// popup.
        /// </summary>
        private bool _forceBestFitOnPopup = false;
        private bool _forceAutoColumnWidthRefreshOnPopup = false;

        /// <summary>
        /// Held in a field so that its MessageReceived subscription lasts as long as the control.
        /// </summary>
        private MessageInterceptor _msgInterceptor;

        /// <summary>
        /// The order matters. The view is swapped in before InitializeComponent so that the styling
        /// there lands on the new view. AutoFilterRowAppearance is created first because
        /// InitializeComponent sets its colours. Any failure is rethrown with only the inner
        /// message kept.
        /// </summary>
        public AdvancedComboBox()
        {
            try
            {
                // Built on the GridControl of the default view, because the inherited View has no
                // public setter for a new grid; Properties.View is replaced just below.
                _comboBoxViewMain = new AdvancedComboBoxView((base.Properties.View as GridView).GridControl);    // zdedena vlastnost ma privatny set accessor...
                // Limits BestFitColumns to measuring at most 1000 rows.
                _comboBoxViewMain.BestFitMaxRowCount = 1000;

                base.Properties.View = _comboBoxViewMain;

                AutoFilterRowAppearance = new DevExpress.Utils.AppearanceObject();
                AutoFilterRowVisibility = AdvancedControlComponentVisibility.ALWAYS;
                AutoPopupOnNewRecord = false;

                InitializeComponent();

                MDIx.MainGuiThreadSafeExecution(delegate
                {
                    _comboBoxViewMain.ColumnWidthChanged += new ColumnEventHandler(_comboBoxViewMain_ColumnWidthChanged);
                    _comboBoxViewMain.ColumnPositionChanged += new EventHandler(_comboBoxViewMain_ColumnPositionChanged);

                    AdvancedColumns.ColumnInsert += new AdvancedGridColumnCollection.ColumnInsertHandler(AdvancedColumns_ColumnInsert);

                    this.Disposed += new EventHandler(AdvancedComboBox_Disposed);
                    this.EditValueChanged += new EventHandler(AdvancedComboBox_EditValueChanged);
                });

                // The default error text is the control's Name as it stands at this point in
                // construction.
                DataErrorMessage = Name;

                MDIx.MainGuiThreadSafeExecution(delegate
                {
                    _msgInterceptor = new MessageInterceptor(this);
                    _msgInterceptor.MessageReceived += new MessageInterceptor.MessageReceivedHandler(GuiElementMessageInterceptor_MessageReceived);
                });
            }
            catch(Exception exc) { throw new Exception("Chyba pri inicializácii ComboBoxu s vyhľadávaním\n\n" + exc.Message); }
        }
#region Interface section

        public void Reload()
        {
            if (ReloadRequest != null)
                ReloadRequest(this);
        }
        /// <summary>
        /// Raises ReloadRequest synchronously and then sets the key, so the key is looked up in the
        /// refreshed data. With no subscriber it only sets the value.
        /// </summary>
        public void Reload(object recordKeyValueToSelect)       // toto znamena obnovit udaje v comboboxe a urobit znovu vyber hodnoty
        {
            try
            {
                Reload();
                SelectedValue = recordKeyValueToSelect;
            }
            catch (Exception exc) { throw new Exception("Chyba pri obnove dát so zadanou hodnotou kľúča záznamu\n\n" + exc.Message); }
        }

        /// <summary>
        /// Returns null when there is no selected row. An unknown column name makes the DataRow
        /// indexer throw, and that error is rethrown with the column name added.
        /// </summary>
        public object SelectedRowValueInColumn(string dataColumnName)
        {
            try
            {
                DataRow selectedRow = SelectedRow;

                return selectedRow != null ? selectedRow[dataColumnName] : null;
            }
            catch (Exception exc) { throw new Exception("Chyba pri získavaní hodnoty v stĺpci " + dataColumnName + " zvoleného riadku comboboxu\n\n" + exc.Message); }
        }

        /// <summary>
        /// Calls must be paired with EndUpdate. Each internal use pairs them in try/finally so that
        /// a throwing step cannot leave the view frozen.
        /// </summary>
        public void BeginUpdate()
        {
            _comboBoxViewMain.BeginUpdate();
        }
        public void EndUpdate()
        {
            _comboBoxViewMain.EndUpdate();
        }
#endregion
#region Popup form looks and filters

        #region Form opening and displaying

        /// <summary>
        /// Holding Ctrl while the popup is requested cancels it.
        /// </summary>
        private void AdvancedComboBox_QueryPopUp(object sender, CancelEventArgs e)
        {
            try
            {
                if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                    e.Cancel = true;
            }
            catch (Exception exc) { throw new Exception("Chyba pri určovaní, či sa má zobraziť rozbaľovacie rolo objektu AdvancedComboBox\n\n" + exc.Message); }
        }
        /// <summary>
        /// Suspends the view, raises DropDown, decides whether to show the filter row, hooks
        /// resizing, then runs any pending best fit, width refresh and popup filter before resuming
        /// drawing in finally.
        /// </summary>
        private void AdvancedComboBox_Popup(object sender, EventArgs e)         // toto troska dlhsie trva
        {
            try
            {
                MDIx.MainGuiThreadSafeExecution(delegate
                {
                    BeginUpdate();
                });

                try
                {
                    if (DropDown != null)
                        DropDown(this, e);

                    // The filter row is shown only for ONE_COLUMN or ALWAYS and only when the
                    // vertical scrollbar is visible. A short list that fits without scrolling gets
                    // no filter row. ScrollInfo is read by name through DynamicObject.
                    base.Properties.View.OptionsView.ShowAutoFilterRow = (AutoFilterRowVisibility == AdvancedControlComponentVisibility.ONE_COLUMN || AutoFilterRowVisibility == AdvancedControlComponentVisibility.ALWAYS)
                                                                        && DynamicObject.GetPropertyValue<DevExpress.XtraGrid.Scrolling.ScrollInfo>(base.Properties.View, "ScrollInfo").VScrollVisible; // preto, lebo tato vlastnost skryva ale aj prazdny riadok pri zadavani udaja

                    MDIx.MainGuiThreadSafeExecution(delegate
                    {
                        // Detaching before attaching leaves one subscription on the popup form
                        // however many times the dropdown opens.
                        PopupForm.SizeChanged -= new EventHandler(_comboBoxGrid_SizeChanged);
                        PopupForm.SizeChanged += new EventHandler(_comboBoxGrid_SizeChanged);
                    });

                    // Runs once after each data source assignment, and only if
                    // AutoCalculateColumnBestFitOnReload was true at that time.
                    if (_forceBestFitOnPopup)
                    {
                        base.Properties.View.BestFitColumns();           // toto je tu z toho pociny, ze najskor moze ist bestfit nad grid stlpcami v miniformulari a az potom sa v miniformulari uda zobrazit SLVE
                        _forceBestFitOnPopup = false;
                    }

                    // Set on every non-null data source, so the width check and the collection's
                    // width restrictions run again on the first popup after new data.
                    if (_forceAutoColumnWidthRefreshOnPopup)
                    {
                        _comboBoxGrid_SizeChanged(this, new EventArgs());
                        AdvancedColumns.ApplyRestrictionsForWidthOnLoad();     // tu je to hlavne kvoli zobrazeniu skrolovacej listy - akoze je zapnuty ColumnAutoWidth a skonci to uplne inymi stlpcami ako som zadal
                        _forceAutoColumnWidthRefreshOnPopup = false;
                    }

                    // Applied on every popup when set, so the preset filter replaces whatever
                    // filter was active when the popup last closed.
                    if (!FilterExpressionOnPopup.IsNullOrEmpty())
                        _comboBoxViewMain.ActiveFilterString = FilterExpressionOnPopup;
                }
                finally
                {
                    MDIx.MainGuiThreadSafeExecution(delegate
                    {
                        EndUpdate();
                    });
                }
            }
            catch (Exception exc) { throw new Exception("Chyba pri zobrazovaní rozbaľovacieho rola\n\n" + exc.Message); }
        }
        /// <summary>
        /// DropDownClosed is raised before the base class handles the close.
        /// </summary>
        protected override void OnPopupClosed(PopupCloseMode closeMode)
        {
            if (DropDownClosed != null)
                DropDownClosed(this, new EventArgs());

            base.OnPopupClosed(closeMode);
        }

        #endregion
        #region Popup form grid events

        /// <summary>
        /// Hit-tests the mouse position. Each event is posted with BeginInvoke so its handler runs
        /// after the grid has finished processing the click.
        /// </summary>
        private void AdvancedComboBoxView_Click(object sender, EventArgs e)
        {
            try
            {
                GridHitInfo hitInfo = base.Properties.View.CalcHitInfo((e as MouseEventArgs).Location);

                if (hitInfo.InColumn && PopupColumnHeaderClick != null)
                    BeginInvoke(new MethodInvoker(delegate
                    {
                        PopupColumnHeaderClick(this, e, hitInfo.Column as AdvancedGridColumn);
                    }));

                if (hitInfo.InRow || hitInfo.InRowCell)
                    if (PopupRowClick != null)
                    {
                        // Non-data handles, such as the auto-filter row, give no DataRow, and then
                        // no row event is raised.
                        DataRow dataRow = (base.Properties.View as ColumnView).GetDataRow(hitInfo.RowHandle);

                        if (dataRow != null)
                            BeginInvoke(new MethodInvoker(delegate
                            {
                                PopupRowClick(this, e, hitInfo.RowHandle, dataRow);
                            }));
                    }

                // Counts as empty space only when the hit is on an empty row and in none of the
                // header, panel, group or row areas.
                if (hitInfo.HitTest == GridHitTest.EmptyRow && !hitInfo.InColumn && !hitInfo.InColumnPanel && !hitInfo.InFilterPanel && !hitInfo.InGroupColumn && !hitInfo.InGroupPanel && !hitInfo.InRow
                    && !hitInfo.InRowCell && PopupEmptySpaceClick != null)
                    BeginInvoke(new MethodInvoker(delegate
                    {
                        PopupEmptySpaceClick(this, e);
                    }));
            }
            catch (Exception exc) { throw new Exception("Chyba pri spracovávaní kliknutia na grid\n\n" + exc.Message); }
        }
        /// <summary>
        /// Gives the auto-filter row AutoFilterRowAppearance. HighPriority lets it override the
        /// even, odd and focused row colours set in InitializeComponent.
        /// </summary>
        private void AdvancedComboBoxView_RowStyle(object sender, RowStyleEventArgs e)
        {
            if (e.RowHandle == GridControl.AutoFilterRowHandle)
            {
                e.Appearance.AssignInternal(this.AutoFilterRowAppearance);
                e.HighPriority = true;
            }
        }

        /// <summary>
        /// Sums the visible column widths and compares them with the grid's client width. Example:
        /// columns of 120 and 80 with a 17-pixel scrollbar give 217. With a client width of 300,
        /// auto width goes on and the columns stretch. With 210 it goes off and the grid scrolls
        /// horizontally. A sum of zero changes nothing, and the flag is written only when it
        /// differs.
        /// </summary>
        private void _comboBoxGrid_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                int columnSummaryWidth = 0;

                if (Disposing)
                    return;

                // do _columnSummaryWidth sa nasumuju sirky viditelnych stlpcov 
                // toto sa robi len preto, lebo on zapne ColumnAutoWidth len vtedy, ked set berie VisibleColumns.Count
                foreach (AdvancedGridColumn column in Columns)
                    if (column.Visible)
                        columnSummaryWidth += column.Width;

                if (columnSummaryWidth > 0)     // toto je tu, lebo v tom priped je co SPRAVIT
                {
                    DevExpress.XtraGrid.Scrolling.ScrollInfo si = DynamicObject.GetPropertyValue<DevExpress.XtraGrid.Scrolling.ScrollInfo>(_comboBoxViewMain, "ScrollInfo");

                    int vScrollWidth = si.VScrollVisible ? si.VScrollRect.Width : 0;

                    if (columnSummaryWidth + vScrollWidth < base.Properties.View.GridControl.ClientSize.Width)
                    {
                        if (!ColumnAutoWidth)
                            ColumnAutoWidth = true;
                    }
                    else if (ColumnAutoWidth)
                        ColumnAutoWidth = false;
                }
            }
            catch (Exception exc) { throw new Exception("Chyba pri nastavovaní automatickej šírky stĺpcov gridu pri jeho zmene veľkosti\n\n" + exc.Message); }
        }
        /// <summary>
        /// Skipped while disposing, since the view may already be torn down.
        /// </summary>
        private void _comboBoxViewMain_ColumnWidthChanged(object sender, ColumnEventArgs e)
        {
            if (!Disposing)
                _comboBoxGrid_SizeChanged(sender, e);
        }
        /// <summary>
        /// Position changes reuse the width check because moving a column can change which columns
        /// are visible.
        /// </summary>
        private void _comboBoxViewMain_ColumnPositionChanged(object sender, EventArgs e)
        {
            _comboBoxViewMain_ColumnWidthChanged(sender, new ColumnEventArgs((AdvancedGridColumn)sender));
        }
        /// <summary>
        /// A newly inserted column changes the visible width sum, so the same check runs.
        /// </summary>
        private void AdvancedColumns_ColumnInsert(AdvancedGridColumn gridColumn, int index)
        {
            _comboBoxViewMain_ColumnWidthChanged(gridColumn, new ColumnEventArgs(gridColumn));
        }

        #endregion
        #region Grid messages interception

        /// <summary>
        /// Hands every intercepted message to ComponentServices, together with this control.
        /// </summary>
        public void GuiElementMessageInterceptor_MessageReceived(MessageInterceptor sender, Control spiedControl, ref Message message)
        {
            ComponentServices.GuiElementMessageInterceptor_MessageReceived(this, sender, spiedControl, ref message);
        }

        #endregion
#endregion
        /// <summary>
        /// Clears DataSource through the setter, which also empties the outgoing BindingSource's
        /// DataSource.
        /// </summary>
        public virtual void AdvancedComboBox_Disposed(object sender, EventArgs e)
        {
            try 
            {
                if (DataSource != null)
                    DataSource = null;
            }
            catch (Exception exc) { throw new Exception("Chyba pri uvoľňovaní pamäte gridu\n\n" + exc.Message); }
        }

        protected virtual void AdvancedComboBox_EditValueChanged(object sender, EventArgs e)
        {
            if (SelectedValueChanged != null)
                SelectedValueChanged(this, new EventArgs());
        }

#region Common control properties

        /// <summary>
        /// Read-only state is stored on the editor's Properties through ComponentServices, in both
        /// directions.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Príznak, či je možné v GUI-elemente meniť dáta")]
        public virtual bool ReadOnly
        { 
            set { ComponentServices.SetReadOnly(base.Properties, value); }
            get { return ComponentServices.IsReadOnly(base.Properties); }
        }

        /// <summary>
        /// Copied into the auto-filter row style on each RowStyle call. Changes show at the next
        /// repaint.
        /// </summary>
        public DevExpress.Utils.AppearanceObject AutoFilterRowAppearance { get; set; }

#endregion
#region SearchLookUpEdit property delegation

        /// <summary>
        /// Stored lowercased, so the getter returns "id" after "ID" is set. SelectedRow and
        /// SelectTheOnlyOneRow both use this stored form.
        /// </summary>
        public string ValueMember {

            get { return base.Properties.ValueMember; }
            set 
            {
                try { base.Properties.ValueMember = value.ToLower(); }      // toto je dolezite protagonizovat, aby potom isiel correct Select na DataTable
                catch (Exception exc) { throw new Exception("Chyba pri nastavovaní hodnoty ValueMember\n\n" + exc.Message); }
            }
        }
        /// <summary>
        /// When no columns exist, this adds one visible text column bound to the display field. If
        /// the only column is that placeholder (caption "Zvoľte hodnotu"), it is removed first and
        /// rebuilt for the new field. Columns added otherwise are left alone, and no placeholder is
        /// added next to them.
        /// </summary>
        public string DisplayMember {

            get { return base.Properties.DisplayMember; }
            set 
            {
                try
                {
                    if (Columns.Count == 1 && Columns[0].Caption == "Zvoľte hodnotu")
                        Columns.Clear();

                    if (Columns.Count == 0)     // aby sa v miniformulari nic kvoli tomu nerozopalo
                    {
                        AdvancedComboBoxTextColumn comboBoxTextColumn = new AdvancedComboBoxTextColumn();

                        comboBoxTextColumn.Name = "Zvoľte hodnotu";      // MUSI sa to tak volat, nech sa to pred filtrovanim schova
                        comboBoxTextColumn.Caption = "Zvoľte hodnotu";   // aby to malo nadpis miniformulara
                        comboBoxTextColumn.FieldName = value.ToLower();
                        comboBoxTextColumn.Visible = true;
                        comboBoxTextColumn.VisibleIndex = 0;        // toto je tu kvoli tomu, aby to z toho neparilo pri testovani

                        Columns.Add(comboBoxTextColumn);
                    }

                    base.Properties.DisplayMember = value.ToLower();
                }
                catch (Exception exc) { throw new Exception("Chyba pri nastavovaní hodnoty DisplayMember\n\n" + exc.Message); }
            }
        }

        /// <summary>
        /// Suspends the view, swaps the source while keeping the selected key, raises
        /// DataSourceChanged, and sets the popup refresh flags for non-null values.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BindingSource DataSource
        {
            set 
            {
                try 
                {
                    MDIx.MainGuiThreadSafeExecution(delegate
                    {
                        BeginUpdate();
                    });

                    try
                    {
                        object selectedValue = SelectedValue;       // toto tu robim, aby sa neprestavoval edittext
                        // True when a different BindingSource instance is assigned, including null
                        // replacing a source or a source replacing null.
                        bool dataSourceChanged = DataSource != value || value != null && DataSource != null && DataSource.DataSource != value.DataSource;       // takto je DataSourceChanged event pri zmene 

                        // Passes both the old and the new source to AdvancedGridServices before
                        // the switch, while the current table is still reachable through
                        // DataSourceTable.
                        if (value != null)
                            AdvancedGridServices.SetDataSourceSorting(value, DataSource, DataSourceTable);

                        // Assigning null also detaches the old BindingSource from its table.
                        if (value == null && DataSource != null)
                            DataSource.DataSource = null;

                        base.Properties.DataSource = value;

                        if (dataSourceChanged && DataSourceChanged != null)
                            DataSourceChanged(this, new EventArgs());

                        // Assigning null restores no selection and sets no flags.
                        if (value != null)   // prvotny null sa tu nezaujima
                        {
                            if (selectedValue != null)
                                SelectedValue = selectedValue;

                            _forceAutoColumnWidthRefreshOnPopup = true;     // aby mohlo zafungovat v obidvoch pripadoch: I.- AutoColumnWidth ostava zapnuty, no BestFit nie; II.- BestFit je zapnuty bez AutoColumnWidth, ale opat sa AutoColumnWidth zapne po naplneni dataSource

                            if (AutoCalculateColumnBestFitOnReload)
                                _forceBestFitOnPopup = true;
                        }
                    }
                    finally
                    {
                        MDIx.MainGuiThreadSafeExecution(delegate
                        {
                            EndUpdate();
                        });
                    }
                }       
                catch (Exception exc) { throw new Exception("Chyba pri nastavovaní dátového zdroja\n\n" + exc.Message); }
            }
            get { return base.Properties.DataSource as BindingSource; }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataTable DataSourceTable
        {
            // Null unless the BindingSource wraps a DataTable.
            get { return DataSource != null ? DataSource.DataSource as DataTable : null; }
            // Each assignment wraps the table in a new BindingSource, so the instance check in
            // DataSource always reports a change and DataSourceChanged fires if it has
            // subscribers.
            set { BindingSource bindingSource = new BindingSource(); bindingSource.DataSource = value; DataSource = bindingSource; }
        }

        /// <summary>
        /// An alias of EditValue. Setting it raises EditValueChanged and through it
        /// SelectedValueChanged.
        /// </summary>
        public object SelectedValue
        {
            get { return EditValue; }
            set { EditValue = value; }
        }
        [Browsable(false)]
        public DataRow SelectedRow
        {
            get 
            {
                // Returns null when there is no table or no value. Example: ValueMember "id" with
                // EditValue 5 gives the filter "id = 5", and "O'Neil" in a column "code" gives
                // "code = 'O''Neil'".
                if (DataSourceTable != null && EditValue != null)
                {
                    // The key is inserted into the filter as a literal formatted for its type.
                    // If several rows match, the first is returned.
                    DataRow[] row = DataSourceTable.Select(ValueMember + " = " + FormatFilterValue(EditValue));
                    
                    return row.Length > 0 ? row[0] : null;
                }
                else
                    return null;
            }
        }

#endregion

        /// <summary>
        /// Builds a DataTable filter literal. Strings and chars are quoted with inner apostrophes
        /// doubled, DateTime goes between # signs in invariant month/day/year form, and anything
        /// else uses invariant formatting, so 2.5 becomes "2.5" whatever the current culture is.
        /// </summary>
        private static string FormatFilterValue(object value)
        {
            if (value is string || value is char)
                return "'" + value.ToString().Replace("'", "''") + "'";
            if (value is DateTime)
                return "#" + ((DateTime)value).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Acts only when the table has exactly one row. With zero or several rows the selection is
        /// left unchanged.
        /// </summary>
        public void SelectTheOnlyOneRow()
        {
            if (DataSourceTable != null && DataSourceTable.Rows != null && DataSourceTable.Rows.Count == 1)
            {
                SelectedValue = DataSourceTable.Rows[0][ValueMember];
            }
        }

        /// <summary>
        /// Both properties return the view's column collection. Because of the "as" cast, the
        /// result is null if that collection is not an AdvancedComboBoxColumnCollection.
        /// </summary>
        public GridColumnCollection Columns { get { return AdvancedColumns; } }
        public AdvancedComboBoxColumnCollection AdvancedColumns { get { return (base.Properties.View as GridView).Columns as AdvancedComboBoxColumnCollection; } }      

        /// <summary>
        /// InitializeComponent sets this to true, matching the DefaultValue attribute.
        /// </summary>
        [DefaultValue(true)]
        public bool AutoCalculateColumnBestFitOnReload { get; set; }



        /// <summary>
        /// Only ONE_COLUMN and ALWAYS allow the filter row, and then only while the list scrolls.
        /// </summary>
        [DefaultValue(AdvancedControlComponentVisibility.ALWAYS)]
        public AdvancedControlComponentVisibility AutoFilterRowVisibility { get; set; }       // toto je tak zle pocenene, preto v ostatnych komponentoch generalizovane
        /// <summary>
        /// Private proxy to the main view's option, written only by the width check.
        /// </summary>
        [DefaultValue(false)]
        private bool ColumnAutoWidth { get { return _comboBoxViewMain.OptionsView.ColumnAutoWidth; } set { _comboBoxViewMain.OptionsView.ColumnAutoWidth = value; } }

        /// <summary>
        /// Row formatting rules are converted to and from text by AdvancedGridServices. The getter
        /// also passes the grid font.
        /// </summary>
        [DefaultValue("")]
        public string RowStyleConditions
        {
            set { AdvancedGridServices.SetRowStyleConditions(base.Properties.View.FormatConditions, value); }
            get { return AdvancedGridServices.GetRowStyleConditions(base.Properties.View.FormatConditions, _comboBoxViewMain.GridControl.Font); }
        }

        /// <summary>
        /// -1 is ignored, and the other dimension is kept when one is set.
        /// </summary>
        public int PopUpWidth
        {
            get { return base.Properties.PopupFormSize.Width; }
            set { if (value != -1) base.Properties.PopupFormSize = new Size(value, base.Properties.PopupFormSize.Height); }
        }
        public int PopUpHeight
        {
            get { return base.Properties.PopupFormSize.Height; }
            set { if (value != -1) base.Properties.PopupFormSize = new Size(base.Properties.PopupFormSize.Width, value); }
        }

#region Properties for automated forms processing

        /// <summary>
        /// Used by the automated forms processing; this class itself never reads it.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(true)]
        [Description("Príznak, či sa má automaticky zobraziť vyskakovacie okno pri zobrazení nového záznamu v okne")]
        public bool AutoPopupOnNewRecord { get; set; }

        /// <summary>
        /// A DevExpress filter string applied as the active filter on every popup. An empty or null
        /// value leaves the filter alone.
        /// </summary>
        [DefaultValue("")]
        [Browsable(true)]
        [Description("DevExpress výraz filtra aktivovaného pri zobrazení popup okna")]
        public string FilterExpressionOnPopup { get; set; }

#endregion

        [Browsable(false)]
        [DefaultValue(false)]
        public virtual bool DataInitialized { get; set; }
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Príznak, či má používateľ povinnosť zadať dáta v danej komponente")]
        public virtual bool DataRequired { get; set; }

        /// <summary>
        /// Derived on each read from SelectedValue through ComponentServices. HasDataValue unwraps
        /// it.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public virtual bool? DataDefined { get { return ComponentServices.HasComboBoxDataDefined(SelectedValue); } }
        [Browsable(true)]
        [DefaultValue("")]
        [Description("Identifikácia GUI-elementu alebo správa, zobrazovaná pri nevalidných dátach položky")]
        public virtual string DataErrorMessage { get; set; }

        [DefaultValue(false)]
        [Browsable(false)]
        public bool HasDataValue { get { return DataDefined.Value; } }

#region VS generated stuff

        /// <summary>
        /// Styles the popup grid, turns off automatic column creation so only explicitly added
        /// columns appear, and attaches the popup and grid handlers. It relies on
        /// AutoFilterRowAppearance already existing.
        /// </summary>
        private void InitializeComponent()          // Hlavne rozdiely od LookUpEdit-u su vo vzhlade rola
        {

            this.Properties.View.Appearance.EvenRow.BackColor = Color.FromArgb(230, 245, 255);
            this.Properties.View.Appearance.EvenRow.BackColor2 = Color.White;                       // toto tu je, lebo sekce zda by zoradovali inak
            this.Properties.View.Appearance.EvenRow.Options.UseBackColor = true;
            this.Properties.View.Appearance.FocusedRow.BackColor = Color.Yellow;
            this.Properties.View.Appearance.FocusedRow.BackColor2 = Color.White;
            this.Properties.View.Appearance.FocusedRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            this.Properties.View.Appearance.FocusedRow.Options.UseBackColor = true;
            this.Properties.View.Appearance.HideSelectionRow.BackColor = Color.FromArgb(255, 255, 150);    // toto sa ukaze pri nahlade pod menu (ukaze sa to, ked sa w-comboboxu kliklo na grid, pohlo sa na vrchol riadku a pod to zas na grid klo)
            this.Properties.View.Appearance.HideSelectionRow.BackColor2 = Color.White;
            this.Properties.View.Appearance.HideSelectionRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            this.Properties.View.Appearance.HideSelectionRow.Options.UseBackColor = true;
            this.Properties.View.Appearance.OddRow.BackColor = Color.FromArgb(220, 235, 255);
            this.Properties.View.Appearance.OddRow.BackColor2 = Color.FromArgb(250, 255, 255);     // aj to je tu, lebo zda by zoradovali inak
            this.Properties.View.Appearance.OddRow.Options.UseBackColor = true;
            this.Properties.View.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.Properties.View.OptionsView.EnableAppearanceEvenRow = true;
            this.Properties.View.OptionsView.EnableAppearanceOddRow = true;
            
            this.Properties.View.OptionsView.HeaderFilterButtonShowMode = DevExpress.XtraEditors.Controls.FilterButtonShowMode.Button;
            this.Properties.View.OptionsView.ShowAutoFilterRow = false;
            this.Properties.View.OptionsView.ShowGroupPanel = false;
            this.Properties.View.OptionsView.ShowIndicator = false;
            this.Properties.View.OptionsView.ColumnAutoWidth = true;
            this.Properties.View.OptionsBehavior.AutoPopulateColumns = false;

            this.Properties.ButtonsStyle = BorderStyles.Office2003;
            this.Properties.NullValuePromptShowForEmptyValue = false;
            this.Properties.ShowAddNewButton = false;
            this.Properties.ShowClearButton = false;

            this.Properties.ShowFooter = true;      //  <== toto tu je, lebo ak by sa to davalo na vyskakovacom okne, nedari sa to :-/

            AutoCalculateColumnBestFitOnReload = true;




            this.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.AdvancedComboBox_QueryPopUp);
            this.Popup += new System.EventHandler(this.AdvancedComboBox_Popup);

            this.Properties.View.Click += new System.EventHandler(this.AdvancedComboBoxView_Click);
            this.Properties.View.RowStyle += new RowStyleEventHandler(AdvancedComboBoxView_RowStyle);



            AutoFilterRowAppearance.BackColor = Color.FromArgb(190, 255, 190);
            AutoFilterRowAppearance.BackColor2 = Color.White;
            AutoFilterRowAppearance.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            AutoFilterRowAppearance.Options.UseBackColor = true;
        }

#endregion
    }
}
