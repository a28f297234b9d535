/*
 * Asks whether to create a parent grid window and collects that window's name in a text box. Each
 * of the two buttons sets DialogResult to Yes or No inside MDI.MainGuiThreadSafeExecution, and the
 * caller reads GridViewWndName once the dialog returns. The record-related overrides are fixed or
 * empty, since the dialog shows no record.
 */
using System;
using System.ComponentModel;
using System.Data.Common;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.Windows.Forms;
using nsInterfaces;
using nsAppObjects;
using nsComponents.Forms;
using nsConstants;
using nsDB;
using nsEnums;
using nsMetaApp;
using nsMetaComponents;
using nsMetaObjects;
using nsMetaEditors;
using System.Runtime.CompilerServices;
using nsCommon.MDI;

namespace nsMetaCreator
{
	/// <summary>
	/// Dialog asking whether to create a parent grid window and under what name; the result is Yes
	/// or No.
	/// </summary>
	public class FormNazovOkna : FormBase
	{
		public FormNazovOkna()
		{
      InitializeComponent();
    } //FormNazovOkna

    /// <summary>
    /// The entered name is read back after the dialog closes; it is not checked for being empty.
    /// </summary>
    public string GridViewWndName
    {
      get { return _textBoxNazovOkna.Text; }
      set { _textBoxNazovOkna.Text = value; }
    } //GridViewWndName

    private void buttonVytvoritOkno_Click(object sender, EventArgs e)
    {
      MDI.MainGuiThreadSafeExecution(() =>
      {
        // On a form shown with ShowDialog, this assignment closes it; pressing Enter also reaches
        // this handler, because this button is the form's AcceptButton.
        this.DialogResult = DialogResult.Yes;
      });
    } //buttonVytvoritOkno_Click

    private void FormNazovOkna_FormClosed(object sender, FormClosedEventArgs e)
    {
    } //FormNazovOkna_FormClosed

    /// <summary>
    /// This button's own DialogResult is Cancel, but the click handler sets No, which replaces it.
    /// </summary>
    private void _buttonNevytvaratOkno_Click(object sender, EventArgs e)
    {
      MDI.MainGuiThreadSafeExecution(() =>
      {
        // Pressing Escape also runs this handler, because this button is the form's CancelButton.
        this.DialogResult = DialogResult.No;
      });
    } //_buttonNevytvaratOkno_Click
    
    /// <summary>
    /// Nothing is initialised here, so initParameters is ignored.
    /// </summary>
    public override void Init(object[] initParameters)
    {
    } //Init

    public override void ShowData(int recordId, object info)
    {
    } //ShowData

    //properties
    public override bool Initialized { get; set; }
    /// <summary>
    /// Always -1, since the dialog is not tied to a record.
    /// </summary>
    public override int RecordId
    {
      get { return -1; }
    }
    [Browsable(false)]
    public override bool RecordDeleted { get; set; }
    [Browsable(false)]
    public override bool FormDataChanged
    {
      get { return false; }
    }
    #region Windows Form Designer generated code
    
    protected override void Dispose( bool disposing )
    {
      // The whole disposal, base.Dispose included, runs through the same MDI helper as the button
      // handlers.
      MDI.MainGuiThreadSafeExecution(() =>
      {
        if( disposing )
        {
          if(components != null)
          {
            components.Dispose();
          }
        }
        base.Dispose( disposing );
      });
    }

		/// <summary>
		/// Builds the layout. The AcceptButton and CancelButton settings made here decide which
		/// keys close the dialog through which button handler.
		/// </summary>
		private void InitializeComponent()
		{
      this.label1 = new System.Windows.Forms.Label();
      this._textBoxNazovOkna = new System.Windows.Forms.TextBox();
      this._buttonVytvoritOkno = new System.Windows.Forms.Button();
      this._buttonNevytvaratOkno = new System.Windows.Forms.Button();
      this.label2 = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(12, 73);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(65, 13);
      this.label1.TabIndex = 0;
      this.label1.Text = "Názov okna";
      // 
      // _textBoxNazovOkna
      // 
      this._textBoxNazovOkna.Location = new System.Drawing.Point(83, 70);
      this._textBoxNazovOkna.Name = "_textBoxNazovOkna";
      this._textBoxNazovOkna.Size = new System.Drawing.Size(266, 20);
      this._textBoxNazovOkna.TabIndex = 1;
      // 
      // _buttonVytvoritOkno
      // 
      this._buttonVytvoritOkno.Location = new System.Drawing.Point(143, 100);
      this._buttonVytvoritOkno.Name = "_buttonVytvoritOkno";
      this._buttonVytvoritOkno.Size = new System.Drawing.Size(100, 23);
      this._buttonVytvoritOkno.TabIndex = 2;
      this._buttonVytvoritOkno.Text = "Vytvoriť okno";
      this._buttonVytvoritOkno.UseVisualStyleBackColor = true;
      this._buttonVytvoritOkno.Click += new System.EventHandler(this.buttonVytvoritOkno_Click);
      // 
      // _buttonNevytvaratOkno
      // 
      this._buttonNevytvaratOkno.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this._buttonNevytvaratOkno.Location = new System.Drawing.Point(249, 100);
      this._buttonNevytvaratOkno.Name = "_buttonNevytvaratOkno";
      this._buttonNevytvaratOkno.Size = new System.Drawing.Size(100, 23);
      this._buttonNevytvaratOkno.TabIndex = 3;
      this._buttonNevytvaratOkno.Text = "Nevytvárať okno";
      this._buttonNevytvaratOkno.UseVisualStyleBackColor = true;
      this._buttonNevytvaratOkno.Click += new System.EventHandler(this._buttonNevytvaratOkno_Click);
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.label2.Location = new System.Drawing.Point(35, 19);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(298, 32);
      this.label2.TabIndex = 4;
      this.label2.Text = "Chcete pre dané okno vytvoriť nadradené \r\nokno s gridom?";
      this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // FormNazovOkna
      // 
      this.AcceptButton = this._buttonVytvoritOkno;
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.CancelButton = this._buttonNevytvaratOkno;
      this.ClientSize = new System.Drawing.Size(361, 130);
      this.Controls.Add(this.label2);
      this.Controls.Add(this._buttonNevytvaratOkno);
      this.Controls.Add(this._buttonVytvoritOkno);
      this.Controls.Add(this._textBoxNazovOkna);
      this.Controls.Add(this.label1);
      this.Name = "FormNazovOkna";
      this.Text = "Názov okna s gridom";
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormNazovOkna_FormClosed);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    
    #endregion

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.TextBox _textBoxNazovOkna;
    private System.Windows.Forms.Button _buttonVytvoritOkno;
    private System.Windows.Forms.Button _buttonNevytvaratOkno;
    private System.Windows.Forms.Label label2;
  } //FormNazovOkna
}
