using nsCommon.MDI.Threads;

namespace nsComponents
{
    partial class ControlWithButtons
    {
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.SimpleButton _buttonEdit;
        private DevExpress.XtraEditors.SimpleButton _buttonNew;

        protected override void Dispose(bool disposing)
        {
            MDIx.MainGuiThreadSafeExecution
            (
                delegate
                {
                    if (disposing && (components != null))
                        components.Dispose();

                    base.Dispose(disposing);
                }
            );
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this._buttonEdit = new DevExpress.XtraEditors.SimpleButton();
            this._buttonNew = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // _buttonEdit
            // 
            this._buttonEdit.Appearance.BackColor = System.Drawing.Color.FromArgb(207, 221, 255);
            this._buttonEdit.Appearance.Options.UseBackColor = true;
            this._buttonEdit.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat;
            this._buttonEdit.Dock = System.Windows.Forms.DockStyle.Right;
            this._buttonEdit.Image = global::nsComponents.Properties.Resources.toolStripButtonEdit;
            this._buttonEdit.Location = new System.Drawing.Point(238, 0);
            this._buttonEdit.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.UltraFlat;
            this._buttonEdit.LookAndFeel.UseDefaultLookAndFeel = false;
            this._buttonEdit.Name = "_buttonEdit";
            this._buttonEdit.Size = new System.Drawing.Size(24, 31);
            this._buttonEdit.TabIndex = 3;
            this._buttonEdit.TabStop = false;
            this._buttonEdit.ToolTip = "Editovať záznam [Enter]";
            // 
            // _buttonNew
            // 
            this._buttonNew.Appearance.BackColor = System.Drawing.Color.FromArgb(207, 221, 255);
            this._buttonNew.Appearance.Options.UseBackColor = true;
            this._buttonNew.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat;
            this._buttonNew.Dock = System.Windows.Forms.DockStyle.Right;
            this._buttonNew.Image = global::nsComponents.Properties.Resources.toolStripButtonNew;
            this._buttonNew.Location = new System.Drawing.Point(262, 0);
            this._buttonNew.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.UltraFlat;
            this._buttonNew.LookAndFeel.UseDefaultLookAndFeel = false;
            this._buttonNew.Name = "_buttonNew";
            this._buttonNew.Size = new System.Drawing.Size(24, 31);
            this._buttonNew.TabIndex = 4;
            this._buttonNew.TabStop = false;
            this._buttonNew.ToolTip = "Pridať nový záznam [Ctrl + N]";
            // 
            // ControlWithButtons
            // 
            this.BackColor = System.Drawing.Color.FromArgb(207, 221, 255);
            this.Controls.Add(this._buttonEdit);
            this.Controls.Add(this._buttonNew);
            this.Name = "ControlWithButtons";
            this.Size = new System.Drawing.Size(286, 31);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
