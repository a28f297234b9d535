using nsCommon.MDI.Threads;

namespace nsComponents
{
    partial class FileBox
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            MDIx.MainGuiThreadSafeExecution(() =>
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            });
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this._textBoxFilePath = new System.Windows.Forms.TextBox();
            this._buttonNahrat = new System.Windows.Forms.Button();
            this._buttonOtvorit = new System.Windows.Forms.Button();
            this._buttonStiahnut = new System.Windows.Forms.Button();
            this._tableLayoutPanelTextBox = new System.Windows.Forms.TableLayoutPanel();
            this._tableLayoutPanelTextBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // _textBoxFilePath
            // 
            this._textBoxFilePath.Dock = System.Windows.Forms.DockStyle.Fill;
            this._textBoxFilePath.Location = new System.Drawing.Point(3, 2);
            this._textBoxFilePath.Name = "_textBoxFilePath";
            this._textBoxFilePath.Size = new System.Drawing.Size(86, 20);
            this._textBoxFilePath.TabIndex = 0;
            this._textBoxFilePath.SizeChanged += new System.EventHandler(this._textBoxFilePath_SizeChanged);
            // 
            // _buttonNahrat
            // 
            this._buttonNahrat.Dock = System.Windows.Forms.DockStyle.Right;
            this._buttonNahrat.Location = new System.Drawing.Point(222, 0);
            this._buttonNahrat.Name = "_buttonNahrat";
            this._buttonNahrat.Size = new System.Drawing.Size(128, 24);
            this._buttonNahrat.TabIndex = 1;
            this._buttonNahrat.Text = "Nahrať";
            this._buttonNahrat.UseVisualStyleBackColor = true;
            this._buttonNahrat.Click += new System.EventHandler(this.ButtonNastavit_Click);
            // 
            // _buttonOtvorit
            // 
            this._buttonOtvorit.Dock = System.Windows.Forms.DockStyle.Right;
            this._buttonOtvorit.Location = new System.Drawing.Point(157, 0);
            this._buttonOtvorit.Name = "_buttonOtvorit";
            this._buttonOtvorit.Size = new System.Drawing.Size(65, 24);
            this._buttonOtvorit.TabIndex = 10;
            this._buttonOtvorit.Text = "Otvoriť";
            this._buttonOtvorit.UseVisualStyleBackColor = true;
            this._buttonOtvorit.Click += new System.EventHandler(this.ButtonOtvorit_Click);
            // 
            // _buttonStiahnut
            // 
            this._buttonStiahnut.Dock = System.Windows.Forms.DockStyle.Right;
            this._buttonStiahnut.Location = new System.Drawing.Point(92, 0);
            this._buttonStiahnut.Name = "_buttonStiahnut";
            this._buttonStiahnut.Size = new System.Drawing.Size(65, 24);
            this._buttonStiahnut.TabIndex = 20;
            this._buttonStiahnut.Text = "Stiahnuť";
            this._buttonStiahnut.UseVisualStyleBackColor = true;
            this._buttonStiahnut.Click += new System.EventHandler(this.buttonStiahnut_Click);
            // 
            // _tableLayoutPanelTextBox
            // 
            this._tableLayoutPanelTextBox.ColumnCount = 1;
            this._tableLayoutPanelTextBox.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanelTextBox.Controls.Add(this._textBoxFilePath, 0, 1);
            this._tableLayoutPanelTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanelTextBox.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanelTextBox.Margin = new System.Windows.Forms.Padding(0);
            this._tableLayoutPanelTextBox.Name = "_tableLayoutPanelTextBox";
            this._tableLayoutPanelTextBox.RowCount = 3;
            this._tableLayoutPanelTextBox.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanelTextBox.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanelTextBox.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanelTextBox.Size = new System.Drawing.Size(92, 24);
            this._tableLayoutPanelTextBox.TabIndex = 0;
            // 
            // FileBox
            // 
            this.Controls.Add(this._tableLayoutPanelTextBox);
            this.Controls.Add(this._buttonStiahnut);
            this.Controls.Add(this._buttonOtvorit);
            this.Controls.Add(this._buttonNahrat);
            this.Name = "FileBox";
            this.Size = new System.Drawing.Size(350, 24);
            this._tableLayoutPanelTextBox.ResumeLayout(false);
            this._tableLayoutPanelTextBox.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TextBox _textBoxFilePath;
        private System.Windows.Forms.Button _buttonNahrat;
        private System.Windows.Forms.Button _buttonOtvorit;
        private System.Windows.Forms.Button _buttonStiahnut;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelTextBox;
    }
}
