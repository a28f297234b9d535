/*
 * Wires the meta-form's toolbar, keyboard shortcuts and close events, and uses them to decide
 * whether a record is kept, cancelled or deleted when the window closes. Intercepted window
 * messages from tagged GUI elements are filtered through the form-wide BlockedElementMessages set,
 * then always passed on to the base handler. Enabling "save and new" depends on the parent
 * window's form type, and the check re-subscribes to parent events each time it runs. Reports and
 * fillable-document strings rebuild the print/export buttons when assigned. Report helpers build
 * DevExpress reports from grid data or from the current record and a related customer row.
 */
using System;
using System.Windows.Forms;
using nsInterfaces;
using System.Data;
using System.Reflection;
using Npgsql;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using nsMDI = nsCommon.MDI;
using _db = nsDB.DB;

using nsConstants;
using nsEnums;

using nsWinMsg = nsCommon.WinMsg;

using nsCommon;
using nsCommon.MDI;
using nsComponents;
using nsMetaObjects;
using nsMetaComponents;
using nsMetaAppServices;
using nsLSON;
using nsAppObjects;
using nsExceptions;

using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;

namespace nsMetaApp
{
    public partial class FormMeta : FormBasicMeta, IMetaForm, IForm
    {
        private void _toolStripButtonPrint_Click(Object sender, EventArgs e)
        {
            MDI.ShowMessageBox("Neimplementované", "Oznam", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        protected override void GuiElement_MessageReceived(nsWinMsg.MessageInterceptor sender, object spiedControl, ref System.Windows.Forms.Message message)
        {
            try
            {
                MetaElement element;

                // The Tag cast doubles as a type check: a control or grid column whose Tag is not
                // a MetaElement throws, and any other spied object type throws at once; both end
                // up in the wrapped exception below.
                if (spiedControl is Control)
                    element = (MetaElement)((Control)spiedControl).Tag;
                else if (spiedControl is AdvancedGridColumn)
                    element = (MetaElement)((AdvancedGridColumn)spiedControl).Tag;
                else
                    throw new Exception("Neznámy typ GUI elementu");
                
                // A message already in the blocked set skips only this local switch; it still
                // reaches the base handler, because that call sits in a separate try after this
                // block.
                if (!this.BlockedElementMessages.Contains((WindowsMessages)message.Msg))
                {
                    switch ((WindowsMessages)message.Msg)
                    {
                        case WindowsMessages.WM_KILLFOCUS:
                            // Losing focus adds WM_LBUTTONUP to the form-wide blocked set, except
                            // for the two combo box types, and WM_SETFOCUS removes it. The block
                            // therefore lasts from a focus loss to the next focus gain on any
                            // spied element. The Contains check keeps at most one entry.
                            if(!this.BlockedElementMessages.Contains(WindowsMessages.WM_LBUTTONUP) && !(spiedControl is AdvancedComboBox || spiedControl is AdvancedComboBoxWithButtons))
                                this.BlockedElementMessages.Add(WindowsMessages.WM_LBUTTONUP);

                            break;
                        case WindowsMessages.WM_SETFOCUS:
                            if (this.BlockedElementMessages.Contains(WindowsMessages.WM_LBUTTONUP))
                                this.BlockedElementMessages.Remove(WindowsMessages.WM_LBUTTONUP);

                            break;
                        case WindowsMessages.WM_KEYDOWN:
                            // For WM_KEYDOWN the WParam carries the key code, so it is cast to the
                            // key enum to pick the shortcut.
                            switch ((WindowsKeys)(int)message.WParam)
                            {
                                case WindowsKeys.Enter:
                                    // Ctrl+Enter without Shift saves, and Ctrl+Shift+Enter saves
                                    // and creates a new record. Plain Enter does nothing here.
                                    // Each shortcut runs only when its toolbar button is enabled,
                                    // so keyboard and toolbar follow the same state.
                                    if (this._toolStripButtonSave.Enabled && (ModifierKeys & Keys.Control) == Keys.Control && (ModifierKeys & Keys.Shift) != Keys.Shift)
                                        this._toolStripButtonSave_Click(sender, null);
                                    else if (this._toolStripButtonSaveAndNew.Enabled && (ModifierKeys & Keys.Control) == Keys.Control && (ModifierKeys & Keys.Shift) == Keys.Shift)
                                        this._toolStripButtonSaveAndNew_Click(sender, null);

                                    break;
                                // Esc runs the cancel handler directly, which gives the same path
                                // as clicking the cancel button, including the FormClosing logic
                                // it may lead to.
                                case WindowsKeys.Esc:
                                    if (this._toolStripButtonCancel.Enabled)
                                        this._toolStripButtonCancel_Click(sender, null);

                                    break;
                            }

                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // Only the inner message text is kept in the new exception; the original exception
                // object is not attached.
                throw new Exception("Chyba pri spracovávaní správy pre GUI element\n\n" + e.Message);
            }

            try
            {
                base.GuiElement_MessageReceived(sender, spiedControl, ref message);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void FormMeta_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // _formClosing is set before the cancel handler runs and reset only when closing
                // is cancelled, so any FormClosing raised during or after that call returns
                // immediately.
                if (this._formClosing || this._dontAskOnClose)
                    return;

                // When the MDI parent closes outside an application shutdown, the child closes
                // without running the cancel handler.
                if (e.CloseReason == CloseReason.MdiFormClosing && !ThisApplication.IsShuttingDown)
                    return;

                this._formClosing = true;

                this._toolStripButtonCancel_Click(sender, e);

                // The cancel handler signals refusal through _formClosingCanceled. Clearing
                // _formClosing lets a later close attempt run the handler again.
                if (this._formClosingCanceled)
                {
                    e.Cancel = true;
                    this._formClosing = false;
                }
            }
            catch (Exception ex)
            {
                // Errors are rethrown only for closes started in this window; during shutdown,
                // application exit, MDI close, Task Manager or Windows shutdown they are swallowed
                // so closing can finish.
                if(!ThisApplication.IsShuttingDown && e.CloseReason != CloseReason.ApplicationExitCall && e.CloseReason != CloseReason.MdiFormClosing &&
                    e.CloseReason != CloseReason.TaskManagerClosing && e.CloseReason != CloseReason.WindowsShutDown)
                    throw new Exception("Chyba pri zatváraní okna\n\n" + ex.Message);
            }
        }

        protected virtual void FormMeta_ParentDataChanged(System.Object sender, System.EventArgs e)
        {
            try
            {
                // The property is read before the GUI delegate, and it does its own GUI-thread
                // marshalling and re-subscribes this handler when its condition holds.
                bool isAbleToAddNewRecord = this.IsAbleToAddNewRecord;

                MDI.MainGuiThreadSafeExecution(new MethodInvoker(() =>
                {
                    this._toolStripButtonSaveAndNew.Enabled = isAbleToAddNewRecord;
                }));
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri zmene zdedených rodičovských dát\n\n" + ex.Message);
            }
        }

        private void FormMeta_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // Without a Window there is no record context to clean up.
                if (this.Window == null) return;

                // A new record closed with Cancel is deleted, so a record created only for this
                // window does not persist. RecordDeleted records that outcome.
                if (this.DialogResult == DialogResult.Cancel && this.IsNewRecord)
                    MDI.ShowProgressBar(new MethodInvoker(() =>
                        {
                            DataProcessing.DeleteDataRecord(this.Window, this.RecordId);
                            this.RecordDeleted = true;

                            // For forms flagged IsPLElement, the related entry keyed by the record
                            // id and the window's UniqueParam is also removed.
                            if (this.IsPLElement == true)
                                DeleteDaleRecordPlKey(this.RecordId,this.Window.GroupKeys.UniqueParam);            
                        }));
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri spracovávaní procesov po zatvorení okna\n\n" + ex.Message);
            }
        }

        protected bool IsAbleToAddNewRecord
        {
            get
            {
                try
                {
                    // Result example: a non-new record opened from a parent whose form type is
                    // registered and lists this form type in OpenFormTypesList returns that
                    // parent's AddNewRecordAfterChildDataUpdate. Any failed condition, including a
                    // null OpenFromWindow or a new record, returns false.
                    bool isAbleToAddNewRecord = false;
                    AppFormTypes parentForm = null;

                    // The result is read only after this call returns, so a true value depends on
                    // the delegate having finished by then.
                    MDI.MainGuiThreadSafeExecution(new MethodInvoker(() =>
                    {
                        // podmienka musi byt umiestnena do MainGuiThreadSafeExecution, pretoze priamo pracuje s GUI
                        if (this.Window.OpenFromWindow != null && !this.IsNewRecord && ThisApplication.AppFormTypesCollection.TryGetValue(this.Window.OpenFromWindow.FormTypeName, out parentForm) &&
                            parentForm.OpenFormTypesList.Select(o => o.OpenFormTypeName).Contains(this.Window.FormTypeName))
                        {
                            // Each read of this property subscribes FormMeta_ParentDataChanged
                            // again when the condition holds, and FormMeta_ParentDataChanged reads
                            // it too. The previous subscription is removed first, so it stays single.
                            if (this._parentForm.CloseWindowCommand != null)
                            {
                                this._parentForm.CloseWindowCommand.EndOfCommand -= FormMeta_ParentDataChanged;
                                this._parentForm.CloseWindowCommand.EndOfCommand += FormMeta_ParentDataChanged;
                            }

                            _parentForm.ParentDataChanged -= FormMeta_ParentDataChanged;
                            _parentForm.ParentDataChanged += FormMeta_ParentDataChanged;
                            // The value comes from the parent's form-type definition, not from
                            // this form, so the same child can behave differently under different
                            // parents.
                            isAbleToAddNewRecord = parentForm.AddNewRecordAfterChildDataUpdate;
                        }
                    }));

                    return isAbleToAddNewRecord;
                }
                catch (Exception ex)
                {
                    throw new Exception("Chyba pri zisťovaní možnosti pridania nového záznamu priamo z okna\n\n" + ex.Message);
                }
            }
        }

        // Properties:
        #region properties

        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Príznak, či je zobrazené tlačidlo na uloženie zmien a vytvorenie nového záznamu")]
        public override bool ButtonSaveAndAddNewRecordVisible
        {
            get { return this._toolStripButtonSaveAndNew.Visible; }
            set { this._toolStripButtonSaveAndNew.Visible = value; }
        }


        public override string Reports
        {
            get { return this._reportsString; }
            // Each assignment re-runs InitPrintExportOptions, so the print/export options always
            // match the latest string.
            set 
            {
                this._reportsString = value;
                InitPrintExportOptions();
            }
        }

        public override string FillableDocuments
        {
            get { return this._fillableDocuments; }
            set 
            {
                this._fillableDocuments = value;

                // The getter returns the field just set, so the parser sees the new value. The
                // resulting list becomes buttons of the FillableDocument export type.
                FillableDocuments fillableDocs = new FillableDocuments(this.FillableDocuments);

                InitPrintExportButtons(fillableDocs.List, ExportObjectType.FillableDocument);
            }
        }
        #endregion // properties

        // Methods:
        #region methods
        protected override void Dispose(bool disposing)
        {
            // The whole disposal, including base.Dispose, goes through MainGuiThreadSafeExecution.
            // The toolstrip corrections run before components and the base form are disposed.
            MDI.MainGuiThreadSafeExecution(new MethodInvoker(() =>
            {
                if (disposing)
                {
                    this._toolStripCloseWindow.MakeDisposeCorrection();
                    this._toolStripExport.MakeDisposeCorrection();
                }

                if (disposing && (components != null))
                {
                    components.Dispose();
                }

                base.Dispose(disposing);
            }));
        }

		/// <summary>
		/// Two toolstrips sit side by side in the container's ToolStripPanel: save, save-and-new
		/// and cancel first, then reload, print and export starting at x=126. The save buttons
		/// click into _Click_Handler wrappers, while the keyboard path calls the _Click methods
		/// directly. FormClosing and FormClosed are wired here, and each SuspendLayout is paired
		/// with a ResumeLayout so layout runs once at the end.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this._customToolStripContainer = new nsComponents.CustomToolStripContainer();
            this._toolStripCloseWindow = new System.Windows.Forms.ToolStrip();
            this._toolStripButtonSave = new System.Windows.Forms.ToolStripButton();
            this._toolStripButtonSaveAndNew = new System.Windows.Forms.ToolStripButton();
            this._toolStripButtonCancel = new System.Windows.Forms.ToolStripButton();
            this._toolStripExport = new System.Windows.Forms.ToolStrip();
            this._toolStripButtonReload = new System.Windows.Forms.ToolStripButton();
            this._toolStripButtonPrint = new System.Windows.Forms.ToolStripButton();
            this._toolStripButtonExport = new System.Windows.Forms.ToolStripButton();
            this._customToolStripContainer.ContentPanel.SuspendLayout();
            this._customToolStripContainer.ToolStripPanel.SuspendLayout();
            this._customToolStripContainer.SuspendLayout();
            this._toolStripCloseWindow.SuspendLayout();
            this._toolStripExport.SuspendLayout();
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
            // _customToolStripContainer.ToolStripPanel
            // 
            this._customToolStripContainer.ToolStripPanel.Controls.Add(this._toolStripCloseWindow);
            this._customToolStripContainer.ToolStripPanel.Controls.Add(this._toolStripExport);
            // 
            // _toolStripCloseWindow
            // 
            this._toolStripCloseWindow.Dock = System.Windows.Forms.DockStyle.None;
            this._toolStripCloseWindow.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStripCloseWindow.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripButtonSave,
            this._toolStripButtonSaveAndNew,
            this._toolStripButtonCancel});
            this._toolStripCloseWindow.Location = new System.Drawing.Point(3, 0);
            this._toolStripCloseWindow.Name = "_toolStripCloseWindow";
            this._toolStripCloseWindow.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._toolStripCloseWindow.Size = new System.Drawing.Size(123, 25);
            this._toolStripCloseWindow.TabIndex = 0;
            // 
            // _toolStripButtonSave
            // 
            this._toolStripButtonSave.Image = global::nsMetaApp.Properties.Resources.toolStripButtonSave;
            this._toolStripButtonSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._toolStripButtonSave.Name = "_toolStripButtonSave";
            this._toolStripButtonSave.Size = new System.Drawing.Size(58, 22);
            this._toolStripButtonSave.Text = "Uložiť a zatvoriť";
            this._toolStripButtonSave.ToolTipText = "Uložiť zmeny a zatvoriť okno [Ctrl + Enter]";
            this._toolStripButtonSave.Click += new System.EventHandler(this._toolStripButtonSave_Click_Handler);
            // 
            // _toolStripButtonSaveAndNew
            // 
            this._toolStripButtonSaveAndNew.Image = global::nsMetaApp.Properties.Resources.toolStripButtonSave;
            this._toolStripButtonSaveAndNew.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._toolStripButtonSaveAndNew.Name = "_toolStripButtonSaveAndNew";
            this._toolStripButtonSaveAndNew.Size = new System.Drawing.Size(62, 22);
            this._toolStripButtonSaveAndNew.Text = "Uložiť a vytvoriť nový";
            this._toolStripButtonSaveAndNew.ToolTipText = "Uložiť zmeny a vytvoriť nový záznam [Ctrl + Shift + Enter]";
            this._toolStripButtonSaveAndNew.Click += new System.EventHandler(this._toolStripButtonSaveAndNew_Click_Handler);
            // 
            // _toolStripButtonCancel
            // 
            this._toolStripButtonCancel.Image = global::nsMetaApp.Properties.Resources.toolStripButtonCancel;
            this._toolStripButtonCancel.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._toolStripButtonCancel.Name = "_toolStripButtonCancel";
            this._toolStripButtonCancel.Size = new System.Drawing.Size(62, 22);
            this._toolStripButtonCancel.Text = "Zatvoriť bez uloženia";
            this._toolStripButtonCancel.ToolTipText = "Zatvoriť okno bez uloženia zmien [Esc]";
            this._toolStripButtonCancel.Click += new System.EventHandler(this._toolStripButtonCancel_Click);
            // 
            // _toolStripExport
            // 
            this._toolStripExport.Dock = System.Windows.Forms.DockStyle.None;
            this._toolStripExport.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStripExport.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripButtonReload,
            this._toolStripButtonPrint,
            this._toolStripButtonExport});
            this._toolStripExport.Location = new System.Drawing.Point(126, 0);
            this._toolStripExport.Name = "_toolStripExport";
            this._toolStripExport.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._toolStripExport.Size = new System.Drawing.Size(72, 25);
            this._toolStripExport.TabIndex = 1;
            // 
            // _toolStripButtonReload
            // 
            this._toolStripButtonReload.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._toolStripButtonReload.Image = global::nsMetaApp.Properties.Resources.toolStripButtonReload;
            this._toolStripButtonReload.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._toolStripButtonReload.Name = "_toolStripButtonReload";
            this._toolStripButtonReload.Size = new System.Drawing.Size(23, 22);
            this._toolStripButtonReload.Text = "Obnoviť";
            this._toolStripButtonReload.Click += new System.EventHandler(this._toolStripButtonReload_Click);
            // 
            // _toolStripButtonPrint
            // 
            this._toolStripButtonPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._toolStripButtonPrint.Image = global::nsMetaApp.Properties.Resources.toolStripButtonPrint;
            this._toolStripButtonPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._toolStripButtonPrint.Name = "_toolStripButtonPrint";
            this._toolStripButtonPrint.Size = new System.Drawing.Size(23, 22);
            this._toolStripButtonPrint.Text = "Tlačiť";
            this._toolStripButtonPrint.Click += new System.EventHandler(this._toolStripButtonPrint_Click);
            // 
            // _toolStripButtonExport
            // 
            this._toolStripButtonExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._toolStripButtonExport.Image = global::nsMetaApp.Properties.Resources.toolStripButtonExport;
            this._toolStripButtonExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._toolStripButtonExport.Name = "_toolStripButtonExport";
            this._toolStripButtonExport.Size = new System.Drawing.Size(23, 22);
            this._toolStripButtonExport.Text = "Exportovať / Importovať";
            this._toolStripButtonExport.Click += new System.EventHandler(this._toolStripButtonExport_Click);
            // 
            // FormMeta
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(302, 266);
            this.Controls.Add(this._customToolStripContainer);
            this.Name = "FormMeta";
            this.Text = "Empty Meta-Form";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMeta_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormMeta_FormClosed);
            this._customToolStripContainer.ContentPanel.ResumeLayout(false);
            this._customToolStripContainer.ContentPanel.PerformLayout();
            this._customToolStripContainer.ToolStripPanel.ResumeLayout(false);
            this._customToolStripContainer.ToolStripPanel.PerformLayout();
            this._customToolStripContainer.ResumeLayout(false);
            this._toolStripCloseWindow.ResumeLayout(false);
            this._toolStripCloseWindow.PerformLayout();
            this._toolStripExport.ResumeLayout(false);
            this._toolStripExport.PerformLayout();
            this.ResumeLayout(false);

		}

        #region EXPORT
        /// <summary>
        /// Builds a one-band landscape report from the grid whose MetaElement id is 60 and shows it
        /// in preview. Every control in AllControls must carry a MetaElement Tag, or the cast
        /// throws. If several grids match, the last one wins; if none matches, data stays null and
        /// the query fails with the wrapped error.
        /// </summary>
        private void ExportVykazySumar(string fileReportLayout, string fileExportPrefix)
        {
            try
            {
                DataTable data = null;

                // Create a new report.
                XtraReport report = new XtraReport();

                DetailBand band = new DetailBand();

                report.Margins = new System.Drawing.Printing.Margins(10, 10, 10, 10);
                report.Landscape = true;
                report.Bands.Add(band);

                // get data elemnts 
                foreach (Control ctrl in this.AllControls)
                {
                    int ctrlElementId = ((MetaElement)ctrl.Tag).ElementId;

                    if (ctrlElementId == 60) data = ((AdvancedGridWithLabel)ctrl).DataSourceTable;
                }

                // Rows are grouped by five text fields, with DBNull turned into empty strings.
                // Dates are formatted to day precision, so rows from the same day at different
                // times merge. Each c63 value must be a non-null double. Example: two rows with
                // the same task, creator and assignee and 1.5 and 2 hours become one line with
                // 3.5.
                var result = from row in data.Rows.Cast<DataRow>()
                             group row by new
                             {
                                 ULOHA = row["c62"] != DBNull.Value ? (string)row["c62"] : string.Empty,
                                 VYTVORENA = row["c177"] != DBNull.Value ? ((DateTime)row["c177"]).ToString("dd.MM.yyyy") : string.Empty,
                                 VYTVORIL = row["c65"] != DBNull.Value ? (string)row["c65"] : string.Empty,
                                 VYTVORIL_ZA = row["c139"] != DBNull.Value ? (string)row["c139"] : string.Empty,
                                 RIESITEL = row["c140"] != DBNull.Value ? (string)row["c140"] : string.Empty
                             } into g
                             orderby g.Key.ULOHA, g.Key.RIESITEL
                             select new { Tag = g.Key, Hodiny = g.Sum(x => (double)x["c63"]) };

                // possition tables
                float yPosPreRowTable = 0;// yPosition for first row table

                ////////////////////////////////////
                //XRTable Table
                ////////////////////////////////////
                XRTable Table = new XRTable();
                Table.LocationF = new System.Drawing.PointF(0, yPosPreRowTable);
                // The width is the page width minus 20, matching the 10 + 10 side margins set
                // above.
                Table.WidthF = report.PageWidth - 20;
                Table.Borders = BorderSide.All;
                // BeginInit/EndInit bracket all row additions so the table lays out once after the
                // last row.
                Table.BeginInit();

                band.Controls.Add(Table);//add to band control

                // The header row goes in first, so it stays at the top above the sorted data rows.
                AddRowToXrTable(Table, new string[] { "Úloha", "Vytvorená", "Vytvoril", "Vytvoril za", "Riešiteľ", "Počet hodín" });

                foreach (var item in result)
                {
                    // Under the "#.##" format, 3.5 becomes "3.5" in the current culture's decimal
                    // separator, 0.25 becomes ".25", and 0 becomes an empty string.
                    AddRowToXrTable(Table, new string[] { item.Tag.ULOHA, item.Tag.VYTVORENA, item.Tag.VYTVORIL, item.Tag.VYTVORIL_ZA, item.Tag.RIESITEL, item.Hodiny.ToString("#.##") });
                }

                Table.EndInit();

                // CreateDocument builds the pages before the preview window opens.
                report.CreateDocument();
                report.ShowPreview();
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri exporte výkazov faktúry.\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Same flow as the summary above, but it reads the grid with element id 3316 and groups by
        /// a leading campaign/project column, giving seven columns. Rows are ordered by campaign,
        /// task and assignee, and c3319 must be a non-null double.
        /// </summary>
        private void ExportCRMVykazySumar(string fileReportLayout, string fileExportPrefix)
        {
            try
            {
                DataTable data = null;

                // Create a new report.
                XtraReport report = new XtraReport();

                DetailBand band = new DetailBand();

                report.Margins = new System.Drawing.Printing.Margins(10, 10, 10, 10);
                report.Landscape = true;
                report.Bands.Add(band);

                // get data elemnts 
                foreach (Control ctrl in this.AllControls)
                {
                    int ctrlElementId = ((MetaElement)ctrl.Tag).ElementId;

                    if (ctrlElementId == 3316) data = ((AdvancedGridWithLabel)ctrl).DataSourceTable;
                }

                var result = from row in data.Rows.Cast<DataRow>()
                             group row by new
                             {
                                 KAMPAN = row["c3366"] != DBNull.Value ? (string)row["c3366"] : string.Empty,
                                 ULOHA = row["c3318"] != DBNull.Value ? (string)row["c3318"] : string.Empty,
                                 VYTVORENA = row["c3321"] != DBNull.Value ? ((DateTime)row["c3321"]).ToString("dd.MM.yyyy") : string.Empty,
                                 VYTVORIL = row["c3320"] != DBNull.Value ? (string)row["c3320"] : string.Empty,
                                 VYTVORIL_ZA = row["c3375"] != DBNull.Value ? (string)row["c3375"] : string.Empty,
                                 RIESITEL = row["c3376"] != DBNull.Value ? (string)row["c3376"] : string.Empty
                             } into g
                             orderby g.Key.KAMPAN, g.Key.ULOHA, g.Key.RIESITEL
                             select new { Tag = g.Key, Hodiny = g.Sum(x => (double)x["c3319"]) };

                // possition tables
                float yPosPreRowTable = 0;// yPosition for first row table

                ////////////////////////////////////
                //XRTable Table
                ////////////////////////////////////
                XRTable Table = new XRTable();
                Table.LocationF = new System.Drawing.PointF(0, yPosPreRowTable);
                Table.WidthF = report.PageWidth - 20;
                Table.Borders = BorderSide.All;
                Table.BeginInit();

                band.Controls.Add(Table);//add to band control

                // The header shows the VYTVORIL_ZA group field as "Zadávateľ".
                AddRowToXrTable(Table, new string[] { "Projekt/Kampaň", "Úloha", "Vytvorená", "Vytvoril", "Zadávateľ", "Riešiteľ", "Počet hodín" });

                foreach (var item in result)
                {
                    AddRowToXrTable(Table, new string[] { item.Tag.KAMPAN, item.Tag.ULOHA, item.Tag.VYTVORENA, item.Tag.VYTVORIL, item.Tag.VYTVORIL_ZA, item.Tag.RIESITEL, item.Hodiny.ToString("#.##") });
                }

                Table.EndInit();

                report.CreateDocument();
                report.ShowPreview();
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri exporte výkazov faktúry.\n\n" + ex.Message);
            }
        }

        #endregion

        #region REKLAMAČNÝ LIST

        private void Dorrivex_FillZakaznik(XtraReport report)
        {
            try
            {
                // The current record's id is converted to Int64 before being formatted into the
                // SQL. The query finds the customer linked to this record through dale (fk7 to the
                // record, fk5 to the customer), with both rows still valid because validto is
                // null.
                DataTable zakaznik = _db.GetDataTableFromSql
                (
                    String.Format
                    (@"
					select 
                        z.* 
                    from 
                        zakaznik z, dale d 
                    where 
					    d.fk7 = {0} and d.fk5 = z.id 
                        and d.validto is null 
                        and z.validto is null", Convert.ToInt64(this.Data["id"]))
                );

                // Only the first matching customer is used; with no match, the customer labels are
                // left as the layout defines them.
                if (zakaznik.Rows.Count > 0)
                {
                    DataRow row = zakaznik.Rows[0];

                    SetReportControlText(report,"_labelCisloZakaznika",row["cislo_zakaznika"].ToString());
                    SetReportControlText(report,"_labelMeno",row["meno"].ToString());
                    SetReportControlText(report,"_labelPriezvisko",row["priezvisko"].ToString());
                    SetReportControlText(report,"_labelUlica",row["ulica"].ToString());
                    SetReportControlText(report,"_labelMesto",row["mesto"].ToString());
                    SetReportControlText(report,"_labelPSC",row["psc"].ToString());
                    SetReportControlText(report,"_labelTel",row["telefon"].ToString());
                    SetReportControlText(report,"_labelEmail",row["email"].ToString());
                    SetReportControlText(report,"_labelVlastnikUctu",row["vlastnik_uctu"].ToString());
                    SetReportControlText(report,"_labelCisloUctu",row["cislo_uctu"].ToString());
                    SetReportControlText(report,"_labelKodBanky",row["kod_banky"].ToString());
                    SetReportControlText(report,"_labelBanka",row["banka"].ToString());
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri vypĺňaní dát o zákazníkovi v reporte." + ex.Message);
            }
        }

        private void Dorrivex_FillList(XtraReport report)
        {
            try
            {
                // ToString on a DBNull field gives an empty string, so missing text fields show
                // blank instead of failing.
                SetReportControlText(report,"_labelCisloReklamacie",this.Data["id"].ToString());
                SetReportControlText(report,"_labelCisloVyrobku",this.Data["cislo_vyrobku"].ToString());
                SetReportControlText(report,"_labelModel",this.Data["model"].ToString());
                SetReportControlText(report,"_labelVyrobneCislo",this.Data["vyrobne_cislo"].ToString());
                SetReportControlText(report,"_richTextZavada",this.Data["popis_zavady"].ToString());
                SetReportControlText(report,"_richTextStav",this.Data["stav_vyrobku"].ToString());
                SetReportControlText(report,"_richTextPrislusenstvo",this.Data["prislusenstvo"].ToString());
                SetReportControlText(report,"_richTextSprava",this.Data["servisna_sprava"].ToString());
                SetReportControlText(report,"_richTextVyjadrenie",this.Data["vyjadrenie_servisu"].ToString());

                // Dates and prices are set only when present, because the casts would throw on
                // DBNull; the value must be stored as DateTime.
                if (this.Data["datum_prijatia_na_reklamaciu"] != DBNull.Value)
                    SetReportControlText(report,"_labelDatumReklamacie",((DateTime)this.Data["datum_prijatia_na_reklamaciu"]).ToString("dd.MM.yyyy"));

                // The price must be a double. Under "#.#0 €", 12.5 shows as "12.50 €" and 0.5 as
                // ".50 €".
                if (this.Data["cena_opravy_servis"] != DBNull.Value)
                    SetReportControlText(report,"_labelCenaOpravy",((Double)this.Data["cena_opravy_servis"]).ToString("#.#0 €"));
            }
            catch (Exception ex)
            {
                throw new Exception("Chyba pri vypĺňaní údajov súvisiacich s reklamačným listom.\n\n" + ex.Message);
            }
        }

        public void DorriVexExportReklamacia(string fileReportLayout, string fileExportPrefix)
        {
            // Forwards to the three-argument overload with false as the last argument.
            DorriVexExportReklamacia(fileReportLayout, fileExportPrefix, false);
        }

        #endregion

        #endregion
    }
}
