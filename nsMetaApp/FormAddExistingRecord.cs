/*
 * A modal dialog that lets the user pick one or more existing records from a grid of referenced
 * data and hands back their integer keys. InitGuiElements configures the grid from a clone of the
 * meta element: the caption, a leading check column, a highlight for checked rows, and limits on
 * the grid's own buttons. ShowData then loads the referenced rows into a DataTable whose
 * RecordChecked column starts as false on every row. Row clicks, Space, Ctrl+A and the selection
 * buttons toggle that column, and a reload copies the check states to the new table by key. Save
 * gathers the checked keys into _savedReturnValue and closes with OK, and ReturnValue exposes them
 * only for that result. Work on controls is marshalled through MDI.MainGuiThreadSafeExecution,
 * while data work runs on the calling thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using nsInterfaces;
using nsConstants;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Layout;
using nsAppObjects;
using nsCommon;
using nsCommon.MDI;
using nsCommon.WinMsg;
using nsComponents;
using nsEnums;
using nsMetaAppServices;
using nsMetaObjects;

namespace nsMetaApp {
    public class FormAddExistingRecord : FormBasicMeta, IModalForm, IImplicitModalForm {
        /// <summary>
        /// Name of the per-row check flag. It is used as the DataTable column, the grid check
        /// column and the field in the row style expression, so all three must stay the same.
        /// </summary>
        private const string _recordCheckedColumn = "RecordChecked";
        /// <summary>
        /// Placeholder in the designer caption. InitGuiElements replaces it with plural or singular
        /// wording, chosen by AddMultipleExistingRecords.
        /// </summary>
        private const string _formCaptionMask = "#OneOrMany#";

        /// <summary>
        /// Holds the int[] built by SaveReturnValue. Callers read it only through ReturnValue,
        /// which hides it unless DialogResult is OK.
        /// </summary>
        private object _savedReturnValue = null;

        /// <summary>
        /// Stays -1 until ShowData stores the id. RecordId returns it, and GetReferencedData uses
        /// it through that property.
        /// </summary>
        private int           _recordId = -1;
        /// <summary>
        /// Decides what Ctrl+A does next: true selects all, false unselects all. The select-all
        /// handler sets it to false and the unselect-all handler sets it back to true.
        /// </summary>
        private bool          _selectAll = true;

        public FormAddExistingRecord() {
           InitializeComponent();
           IsModal = true;
        }

        // inicializuje univerzálne GUI elementy
        protected override void InitGuiElements(nsMetaObjects.MetaElement element, System.ComponentModel.Design.IDesignerHost surface=null) {
            try {
                this.ShowPLColumnsInGrid = false;

                // The same clone is passed to SetElementProperties, the button restrictions and
                // InitFormDependency, so all three see one instance.
                MetaElement elementClone = element.Clone;

                SetElementProperties(elementClone, this._grid);

                MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate () {                
                    // Worked example: with multiple selection the caption "Pridať #OneOrMany#
                    // výberom z existujúcich záznamov" becomes "Pridať záznamy výberom…",
                    // otherwise it becomes "Pridať jeden záznam výberom…".
                    this.Text = this.Text.Replace(_formCaptionMask, this._grid.AddMultipleExistingRecords ? "záznamy" : "jeden záznam");

                    this._grid.Name = $"{this._grid.Name}_Clone";
                    this._grid.Dock = DockStyle.Fill;

                    // After every reload of the grid's data, the toolbar enabled state is
                    // recomputed from the new row count.
                    this._grid.GridToolStripButtonReloadClick += this.GridToolStripButtonReloadClickPostAction;
                    this._grid.ActiveFilterExpression = String.Empty;

                    // The window is resized only when the metadata carries a size. The value is
                    // cast to Size, so any other non-null value would throw here.
                    if (this._grid.AddExistingRecordWindowSize != null) {
                        this.Size = (System.Drawing.Size)this._grid.AddExistingRecordWindowSize;
                    }
                }));

                // Called outside the invoke block because AddCheckColumnToGrid marshals to the GUI
                // thread itself.
                this.AddCheckColumnToGrid();

                MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate () {
                    // pridanie podfarbenia celého riadku gridu pri vybratí riadku aj tam, kde žiaden štýl nie je
                    this._grid.RowStyleConditions += (String.IsNullOrEmpty(this._grid.RowStyleConditions) ? String.Empty : "|") + $"Expression~[{_recordCheckedColumn}] == True¦BackColor~White";

                    this._grid.RemoveShortcutHintFromButtonToolTips("Enter");
                }));
                
                // inicializácia prístupov (musí byť až po definícii parent keys - kvôli jeho kontrole)
                this.InitDefaultGridButtonAccessRestrictions(elementClone);

                this.InitFormDependency(elementClone);
            } catch (Exception ex) {
                // Every handler in this class rethrows a new Exception with a Slovak prefix plus
                // the inner message, so only the message text survives; the original type and
                // stack are not kept.
                throw new Exception("Chyba pri inicializácii GUI elementov\n\n" + ex.Message);
            }
        }

        // kontext filtra pre výber existujúcich záznamov
        protected override nsEnums.FilterContext FilterContext {
            get {
                // Passed to DataProcessing.GetReferencedData in ShowData, so the data query knows
                // it serves an add-existing selection.
                return nsEnums.FilterContext.AddExistingRecord;
            }
        }

        // zistí, či exituje metaobjekt a nastaví zodpovedajúco tlačidlá
        private void InitDefaultGridButtonAccessRestrictions(MetaElement elementGrid) {
            try {
                // The referenced element supplies the class name and signature for the lock check,
                // so a grid without one cannot be set up.
                if (!elementGrid.HasRefElement) {
                    throw new Exception("Výberový grid neodkazuje na žiaden element");
                }

                // Computed before the invoke block and captured by the delegate, so the lock query
                // does not run on the GUI thread.
                bool isRefFormLocked = MDI.IsParentFormLocked(elementGrid.RefElement.Type.ClassName, elementGrid.RefElement.Signature);

                MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate () {
                    // These three grid buttons are always switched off in this dialog, whatever
                    // the metadata says.
                    this._grid.ToolStripButtonAddExistingEnabled  = false;
                    this._grid.ToolStripButtonEditGroupsEnabled   = false;
                    this._grid.ToolStripButtonEditPLEnabled       = false;
                    // Each add, copy, edit and delete button keeps its current state only while
                    // the referenced form is not locked. Example: an enabled button with a locked
                    // form gives true && !true = false.
                    this._grid.ToolStripButtonAddNewEnabled       = this._grid.ToolStripButtonAddNewEnabled && !isRefFormLocked;
                    // The "in existing" variants apply the same lock gating through
                    // TriStateOperators.AND instead of &&.
                    this._grid.ToolStripButtonAddNewInExistingEnabled = TriStateOperators.AND(this._grid.ToolStripButtonAddNewInExistingEnabled, !isRefFormLocked);
                    this._grid.ToolStripButtonAddCopyEnabled       = this._grid.ToolStripButtonAddCopyEnabled && !isRefFormLocked;
                    this._grid.ToolStripButtonAddCopyInExistingEnabled = TriStateOperators.AND(this._grid.ToolStripButtonAddCopyInExistingEnabled, !isRefFormLocked);
                    this._grid.ToolStripButtonEditEnabled          = this._grid.ToolStripButtonEditEnabled && !isRefFormLocked;
                    this._grid.ToolStripButtonDeleteEnabled        = this._grid.ToolStripButtonDeleteEnabled && !isRefFormLocked;

                    this._grid.ButtonAccessMode = AdvancedGridButtonAccessMode.ReadAndWriteRestricted;
                }));
            } catch (Exception ex) {
                throw new Exception("Chyba pri inicializácii obmedzení prístupu na tlačidlá výberového gridu\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Precondition: info must be a ParentData. Any other type makes the cast throw. A null
        /// info passes the cast but fails later at OriginalFilterRow when the grid references data.
        /// </summary>
        public override void ShowData(int recordId, object info) {
            try {
                this._recordId = recordId;

                this.ParentData = (ParentData) info;

                // Data is loaded only when the grid's Tag holds a MetaElement that references
                // data. Otherwise the grid keeps its current content, but the button states are
                // still updated.
                if (this._grid.Tag != null) {
                    MetaElement elementGrid = (MetaElement) this._grid.Tag;

                    if (elementGrid.IsReferencingData) {
                        BindingSource bindingSource = new BindingSource();

                        DataTable table = DataProcessing.GetReferencedData(elementGrid, RecordId, this.ParentForeignKeys, this.FilterContext, false, true);

                        bindingSource.DataSource = table;                       
                        // Runs on the table itself; the binding source only wraps it, so every row
                        // starts unchecked before the grid ever shows it.
                        this.AddOrResetRecordCheckedColumn(table, true);

                        // Restores the auto filter row carried over from the parent form in
                        // ParentData.
                        this._grid.AutoFilterRow = this.ParentData.OriginalFilterRow;

                        if (!this._grid.IsAutoFilterRowEmpty) {
                            this._grid.AutoFilterRowVisibilityOnReload = AdvancedControlComponentVisibility.Visible; // inak by mohol byť autofilter ostať stále skrytý
                        }

                        // Only the binding happens on the GUI thread. The database fetch above
                        // runs on the calling thread.
                        MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate () {
                            this._grid.DataSource = bindingSource;                          
                        }));
                    }
                }

                this.UpdateButtonsEnabledStatus();
            } catch (Exception ex) {
                throw new Exception("Chyba pri načítavaní dát z databázy a ich zobrazení vo formulári\n\n" + ex.Message);
            }
        }

        // nastaví ten istý stĺpec a jeho bool hodnotu na false (ak hodnota priebežnej tabuľky je false, čo je pri aktualizácii gridu)
        private void AddOrResetRecordCheckedColumn(DataTable table, bool resetCheckedState) {
            bool needToReset = false;

            if (!table.Columns.Contains(_recordCheckedColumn)) {
                table.Columns.Add(_recordCheckedColumn);
                needToReset = true;
            }

            if (needToReset || resetCheckedState) {
                foreach (DataRow row in table.Rows) {
                    row[_recordCheckedColumn] = false;
                }
            }
        }

        public override int RecordId {
            get {
                return this._recordId;
            }
        }

        /// <summary>
        /// Returns null for Cancel or any other result, even if a value was saved earlier.
        /// </summary>
        public object ReturnValue {
            get {
                if (this.DialogResult != DialogResult.OK) {
                    return null;
                }

                return this._savedReturnValue;
            }
        }

        // návratová hodnota je pre systém pole (v poradí v akom je v tabuľke)
        private void SaveReturnValue() {
            try {
                int[] selectedKeyValuesInSortedOrder = this.SelectedKeyValuesIntInSortedOrder;

                if (selectedKeyValuesInSortedOrder.Length > 0) {
                    this._savedReturnValue = selectedKeyValuesInSortedOrder;
                } else { // inak sa môže kliknúť "Pridať" bez výberu záznamov, iba po dvojkliku na záznam je daný záznam priamo pridaný
                    this._savedReturnValue = new int[] { this._grid.SelectedKeyValueInt };
                }
            } catch (Exception ex) {
                throw new Exception("Chyba pri odkladaní návratovej hodnoty vo výbere existujúcich záznamov\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Only rows returned by VisibleRecordsInSortedOrder are examined, in that order. A key
        /// that cannot be converted to int fails the whole read with a wrapped exception.
        /// </summary>
        private int[] SelectedKeyValuesIntInSortedOrder {
            get {
                try {
                    List<int> selectedKeyValuesInSortedOrder = new List<int>();

                    foreach (DataRow row in this._grid.VisibleRecordsInSortedOrder) {
                        if (Convert.ToBoolean(row[_recordCheckedColumn])) {
                            selectedKeyValuesInSortedOrder.Add(Convert.ToInt32(row[this._grid.Key]));
                        }
                    }

                    return selectedKeyValuesInSortedOrder.ToArray();
                } catch (Exception ex) {
                    throw new Exception("Chyba pri získavaní hodnôt kľúčov vybraných záznamov\n\n" + ex.Message);
                }
            }
        }

        // pridanie stĺpca pre výber označenia záznamu
        private void AddCheckColumnToGrid() {
            // The check column is created with the shared column name. Its orange cell color takes
            // effect only because UseBackColor is switched on.
            try {
                MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate () {
                    AdvancedGridCheckColumn checkColumn = new AdvancedGridCheckColumn(_recordCheckedColumn, " ", _recordCheckedColumn, 0);
                    checkColumn.CellBackColor = Color.Orange;
                    checkColumn.AppearanceCell.Options.UseBackColor = true;

                    this._grid.AdvancedColumns.Add(checkColumn);
                }));
            } catch (Exception ex) {
                throw new Exception("Chyba pri pridávaní označovacieho stĺpca do gridu\n\n" + ex.Message);
            }            
        }

        // aktivovanie dostupnosti tlačidiel
        private void UpdateButtonsEnabledStatus() {
            try {
                bool buttonsEnabled = this._grid.DataSourceTable.Rows.Count > 0;

                MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate () {
                    this._toolStripButtonSave.Enabled = buttonsEnabled;
                    this._toolStripButtonSelectOneRecord.Enabled = buttonsEnabled;
                    this._toolStripButtonSelectAllRecords.Enabled = buttonsEnabled && this._grid.AddMultipleExistingRecords;
                    this._toolStripButtonUnselectAllRecords.Enabled = buttonsEnabled && this._grid.AddMultipleExistingRecords;
                }));
            } catch (Exception ex) {
                throw new Exception("Chyba pri aktualizácii prístupnosti tlačidiel\n\n" + ex.Message);
            }
        }

        private void _toolStripButtonSave_Click(object sender, EventArgs e) {
            // The whole save runs inside MDI.ShowProgressBar. The first invoke reads the form's
            // state on the GUI thread.
            MDI.ShowProgressBar(delegate () {
                try {
                    bool operationHasBeenProcessed = false;
                    MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate () {
                        // If the grid is already disposed or a result is already set, an earlier
                        // trigger is closing the dialog. This call then returns without saving a
                        // second time.
                        if (this._grid.IsDisposed || this.DialogResult != DialogResult.None) {
                            operationHasBeenProcessed = true;
                        }
                    }));
                    if (operationHasBeenProcessed) {
                        return;
                    }

                    // Reads the grid rows outside the invoke. It must finish before DialogResult
                    // is set, so ReturnValue never sees OK without data.
                    this.SaveReturnValue();

                    MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate () {
                        // DialogResult is set before Close, so ReturnValue reports the saved keys
                        // once the dialog has closed.
                        this.DialogResult = DialogResult.OK;
                        this.Close();
                    }));
                } catch (Exception ex) {
                    throw new Exception("Chyba pri pridávaní zvoleného záznamu\n\n" + ex.Message);
                }
            });
        }

        private void _toolStripButtonCancel_Click(object sender, EventArgs e) {
            try {
                MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate () {
                    this.DialogResult = DialogResult.Cancel;
                    this.Close();
                }));
            } catch (Exception ex) {
                throw new Exception("Chyba pri stornovaní pridávania zvoleného záznamu\n\n" + ex.Message);
            }
        }

        #region spracovanie GUI udalostí

        // dvojklik na riadok gridu
        protected override void GridRowDoubleClick(AdvancedGridWithLabel guiElement, AdvancedControlEventArgs e, int rowHandle, DataRow dataRow, object keyValue) {}

        /// <summary>
        /// A normal edit event goes to the base class. The restricted event, raised while
        /// ButtonAccessMode is ReadAndWriteRestricted, saves instead when Save is enabled and
        /// reports the event as handled. Any other reason throws.
        /// </summary>
        protected override bool GridToolStripButtonEditClick(AdvancedGridWithLabel guiElement, AdvancedControlEventArgs e) {
            try {
                switch (e.EventReason) {
                    case AdvancedControlEventReason.AdvancedControlEvent: 
                        return base.GridToolStripButtonEditClick(guiElement, e);

                    case AdvancedControlEventReason.AdvancedControlRestrictedEvent:
                        if (this._toolStripButtonSave.Enabled) {
                            // Passes null EventArgs; the save handler does not read its arguments.
                            this._toolStripButtonSave_Click(guiElement, null);
                        }
                        return true;
                        
                    default: throw new Exception("Neznámy typ udalosti");
                }                
            } catch (Exception ex) {
                throw new Exception("Chyba pri spracovávaní udalosti editácie vo výberovom gride\n\n" + ex.Message);
            }
        }

        // postprocess udalosti prepočítania dát gridu
        private bool GridToolStripButtonReloadClickPostAction(AdvancedGridWithLabel guiElement, EventArgs e) {
            try {
                this.UpdateButtonsEnabledStatus();

                return true;
            } catch (Exception ex) {
                throw new Exception("Chyba pri obnovovaní dát \n\n" + ex.Message);
            }
        }

        #endregion

        #region spracovanie správ pre GUI element

        // spracovanie zachytených udalostí pre všetky gui elementy
        protected override void GuiElement_MessageReceived(MessageInterceptor sender, object spiedControl, ref Message message) {
            // The spied object must be a Control or an AdvancedGridColumn. Its Tag is cast to
            // MetaElement, so any other Tag type throws here.
            try {
                MetaElement elementTag;
                if (spiedControl is Control) {
                    elementTag = (MetaElement) ((Control) spiedControl).Tag;
                } else if (spiedControl is AdvancedGridColumn) {
                    elementTag = (MetaElement) ((AdvancedGridColumn) spiedControl).Tag;
                } else {
                    throw new Exception("Neznámy typ GUI elementu");
                }

                // Messages in BlockedElementMessages skip this local handling but still reach the
                // base handler below.
                if (!this.BlockedElementMessages.Contains((WindowsMessages)message.Msg)) {
                    switch ((WindowsMessages)message.Msg) {

                        case WindowsMessages.WM_KILLFOCUS: // after losing focus, block the left button release
                            // Together with WM_SETFOCUS this keeps WM_LBUTTONUP blocked only while
                            // the element lacks focus. The Contains checks keep at most one entry
                            // in the list.
                            if (!this.BlockedElementMessages.Contains(WindowsMessages.WM_LBUTTONUP)) {
                                this.BlockedElementMessages.Add(WindowsMessages.WM_LBUTTONUP);
                            }
                            break;

                        case WindowsMessages.WM_SETFOCUS: // after gaining focus, unblock the left button release
                            if (this.BlockedElementMessages.Contains(WindowsMessages.WM_LBUTTONUP)) {
                                this.BlockedElementMessages.Remove(WindowsMessages.WM_LBUTTONUP);
                            }
                            break;

                        case WindowsMessages.WM_KEYDOWN: // pickup only the keys which are handled

                            // Ctrl+Enter saves, Esc cancels, Space toggles the focused row and
                            // Ctrl+A alternates between select all and unselect all. Other keys
                            // fall through to the base handler.
                            switch ((WindowsKeys)message.WParam.ToInt32()) {
                                case WindowsKeys.VK_RETURN:
                                    // ModifierKeys reads the live keyboard state when the message
                                    // is handled, not the state stored in the message.
                                    if ((ModifierKeys & Keys.Control) == Keys.Control && this._toolStripButtonSave.Enabled) {
                                        this._toolStripButtonSave_Click(sender, null);
                                    }
                                    break;

                                case WindowsKeys.VK_ESCAPE:
                                    this._toolStripButtonCancel_Click(sender, null);
                                    break;

                                case WindowsKeys.VK_SPACE:
                                    if (this._toolStripButtonSelectOneRecord.Enabled) {
                                        this._toolStripButtonRecordSelection_Click(this._toolStripButtonSelectOneRecord, null);
                                    }
                                    break;

                                case WindowsKeys.VK_A:
                                    if ((ModifierKeys & Keys.Control) == Keys.Control) {
                                        // Example: the first Ctrl+A (_selectAll true) checks every
                                        // row and sets the flag to false. The second unchecks them
                                        // all and sets it back to true.
                                        if (this._selectAll && this._toolStripButtonSelectAllRecords.Enabled) {
                                            this._toolStripButtonRecordSelection_Click(this._toolStripButtonSelectAllRecords, null);
                                        } else if (!this._selectAll && this._toolStripButtonUnselectAllRecords.Enabled) {
                                            this._toolStripButtonRecordSelection_Click(this._toolStripButtonUnselectAllRecords, null);
                                        }
                                    }
                                    break;
                            }
                            break;
                    }
                }

            } catch (Exception ex) {
                throw new Exception("Chyba pri spracovávaní správy pre GUI element\n\n" + ex.Message);
            }

            // Always reached when no exception occurred, so the base class sees every message,
            // including blocked ones.
            base.GuiElement_MessageReceived(sender, spiedControl, ref message);
        }

        #endregion

        /// <summary>
        /// Empty override, so the base class closing logic does not run for this dialog.
        /// </summary>
        protected override void Form_FormClosing(object sender, FormClosingEventArgs e) {}

        // metóda vráti metódu mazania, ktorá zodpovedá danému gridu
        protected override nsEnums.DeleteMethod GetGridDeleteMethod(nsComponents.AdvancedGridWithLabel guiElement) {
            // Every grid gets BasicDelete; the guiElement argument is not looked at.
            return DeleteMethod.BasicDelete;
        }

        protected override bool GridToolStripButtonReloadClick(AdvancedGridWithLabel guiElement, EventArgs e, int newRecordId) {
            try {
                // Nullable, so a run where the progress delegate never reached the base reload can
                // be told apart from a real false result.
                bool? returnValue = null;

                MDI.ShowProgressBar(delegate () {
                    try {
                        if (guiElement != this._grid) {
                            throw new Exception("Daný grid nie je výberový grid");
                        }

                        DataRow savedRow = null;
                        DataTable savedDataSourceTable = this._grid.DataSourceTable;

                        AdvancedGridColumn savedFocusedColumn = this._grid.FocusedColumn;
                        // Remembers whether the check column had focus, because the reload may
                        // move focus elsewhere.
                        bool makeGridColumnPostFocus = (savedFocusedColumn == this._grid.AdvancedColumns[_recordCheckedColumn]);

                        returnValue = base.GridToolStripButtonReloadClick(guiElement, e, newRecordId);

                        // Adds the column to a replaced table without clearing states that already
                        // exist.
                        this.AddOrResetRecordCheckedColumn(this._grid.DataSourceTable, false);

                        // nastavenie hodnoty true pre označený riadok, ostatné sú false
                        if (this._grid.DataSourceTable != savedDataSourceTable) { // pre porozumenie je potrebné si predstaviť starý obsah a nový obsah datatabľky

                            foreach (DataRow row in this._grid.DataSourceTable.Rows) { // table už obsahuje false ako default pre checked stĺpec            
                                if ((savedRow = savedDataSourceTable.Rows.Find(row[this._grid.Key])) != null) {
                                    row[_recordCheckedColumn] = savedRow[_recordCheckedColumn];
                                } else { // záznam z predchádzajúceho obsahu sa už nenachádza v nezačnom obsahu
                                    row[_recordCheckedColumn] = false;
                                }
                            }
                        }                    
                        
                        MDI.MainGuiThreadSafeExecution(new MethodInvoker(delegate () {
                            if (makeGridColumnPostFocus) {
                                this._grid.FocusedColumn = this._grid.AdvancedColumns[_recordCheckedColumn];
                            }

                            // Re-evaluates the row style expression so the highlight matches the
                            // restored check states.
                            this._grid.RefreshRowStyleConditions();
                        }));
                    } catch (Exception ex) {
                        throw new Exception("Chyba pri obnove dát výberového gridu\n\n" + ex.Message);
                    }
                });

                if (!returnValue.HasValue) {
                    throw new Exception("Návratová hodnota nebola nastavená");
                }

                return returnValue.Value;
            } catch (Exception ex) {
                throw new Exception("Chyba pri obnove dát výberového gridu\n\n" + ex.Message);
            }
        }

        // pomocná premenná označujúca nový záznam
        public override bool IsNewRecord {
            get {
                // This dialog never creates a record, so it always reports false.
                return false;
            }
        }

        // pomocná premenná označujúca, že ide o formulár pridávania existujúceho záznamu 
        protected override bool IsFormAddExistingRecord {
            get {
                return true;
            }
        }

        // metóda vykoná príslušnú akciu pri výbere záznamu
        private void _toolStripButtonRecordSelection_Click(object sender, EventArgs e) {
            // Dispatches on the sender. Select-one toggles the focused row. Select-all and
            // unselect-all change every row of DataSourceTable and flip _selectAll. Any other
            // sender changes nothing.
            try {
                if (sender == this._toolStripButtonSelectOneRecord) {
                    DataRow rowToSelect = this._grid.SelectedRow;

                    this.SelectRecord(rowToSelect);
                } else if (sender == this._toolStripButtonSelectAllRecords) {

                    foreach (DataRow row in this._grid.DataSourceTable.Rows) {
                        row[_recordCheckedColumn] = true;
                    }

                    this._selectAll = false;
                } else if (sender == this._toolStripButtonUnselectAllRecords) {

                    foreach (DataRow row in this._grid.DataSourceTable.Rows) {
                        row[_recordCheckedColumn] = false;
                    }

                    this._selectAll = true;
                }
            } catch (Exception ex) {
                throw new Exception("Chyba pri spracovávaní zmeny označenia záznamu\n\n" + ex.Message);
            }
        }

        // reload gridu pri ktorej je daný záznam vybraný
        private void GridReloadedWithKeyValue(AdvancedGridWithLabel guiElement, object recordKeyValueToSelect) {
            try {
                // Only an Int32 key is handled. Rows whose key cell is not Int32 are skipped, and
                // only the first matching row is checked.
                if (!(recordKeyValueToSelect is Int32)) {
                    return;
                }
                int keyValueToSelect = Convert.ToInt32(recordKeyValueToSelect);

                foreach (DataRow row in guiElement.DataSourceTable.Rows) {
                    if ((row[guiElement.Key] is Int32) && Convert.ToInt32(row[guiElement.Key]) == keyValueToSelect) {
                        row[_recordCheckedColumn] = true;
                        break;
                    }
                }
            } catch (Exception ex) {
                throw new Exception("Chyba pri spracovávaní postprocesu reloadu výberového gridu\n\n" + ex.Message);
            }
        }

        // reakcia na kliknutie na riadok gridu
        void _grid_RowClick(AdvancedGridWithLabel sender, AdvancedControlEventArgs e, int rowHandle, DataRow dataRow, object keyValue) {
            try {
                // A click toggles the row's check state through the same logic used by Space and
                // the select-one button.
                this.SelectRecord(dataRow);
            } catch (Exception ex) {
                throw new Exception("Chyba pri spracovávaní kliknutia na riadok výberového gridu\n\n" + ex.Message);
            }
        }

        // metóda vykoná príslušnú akciu pri výbere záznamu
        private void SelectRecord(DataRow rowToSelect) {
            try {
                // Example in single mode: clicking an unchecked row clears all rows, then checks
                // it. Clicking a row that is already checked clears it, then toggles it back to
                // true. Both paths also reset _selectAll to true through the unselect-all branch.
                if (rowToSelect != null) { // inak je find Rows null
                    if (!this._grid.AddMultipleExistingRecords) {
                        this._toolStripButtonRecordSelection_Click(this._toolStripButtonUnselectAllRecords, null);
                    }

                    rowToSelect[_recordCheckedColumn] = !Convert.ToBoolean(rowToSelect[_recordCheckedColumn]);
                }
            } catch (Exception ex) {
                throw new Exception("Chyba pri označovaní zvoleného záznamu\n\n" + ex.Message);
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private CustomToolStripContainer _customToolStripContainer;
        private ToolStrip _toolStripCloseWindow;
        private ToolStripButton _toolStripButtonSave;
        private ToolStripButton _toolStripButtonCancel;
        /// <summary>
        /// The selection grid. Its RowClick and GridReloadedWithKeyValue events are wired in
        /// InitializeComponent.
        /// </summary>
        private AdvancedGridWithLabel _grid;
        private ToolStrip _toolStripSelectRecords;
        private ToolStripButton _toolStripButtonSelectOneRecord;
        private ToolStripButton _toolStripButtonSelectAllRecords;
        private ToolStripButton _toolStripButtonUnselectAllRecords;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>        
        protected override void Dispose(bool disposing) {
            // The whole disposal runs on the GUI thread. Both tool strips get
            // MakeDisposeCorrection before the components and the base form are disposed.
            MDI.MainGuiThreadSafeExecution(delegate() {
                if (disposing) {
                    this._toolStripCloseWindow.MakeDisposeCorrection();
                    this._toolStripSelectRecords.MakeDisposeCorrection();
                }

                if (disposing && (components != null)) {
                    components.Dispose();
                }
                base.Dispose(disposing);
            });
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            DevExpress.Utils.AppearanceObject appearanceObject1 = new DevExpress.Utils.AppearanceObject();
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAddExistingRecord));
            this._customToolStripContainer = new nsComponents.CustomToolStripContainer();
            this._grid = new nsComponents.AdvancedGridWithLabel();
            this._toolStripCloseWindow = new System.Windows.Forms.ToolStrip();
            this._toolStripButtonSave = new System.Windows.Forms.ToolStripButton();
            this._toolStripButtonCancel = new System.Windows.Forms.ToolStripButton();
            this._toolStripSelectRecords = new System.Windows.Forms.ToolStrip();
            this._toolStripButtonSelectOneRecord = new System.Windows.Forms.ToolStripButton();
            this._toolStripButtonSelectAllRecords = new System.Windows.Forms.ToolStripButton();
            this._toolStripButtonUnselectAllRecords = new System.Windows.Forms.ToolStripButton();
            this._customToolStripContainer.ContentPanel.SuspendLayout();
            this._customToolStripContainer.ToolStripPanel.SuspendLayout();
            this._customToolStripContainer.SuspendLayout();
            this._toolStripCloseWindow.SuspendLayout();
            this._toolStripSelectRecords.SuspendLayout();
            this.SuspendLayout();
            // 
            // _customToolStripContainer
            // 
            this._customToolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._customToolStripContainer.Location = new System.Drawing.Point(0, 0);
            this._customToolStripContainer.Name = "_customToolStripContainer";
            this._customToolStripContainer.Size = new System.Drawing.Size(150, 25);
            this._customToolStripContainer.TabIndex = 0;
            // 
            // _customToolStripContainer.ContentPanel
            // 
            this._customToolStripContainer.ContentPanel.Controls.Add(this._grid);
            // 
            // _customToolStripContainer.ToolStripPanel
            // 
            this._customToolStripContainer.ToolStripPanel.Controls.Add(this._toolStripCloseWindow);
            this._customToolStripContainer.ToolStripPanel.Controls.Add(this._toolStripSelectRecords);
            // 
            // _grid
            // 
            appearanceObject1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(255)))), ((int)(((byte)(190)))));
            appearanceObject1.BackColor2 = System.Drawing.Color.White;
            appearanceObject1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            appearanceObject1.Options.UseBackColor = true;
            this._grid.AutoFilterRowAppearance = appearanceObject1;
            this._grid.BackColor = System.Drawing.SystemColors.Control;
            this._grid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.Key = null;
            this._grid.Location = new System.Drawing.Point(0, 0);
            this._grid.Name = "_grid";
            this._grid.Size = new System.Drawing.Size(559, 241);
            this._grid.TabIndex = 0;
            this._grid.ToolStripButtonAddExistingEnabled = false;
            this._grid.ToolStripButtonEditGroupsEnabled = false;
            this._grid.ToolStripButtonEditPLEnabled = false;
            this._grid.ToolStripDataVisible = true;
            this._grid.ToolStripExportVisible = true;
            this._grid.LabelVisible = false;
            this._grid.RowClick += new nsComponents.AdvancedGridWithLabel.GridRowClickHandler(this._grid_RowClick);
            this._grid.GridReloadedWithKeyValue += new nsComponents.AdvancedGridWithLabel.GridReloadedHandler(this.GridReloadedWithKeyValue);
            // 
            // _toolStripCloseWindow
            // 
            this._toolStripCloseWindow.Dock = System.Windows.Forms.DockStyle.None;
            this._toolStripCloseWindow.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStripCloseWindow.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripButtonSave,
            this._toolStripButtonCancel});
            this._toolStripCloseWindow.Location = new System.Drawing.Point(3, 0);
            this._toolStripCloseWindow.Name = "_toolStripCloseWindow";
            this._toolStripCloseWindow.Size = new System.Drawing.Size(131, 25);
            this._toolStripCloseWindow.TabIndex = 1;
            // 
            // _toolStripButtonSave
            // 
            this._toolStripButtonSave.Image = ((System.Drawing.Image)(resources.GetObject("_toolStripButtonSave.Image")));
            this._toolStripButtonSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._toolStripButtonSave.Name = "_toolStripButtonSave";
            this._toolStripButtonSave.Size = new System.Drawing.Size(60, 22);
            this._toolStripButtonSave.Text = "Vybrať";
            this._toolStripButtonSave.ToolTipText = "Pridať zvolené záznamy [Enter]";
            this._toolStripButtonSave.Click += new System.EventHandler(this._toolStripButtonSave_Click);
            // 
            // _toolStripButtonCancel
            // 
            this._toolStripButtonCancel.Image = ((System.Drawing.Image)(resources.GetObject("_toolStripButtonCancel.Image")));
            this._toolStripButtonCancel.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._toolStripButtonCancel.Name = "_toolStripButtonCancel";
            this._toolStripButtonCancel.Size = new System.Drawing.Size(59, 22);
            this._toolStripButtonCancel.Text = "Storno";
            this._toolStripButtonCancel.ToolTipText = "Storno [Esc]";
            this._toolStripButtonCancel.Click += new System.EventHandler(this._toolStripButtonCancel_Click);
            // 
            // _toolStripSelectRecords
            // 
            this._toolStripSelectRecords.Dock = System.Windows.Forms.DockStyle.None;
            this._toolStripSelectRecords.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStripSelectRecords.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripButtonSelectOneRecord,
            this._toolStripButtonSelectAllRecords,
            this._toolStripButtonUnselectAllRecords});
            this._toolStripSelectRecords.Location = new System.Drawing.Point(140, 0);
            this._toolStripSelectRecords.Name = "_toolStripSelectRecords";
            this._toolStripSelectRecords.Size = new System.Drawing.Size(81, 25);
            this._toolStripSelectRecords.TabIndex = 2;
            // 
            // _toolStripButtonSelectOneRecord
            // 
            this._toolStripButtonSelectOneRecord.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this._toolStripButtonSelectOneRecord.Image = global::nsMetaApp.Properties.Resources.toolStripButtonSelect;
            this._toolStripButtonSelectOneRecord.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._toolStripButtonSelectOneRecord.Name = "_toolStripButtonSelectOneRecord";
            this._toolStripButtonSelectOneRecord.Size = new System.Drawing.Size(23, 22);
            this._toolStripButtonSelectOneRecord.ToolTipText = "Označiť výber zvoleného záznamu [Medzerník]";
            this._toolStripButtonSelectOneRecord.Text = "Označ aktuálny záznam";
            this._toolStripButtonSelectOneRecord.Click += new System.EventHandler(this._toolStripButtonRecordSelection_Click);
            // 
            // _toolStripButtonSelectAllRecords
            // 
            this._toolStripButtonSelectAllRecords.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this._toolStripButtonSelectAllRecords.Image = global::nsMetaApp.Properties.Resources.toolStripButtonSelectAll;
            this._toolStripButtonSelectAllRecords.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._toolStripButtonSelectAllRecords.Name = "_toolStripButtonSelectAllRecords";
            this._toolStripButtonSelectAllRecords.Size = new System.Drawing.Size(23, 22);
            this._toolStripButtonSelectAllRecords.ToolTipText = "Označiť výber všetkých záznamov [Ctrl + A]";
            this._toolStripButtonSelectAllRecords.Text = "Označ všetko";
            this._toolStripButtonSelectAllRecords.Click += new System.EventHandler(this._toolStripButtonRecordSelection_Click);
            // 
            // _toolStripButtonUnselectAllRecords
            // 
            this._toolStripButtonUnselectAllRecords.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this._toolStripButtonUnselectAllRecords.Image = global::nsMetaApp.Properties.Resources.toolStripButtonDeselect;
            this._toolStripButtonUnselectAllRecords.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._toolStripButtonUnselectAllRecords.Name = "_toolStripButtonUnselectAllRecords";
            this._toolStripButtonUnselectAllRecords.Size = new System.Drawing.Size(23, 22);
            this._toolStripButtonUnselectAllRecords.ToolTipText = "Zrušiť výber všetkých záznamov [Ctrl + A]";
            this._toolStripButtonUnselectAllRecords.Text = "Zruš označenia";
            this._toolStripButtonUnselectAllRecords.Click += new System.EventHandler(this._toolStripButtonRecordSelection_Click);
            // 
            // FormAddExistingRecord
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(559, 400);
            this.Controls.Add(this._customToolStripContainer);
            this.Name = "FormAddExistingRecord";
            this.Text = "Pridať #OneOrMany# výberom z existujúcich záznamov";
            this._customToolStripContainer.ContentPanel.ResumeLayout(false);
            this._customToolStripContainer.ToolStripPanel.ResumeLayout(false);
            this._customToolStripContainer.ToolStripPanel.PerformLayout();
            this._customToolStripContainer.ResumeLayout(false);
            this._toolStripCloseWindow.ResumeLayout(false);
            this._toolStripCloseWindow.PerformLayout();
            this._toolStripSelectRecords.ResumeLayout(false);
            this._toolStripSelectRecords.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
