namespace nsComponents {

  using System;
  using System.ComponentModel;
  using System.Windows.Forms;

  using DevExpress.XtraRichEdit;
  
  using nsCommon.MDI.Threads;

  public partial class AdvancedRichEdit {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      MDIx.MainGuiThreadSafeExecution(delegate {
        if (disposing && (components != null)) {
          components.Dispose();
        }
        base.Dispose(disposing);
      });
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this._richEditControl = new DevExpress.XtraRichEdit.RichEditControl();
      this._barManager = new DevExpress.XtraBars.BarManager( this.components );
      this._fontBar = new DevExpress.XtraRichEdit.UI.FontBar();
      this._changeFontNameItem = new DevExpress.XtraRichEdit.UI.ChangeFontNameItem();
      this._repositoryItemFontEdit = new DevExpress.XtraEditors.Repository.RepositoryItemFontEdit();
      this._changeFontSizeItem = new DevExpress.XtraRichEdit.UI.ChangeFontSizeItem();
      this._repositoryItemRichEditFontSizeEdit = new DevExpress.XtraRichEdit.Design.RepositoryItemRichEditFontSizeEdit();
      this._showFontFormItem = new DevExpress.XtraRichEdit.UI.ShowFontFormItem();
      this._toggleFontBoldItem = new DevExpress.XtraRichEdit.UI.ToggleFontBoldItem();
      this._toggleFontItalicItem = new DevExpress.XtraRichEdit.UI.ToggleFontItalicItem();
      this._toggleFontUnderlineItem = new DevExpress.XtraRichEdit.UI.ToggleFontUnderlineItem();
      this._changeFontColorItem = new DevExpress.XtraRichEdit.UI.ChangeFontColorItem();
      this._changeFontBackColorItem = new DevExpress.XtraRichEdit.UI.ChangeFontBackColorItem();
      this._changeParagraphBackColorItem = new DevExpress.XtraRichEdit.UI.ChangeParagraphBackColorItem();
      this._clearFormattingItem = new DevExpress.XtraRichEdit.UI.ClearFormattingItem();
      this._toggleBulletedListItem = new DevExpress.XtraRichEdit.UI.ToggleBulletedListItem();
      this._toggleNumberingListItem = new DevExpress.XtraRichEdit.UI.ToggleNumberingListItem();
      this._toggleMultiLevelListItem = new DevExpress.XtraRichEdit.UI.ToggleMultiLevelListItem();
      this._decreaseIndentItem = new DevExpress.XtraRichEdit.UI.DecreaseIndentItem();
      this._increaseIndentItem = new DevExpress.XtraRichEdit.UI.IncreaseIndentItem();
      this._toggleParagraphAlignmentLeftItem = new DevExpress.XtraRichEdit.UI.ToggleParagraphAlignmentLeftItem();
      this._toggleParagraphAlignmentCenterItem = new DevExpress.XtraRichEdit.UI.ToggleParagraphAlignmentCenterItem();
      this._toggleParagraphAlignmentRightItem = new DevExpress.XtraRichEdit.UI.ToggleParagraphAlignmentRightItem();
      this._toggleParagraphAlignmentJustifyItem = new DevExpress.XtraRichEdit.UI.ToggleParagraphAlignmentJustifyItem();
      this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
      this._barEditItem = new DevExpress.XtraBars.BarEditItem();
      this._barButtonItem = new DevExpress.XtraBars.BarButtonItem();
      this._showParagraphFormItem = new DevExpress.XtraRichEdit.UI.ShowParagraphFormItem();
      this._richEditBarController = new DevExpress.XtraRichEdit.UI.RichEditBarController();
      ((System.ComponentModel.ISupportInitialize)( this._barManager )).BeginInit();
      ((System.ComponentModel.ISupportInitialize)( this._repositoryItemFontEdit )).BeginInit();
      ((System.ComponentModel.ISupportInitialize)( this._repositoryItemRichEditFontSizeEdit )).BeginInit();
      ((System.ComponentModel.ISupportInitialize)( this._richEditBarController )).BeginInit();
      this.SuspendLayout();
      // 
      // _barManager
      // 
      this._barManager.AllowCustomization = false;
      this._barManager.AllowQuickCustomization = false;
      this._barManager.AllowShowToolbarsPopup = false;
      this._barManager.Bars.AddRange( new DevExpress.XtraBars.Bar[] {
            this._fontBar} );
      this._barManager.Categories.AddRange( new DevExpress.XtraBars.BarManagerCategory[] {
            new DevExpress.XtraBars.BarManagerCategory("Format", new System.Guid("59a96c0f-c038-4ae3-9d9d-16fff864d11b"))} );
      this._barManager.DockControls.Add( this.barDockControlTop );
      this._barManager.DockControls.Add( this.barDockControlBottom );
      this._barManager.DockControls.Add( this.barDockControlLeft );
      this._barManager.DockControls.Add( this.barDockControlRight );
      this._barManager.Form = this;
      this._barManager.Items.AddRange( new DevExpress.XtraBars.BarItem[] {            this._changeFontNameItem,            this._changeFontSizeItem,            this._toggleFontBoldItem,            this._toggleFontItalicItem,            this._toggleFontUnderlineItem,            this._changeFontColorItem,            this._changeFontBackColorItem,            this._clearFormattingItem,            this._showFontFormItem,            this._toggleBulletedListItem,            this._toggleNumberingListItem,            this._toggleMultiLevelListItem,            this._changeParagraphBackColorItem,            this._decreaseIndentItem,            this._increaseIndentItem,            this._toggleParagraphAlignmentLeftItem,            this._toggleParagraphAlignmentCenterItem,            this._toggleParagraphAlignmentRightItem,            this._toggleParagraphAlignmentJustifyItem,            this._showParagraphFormItem} );
      this._barManager.MaxItemId = 22;
      this._barManager.RepositoryItems.AddRange( new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this._repositoryItemFontEdit,
            this._repositoryItemRichEditFontSizeEdit} );
      // 
      // _fontBar
      // 
      this._fontBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
      this._fontBar.DockCol = 0;
      this._fontBar.DockRow = 0;
      this._fontBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
      this._fontBar.LinksPersistInfo.AddRange( new DevExpress.XtraBars.LinkPersistInfo[] {            new DevExpress.XtraBars.LinkPersistInfo(this._changeFontNameItem),            new DevExpress.XtraBars.LinkPersistInfo(this._changeFontSizeItem),            new DevExpress.XtraBars.LinkPersistInfo(this._showFontFormItem),            new DevExpress.XtraBars.LinkPersistInfo(this._toggleFontBoldItem),            new DevExpress.XtraBars.LinkPersistInfo(this._toggleFontItalicItem),            new DevExpress.XtraBars.LinkPersistInfo(this._toggleFontUnderlineItem),            new DevExpress.XtraBars.LinkPersistInfo(this._changeFontColorItem),            new DevExpress.XtraBars.LinkPersistInfo(this._changeFontBackColorItem),            new DevExpress.XtraBars.LinkPersistInfo(this._changeParagraphBackColorItem),            new DevExpress.XtraBars.LinkPersistInfo(this._clearFormattingItem),            new DevExpress.XtraBars.LinkPersistInfo(this._toggleBulletedListItem),            new DevExpress.XtraBars.LinkPersistInfo(this._toggleNumberingListItem),            new DevExpress.XtraBars.LinkPersistInfo(this._toggleMultiLevelListItem),            new DevExpress.XtraBars.LinkPersistInfo(this._decreaseIndentItem),            new DevExpress.XtraBars.LinkPersistInfo(this._increaseIndentItem),            new DevExpress.XtraBars.LinkPersistInfo(this._toggleParagraphAlignmentLeftItem),            new DevExpress.XtraBars.LinkPersistInfo(this._toggleParagraphAlignmentCenterItem),            new DevExpress.XtraBars.LinkPersistInfo(this._toggleParagraphAlignmentRightItem),            new DevExpress.XtraBars.LinkPersistInfo(this._toggleParagraphAlignmentJustifyItem),            new DevExpress.XtraBars.LinkPersistInfo(this._showParagraphFormItem)} );
      this._fontBar.OptionsBar.DrawDragBorder = false;
      this._fontBar.OptionsBar.UseWholeRow = true;
      // 
      // _changeFontNameItem
      // 
      this._changeFontNameItem.Edit = this._repositoryItemFontEdit;
      this._changeFontNameItem.Id = 9;
      this._changeFontNameItem.Name = "_changeFontNameItem";
      // 
      // _repositoryItemFontEdit
      // 
      this._repositoryItemFontEdit.AutoHeight = false;
      this._repositoryItemFontEdit.Buttons.AddRange( new DevExpress.XtraEditors.Controls.EditorButton[] {            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)} );
      this._repositoryItemFontEdit.Name = "_repositoryItemFontEdit";
      // 
      // _changeFontSizeItem
      // 
      this._changeFontSizeItem.Edit = this._repositoryItemRichEditFontSizeEdit;
      this._changeFontSizeItem.Id = 10;
      this._changeFontSizeItem.Name = "_changeFontSizeItem";
      // 
      // _repositoryItemRichEditFontSizeEdit
      // 
      this._repositoryItemRichEditFontSizeEdit.AutoHeight = false;
      this._repositoryItemRichEditFontSizeEdit.Buttons.AddRange( new DevExpress.XtraEditors.Controls.EditorButton[] {            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)} );
      this._repositoryItemRichEditFontSizeEdit.Control = this._richEditControl;
      this._repositoryItemRichEditFontSizeEdit.Name = "_repositoryItemRichEditFontSizeEdit";
      // 
      // _richEditControl
      // 
      this._richEditControl.ActiveViewType = DevExpress.XtraRichEdit.RichEditViewType.Simple;
      this._richEditControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this._richEditControl.Location = new System.Drawing.Point( 0, 31 );
      this._richEditControl.MenuManager = this._barManager;
      this._richEditControl.Name = "_richEditControl";
      this._richEditControl.Size = new System.Drawing.Size( 701, 329 );
      this._richEditControl.TabIndex = 4;
      // 
      // _showFontFormItem
      // 
      this._showFontFormItem.Id = 28;
      this._showFontFormItem.Name = "_showFontFormItem";
      // 
      // _toggleFontBoldItem
      // 
      this._toggleFontBoldItem.Id = 13;
      this._toggleFontBoldItem.Name = "_toggleFontBoldItem";
      // 
      // _toggleFontItalicItem
      // 
      this._toggleFontItalicItem.Id = 14;
      this._toggleFontItalicItem.Name = "_toggleFontItalicItem";
      // 
      // _toggleFontUnderlineItem
      // 
      this._toggleFontUnderlineItem.Id = 15;
      this._toggleFontUnderlineItem.Name = "_toggleFontUnderlineItem";
      // 
      // _changeFontColorItem
      // 
      this._changeFontColorItem.Id = 21;
      this._changeFontColorItem.Name = "_changeFontColorItem";
      // 
      // _changeFontBackColorItem
      // 
      this._changeFontBackColorItem.Id = 22;
      this._changeFontBackColorItem.Name = "_changeFontBackColorItem";
      // 
      // _changeParagraphBackColorItem
      // 
      this._changeParagraphBackColorItem.Id = 48;
      this._changeParagraphBackColorItem.Name = "_changeParagraphBackColorItem";
      // 
      // _clearFormattingItem
      // 
      this._clearFormattingItem.Id = 27;
      this._clearFormattingItem.Name = "_clearFormattingItem";
      // 
      // _toggleBulletedListItem
      // 
      this._toggleBulletedListItem.Id = 29;
      this._toggleBulletedListItem.Name = "_toggleBulletedListItem";
      // 
      // _toggleNumberingListItem
      // 
      this._toggleNumberingListItem.Id = 30;
      this._toggleNumberingListItem.Name = "_toggleNumberingListItem";
      // 
      // _toggleMultiLevelListItem
      // 
      this._toggleMultiLevelListItem.Id = 31;
      this._toggleMultiLevelListItem.Name = "_toggleMultiLevelListItem";
      // 
      // _decreaseIndentItem
      // 
      this._decreaseIndentItem.Id = 32;
      this._decreaseIndentItem.Name = "_decreaseIndentItem";
      // 
      // _increaseIndentItem
      // 
      this._increaseIndentItem.Id = 33;
      this._increaseIndentItem.Name = "_increaseIndentItem";
      // 
      // _toggleParagraphAlignmentLeftItem
      // 
      this._toggleParagraphAlignmentLeftItem.Id = 34;
      this._toggleParagraphAlignmentLeftItem.Name = "_toggleParagraphAlignmentLeftItem";
      // 
      // _toggleParagraphAlignmentCenterItem
      // 
      this._toggleParagraphAlignmentCenterItem.Id = 35;
      this._toggleParagraphAlignmentCenterItem.Name = "_toggleParagraphAlignmentCenterItem";
      // 
      // _toggleParagraphAlignmentRightItem
      // 
      this._toggleParagraphAlignmentRightItem.Id = 36;
      this._toggleParagraphAlignmentRightItem.Name = "_toggleParagraphAlignmentRightItem";
      // 
      // _toggleParagraphAlignmentJustifyItem
      // 
      this._toggleParagraphAlignmentJustifyItem.Id = 37;
      this._toggleParagraphAlignmentJustifyItem.Name = "_toggleParagraphAlignmentJustifyItem";
      // 
      // _showParagraphFormItem
      // 
      this._showParagraphFormItem.Id = 54;
      this._showParagraphFormItem.Name = "_showParagraphFormItem";
      // 
      // barDockControlTop
      // 
      this.barDockControlTop.CausesValidation = false;
      this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
      this.barDockControlTop.Location = new System.Drawing.Point( 0, 0 );
      this.barDockControlTop.Size = new System.Drawing.Size( 701, 31 );
      // 
      // barDockControlBottom
      // 
      this.barDockControlBottom.CausesValidation = false;
      this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.barDockControlBottom.Location = new System.Drawing.Point( 0, 360 );
      this.barDockControlBottom.Size = new System.Drawing.Size( 701, 0 );
      // 
      // barDockControlLeft
      // 
      this.barDockControlLeft.CausesValidation = false;
      this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
      this.barDockControlLeft.Location = new System.Drawing.Point( 0, 31 );
      this.barDockControlLeft.Size = new System.Drawing.Size( 0, 329 );
      // 
      // barDockControlRight
      // 
      this.barDockControlRight.CausesValidation = false;
      this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
      this.barDockControlRight.Location = new System.Drawing.Point( 701, 31 );
      this.barDockControlRight.Size = new System.Drawing.Size( 0, 329 );
      // 
      // _richEditBarController
      // 
      this._richEditBarController.BarItems.Add( this._changeFontNameItem );
      this._richEditBarController.BarItems.Add( this._changeFontSizeItem );
      this._richEditBarController.BarItems.Add( this._toggleFontBoldItem );
      this._richEditBarController.BarItems.Add( this._toggleFontItalicItem );
      this._richEditBarController.BarItems.Add( this._toggleFontUnderlineItem );
      this._richEditBarController.BarItems.Add( this._changeFontColorItem );
      this._richEditBarController.BarItems.Add( this._changeFontBackColorItem );
      this._richEditBarController.BarItems.Add( this._clearFormattingItem );
      this._richEditBarController.BarItems.Add( this._showFontFormItem );
      this._richEditBarController.BarItems.Add( this._toggleBulletedListItem );
      this._richEditBarController.BarItems.Add( this._toggleNumberingListItem );
      this._richEditBarController.BarItems.Add( this._toggleMultiLevelListItem );
      this._richEditBarController.BarItems.Add( this._decreaseIndentItem );
      this._richEditBarController.BarItems.Add( this._increaseIndentItem );
      this._richEditBarController.BarItems.Add( this._toggleParagraphAlignmentLeftItem );
      this._richEditBarController.BarItems.Add( this._toggleParagraphAlignmentCenterItem );
      this._richEditBarController.BarItems.Add( this._toggleParagraphAlignmentRightItem );
      this._richEditBarController.BarItems.Add( this._toggleParagraphAlignmentJustifyItem );
      this._richEditBarController.BarItems.Add( this._changeParagraphBackColorItem );
      this._richEditBarController.BarItems.Add( this._showParagraphFormItem );
      this._richEditBarController.RichEditControl = this._richEditControl;
      // 
      // AdvancedRichEdit
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add( this._richEditControl );
      this.Controls.Add( this.barDockControlLeft );
      this.Controls.Add( this.barDockControlRight );
      this.Controls.Add( this.barDockControlBottom );
      this.Controls.Add( this.barDockControlTop );
      this.Name = "AdvancedRichEdit";
      this.Size = new System.Drawing.Size( 701, 360 );
      ((System.ComponentModel.ISupportInitialize)( this._barManager )).EndInit();
      ((System.ComponentModel.ISupportInitialize)( this._repositoryItemFontEdit )).EndInit();
      ((System.ComponentModel.ISupportInitialize)( this._repositoryItemRichEditFontSizeEdit )).EndInit();
      ((System.ComponentModel.ISupportInitialize)( this._richEditBarController )).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private DevExpress.XtraRichEdit.RichEditControl _richEditControl;
    private DevExpress.XtraBars.BarManager _barManager;
    private DevExpress.XtraBars.BarDockControl barDockControlTop;
    private DevExpress.XtraBars.BarDockControl barDockControlBottom;
    private DevExpress.XtraBars.BarDockControl barDockControlLeft;
    private DevExpress.XtraBars.BarDockControl barDockControlRight;
    private DevExpress.XtraBars.BarButtonItem _barButtonItem;
    private DevExpress.XtraRichEdit.UI.FontBar _fontBar;
    private DevExpress.XtraBars.BarEditItem _barEditItem;
    private DevExpress.XtraEditors.Repository.RepositoryItemFontEdit _repositoryItemFontEdit;
    private DevExpress.XtraRichEdit.UI.ChangeFontNameItem _changeFontNameItem;
    private DevExpress.XtraRichEdit.UI.ChangeFontSizeItem _changeFontSizeItem;
    private DevExpress.XtraRichEdit.Design.RepositoryItemRichEditFontSizeEdit _repositoryItemRichEditFontSizeEdit;
    private DevExpress.XtraRichEdit.UI.ToggleFontBoldItem _toggleFontBoldItem;
    private DevExpress.XtraRichEdit.UI.ToggleFontItalicItem _toggleFontItalicItem;
    private DevExpress.XtraRichEdit.UI.ToggleFontUnderlineItem _toggleFontUnderlineItem;
    private DevExpress.XtraRichEdit.UI.ChangeFontColorItem _changeFontColorItem;
    private DevExpress.XtraRichEdit.UI.ChangeFontBackColorItem _changeFontBackColorItem;
    private DevExpress.XtraRichEdit.UI.ClearFormattingItem _clearFormattingItem;
    private DevExpress.XtraRichEdit.UI.ShowFontFormItem _showFontFormItem;
    private DevExpress.XtraRichEdit.UI.ToggleBulletedListItem _toggleBulletedListItem;
    private DevExpress.XtraRichEdit.UI.ToggleNumberingListItem _toggleNumberingListItem;
    private DevExpress.XtraRichEdit.UI.ToggleMultiLevelListItem _toggleMultiLevelListItem;
    private DevExpress.XtraRichEdit.UI.DecreaseIndentItem _decreaseIndentItem;
    private DevExpress.XtraRichEdit.UI.IncreaseIndentItem _increaseIndentItem;
    private DevExpress.XtraRichEdit.UI.ToggleParagraphAlignmentLeftItem _toggleParagraphAlignmentLeftItem;
    private DevExpress.XtraRichEdit.UI.ToggleParagraphAlignmentCenterItem _toggleParagraphAlignmentCenterItem;
    private DevExpress.XtraRichEdit.UI.ToggleParagraphAlignmentRightItem _toggleParagraphAlignmentRightItem;
    private DevExpress.XtraRichEdit.UI.ToggleParagraphAlignmentJustifyItem _toggleParagraphAlignmentJustifyItem;
    private DevExpress.XtraRichEdit.UI.ChangeParagraphBackColorItem _changeParagraphBackColorItem;
    private DevExpress.XtraRichEdit.UI.ShowParagraphFormItem _showParagraphFormItem;
    private DevExpress.XtraRichEdit.UI.RichEditBarController _richEditBarController;
  }
}
