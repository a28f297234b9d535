/*
 * Wraps the DevExpress-based AdvancedComboBox in a button strip and ties the buttons' state to the
 * selection. AdvancedComboBoxView builds an AdvancedComboBoxColumnCollection, and that collection
 * makes each column it creates itself an AdvancedComboBoxTextColumn. AdvancedComboBoxWithButtons
 * subscribes to the inner combo box's events in its constructor. It re-raises the popup, reload
 * and drop-down-closed events under its own name, and recomputes whether the edit buttons are
 * blocked whenever the selection, data source or drop-down state changes. A private flag shared by
 * the drop-down handlers keeps the buttons blocked while the popup is open, and most properties
 * pass straight through to the inner combo box.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using nsCommon.WinMsg;
using nsCommon.MDI.Threads;
using nsEnums;
using System.Data;
using nsInterfaces;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.Utils;
using nsCommon;

namespace nsComponents
{
    //=====================================================================
    /// <summary>Advanced Combobox ColumnCollection</summary>
    public class AdvancedComboBoxColumnCollection : AdvancedGridColumnCollection
    {
        public AdvancedComboBoxColumnCollection(AdvancedComboBoxView view) : base(view) { }

        /// <summary>
        /// Factory override: whenever the collection builds a column itself, it builds an
        /// AdvancedComboBoxTextColumn instead of a plain GridColumn.
        /// </summary>
        protected override GridColumn CreateColumn()
        {
            return new AdvancedComboBoxTextColumn();
        }
    }

    //=====================================================================
    /// <summary>Advanced Combobox View</summary>
    public class AdvancedComboBoxView : AdvancedGridView
    {
        /// <summary>
        /// Chains to the grid-control constructor with null, so the view starts with no grid
        /// control attached.
        /// </summary>
        public AdvancedComboBoxView() : this(null) { }
        public AdvancedComboBoxView(GridControl gridControl) : base(gridControl) { }     

        /// <summary>
        /// Called by the base view to build its column collection; returning the typed collection
        /// here is what lets the Columns property below cast successfully.
        /// </summary>
        protected override GridColumnCollection CreateColumnCollection()
        {
            return new AdvancedComboBoxColumnCollection(this);
        }

        /// <summary>
        /// Hides the base Columns with the typed collection; the as-cast yields null if the base
        /// collection is of any other type.
        /// </summary>
        public new AdvancedComboBoxColumnCollection Columns { get { return base.Columns as AdvancedComboBoxColumnCollection; } }
    }

    //=====================================================================
    /// <summary>Combobox with buttons</summary>
    public class AdvancedComboBoxWithButtons : ControlWithButtons<AdvancedComboBox>, ICustomComponent, IAccessRights, IData, IMultipleComponent, ICustomDpiHandling, IColumnCollection, IPopupControl
    {
        /// <summary>
        /// Creates the designer container first, then subscribes to the inner combo box's events.
        /// </summary>
        public AdvancedComboBoxWithButtons()
        {
            InitializeComponent();
            InitializeHandlers();
        }

        /// <summary>
        /// Attaches each forwarding and state handler to the inner combo box, plus the wrapper's
        /// own Disposed handler, inside a delegate passed to MDIx.MainGuiThreadSafeExecution. It is
        /// virtual, so a subclass can extend the wiring; an override that skips the base call
        /// leaves the button blocking never recomputed, because only these handlers update it.
        /// </summary>
        protected virtual void InitializeHandlers()
        {
            MDIx.MainGuiThreadSafeExecution(delegate()
            {                
                ComboBox.PopupColumnHeaderClick += new AdvancedComboBox.ComboBoxPopupColumnHeaderClickHandler(ComboBox_PopupColumnHeaderClick);

                ComboBox.PopupRowClick += new AdvancedComboBox.ComboBoxPopupRowClickHandler(ComboBox_PopupRowClick);

                ComboBox.PopupEmptySpaceClick += new AdvancedComboBox.ComboBoxPopupEmptySpaceClickHandler(ComboBox_PopupEmptySpaceClick);

                ComboBox.ReloadRequest += new AdvancedComboBox.ReloadRequestHandler(ComboBox_ReloadRequest);

                ComboBox.SelectedValueChanged += new EventHandler(ComboBox_SelectedValueChanged);

                ComboBox.DataSourceChanged += new EventHandler(ComboBox_DataSourceChanged);

                ComboBox.DropDown += new EventHandler(ComboBox_DropDown);

                ComboBox.DropDownClosed += new EventHandler(ComboBox_DropDownClosed);

                this.Disposed += AdvancedComboBoxWithButtons_Disposed;
            });
        }

        /// <summary>
        /// Typed access to the wrapped control held by the base ControlWithButtons; every
        /// pass-through member below goes through it.
        /// </summary>
        public AdvancedComboBox ComboBox { get { return this.Control; } }   
        
        #region IData Members

        /// <summary>
        /// Identifikácia GUI-elementu alebo správa, zobrazovaná pri nevalidných dátach položky
        /// </summary>
        [Browsable(true),
         DefaultValue(""),
         Description("Identifikácia GUI-elementu alebo správa, zobrazovaná pri nevalidných dátach položky")]
        public override string DataErrorMessage { get; set; }

        /// <summary>
        /// Set/read data defined property for current text value.
        /// </summary>
        [Browsable(false), DefaultValue(false)]
        public override bool? DataDefined { get { return this.ComboBox.DataDefined; } }
        
        /// <summary>
        /// Dosiahnutelná hodnota, špecifikujúca prítomnosť dát
        /// </summary>
        [DefaultValue(false), Browsable(false)]
        public override bool HasDataValue
        {
            get
            {
                // Reports the inner combo box's answer unchanged; the wrapper keeps no data state
                // of its own.
                return this.ComboBox.HasDataValue;
            }
        }
        #endregion

        #region IMultipleComponent Members

        /// <summary>Begins an update to comboBox items state.</summary>
        public virtual void BeginUpdate()
        {
            // Forwarded so callers can batch item changes on the inner editor; each call needs a
            // matching EndUpdate.
            this.ComboBox.BeginUpdate();
        }

        /// <summary>Ends an update to comboBox items state.</summary>
        public virtual void EndUpdate()
        {
            this.ComboBox.EndUpdate();
        }
        #endregion

        #region IPopupControl Members

        /// <summary>
        /// Re-raised copies of the inner combo box's events, so consumers can subscribe on the
        /// wrapper; the sender they receive is still the inner AdvancedComboBox, not the wrapper.
        /// </summary>
        public event AdvancedComboBox.ComboBoxPopupColumnHeaderClickHandler PopupColumnHeaderClick;
        public event AdvancedComboBox.ComboBoxPopupRowClickHandler PopupRowClick;
        public event AdvancedComboBox.ComboBoxPopupEmptySpaceClickHandler PopupEmptySpaceClick;
        public event AdvancedComboBox.ReloadRequestHandler ReloadRequest;

        protected void ComboBox_PopupColumnHeaderClick(AdvancedComboBox sender, EventArgs e, AdvancedGridColumn comboBoxPopupGridColumn)
        {
            // With no subscriber the click is dropped; otherwise the same sender, arguments and
            // column are passed on.
            if (this.PopupColumnHeaderClick != null)
            {
                this.PopupColumnHeaderClick(sender, e, comboBoxPopupGridColumn);
            }
        }

        protected void ComboBox_PopupRowClick(AdvancedComboBox sender, EventArgs e, int rowHandle, DataRow dataRow)
        {
            // Passes along both the grid row handle and the DataRow behind it, exactly as
            // received.
            if (this.PopupRowClick != null)
            {
                this.PopupRowClick(sender, e, rowHandle, dataRow);
            }
        }

        protected void ComboBox_PopupEmptySpaceClick(AdvancedComboBox sender, EventArgs e)
        {
            if (this.PopupEmptySpaceClick != null)
            {
                this.PopupEmptySpaceClick(sender, e);
            }
        }

        protected void ComboBox_ReloadRequest(AdvancedComboBox sender)
        {
            // Only relays the request; the wrapper reloads nothing here and leaves that to
            // subscribers.
            if (this.ReloadRequest != null)
            {
                this.ReloadRequest(sender);
            }
        }

        protected void GuiElementMessageInterceptor_MessageReceived(MessageInterceptor sender, Control spiedControl, ref Message message)
        {
            // Hands the window message to the inner combo box's own interceptor handler; the
            // message stays by reference, so any change the inner handler makes reaches the
            // caller.
            this.ComboBox.GuiElementMessageInterceptor_MessageReceived(sender, spiedControl, ref message);
        }

        /// <summary>
        /// Runs on the wrapper's Disposed event: the binding-source reference is dropped first, and
        /// only then does the inner combo box run its own disposal handler with the same sender and
        /// arguments.
        /// </summary>
        protected void AdvancedComboBoxWithButtons_Disposed(object sender, EventArgs e)
        {
            try
            {
                // due to possible memory leaks
                if (this.DataSource != null) { this.DataSource = null; }
            }
            catch (Exception ex)
            {
                // A failure while detaching is rethrown as a plain Exception with a fixed message,
                // two newlines and the original message; the inner disposal call below is then
                // skipped.
                throw new Exception("Chyba pri uvoľňovaní pamäte gridu" + "\n\n" + ex.Message);
            }

            this.ComboBox.AdvancedComboBox_Disposed(sender, e);
        }

        /// <summary>
        /// Recomputes ButtonEditBlocked. Buttons are unblocked only when the popup is closed, a
        /// data source is set and ComponentServices.IsValuePresent finds the selected value in
        /// DataSourceTable by Key. Example: popup open gives blocked whatever the value; popup
        /// closed with DataSource null leaves valuePresent false, so blocked.
        /// </summary>
        protected virtual void ComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            try
            {
                bool valuePresent = false;

                if ((!_isComboBoxDroppedDown) && (this.ComboBox.DataSource != null))
                {
                    valuePresent = ComponentServices.IsValuePresent(this.ComboBox.SelectedValue, this.ComboBox.DataSourceTable, this.Key);
                }

                this.ButtonEditBlocked = (!valuePresent) || _isComboBoxDroppedDown;

                // Pushes the new flag out to the buttons' enabled and visible state.
                this.UpdateButtonsEnabledAndVisibleStatus();
            }
            catch (Exception ex)
            {
                // Errors from the lookup or the button update are rethrown with a fixed message
                // followed by the original one.
                throw new Exception("Chyba pri spracovávaní zmeny zvolenej hodnoty comboboxu" + "\n\n" + ex.Message);
            }
        }

        protected virtual void ComboBox_DataSourceChanged(object sender, EventArgs e)
        {
            // A new data source can invalidate the current selection, so the same check runs.
            ComboBox_SelectedValueChanged(sender, e);
        }

        /// <summary>
        /// True between DropDown and DropDownClosed; read by the selection handler to keep the
        /// buttons blocked while the list is open.
        /// </summary>
        private Boolean _isComboBoxDroppedDown = false;

        protected virtual void ComboBox_DropDown(object sender, EventArgs e)
        {
            // Set before recomputing, so the recompute sees the popup as open and blocks the
            // buttons.
            _isComboBoxDroppedDown = true;

            ComboBox_SelectedValueChanged(sender, e);
        }

        /// <summary>
        /// Raised from the inner combo box's DropDownClosed, with the inner control as sender.
        /// </summary>
        public event EventHandler DropDownClosed;

        protected virtual void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            _isComboBoxDroppedDown = false;

            // The flag is already cleared, but subscribers run before the button state is
            // recomputed below, so ButtonEditBlocked still holds the value set while the popup was
            // open.
            if (DropDownClosed != null) { DropDownClosed(sender, e); }

            ComboBox_SelectedValueChanged(sender, e);
        }

        public override void Reload()
        {
            ComboBox.Reload();
        }

        /// <summary>
        /// Reloads while trying to select recordKeyValueToSelect. The selection is captured first
        /// because the reload may replace it.
        /// ComponentServices.IsNeededToReturnLastValueAfterReload then weighs the requested key,
        /// the new selection and the old one against DataSourceTable and Key, and when it returns
        /// true the old value is put back.
        /// </summary>
        public override void Reload(object recordKeyValueToSelect)
        {
            object previousValue = this.ComboBox.SelectedValue;

            this.ComboBox.Reload(recordKeyValueToSelect);

            if (ComponentServices.IsNeededToReturnLastValueAfterReload(recordKeyValueToSelect, this.ComboBox.SelectedValue,
                                                                       previousValue, this.ComboBox.DataSourceTable, this.Key))
            {
                this.ComboBox.SelectedValue = previousValue;
            }        
        }

        /// <summary>
        /// Opens the drop-down through DevExpress PopupBaseEdit.ShowPopup on the inner editor.
        /// </summary>
        public void ShowPopup()
        {
            ((PopupBaseEdit)this.ComboBox).ShowPopup();
        }

        public void SelectTheOnlyOneRow()
        {
            this.ComboBox.SelectTheOnlyOneRow();
        }

        /// <summary>
        /// Príznak, či je možné v GUI-elemente meniť dáta
        /// </summary>
        [Browsable(true),
         DefaultValue(false),
         Description("Príznak, či je možné v GUI-elemente meniť dáta")]
        public override bool ReadOnly
        {
            // Reports read-only only when both the wrapper and the inner editor are; for example,
            // base true with inner false gives false.
            get { return base.ReadOnly && this.ComboBox.ReadOnly; }
            
            set
            {
                // The inner editor is set before the base, so both agree once the setter returns.
                this.ComboBox.ReadOnly = value;
                base.ReadOnly = value;
            }
        }

        /// <summary>
        /// Style settings of the autofilter row.
        /// </summary>
        public AppearanceObject AutoFilterRowAppearance
        {
            get { return this.ComboBox.AutoFilterRowAppearance; }
            set { this.ComboBox.AutoFilterRowAppearance = value; }
        }

        /// <summary>
        /// The name of a combo box's data field that binds records to the Value member of the comboBox items.
        /// </summary>
        public string ValueMember
        {
            get { return this.ComboBox.ValueMember; }
            set { this.ComboBox.ValueMember = value; }
        }

        /// <summary>
        /// Get or set the field that should be shown.
        /// </summary>
        public string DisplayMember
        {
            get { return this.ComboBox.DisplayMember; }
            set { this.ComboBox.DisplayMember = value; }
        }

        /// <summary>
        /// The datasource of comboox.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BindingSource DataSource
        {
            get { return this.ComboBox.DataSource; }
            set { this.ComboBox.DataSource = value;}
        }

        /// <summary>
        /// The datasource DataTable of comboox.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataTable DataSourceTable
        {
            get { return this.ComboBox.DataSourceTable; }
            set { this.ComboBox.DataSourceTable = value; }
        }

        /// <summary>
        /// The value of the selected combobox item.
        /// </summary>
        public object SelectedValue
        {
            get { return this.ComboBox.SelectedValue; }
            set { this.ComboBox.SelectedValue = value; }
        }

        /// <summary>
        /// The row which belongs to selected comboBox value.
        /// </summary>
        [Browsable(false)]
        public DataRow SelectedRow
        {
            get { return this.ComboBox.SelectedRow; }
        }

        /// <summary>Collection of grid columns.</summary>
        public GridColumnCollection Columns
        {
            // Exposes the inner combo box's columns as the base DevExpress collection type;
            // AdvancedColumns below gives the typed collection.
            get { return this.ComboBox.Columns; }
        }

        /// <summary>Typed collection of grid columns.</summary>
        public AdvancedComboBoxColumnCollection AdvancedColumns
        {
            get { return this.ComboBox.AdvancedColumns; }
        }

        /// <summary>
        /// Calculate column width at reload postponed to DevExpress in order to speed up reloading.
        /// </summary>
        [DefaultValue(true)]
        public bool AutoCalculateColumnBestFitOnReload
        {
            // Pass-through; the inner combo box decides whether column widths are recalculated on
            // reload.
            get { return this.ComboBox.AutoCalculateColumnBestFitOnReload; }
            set { this.ComboBox.AutoCalculateColumnBestFitOnReload = value; }
        }

        /// <summary>Auto filter row visibility.</summary>
        [DefaultValue(AdvancedControlComponentVisibility.Auto)]
        public AdvancedControlComponentVisibility AutoFilterRowVisibility
        {
            get { return this.ComboBox.AutoFilterRowVisibility; }
            set { this.ComboBox.AutoFilterRowVisibility = value; }
        }

        /// <summary>
        /// DevExpress row style expression.
        /// Example: "[Key] > 100"
        /// Refer to DevExpress expression syntax.
        /// Here is DevExpress help link http://www.devexpress.com/Help/?document=XtraGrid/DevExpressXtraGridGridControl_Expression_Syntax_i11622.htm.
        /// </summary>
        [DefaultValue("")]
        public string RowStyleConditions
        {
            get { return this.ComboBox.RowStyleConditions; }
            set { this.ComboBox.RowStyleConditions = value; }
        }

        /// <summary>
        /// Popup window width.
        /// </summary>
        public int PopUpWidth
        {
            get { return this.ComboBox.PopUpWidth; }
            set { this.ComboBox.PopUpWidth = value; }
        }

        /// <summary>
        /// Popup window height.
        /// </summary>
        public int PopUpHeight
        {
            get { return this.ComboBox.PopUpHeight; }
            set { this.ComboBox.PopUpHeight = value; }
        }

        /// <summary>
        /// Popup window on new record apearance switch.
        /// </summary>
        [Browsable(true), DefaultValue(false),
         Description("Príznak, či sa má automaticky zobraziť vyskakovacie okno pri zobrazení nového záznamu v okne")]
        public bool AutoPopupOnNewRecord
        {
            get { return this.ComboBox.AutoPopupOnNewRecord; }
            set { this.ComboBox.AutoPopupOnNewRecord = value; }
        }

        /// <summary>
        /// DevExpress filter expression activated on PopUp show.
        /// </summary>
        [Browsable(true),
         DefaultValue(""),
         Description("DevExpress výraz filtra aktivovaného pri zobrazení popup okna")]
        public string FilterExpressionOnPopup
        {
            get { return this.ComboBox.FilterExpressionOnPopup; }
            set { this.ComboBox.FilterExpressionOnPopup = value; }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // Disposal runs inside MDIx.MainGuiThreadSafeExecution like the handler wiring; the
            // designer container is released only on an explicit Dispose (disposing true), before
            // the base class releases the rest.
            MDIx.MainGuiThreadSafeExecution(delegate()
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }

                base.Dispose(disposing);
            });
        }

        /// <summary>Required designer variable.</summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Only creates the empty container that Dispose releases.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
