/*
 * Dialog that changes the current user's password after checking the old one and a repeated new
 * one. Enter and Escape in the form or any of the three text boxes act as the Save and Cancel
 * buttons. Save runs inside MDI.ShowProgressBar: the checks read the text boxes through
 * MDI.MainGuiThreadSafeExecution, then the new password is stored, a confirmation is shown, and
 * the form closes with DialogResult.OK. Any exception shows its message and sets
 * DialogResult.Cancel without calling Close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using nsAppObjects;
using nsComponents;
using nsComponents.Forms;
using nsCommon.MDI;

namespace nsMainGUI
{
  public class FormChangePassword : FormBase
  {
    public FormChangePassword()
    {
      InitializeComponent();
    }

    #region FormBase
    public override void Init(object[] initParameters)
    {
    }

    public override void ShowData(int recordId, object info)
    {
    }

    public override bool Initialized { get; set; }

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
    #endregion FormBase

    #region Events
    /// <summary>
    /// Attached to the form and to all three text boxes; the button handlers are called with null
    /// EventArgs, which they never read.
    /// </summary>
    private void FormChangePassword_KeyDown(object sender, KeyEventArgs e)
    {
      switch (e.KeyCode)
      {
        case Keys.Return:
          _toolStripButtonSave_Click(sender, null);
          break;
        case Keys.Escape:
          _toolStripButtonCancel_Click(sender, null);
          break;
      }
    }

    private void _toolStripButtonSave_Click(object sender, EventArgs e)
    {
      MDI.ShowProgressBar(delegate ()
      {
        try
        {
          MDI.MainGuiThreadSafeExecution(delegate ()
          {
            // Checks run in order (all fields filled, old password valid, new password repeated),
            // and the first failure throws with its own message.
            if (string.IsNullOrEmpty(_textBoxOriginalPassword.Text) ||
                string.IsNullOrEmpty(_textBoxNewPassword.Text) ||
                string.IsNullOrEmpty(_textBoxCheckPassword.Text))
            {
              throw new Exception("Vyplňte prosím všetky položky");
            }

            // The old password is verified before the two new entries are compared, so a wrong old
            // password is reported even when the new ones differ.
            if (!Access.IsCurrentUserPasswordValid(_textBoxOriginalPassword.Text))
            {
              throw new Exception("Pôvodné heslo nie je platné");
            }

            if (_textBoxNewPassword.Text != _textBoxCheckPassword.Text)
            {
              throw new Exception("Kontrola hesla sa nezhoduje so zadaným novým heslom");
            }
          });

          // Reached only when the validation block returns without throwing.
          Access.SetNewCurrentUserPassword(_textBoxNewPassword.Text);

          MDI.ShowMessageBox("Heslo bolo úspešne zmenené", "Informácia o zmene hesla", MessageBoxButtons.OK, MessageBoxIcon.Information);
          MDI.MainGuiThreadSafeExecution(delegate ()
          {
            DialogResult = DialogResult.OK;

            Close();
          });
        }
        catch (Exception exc)
        {
          // Shows the message of whichever exception ended the save, including the validation
          // messages above.
          MDI.ShowMessageBox(exc.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
          MDI.MainGuiThreadSafeExecution(delegate ()
          {
            DialogResult = DialogResult.Cancel;
          });
        }
      });
    }

    private void _toolStripButtonCancel_Click(object sender, EventArgs e)
    {
      // Sets the result and closes on the UI thread, whether called by the button or by Escape.
      MDI.MainGuiThreadSafeExecution(delegate ()
      {
        DialogResult = DialogResult.Cancel;

        Close();
      });
    }
    #endregion Events

    #region IDisposable Members
    protected override void Dispose(bool disposing)
    {
      MDI.MainGuiThreadSafeExecution(delegate ()
      {
        if (disposing)
        {
          // Done only on an explicit dispose and before components and the base form are disposed.
          _toolStripMain.MakeDisposeCorrection();
        }

        if (disposing && (components != null))
        {
          components.Dispose();
        }

        base.Dispose(disposing);
      });
    }
    #endregion IDisposable Members

    #region Windows Form Designer generated code

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ToolStripContainer _toolStripContainerMain;
    private System.Windows.Forms.ToolStrip _toolStripMain;
    private System.Windows.Forms.ToolStripButton _toolStripButtonSave;
    private System.Windows.Forms.ToolStripButton _toolStripButtonCancel;
    private System.Windows.Forms.GroupBox _groupBoxMain;
    private System.Windows.Forms.Label _labelOriginalPassword;
    private System.Windows.Forms.TextBox _textBoxOriginalPassword;
    private System.Windows.Forms.TextBox _textBoxNewPassword;
    private System.Windows.Forms.Label _labelNewPassword;
    private System.Windows.Forms.TextBox _textBoxCheckPassword;
    private System.Windows.Forms.Label _labelCheckPassword;

    private void InitializeComponent()
    {
      this._toolStripContainerMain = new System.Windows.Forms.ToolStripContainer();
      this._toolStripMain = new System.Windows.Forms.ToolStrip();
      this._groupBoxMain = new System.Windows.Forms.GroupBox();
      this._toolStripButtonSave = new System.Windows.Forms.ToolStripButton();
      this._toolStripButtonCancel = new System.Windows.Forms.ToolStripButton();
      this._labelOriginalPassword = new System.Windows.Forms.Label();
      this._textBoxOriginalPassword = new System.Windows.Forms.TextBox();
      this._labelNewPassword = new System.Windows.Forms.Label();
      this._textBoxNewPassword = new System.Windows.Forms.TextBox();
      this._labelCheckPassword = new System.Windows.Forms.Label();
      this._textBoxCheckPassword = new System.Windows.Forms.TextBox();
      this._toolStripContainerMain.ContentPanel.SuspendLayout();
      this._toolStripContainerMain.TopToolStripPanel.SuspendLayout();
      this._toolStripContainerMain.SuspendLayout();
      this._toolStripMain.SuspendLayout();
      this._groupBoxMain.SuspendLayout();
      this.SuspendLayout();
      // 
      // _toolStripContainerMain
      // 
      this._toolStripContainerMain.ContentPanel.Controls.Add(this._groupBoxMain);
      this._toolStripContainerMain.ContentPanel.Size = new System.Drawing.Size(292, 98);
      this._toolStripContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
      this._toolStripContainerMain.Location = new System.Drawing.Point(0, 0);
      this._toolStripContainerMain.Name = "_toolStripContainerMain";
      this._toolStripContainerMain.Size = new System.Drawing.Size(292, 123);
      this._toolStripContainerMain.TabIndex = 0;
      this._toolStripContainerMain.Text = "toolStripContainer1";
      this._toolStripContainerMain.TopToolStripPanel.Controls.Add(this._toolStripMain);
      // 
      // _toolStripMain
      // 
      this._toolStripMain.Dock = System.Windows.Forms.DockStyle.None;
      this._toolStripMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this._toolStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripButtonSave,
            this._toolStripButtonCancel});
      this._toolStripMain.Location = new System.Drawing.Point(3, 0);
      this._toolStripMain.Name = "_toolStripMain";
      this._toolStripMain.Size = new System.Drawing.Size(122, 25);
      this._toolStripMain.TabIndex = 0;
      // 
      // _groupBoxMain
      // 
      this._groupBoxMain.Controls.Add(this._textBoxCheckPassword);
      this._groupBoxMain.Controls.Add(this._labelCheckPassword);
      this._groupBoxMain.Controls.Add(this._textBoxNewPassword);
      this._groupBoxMain.Controls.Add(this._labelNewPassword);
      this._groupBoxMain.Controls.Add(this._textBoxOriginalPassword);
      this._groupBoxMain.Controls.Add(this._labelOriginalPassword);
      this._groupBoxMain.Dock = System.Windows.Forms.DockStyle.Fill;
      this._groupBoxMain.Location = new System.Drawing.Point(0, 0);
      this._groupBoxMain.Name = "_groupBoxMain";
      this._groupBoxMain.Size = new System.Drawing.Size(292, 98);
      this._groupBoxMain.TabIndex = 0;
      this._groupBoxMain.TabStop = false;
      // 
      // _toolStripButtonSave
      // 
      this._toolStripButtonSave.Image = global::nsMainGUI.Properties.Resources.toolStripButtonSave;
      this._toolStripButtonSave.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolStripButtonSave.Name = "_toolStripButtonSave";
      this._toolStripButtonSave.Size = new System.Drawing.Size(60, 22);
      this._toolStripButtonSave.Text = "Zmeniť";
      this._toolStripButtonSave.ToolTipText = "Zmeniť [Enter]";
      this._toolStripButtonSave.Click += new System.EventHandler(this._toolStripButtonSave_Click);
      // 
      // _toolStripButtonCancel
      // 
      this._toolStripButtonCancel.Image = global::nsMainGUI.Properties.Resources.toolStripButtonCancel;
      this._toolStripButtonCancel.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolStripButtonCancel.Name = "_toolStripButtonCancel";
      this._toolStripButtonCancel.Size = new System.Drawing.Size(59, 22);
      this._toolStripButtonCancel.Text = "Storno";
      this._toolStripButtonCancel.ToolTipText = "Storno [Esc]";
      this._toolStripButtonCancel.Click += new System.EventHandler(this._toolStripButtonCancel_Click);
      // 
      // _labelOriginalPassword
      // 
      this._labelOriginalPassword.AutoSize = true;
      this._labelOriginalPassword.Location = new System.Drawing.Point(12, 16);
      this._labelOriginalPassword.Name = "_labelOriginalPassword";
      this._labelOriginalPassword.Size = new System.Drawing.Size(78, 13);
      this._labelOriginalPassword.TabIndex = 0;
      this._labelOriginalPassword.Text = "Pôvodné heslo";
      // 
      // _textBoxOriginalPassword
      // 
      this._textBoxOriginalPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._textBoxOriginalPassword.Location = new System.Drawing.Point(110, 13);
      this._textBoxOriginalPassword.Name = "_textBoxOriginalPassword";
      this._textBoxOriginalPassword.PasswordChar = '*';
      this._textBoxOriginalPassword.Size = new System.Drawing.Size(170, 20);
      this._textBoxOriginalPassword.TabIndex = 1;
      this._textBoxOriginalPassword.UseSystemPasswordChar = true;
      this._textBoxOriginalPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormChangePassword_KeyDown);
      // 
      // _labelNewPassword
      // 
      this._labelNewPassword.AutoSize = true;
      this._labelNewPassword.Location = new System.Drawing.Point(12, 42);
      this._labelNewPassword.Name = "_labelNewPassword";
      this._labelNewPassword.Size = new System.Drawing.Size(61, 13);
      this._labelNewPassword.TabIndex = 2;
      this._labelNewPassword.Text = "Nové heslo";
      // 
      // _textBoxNewPassword
      // 
      this._textBoxNewPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._textBoxNewPassword.Location = new System.Drawing.Point(110, 39);
      this._textBoxNewPassword.Name = "_textBoxNewPassword";
      this._textBoxNewPassword.PasswordChar = '*';
      this._textBoxNewPassword.Size = new System.Drawing.Size(170, 20);
      this._textBoxNewPassword.TabIndex = 3;
      this._textBoxNewPassword.UseSystemPasswordChar = true;
      this._textBoxNewPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormChangePassword_KeyDown);
      // 
      // _labelCheckPassword
      // 
      this._labelCheckPassword.AutoSize = true;
      this._labelCheckPassword.Location = new System.Drawing.Point(12, 69);
      this._labelCheckPassword.Name = "_labelCheckPassword";
      this._labelCheckPassword.Size = new System.Drawing.Size(74, 13);
      this._labelCheckPassword.TabIndex = 4;
      this._labelCheckPassword.Text = "Kontrola hesla";
      // 
      // _textBoxCheckPassword
      // 
      this._textBoxCheckPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._textBoxCheckPassword.Location = new System.Drawing.Point(110, 66);
      this._textBoxCheckPassword.Name = "_textBoxCheckPassword";
      this._textBoxCheckPassword.PasswordChar = '*';
      this._textBoxCheckPassword.Size = new System.Drawing.Size(170, 20);
      this._textBoxCheckPassword.TabIndex = 5;
      this._textBoxCheckPassword.UseSystemPasswordChar = true;
      this._textBoxCheckPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormChangePassword_KeyDown);
      // 
      // FormChangePassword
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.ClientSize = new System.Drawing.Size(292, 123);
      this.Controls.Add(this._toolStripContainerMain);
      this.MaximizeBox = false;
      this.MaximumSize = new System.Drawing.Size(600, 157);
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(300, 157);
      this.Name = "FormChangePassword";
      this.ShowIcon = false;
      this.Text = "Zmena hesla";
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormChangePassword_KeyDown);
      this._toolStripContainerMain.ContentPanel.ResumeLayout(false);
      this._toolStripContainerMain.TopToolStripPanel.ResumeLayout(false);
      this._toolStripContainerMain.TopToolStripPanel.PerformLayout();
      this._toolStripContainerMain.ResumeLayout(false);
      this._toolStripContainerMain.PerformLayout();
      this._toolStripMain.ResumeLayout(false);
      this._toolStripMain.PerformLayout();
      this._groupBoxMain.ResumeLayout(false);
      this._groupBoxMain.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion
  }
}
