namespace nsMetaAnalyzer
{
  partial class FormAnalyzer
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      DevExpress.Utils.AppearanceObject appearanceObject1 = new DevExpress.Utils.AppearanceObject();
      DevExpress.Utils.AppearanceObject appearanceObject2 = new DevExpress.Utils.AppearanceObject();
      DevExpress.Utils.AppearanceObject appearanceObject3 = new DevExpress.Utils.AppearanceObject();
      DevExpress.Utils.AppearanceObject appearanceObject4 = new DevExpress.Utils.AppearanceObject();
      this._toolStripContainer = new System.Windows.Forms.ToolStripContainer();
      this._splitContainerLR = new System.Windows.Forms.SplitContainer();
      this._splitContainerLUD = new System.Windows.Forms.SplitContainer();
      this._splitContainerLULR = new System.Windows.Forms.SplitContainer();
      this._textBoxSQL1 = new System.Windows.Forms.TextBox();
      this._splitContainerLURLR = new System.Windows.Forms.SplitContainer();
      this._gridStaticView = new nsComponents.AdvancedGrid();
      this._gridMeleElements = new nsComponents.AdvancedGrid();
      this._splitContainerLDLR = new System.Windows.Forms.SplitContainer();
      this._splitContainerLDLUD = new System.Windows.Forms.SplitContainer();
      this._textBoxSQL2 = new System.Windows.Forms.TextBox();
      this._textBoxSQL3 = new System.Windows.Forms.TextBox();
      this._splitContainerLDRLR = new System.Windows.Forms.SplitContainer();
      this._gridProperties = new nsComponents.AdvancedGrid();
      this._gridEGK = new nsComponents.AdvancedGrid();
      this._groupBoxID = new System.Windows.Forms.GroupBox();
      this._textBoxRecordID = new System.Windows.Forms.TextBox();
      this._textBoxElementID = new System.Windows.Forms.TextBox();
      this._labelRecordId = new System.Windows.Forms.Label();
      this._labelElementId = new System.Windows.Forms.Label();
      this._splitContainerRUD = new System.Windows.Forms.SplitContainer();
      this._propertyGridGuiElement = new System.Windows.Forms.PropertyGrid();
      this._propertyGridMetaElement = new System.Windows.Forms.PropertyGrid();
      this._toolStripMain = new System.Windows.Forms.ToolStrip();
      this._toolStripSplitButtonMaximization = new System.Windows.Forms.ToolStripSplitButton();
      this._toolStripMenuItemSql1 = new System.Windows.Forms.ToolStripMenuItem();
      this._toolStripMenuItemSql2 = new System.Windows.Forms.ToolStripMenuItem();
      this._toolStripMenuItemProperties = new System.Windows.Forms.ToolStripMenuItem();
      this._toolStripMenuItemDefaultLayout = new System.Windows.Forms.ToolStripMenuItem();
      this._toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this._toolStripButtonSQL = new System.Windows.Forms.ToolStripButton();
      this._toolStripButtonDBData = new System.Windows.Forms.ToolStripButton();
      this._toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this._toolStripButtonDBDataDetail = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this._toolStripButtonElementList = new System.Windows.Forms.ToolStripButton();
      this._toolStripContainer.ContentPanel.SuspendLayout();
      this._toolStripContainer.TopToolStripPanel.SuspendLayout();
      this._toolStripContainer.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._splitContainerLR)).BeginInit();
      this._splitContainerLR.Panel1.SuspendLayout();
      this._splitContainerLR.Panel2.SuspendLayout();
      this._splitContainerLR.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._splitContainerLUD)).BeginInit();
      this._splitContainerLUD.Panel1.SuspendLayout();
      this._splitContainerLUD.Panel2.SuspendLayout();
      this._splitContainerLUD.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._splitContainerLULR)).BeginInit();
      this._splitContainerLULR.Panel1.SuspendLayout();
      this._splitContainerLULR.Panel2.SuspendLayout();
      this._splitContainerLULR.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._splitContainerLURLR)).BeginInit();
      this._splitContainerLURLR.Panel1.SuspendLayout();
      this._splitContainerLURLR.Panel2.SuspendLayout();
      this._splitContainerLURLR.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._splitContainerLDLR)).BeginInit();
      this._splitContainerLDLR.Panel1.SuspendLayout();
      this._splitContainerLDLR.Panel2.SuspendLayout();
      this._splitContainerLDLR.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._splitContainerLDLUD)).BeginInit();
      this._splitContainerLDLUD.Panel1.SuspendLayout();
      this._splitContainerLDLUD.Panel2.SuspendLayout();
      this._splitContainerLDLUD.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._splitContainerLDRLR)).BeginInit();
      this._splitContainerLDRLR.Panel1.SuspendLayout();
      this._splitContainerLDRLR.Panel2.SuspendLayout();
      this._splitContainerLDRLR.SuspendLayout();
      this._groupBoxID.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._splitContainerRUD)).BeginInit();
      this._splitContainerRUD.Panel1.SuspendLayout();
      this._splitContainerRUD.Panel2.SuspendLayout();
      this._splitContainerRUD.SuspendLayout();
      this._toolStripMain.SuspendLayout();
      this.SuspendLayout();
      // 
      // _toolStripContainer
      // 
      // 
      // _toolStripContainer.ContentPanel
      // 
      this._toolStripContainer.ContentPanel.Controls.Add(this._splitContainerLR);
      this._toolStripContainer.ContentPanel.Size = new System.Drawing.Size(745, 461);
      this._toolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
      this._toolStripContainer.Location = new System.Drawing.Point(0, 0);
      this._toolStripContainer.Name = "_toolStripContainer";
      this._toolStripContainer.Size = new System.Drawing.Size(745, 486);
      this._toolStripContainer.TabIndex = 10;
      this._toolStripContainer.Text = "toolStripContainer1";
      // 
      // _toolStripContainer.TopToolStripPanel
      // 
      this._toolStripContainer.TopToolStripPanel.Controls.Add(this._toolStripMain);
      // 
      // _splitContainerLR
      // 
      this._splitContainerLR.Dock = System.Windows.Forms.DockStyle.Fill;
      this._splitContainerLR.Location = new System.Drawing.Point(0, 0);
      this._splitContainerLR.Name = "_splitContainerLR";
      // 
      // _splitContainerLR.Panel1
      // 
      this._splitContainerLR.Panel1.Controls.Add(this._splitContainerLUD);
      this._splitContainerLR.Panel1.Controls.Add(this._groupBoxID);
      // 
      // _splitContainerLR.Panel2
      // 
      this._splitContainerLR.Panel2.Controls.Add(this._splitContainerRUD);
      this._splitContainerLR.Size = new System.Drawing.Size(745, 461);
      this._splitContainerLR.SplitterDistance = 452;
      this._splitContainerLR.TabIndex = 8;
      // 
      // _splitContainerLUD
      // 
      this._splitContainerLUD.Dock = System.Windows.Forms.DockStyle.Fill;
      this._splitContainerLUD.Location = new System.Drawing.Point(0, 40);
      this._splitContainerLUD.Name = "_splitContainerLUD";
      this._splitContainerLUD.Orientation = System.Windows.Forms.Orientation.Horizontal;
      // 
      // _splitContainerLUD.Panel1
      // 
      this._splitContainerLUD.Panel1.Controls.Add(this._splitContainerLULR);
      // 
      // _splitContainerLUD.Panel2
      // 
      this._splitContainerLUD.Panel2.Controls.Add(this._splitContainerLDLR);
      this._splitContainerLUD.Size = new System.Drawing.Size(452, 421);
      this._splitContainerLUD.SplitterDistance = 231;
      this._splitContainerLUD.TabIndex = 9;
      // 
      // _splitContainerLULR
      // 
      this._splitContainerLULR.Dock = System.Windows.Forms.DockStyle.Fill;
      this._splitContainerLULR.Location = new System.Drawing.Point(0, 0);
      this._splitContainerLULR.Name = "_splitContainerLULR";
      // 
      // _splitContainerLULR.Panel1
      // 
      this._splitContainerLULR.Panel1.Controls.Add(this._textBoxSQL1);
      // 
      // _splitContainerLULR.Panel2
      // 
      this._splitContainerLULR.Panel2.Controls.Add(this._splitContainerLURLR);
      this._splitContainerLULR.Size = new System.Drawing.Size(452, 231);
      this._splitContainerLULR.SplitterDistance = 221;
      this._splitContainerLULR.TabIndex = 3;
      // 
      // _textBoxSQL1
      // 
      this._textBoxSQL1.Dock = System.Windows.Forms.DockStyle.Fill;
      this._textBoxSQL1.Location = new System.Drawing.Point(0, 0);
      this._textBoxSQL1.Multiline = true;
      this._textBoxSQL1.Name = "_textBoxSQL1";
      this._textBoxSQL1.ReadOnly = true;
      this._textBoxSQL1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
      this._textBoxSQL1.Size = new System.Drawing.Size(221, 231);
      this._textBoxSQL1.TabIndex = 2;
      // 
      // _splitContainerLURLR
      // 
      this._splitContainerLURLR.Dock = System.Windows.Forms.DockStyle.Fill;
      this._splitContainerLURLR.Location = new System.Drawing.Point(0, 0);
      this._splitContainerLURLR.Name = "_splitContainerLURLR";
      // 
      // _splitContainerLURLR.Panel1
      // 
      this._splitContainerLURLR.Panel1.Controls.Add(this._gridStaticView);
      // 
      // _splitContainerLURLR.Panel2
      // 
      this._splitContainerLURLR.Panel2.Controls.Add(this._gridMeleElements);
      this._splitContainerLURLR.Size = new System.Drawing.Size(227, 231);
      this._splitContainerLURLR.SplitterDistance = 107;
      this._splitContainerLURLR.TabIndex = 1;
      // 
      // _gridStaticView
      // 
      appearanceObject1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(255)))), ((int)(((byte)(190)))));
      appearanceObject1.BackColor2 = System.Drawing.Color.White;
      appearanceObject1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
      appearanceObject1.Options.UseBackColor = true;
      this._gridStaticView.AutoFilterRowAppearance = appearanceObject1;
      this._gridStaticView.BackColor = System.Drawing.SystemColors.Control;
      this._gridStaticView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this._gridStaticView.Dock = System.Windows.Forms.DockStyle.Fill;
      this._gridStaticView.Key = null;
      this._gridStaticView.Location = new System.Drawing.Point(0, 0);
      this._gridStaticView.Name = "_gridStaticView";
      this._gridStaticView.Size = new System.Drawing.Size(107, 231);
      this._gridStaticView.TabIndex = 0;
      this._gridStaticView.ToolStripButtonAddExistingEnabled = true;
      this._gridStaticView.ToolStripButtonEditGroupsEnabled = true;
      this._gridStaticView.ToolStripButtonEditPLEnabled = true;
      this._gridStaticView.ToolStripDataVisible = false;
      this._gridStaticView.ToolStripExportVisible = true;
      // 
      // _gridMeleElements
      // 
      appearanceObject2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(255)))), ((int)(((byte)(190)))));
      appearanceObject2.BackColor2 = System.Drawing.Color.White;
      appearanceObject2.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
      appearanceObject2.Options.UseBackColor = true;
      this._gridMeleElements.AutoFilterRowAppearance = appearanceObject2;
      this._gridMeleElements.BackColor = System.Drawing.SystemColors.Control;
      this._gridMeleElements.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this._gridMeleElements.Dock = System.Windows.Forms.DockStyle.Fill;
      this._gridMeleElements.Key = null;
      this._gridMeleElements.Location = new System.Drawing.Point(0, 0);
      this._gridMeleElements.Name = "_gridMeleElements";
      this._gridMeleElements.Size = new System.Drawing.Size(116, 231);
      this._gridMeleElements.TabIndex = 0;
      this._gridMeleElements.ToolStripButtonAddExistingEnabled = true;
      this._gridMeleElements.ToolStripButtonEditGroupsEnabled = true;
      this._gridMeleElements.ToolStripButtonEditPLEnabled = true;
      this._gridMeleElements.ToolStripDataVisible = false;
      this._gridMeleElements.ToolStripExportVisible = true;
      // 
      // _splitContainerLDLR
      // 
      this._splitContainerLDLR.Dock = System.Windows.Forms.DockStyle.Fill;
      this._splitContainerLDLR.Location = new System.Drawing.Point(0, 0);
      this._splitContainerLDLR.Name = "_splitContainerLDLR";
      // 
      // _splitContainerLDLR.Panel1
      // 
      this._splitContainerLDLR.Panel1.Controls.Add(this._splitContainerLDLUD);
      // 
      // _splitContainerLDLR.Panel2
      // 
      this._splitContainerLDLR.Panel2.Controls.Add(this._splitContainerLDRLR);
      this._splitContainerLDLR.Size = new System.Drawing.Size(452, 186);
      this._splitContainerLDLR.SplitterDistance = 221;
      this._splitContainerLDLR.TabIndex = 4;
      // 
      // _splitContainerLDLUD
      // 
      this._splitContainerLDLUD.Dock = System.Windows.Forms.DockStyle.Fill;
      this._splitContainerLDLUD.Location = new System.Drawing.Point(0, 0);
      this._splitContainerLDLUD.Name = "_splitContainerLDLUD";
      this._splitContainerLDLUD.Orientation = System.Windows.Forms.Orientation.Horizontal;
      // 
      // _splitContainerLDLUD.Panel1
      // 
      this._splitContainerLDLUD.Panel1.Controls.Add(this._textBoxSQL2);
      // 
      // _splitContainerLDLUD.Panel2
      // 
      this._splitContainerLDLUD.Panel2.Controls.Add(this._textBoxSQL3);
      this._splitContainerLDLUD.Size = new System.Drawing.Size(221, 186);
      this._splitContainerLDLUD.SplitterDistance = 93;
      this._splitContainerLDLUD.TabIndex = 4;
      // 
      // _textBoxSQL2
      // 
      this._textBoxSQL2.Dock = System.Windows.Forms.DockStyle.Fill;
      this._textBoxSQL2.Location = new System.Drawing.Point(0, 0);
      this._textBoxSQL2.Multiline = true;
      this._textBoxSQL2.Name = "_textBoxSQL2";
      this._textBoxSQL2.ReadOnly = true;
      this._textBoxSQL2.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
      this._textBoxSQL2.Size = new System.Drawing.Size(221, 93);
      this._textBoxSQL2.TabIndex = 3;
      // 
      // _textBoxSQL3
      // 
      this._textBoxSQL3.Dock = System.Windows.Forms.DockStyle.Fill;
      this._textBoxSQL3.Location = new System.Drawing.Point(0, 0);
      this._textBoxSQL3.Multiline = true;
      this._textBoxSQL3.Name = "_textBoxSQL3";
      this._textBoxSQL3.ReadOnly = true;
      this._textBoxSQL3.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
      this._textBoxSQL3.Size = new System.Drawing.Size(221, 89);
      this._textBoxSQL3.TabIndex = 0;
      // 
      // _splitContainerLDRLR
      // 
      this._splitContainerLDRLR.Dock = System.Windows.Forms.DockStyle.Fill;
      this._splitContainerLDRLR.Location = new System.Drawing.Point(0, 0);
      this._splitContainerLDRLR.Name = "_splitContainerLDRLR";
      // 
      // _splitContainerLDRLR.Panel1
      // 
      this._splitContainerLDRLR.Panel1.Controls.Add(this._gridProperties);
      // 
      // _splitContainerLDRLR.Panel2
      // 
      this._splitContainerLDRLR.Panel2.Controls.Add(this._gridEGK);
      this._splitContainerLDRLR.Size = new System.Drawing.Size(227, 186);
      this._splitContainerLDRLR.SplitterDistance = 107;
      this._splitContainerLDRLR.TabIndex = 0;
      // 
      // _gridProperties
      // 
      appearanceObject3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(255)))), ((int)(((byte)(190)))));
      appearanceObject3.BackColor2 = System.Drawing.Color.White;
      appearanceObject3.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
      appearanceObject3.Options.UseBackColor = true;
      this._gridProperties.AutoFilterRowAppearance = appearanceObject3;
      this._gridProperties.BackColor = System.Drawing.SystemColors.Control;
      this._gridProperties.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this._gridProperties.Dock = System.Windows.Forms.DockStyle.Fill;
      this._gridProperties.Key = null;
      this._gridProperties.Location = new System.Drawing.Point(0, 0);
      this._gridProperties.Name = "_gridProperties";
      this._gridProperties.Size = new System.Drawing.Size(107, 186);
      this._gridProperties.TabIndex = 0;
      this._gridProperties.ToolStripButtonAddExistingEnabled = true;
      this._gridProperties.ToolStripButtonEditGroupsEnabled = true;
      this._gridProperties.ToolStripButtonEditPLEnabled = true;
      this._gridProperties.ToolStripDataVisible = false;
      this._gridProperties.ToolStripExportVisible = true;
      // 
      // _gridEGK
      // 
      appearanceObject4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(190)))), ((int)(((byte)(255)))), ((int)(((byte)(190)))));
      appearanceObject4.BackColor2 = System.Drawing.Color.White;
      appearanceObject4.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
      appearanceObject4.Options.UseBackColor = true;
      this._gridEGK.AutoFilterRowAppearance = appearanceObject4;
      this._gridEGK.BackColor = System.Drawing.SystemColors.Control;
      this._gridEGK.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this._gridEGK.Dock = System.Windows.Forms.DockStyle.Fill;
      this._gridEGK.Key = null;
      this._gridEGK.Location = new System.Drawing.Point(0, 0);
      this._gridEGK.Name = "_gridEGK";
      this._gridEGK.Size = new System.Drawing.Size(116, 186);
      this._gridEGK.TabIndex = 0;
      this._gridEGK.ToolStripButtonAddExistingEnabled = true;
      this._gridEGK.ToolStripButtonEditGroupsEnabled = true;
      this._gridEGK.ToolStripButtonEditPLEnabled = true;
      this._gridEGK.ToolStripDataVisible = false;
      this._gridEGK.ToolStripExportVisible = true;
      // 
      // _groupBoxID
      // 
      this._groupBoxID.Controls.Add(this._textBoxRecordID);
      this._groupBoxID.Controls.Add(this._textBoxElementID);
      this._groupBoxID.Controls.Add(this._labelRecordId);
      this._groupBoxID.Controls.Add(this._labelElementId);
      this._groupBoxID.Dock = System.Windows.Forms.DockStyle.Top;
      this._groupBoxID.Location = new System.Drawing.Point(0, 0);
      this._groupBoxID.Name = "_groupBoxID";
      this._groupBoxID.Size = new System.Drawing.Size(452, 40);
      this._groupBoxID.TabIndex = 5;
      this._groupBoxID.TabStop = false;
      // 
      // _textBoxRecordID
      // 
      this._textBoxRecordID.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this._textBoxRecordID.Location = new System.Drawing.Point(364, 13);
      this._textBoxRecordID.Name = "_textBoxRecordID";
      this._textBoxRecordID.ReadOnly = true;
      this._textBoxRecordID.Size = new System.Drawing.Size(79, 21);
      this._textBoxRecordID.TabIndex = 1;
      // 
      // _textBoxElementID
      // 
      this._textBoxElementID.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this._textBoxElementID.Location = new System.Drawing.Point(68, 13);
      this._textBoxElementID.Name = "_textBoxElementID";
      this._textBoxElementID.ReadOnly = true;
      this._textBoxElementID.Size = new System.Drawing.Size(216, 21);
      this._textBoxElementID.TabIndex = 0;
      // 
      // _labelRecordId
      // 
      this._labelRecordId.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this._labelRecordId.AutoSize = true;
      this._labelRecordId.Location = new System.Drawing.Point(293, 16);
      this._labelRecordId.Name = "_labelRecordId";
      this._labelRecordId.Size = new System.Drawing.Size(62, 13);
      this._labelRecordId.TabIndex = 7;
      this._labelRecordId.Text = "@RecordID";
      // 
      // _labelElementId
      // 
      this._labelElementId.AutoSize = true;
      this._labelElementId.Location = new System.Drawing.Point(6, 16);
      this._labelElementId.Name = "_labelElementId";
      this._labelElementId.Size = new System.Drawing.Size(56, 13);
      this._labelElementId.TabIndex = 6;
      this._labelElementId.Text = "ElementID";
      // 
      // _splitContainerRUD
      // 
      this._splitContainerRUD.Dock = System.Windows.Forms.DockStyle.Fill;
      this._splitContainerRUD.Location = new System.Drawing.Point(0, 0);
      this._splitContainerRUD.Name = "_splitContainerRUD";
      this._splitContainerRUD.Orientation = System.Windows.Forms.Orientation.Horizontal;
      // 
      // _splitContainerRUD.Panel1
      // 
      this._splitContainerRUD.Panel1.Controls.Add(this._propertyGridGuiElement);
      // 
      // _splitContainerRUD.Panel2
      // 
      this._splitContainerRUD.Panel2.Controls.Add(this._propertyGridMetaElement);
      this._splitContainerRUD.Size = new System.Drawing.Size(289, 461);
      this._splitContainerRUD.SplitterDistance = 270;
      this._splitContainerRUD.TabIndex = 5;
      // 
      // _propertyGridGuiElement
      // 
      this._propertyGridGuiElement.Dock = System.Windows.Forms.DockStyle.Fill;
      this._propertyGridGuiElement.Location = new System.Drawing.Point(0, 0);
      this._propertyGridGuiElement.Name = "_propertyGridGuiElement";
      this._propertyGridGuiElement.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
      this._propertyGridGuiElement.Size = new System.Drawing.Size(289, 270);
      this._propertyGridGuiElement.TabIndex = 4;
      this._propertyGridGuiElement.ToolbarVisible = false;
      // 
      // _propertyGridMetaElement
      // 
      this._propertyGridMetaElement.Dock = System.Windows.Forms.DockStyle.Fill;
      this._propertyGridMetaElement.Location = new System.Drawing.Point(0, 0);
      this._propertyGridMetaElement.Name = "_propertyGridMetaElement";
      this._propertyGridMetaElement.PropertySort = System.Windows.Forms.PropertySort.Alphabetical;
      this._propertyGridMetaElement.Size = new System.Drawing.Size(289, 187);
      this._propertyGridMetaElement.TabIndex = 0;
      this._propertyGridMetaElement.ToolbarVisible = false;
      // 
      // _toolStripMain
      // 
      this._toolStripMain.Dock = System.Windows.Forms.DockStyle.None;
      this._toolStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripSplitButtonMaximization,
            this._toolStripSeparator1,
            this._toolStripButtonSQL,
            this._toolStripButtonDBData,
            this._toolStripSeparator2,
            this._toolStripButtonDBDataDetail,
            this.toolStripSeparator1,
            this._toolStripButtonElementList});
      this._toolStripMain.Location = new System.Drawing.Point(3, 0);
      this._toolStripMain.Name = "_toolStripMain";
      this._toolStripMain.Size = new System.Drawing.Size(154, 25);
      this._toolStripMain.TabIndex = 11;
      // 
      // _toolStripSplitButtonMaximization
      // 
      this._toolStripSplitButtonMaximization.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolStripSplitButtonMaximization.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripMenuItemSql1,
            this._toolStripMenuItemSql2,
            this._toolStripMenuItemProperties,
            this._toolStripMenuItemDefaultLayout});
      this._toolStripSplitButtonMaximization.Image = global::nsMetaAnalyzer.Properties.Resources.Expand;
      this._toolStripSplitButtonMaximization.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolStripSplitButtonMaximization.Name = "_toolStripSplitButtonMaximization";
      this._toolStripSplitButtonMaximization.Size = new System.Drawing.Size(32, 22);
      this._toolStripSplitButtonMaximization.Text = "Voľba Maximalizácie";
      this._toolStripSplitButtonMaximization.ButtonClick += new System.EventHandler(this._toolStripSplitButtonMaximization_ButtonClick);
      // 
      // _toolStripMenuItemSql1
      // 
      this._toolStripMenuItemSql1.Image = global::nsMetaAnalyzer.Properties.Resources.ExpandF1;
      this._toolStripMenuItemSql1.Name = "_toolStripMenuItemSql1";
      this._toolStripMenuItemSql1.Size = new System.Drawing.Size(259, 22);
      this._toolStripMenuItemSql1.Text = "Maximalizovať SQL1 | DB Static View";
      this._toolStripMenuItemSql1.ToolTipText = "F1";
      this._toolStripMenuItemSql1.Click += new System.EventHandler(this._toolStripMenuItem_Click);
      // 
      // _toolStripMenuItemSql2
      // 
      this._toolStripMenuItemSql2.Image = global::nsMetaAnalyzer.Properties.Resources.ExpandF2;
      this._toolStripMenuItemSql2.Name = "_toolStripMenuItemSql2";
      this._toolStripMenuItemSql2.Size = new System.Drawing.Size(259, 22);
      this._toolStripMenuItemSql2.Text = "Maximalizovať SQL2 | DB Vlastnosti";
      this._toolStripMenuItemSql2.ToolTipText = "F2";
      this._toolStripMenuItemSql2.Click += new System.EventHandler(this._toolStripMenuItem_Click);
      // 
      // _toolStripMenuItemProperties
      // 
      this._toolStripMenuItemProperties.Image = global::nsMetaAnalyzer.Properties.Resources.ExpandF3;
      this._toolStripMenuItemProperties.Name = "_toolStripMenuItemProperties";
      this._toolStripMenuItemProperties.Size = new System.Drawing.Size(259, 22);
      this._toolStripMenuItemProperties.Text = "Maximalizovať Vlastnosti";
      this._toolStripMenuItemProperties.ToolTipText = "F3";
      this._toolStripMenuItemProperties.Click += new System.EventHandler(this._toolStripMenuItem_Click);
      // 
      // _toolStripMenuItemDefaultLayout
      // 
      this._toolStripMenuItemDefaultLayout.Image = global::nsMetaAnalyzer.Properties.Resources.ExpandF4;
      this._toolStripMenuItemDefaultLayout.Name = "_toolStripMenuItemDefaultLayout";
      this._toolStripMenuItemDefaultLayout.Size = new System.Drawing.Size(259, 22);
      this._toolStripMenuItemDefaultLayout.Text = "Pôvodné rozloženie";
      this._toolStripMenuItemDefaultLayout.ToolTipText = "F4";
      this._toolStripMenuItemDefaultLayout.Click += new System.EventHandler(this._toolStripMenuItem_Click);
      // 
      // _toolStripSeparator1
      // 
      this._toolStripSeparator1.Name = "_toolStripSeparator1";
      this._toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
      // 
      // _toolStripButtonSQL
      // 
      this._toolStripButtonSQL.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolStripButtonSQL.Image = global::nsMetaAnalyzer.Properties.Resources.List;
      this._toolStripButtonSQL.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolStripButtonSQL.Name = "_toolStripButtonSQL";
      this._toolStripButtonSQL.Size = new System.Drawing.Size(23, 22);
      this._toolStripButtonSQL.Text = "SQL";
      this._toolStripButtonSQL.ToolTipText = "SQL [F12]";
      this._toolStripButtonSQL.Click += new System.EventHandler(this._toolStripMenuItem_Click);
      // 
      // _toolStripButtonDBData
      // 
      this._toolStripButtonDBData.Checked = true;
      this._toolStripButtonDBData.CheckState = System.Windows.Forms.CheckState.Checked;
      this._toolStripButtonDBData.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolStripButtonDBData.Image = global::nsMetaAnalyzer.Properties.Resources.Database;
      this._toolStripButtonDBData.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolStripButtonDBData.Name = "_toolStripButtonDBData";
      this._toolStripButtonDBData.Size = new System.Drawing.Size(23, 22);
      this._toolStripButtonDBData.Text = "DB Data";
      this._toolStripButtonDBData.ToolTipText = "DB Data [F12]";
      this._toolStripButtonDBData.Click += new System.EventHandler(this._toolStripMenuItem_Click);
      // 
      // _toolStripSeparator2
      // 
      this._toolStripSeparator2.Name = "_toolStripSeparator2";
      this._toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
      // 
      // _toolStripButtonDBDataDetail
      // 
      this._toolStripButtonDBDataDetail.CheckOnClick = true;
      this._toolStripButtonDBDataDetail.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolStripButtonDBDataDetail.Image = global::nsMetaAnalyzer.Properties.Resources.Zoom;
      this._toolStripButtonDBDataDetail.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolStripButtonDBDataDetail.Name = "_toolStripButtonDBDataDetail";
      this._toolStripButtonDBDataDetail.Size = new System.Drawing.Size(23, 22);
      this._toolStripButtonDBDataDetail.Text = "DB Data - Detail";
      this._toolStripButtonDBDataDetail.ToolTipText = "DB Data - Detail [F11]";
      this._toolStripButtonDBDataDetail.Click += new System.EventHandler(this._toolStripMenuItem_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
      // 
      // _toolStripButtonElementList
      // 
      this._toolStripButtonElementList.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolStripButtonElementList.Image = global::nsMetaAnalyzer.Properties.Resources.Load;
      this._toolStripButtonElementList.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolStripButtonElementList.Name = "_toolStripButtonElementList";
      this._toolStripButtonElementList.Size = new System.Drawing.Size(23, 22);
      this._toolStripButtonElementList.Text = "Zoznam všetkých elementov [Ctrl + F5]";
      this._toolStripButtonElementList.Click += new System.EventHandler(this._toolStripMenuItem_Click);
      // 
      // FormAnalyzer
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.ClientSize = new System.Drawing.Size(745, 486);
      this.Controls.Add(this._toolStripContainer);
      this.MinimumSize = new System.Drawing.Size(499, 271);
      this.Name = "FormAnalyzer";
      this.Text = "MetaAnalyzer";
      this._toolStripContainer.ContentPanel.ResumeLayout(false);
      this._toolStripContainer.TopToolStripPanel.ResumeLayout(false);
      this._toolStripContainer.TopToolStripPanel.PerformLayout();
      this._toolStripContainer.ResumeLayout(false);
      this._toolStripContainer.PerformLayout();
      this._splitContainerLR.Panel1.ResumeLayout(false);
      this._splitContainerLR.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this._splitContainerLR)).EndInit();
      this._splitContainerLR.ResumeLayout(false);
      this._splitContainerLUD.Panel1.ResumeLayout(false);
      this._splitContainerLUD.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this._splitContainerLUD)).EndInit();
      this._splitContainerLUD.ResumeLayout(false);
      this._splitContainerLULR.Panel1.ResumeLayout(false);
      this._splitContainerLULR.Panel1.PerformLayout();
      this._splitContainerLULR.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this._splitContainerLULR)).EndInit();
      this._splitContainerLULR.ResumeLayout(false);
      this._splitContainerLURLR.Panel1.ResumeLayout(false);
      this._splitContainerLURLR.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this._splitContainerLURLR)).EndInit();
      this._splitContainerLURLR.ResumeLayout(false);
      this._splitContainerLDLR.Panel1.ResumeLayout(false);
      this._splitContainerLDLR.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this._splitContainerLDLR)).EndInit();
      this._splitContainerLDLR.ResumeLayout(false);
      this._splitContainerLDLUD.Panel1.ResumeLayout(false);
      this._splitContainerLDLUD.Panel1.PerformLayout();
      this._splitContainerLDLUD.Panel2.ResumeLayout(false);
      this._splitContainerLDLUD.Panel2.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._splitContainerLDLUD)).EndInit();
      this._splitContainerLDLUD.ResumeLayout(false);
      this._splitContainerLDRLR.Panel1.ResumeLayout(false);
      this._splitContainerLDRLR.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this._splitContainerLDRLR)).EndInit();
      this._splitContainerLDRLR.ResumeLayout(false);
      this._groupBoxID.ResumeLayout(false);
      this._groupBoxID.PerformLayout();
      this._splitContainerRUD.Panel1.ResumeLayout(false);
      this._splitContainerRUD.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this._splitContainerRUD)).EndInit();
      this._splitContainerRUD.ResumeLayout(false);
      this._toolStripMain.ResumeLayout(false);
      this._toolStripMain.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.ToolStripContainer _toolStripContainer;
    private System.Windows.Forms.SplitContainer _splitContainerLR;
    private System.Windows.Forms.PropertyGrid _propertyGridGuiElement;
    private System.Windows.Forms.SplitContainer _splitContainerLUD;
    private System.Windows.Forms.TextBox _textBoxRecordID;
    private System.Windows.Forms.TextBox _textBoxElementID;
    private System.Windows.Forms.Label _labelElementId;
    private System.Windows.Forms.Label _labelRecordId;
    private System.Windows.Forms.TextBox _textBoxSQL1;
    private System.Windows.Forms.TextBox _textBoxSQL2;
    private System.Windows.Forms.GroupBox _groupBoxID;
    private System.Windows.Forms.ToolStrip _toolStripMain;
    private System.Windows.Forms.ToolStripSplitButton _toolStripSplitButtonMaximization;
    private System.Windows.Forms.ToolStripMenuItem _toolStripMenuItemSql1;
    private System.Windows.Forms.ToolStripMenuItem _toolStripMenuItemSql2;
    private System.Windows.Forms.ToolStripMenuItem _toolStripMenuItemProperties;
    private System.Windows.Forms.ToolStripMenuItem _toolStripMenuItemDefaultLayout;
    private System.Windows.Forms.ToolStripButton _toolStripButtonDBData;
    private System.Windows.Forms.SplitContainer _splitContainerLULR;
    private nsComponents.AdvancedGrid _gridStaticView;
    private System.Windows.Forms.SplitContainer _splitContainerLDLR;
    private System.Windows.Forms.SplitContainer _splitContainerLDRLR;
    private nsComponents.AdvancedGrid _gridProperties;
    private nsComponents.AdvancedGrid _gridEGK;
    private System.Windows.Forms.ToolStripButton _toolStripButtonSQL;
    private System.Windows.Forms.SplitContainer _splitContainerLURLR;
    private nsComponents.AdvancedGrid _gridMeleElements;
    private System.Windows.Forms.ToolStripSeparator _toolStripSeparator1;
    private System.Windows.Forms.ToolStripButton _toolStripButtonDBDataDetail;
    private System.Windows.Forms.ToolStripSeparator _toolStripSeparator2;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripButton _toolStripButtonElementList;
    private System.Windows.Forms.SplitContainer _splitContainerRUD;
    private System.Windows.Forms.PropertyGrid _propertyGridMetaElement;
    private System.Windows.Forms.SplitContainer _splitContainerLDLUD;
    private System.Windows.Forms.TextBox _textBoxSQL3;
  }
}
