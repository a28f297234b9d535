namespace nsComponents
{
  partial class AdvancedGrid
  {
    private System.ComponentModel.IContainer components = null;

    #region Component Designer generated code

    private void InitializeComponent()
    {
      this._grid = new DevExpress.XtraGrid.GridControl();
      this._gridViewMain = new nsComponents.AdvancedGridView();
      this._customToolStripContainer = new nsComponents.CustomToolStripContainer();
      this._toolStripData = new System.Windows.Forms.ToolStrip();
      this._toolStripButtonAddNew = new System.Windows.Forms.ToolStripButton();
      this._toolStripButtonAddExisting = new System.Windows.Forms.ToolStripButton();
      this._toolStripButtonAddCopy = new System.Windows.Forms.ToolStripButton();
      this._toolStripButtonEdit = new System.Windows.Forms.ToolStripButton();
      this._toolStripButtonEditPL = new System.Windows.Forms.ToolStripButton();
      this._toolStripButtonEditGroups = new System.Windows.Forms.ToolStripButton();
      this._toolStripButtonDelete = new System.Windows.Forms.ToolStripButton();
      this._toolStripExport = new System.Windows.Forms.ToolStrip();
      this._toolStripButtonReload = new System.Windows.Forms.ToolStripButton();
      this._toolStripButtonFilter = new System.Windows.Forms.ToolStripButton();
      this._toolStripButtonFind = new System.Windows.Forms.ToolStripButton();
      this._toolStripButtonPrint = new System.Windows.Forms.ToolStripButton();
      this._toolStripSplitButtonExport = new System.Windows.Forms.ToolStripSplitButton();
      this._toolStripMenuItemExportExcel = new System.Windows.Forms.ToolStripMenuItem();
      this._toolStripMenuItemExportPDF = new System.Windows.Forms.ToolStripMenuItem();
      this._toolStripMenuItemExportRTF = new System.Windows.Forms.ToolStripMenuItem();
      this._toolStripMenuItemExportHTML = new System.Windows.Forms.ToolStripMenuItem();
      this._toolStripMenuItemExportCSV = new System.Windows.Forms.ToolStripMenuItem();
      this._toolStripMenuItemImportExcel = new System.Windows.Forms.ToolStripMenuItem();
      ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._gridViewMain)).BeginInit();
      this._customToolStripContainer.ContentPanel.SuspendLayout();
      this._customToolStripContainer.ToolStripPanel.SuspendLayout();
      this._customToolStripContainer.SuspendLayout();
      this._toolStripData.SuspendLayout();
      this._toolStripExport.SuspendLayout();
      this.SuspendLayout();
      // 
      // _grid
      // 
      this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
      this._grid.Location = new System.Drawing.Point(0, 0);
      this._grid.MainView = this._gridViewMain;
      this._grid.Name = "_grid";
      this._grid.Size = new System.Drawing.Size(200, 100);
      this._grid.TabIndex = 0;
      this._grid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this._gridViewMain});
      this._grid.EditorKeyDown += new System.Windows.Forms.KeyEventHandler(this._grid_EditorKeyDown);
      this._grid.EditorKeyUp += new System.Windows.Forms.KeyEventHandler(this._grid_EditorKeyUp);
      this._grid.EditorKeyPress += new System.Windows.Forms.KeyPressEventHandler(this._grid_EditorKeyPress);
      this._grid.SizeChanged += new System.EventHandler(this._grid_SizeChanged);
      this._grid.Paint += new System.Windows.Forms.PaintEventHandler(this._grid_Paint);
      this._grid.Enter += new System.EventHandler(this._grid_Enter);
      this._grid.GotFocus += new System.EventHandler(this._grid_GotFocus);
      this._grid.KeyDown += new System.Windows.Forms.KeyEventHandler(this._grid_KeyDown);
      this._grid.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._grid_KeyPress);
      this._grid.KeyUp += new System.Windows.Forms.KeyEventHandler(this._grid_KeyUp);
      this._grid.Leave += new System.EventHandler(this._grid_Leave);
      // 
      // _gridViewMain
      // 
      this._gridViewMain.Appearance.EvenRow.BackColor = System.Drawing.Color.White;
      this._gridViewMain.Appearance.EvenRow.BackColor2 = System.Drawing.Color.White;
      this._gridViewMain.Appearance.EvenRow.Options.UseBackColor = true;
      this._gridViewMain.Appearance.FocusedRow.BackColor = System.Drawing.Color.Yellow;
      this._gridViewMain.Appearance.FocusedRow.BackColor2 = System.Drawing.Color.White;
      this._gridViewMain.Appearance.FocusedRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
      this._gridViewMain.Appearance.FocusedRow.Options.UseBackColor = true;
      this._gridViewMain.Appearance.HideSelectionRow.BackColor = System.Drawing.Color.FromArgb(255, 255, 150);
      this._gridViewMain.Appearance.HideSelectionRow.BackColor2 = System.Drawing.Color.White;
      this._gridViewMain.Appearance.HideSelectionRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
      this._gridViewMain.Appearance.HideSelectionRow.Options.UseBackColor = true;
      this._gridViewMain.Appearance.OddRow.BackColor = System.Drawing.Color.FromArgb(242, 246, 251);
      this._gridViewMain.Appearance.OddRow.BackColor2 = System.Drawing.Color.FromArgb(242, 246, 251);
      this._gridViewMain.Appearance.OddRow.Options.UseBackColor = true;
      this._gridViewMain.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat;
      this._gridViewMain.GridControl = this._grid;
      this._gridViewMain.GroupFooterShowMode = DevExpress.XtraGrid.Views.Grid.GroupFooterShowMode.Hidden;
      this._gridViewMain.Name = "_gridViewMain";
      this._gridViewMain.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
      this._gridViewMain.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
      this._gridViewMain.OptionsBehavior.AllowIncrementalSearch = true;
      this._gridViewMain.OptionsBehavior.AutoPopulateColumns = false;
      this._gridViewMain.OptionsBehavior.Editable = false;
      this._gridViewMain.OptionsBehavior.FocusLeaveOnTab = true;
      this._gridViewMain.OptionsBehavior.ReadOnly = true;
      this._gridViewMain.OptionsNavigation.AutoMoveRowFocus = false;
      this._gridViewMain.OptionsSelection.EnableAppearanceFocusedCell = false;
      this._gridViewMain.OptionsView.EnableAppearanceEvenRow = true;
      this._gridViewMain.OptionsView.EnableAppearanceOddRow = true;
      this._gridViewMain.OptionsView.HeaderFilterButtonShowMode = DevExpress.XtraEditors.Controls.FilterButtonShowMode.SmartTag;
      this._gridViewMain.OptionsView.RowAutoHeight = true;
      this._gridViewMain.OptionsView.ShowGroupPanel = false;
      this._gridViewMain.OptionsView.ShowIndicator = false;
      this._gridViewMain.RowStyle += new DevExpress.XtraGrid.Views.Grid.RowStyleEventHandler(this._gridViewMain_RowStyle);
      this._gridViewMain.ColumnWidthChanged += new DevExpress.XtraGrid.Views.Base.ColumnEventHandler(this._gridViewMain_ColumnWidthChanged);
      this._gridViewMain.ColumnPositionChanged += new System.EventHandler(this._gridViewMain_ColumnPositionChanged);
      this._gridViewMain.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this._gridViewMain_FocusedRowChanged);
      this._gridViewMain.Click += new System.EventHandler(this._gridViewMain_Click);
      this._gridViewMain.DoubleClick += new System.EventHandler(this._gridViewMain_DoubleClick);
      this._gridViewMain.RowCountChanged += new System.EventHandler(this._gridViewMain_RowCountChanged);
      // 
      // _customToolStripContainer
      // 
      this._customToolStripContainer.ContentPanel.Controls.Add(this._grid);
      this._customToolStripContainer.ContentPanel.Location = new System.Drawing.Point(0, 25);
      this._customToolStripContainer.ContentPanel.Name = "ContentPanel";
      this._customToolStripContainer.ContentPanel.Size = new System.Drawing.Size(200, 100);
      this._customToolStripContainer.ContentPanel.TabIndex = 9;
      this._customToolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
      this._customToolStripContainer.Location = new System.Drawing.Point(0, 0);
      this._customToolStripContainer.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
      this._customToolStripContainer.Name = "_customToolStripContainer";
      this._customToolStripContainer.Size = new System.Drawing.Size(435, 159);
      this._customToolStripContainer.TabIndex = 0;
      this._customToolStripContainer.ToolStripPanel.Controls.Add(this._toolStripData);
      this._customToolStripContainer.ToolStripPanel.Controls.Add(this._toolStripExport);
      this._customToolStripContainer.ToolStripPanel.Location = new System.Drawing.Point(0, 0);
      this._customToolStripContainer.ToolStripPanel.Name = "ToolStripPanel";
      this._customToolStripContainer.ToolStripPanel.Size = new System.Drawing.Size(200, 100);
      this._customToolStripContainer.ToolStripPanel.TabIndex = 8;
      // 
      // _toolStripData
      // 
      this._toolStripData.Dock = System.Windows.Forms.DockStyle.None;
      this._toolStripData.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this._toolStripData.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripButtonAddNew,
            this._toolStripButtonAddExisting,
            this._toolStripButtonAddCopy,
            this._toolStripButtonEdit,
            this._toolStripButtonEditPL,
            this._toolStripButtonEditGroups,
            this._toolStripButtonDelete});
      this._toolStripData.Location = new System.Drawing.Point(0, 0);
      this._toolStripData.Name = "_toolStripData";
      this._toolStripData.Size = new System.Drawing.Size(200, 25);
      this._toolStripData.TabIndex = 2;
      // 
      // _toolStripButtonAddNew
      // 
      this._toolStripButtonAddNew.Image = global::nsComponents.Properties.Resources.toolStripButtonNew;
      this._toolStripButtonAddNew.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolStripButtonAddNew.Name = "_toolStripButtonAddNew";
      this._toolStripButtonAddNew.Size = new System.Drawing.Size(59, 22);
      this._toolStripButtonAddNew.Text = "Pridať";
      this._toolStripButtonAddNew.ToolTipText = "Pridať nový záznam [Ctrl + N]";
      this._toolStripButtonAddNew.Click += new System.EventHandler(this._toolStripButtonAddNew_Click);
      // 
      // _toolStripButtonAddExisting
      // 
      this._toolStripButtonAddExisting.Image = global::nsComponents.Properties.Resources.toolStripButtonAddExisting;
      this._toolStripButtonAddExisting.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolStripButtonAddExisting.Name = "_toolStripButtonAddExisting";
      this._toolStripButtonAddExisting.Size = new System.Drawing.Size(62, 22);
      this._toolStripButtonAddExisting.Text = "Vybrať";
      this._toolStripButtonAddExisting.ToolTipText = "Pridať existujúci záznam [Ctrl + M]";
      this._toolStripButtonAddExisting.Click += new System.EventHandler(this._toolStripButtonAddExisting_Click);
      // 
      // _toolStripButtonAddCopy
      // 
      this._toolStripButtonAddCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolStripButtonAddCopy.Image = global::nsComponents.Properties.Resources.toolStripButtonCopy;
      this._toolStripButtonAddCopy.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolStripButtonAddCopy.Name = "_toolStripButtonAddCopy";
      this._toolStripButtonAddCopy.Size = new System.Drawing.Size(23, 22);
      this._toolStripButtonAddCopy.Text = "Pridať kópiu záznamu";
      this._toolStripButtonAddCopy.Click += new System.EventHandler(this._toolStripButtonAddCopy_Click);
      // 
      // _toolStripButtonEdit
      // 
      this._toolStripButtonEdit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolStripButtonEdit.Image = global::nsComponents.Properties.Resources.toolStripButtonEdit;
      this._toolStripButtonEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolStripButtonEdit.Name = "_toolStripButtonEdit";
      this._toolStripButtonEdit.Size = new System.Drawing.Size(23, 22);
      this._toolStripButtonEdit.Text = "Editovať záznam [Enter]";
      this._toolStripButtonEdit.Click += new System.EventHandler(this._toolStripButtonEdit_Click);
      // 
      // _toolStripButtonEditPL
      // 
      this._toolStripButtonEditPL.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolStripButtonEditPL.Image = global::nsComponents.Properties.Resources.toolStripButtonEdit;
      this._toolStripButtonEditPL.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolStripButtonEditPL.Name = "_toolStripButtonEditPL";
      this._toolStripButtonEditPL.Size = new System.Drawing.Size(23, 22);
      this._toolStripButtonEditPL.Text = "Editovať väzbu";
      this._toolStripButtonEditPL.Click += new System.EventHandler(this._toolStripButtonEditPL_Click);
      // 
      // _toolStripButtonEditGroups
      // 
      this._toolStripButtonEditGroups.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolStripButtonEditGroups.Image = global::nsComponents.Properties.Resources.toolStripButtonEdit;
      this._toolStripButtonEditGroups.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolStripButtonEditGroups.Name = "_toolStripButtonEditGroups";
      this._toolStripButtonEditGroups.Size = new System.Drawing.Size(23, 22);
      this._toolStripButtonEditGroups.Text = "Editovať priradenie do skupín";
      this._toolStripButtonEditGroups.ToolTipText = "Editovať priradenie do skupín";
      this._toolStripButtonEditGroups.Click += new System.EventHandler(this._toolStripButtonEditGroups_Click);
      // 
      // _toolStripButtonDelete
      // 
      this._toolStripButtonDelete.Image = global::nsComponents.Properties.Resources.toolStripButtonDelete;
      this._toolStripButtonDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolStripButtonDelete.Name = "_toolStripButtonDelete";
      this._toolStripButtonDelete.Size = new System.Drawing.Size(73, 22);
      this._toolStripButtonDelete.Text = "Vymazať";
      this._toolStripButtonDelete.ToolTipText = "Vymazať záznam [Delete]";
      this._toolStripButtonDelete.Click += new System.EventHandler(this._toolStripButtonDelete_Click);
      // 
      // _toolStripExport
      // 
      this._toolStripExport.Dock = System.Windows.Forms.DockStyle.None;
      this._toolStripExport.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this._toolStripExport.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripButtonReload,
            this._toolStripButtonFilter,
            this._toolStripButtonFind,
            this._toolStripButtonPrint,
            this._toolStripSplitButtonExport});
      this._toolStripExport.Location = new System.Drawing.Point(0, 25);
      this._toolStripExport.Name = "_toolStripExport";
      this._toolStripExport.Size = new System.Drawing.Size(127, 25);
      this._toolStripExport.TabIndex = 0;
      // 
      // _toolStripButtonReload
      // 
      this._toolStripButtonReload.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolStripButtonReload.Image = global::nsComponents.Properties.Resources.toolStripButtonReload;
      this._toolStripButtonReload.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolStripButtonReload.Name = "_toolStripButtonReload";
      this._toolStripButtonReload.Size = new System.Drawing.Size(23, 22);
      this._toolStripButtonReload.Text = "Obnoviť [F5]";
      this._toolStripButtonReload.Click += new System.EventHandler(this._toolStripButtonReload_Click);
      // 
      // _toolStripButtonFilter
      // 
      this._toolStripButtonFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolStripButtonFilter.Image = global::nsComponents.Properties.Resources.toolStripButtonFilter;
      this._toolStripButtonFilter.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolStripButtonFilter.Name = "_toolStripButtonFilter";
      this._toolStripButtonFilter.Size = new System.Drawing.Size(23, 22);
      this._toolStripButtonFilter.Text = "Filtrovať";
      this._toolStripButtonFilter.Click += new System.EventHandler(this._toolStripButtonFilter_Click);
      // 
      // _toolStripButtonFind
      // 
      this._toolStripButtonFind.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolStripButtonFind.Image = global::nsComponents.Properties.Resources.toolStripButtonFind;
      this._toolStripButtonFind.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolStripButtonFind.Name = "_toolStripButtonFind";
      this._toolStripButtonFind.Size = new System.Drawing.Size(23, 22);
      this._toolStripButtonFind.Text = "Hľadať [Ctrl + F]";
      this._toolStripButtonFind.Click += new System.EventHandler(this._toolStripButtonFind_Click);
      // 
      // _toolStripButtonPrint
      // 
      this._toolStripButtonPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolStripButtonPrint.Image = global::nsComponents.Properties.Resources.toolStripButtonPrint;
      this._toolStripButtonPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolStripButtonPrint.Name = "_toolStripButtonPrint";
      this._toolStripButtonPrint.Size = new System.Drawing.Size(23, 22);
      this._toolStripButtonPrint.Text = "Tlačiť";
      this._toolStripButtonPrint.Click += new System.EventHandler(this._toolStripButtonPrint_Click);
      // 
      // _toolStripSplitButtonExport
      // 
      this._toolStripSplitButtonExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolStripSplitButtonExport.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripMenuItemExportExcel,
            this._toolStripMenuItemExportPDF,
            this._toolStripMenuItemExportRTF,
            this._toolStripMenuItemExportHTML,
            this._toolStripMenuItemExportCSV,
            this._toolStripMenuItemImportExcel});
      this._toolStripSplitButtonExport.Image = global::nsComponents.Properties.Resources.toolStripButtonExport;
      this._toolStripSplitButtonExport.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolStripSplitButtonExport.Name = "_toolStripSplitButtonExport";
      this._toolStripSplitButtonExport.Size = new System.Drawing.Size(32, 22);
      this._toolStripSplitButtonExport.Text = "Exportovať";
      this._toolStripSplitButtonExport.ButtonClick += new System.EventHandler(this._toolStripSplitButtonExport_ButtonClick);
      // 
      // _toolStripMenuItemExportExcel
      // 
      this._toolStripMenuItemExportExcel.Image = global::nsComponents.Properties.Resources.toolStripButtonExport;
      this._toolStripMenuItemExportExcel.Name = "_toolStripMenuItemExportExcel";
      this._toolStripMenuItemExportExcel.Size = new System.Drawing.Size(221, 22);
      this._toolStripMenuItemExportExcel.Text = "Exportovať do Excelu (XLSX)";
      this._toolStripMenuItemExportExcel.Click += new System.EventHandler(this._toolStripMenuItemExportExcel_Click);
      // 
      // _toolStripMenuItemExportPDF
      // 
      this._toolStripMenuItemExportPDF.Image = global::nsComponents.Properties.Resources.toolStripButtonExport;
      this._toolStripMenuItemExportPDF.Name = "_toolStripMenuItemExportPDF";
      this._toolStripMenuItemExportPDF.Size = new System.Drawing.Size(221, 22);
      this._toolStripMenuItemExportPDF.Text = "Exportovať do PDF";
      this._toolStripMenuItemExportPDF.Click += new System.EventHandler(this._toolStripMenuItemExportPDF_Click);
      // 
      // _toolStripMenuItemExportRTF
      // 
      this._toolStripMenuItemExportRTF.Image = global::nsComponents.Properties.Resources.toolStripButtonExport;
      this._toolStripMenuItemExportRTF.Name = "_toolStripMenuItemExportRTF";
      this._toolStripMenuItemExportRTF.Size = new System.Drawing.Size(221, 22);
      this._toolStripMenuItemExportRTF.Text = "Exportovať do RTF";
      this._toolStripMenuItemExportRTF.Click += new System.EventHandler(this._toolStripMenuItemExportRTF_Click);
      // 
      // _toolStripMenuItemExportHTML
      // 
      this._toolStripMenuItemExportHTML.Image = global::nsComponents.Properties.Resources.toolStripButtonExport;
      this._toolStripMenuItemExportHTML.Name = "_toolStripMenuItemExportHTML";
      this._toolStripMenuItemExportHTML.Size = new System.Drawing.Size(221, 22);
      this._toolStripMenuItemExportHTML.Text = "Exportovať do HTML";
      this._toolStripMenuItemExportHTML.Click += new System.EventHandler(this._toolStripMenuItemExportHTML_Click);
      // 
      // _toolStripMenuItemExportCSV
      // 
      this._toolStripMenuItemExportCSV.Image = global::nsComponents.Properties.Resources.toolStripButtonExport;
      this._toolStripMenuItemExportCSV.Name = "_toolStripMenuItemExportCSV";
      this._toolStripMenuItemExportCSV.Size = new System.Drawing.Size(221, 22);
      this._toolStripMenuItemExportCSV.Text = "Exportovať ako Text (CSV)";
      this._toolStripMenuItemExportCSV.Click += new System.EventHandler(this._toolStripMenuItemExportCSV_Click);
      // 
      // _toolStripMenuItemImportExcel
      // 
      this._toolStripMenuItemImportExcel.Image = global::nsComponents.Properties.Resources.toolStripButtonImport;
      this._toolStripMenuItemImportExcel.Name = "_toolStripMenuItemImportExcel";
      this._toolStripMenuItemImportExcel.Size = new System.Drawing.Size(221, 22);
      this._toolStripMenuItemImportExcel.Text = "Importovať Excel (XLSX)";
      this._toolStripMenuItemImportExcel.Visible = false;
      this._toolStripMenuItemImportExcel.Click += new System.EventHandler(this._toolStripMenuItemImportExcel_Click);
      // 
      // AdvancedGrid
      // 
      this.BackColor = System.Drawing.SystemColors.Control;
      this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.Controls.Add(this._customToolStripContainer);
      this.Name = "AdvancedGrid";
      this.Size = new System.Drawing.Size(435, 159);
      ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._gridViewMain)).EndInit();
      this._customToolStripContainer.ContentPanel.ResumeLayout(false);
      this._customToolStripContainer.ToolStripPanel.ResumeLayout(false);
      this._customToolStripContainer.ToolStripPanel.PerformLayout();
      this._customToolStripContainer.ResumeLayout(false);
      this._toolStripData.ResumeLayout(false);
      this._toolStripData.PerformLayout();
      this._toolStripExport.ResumeLayout(false);
      this._toolStripExport.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion

    private DevExpress.XtraGrid.GridControl _grid;
    private AdvancedGridView _gridViewMain;
    private CustomToolStripContainer _customToolStripContainer;
    private System.Windows.Forms.ToolStrip _toolStripExport;
    private System.Windows.Forms.ToolStripButton _toolStripButtonReload;
    private System.Windows.Forms.ToolStripButton _toolStripButtonFilter;
    private System.Windows.Forms.ToolStripButton _toolStripButtonPrint;
    private System.Windows.Forms.ToolStrip _toolStripData;
    private System.Windows.Forms.ToolStripButton _toolStripButtonAddNew;
    private System.Windows.Forms.ToolStripButton _toolStripButtonEdit;
    private System.Windows.Forms.ToolStripButton _toolStripButtonDelete;
    private System.Windows.Forms.ToolStripButton _toolStripButtonEditPL;
    private System.Windows.Forms.ToolStripButton _toolStripButtonAddExisting;
    private System.Windows.Forms.ToolStripButton _toolStripButtonEditGroups;
    private System.Windows.Forms.ToolStripSplitButton _toolStripSplitButtonExport;
    private System.Windows.Forms.ToolStripMenuItem _toolStripMenuItemExportExcel;
    private System.Windows.Forms.ToolStripMenuItem _toolStripMenuItemExportPDF;
    private System.Windows.Forms.ToolStripMenuItem _toolStripMenuItemExportRTF;
    private System.Windows.Forms.ToolStripMenuItem _toolStripMenuItemExportCSV;
    private System.Windows.Forms.ToolStripMenuItem _toolStripMenuItemExportHTML;
    private System.Windows.Forms.ToolStripButton _toolStripButtonFind;
    private System.Windows.Forms.ToolStripButton _toolStripButtonAddCopy;
    private System.Windows.Forms.ToolStripMenuItem _toolStripMenuItemImportExcel;
  }
}
