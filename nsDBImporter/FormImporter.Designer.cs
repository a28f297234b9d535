namespace nsDBImporter
{
    partial class FormImporter
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label _labelColumns;
        private System.Windows.Forms.DataGridView _gridRows;
        private System.Windows.Forms.Button _buttonImport;

        //-----------------------------------------------------------------------------
        private void InitializeComponent()
        {
            this._labelColumns = new System.Windows.Forms.Label();
            this._gridRows = new System.Windows.Forms.DataGridView();
            this._buttonImport = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _labelColumns
            // 
            this._labelColumns.Dock = System.Windows.Forms.DockStyle.Top;
            this._labelColumns.Name = "_labelColumns";
            this._labelColumns.Padding = new System.Windows.Forms.Padding(3);
            this._labelColumns.Size = new System.Drawing.Size(640, 52);
            this._labelColumns.TabIndex = 0;
            // 
            // _gridRows
            // 
            this._gridRows.AllowUserToAddRows = false;
            this._gridRows.AllowUserToDeleteRows = false;
            this._gridRows.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gridRows.Name = "_gridRows";
            this._gridRows.ReadOnly = true;
            this._gridRows.TabIndex = 1;
            // 
            // _buttonImport
            // 
            this._buttonImport.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._buttonImport.Name = "_buttonImport";
            this._buttonImport.Size = new System.Drawing.Size(640, 30);
            this._buttonImport.TabIndex = 2;
            this._buttonImport.Text = "Importovať";
            this._buttonImport.UseVisualStyleBackColor = true;
            this._buttonImport.Click += new System.EventHandler(this._buttonImport_Click);
            // 
            // FormImporter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(640, 400);
            this.Controls.Add(this._gridRows);
            this.Controls.Add(this._buttonImport);
            this.Controls.Add(this._labelColumns);
            this.Name = "FormImporter";
            this.Text = "Import z Excelu";
            this.ResumeLayout(false);
        }
    }
}
