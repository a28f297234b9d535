using nsComponents;


namespace nsMetaAnalyzer
{
    partial class FormElements
    {
        private System.ComponentModel.IContainer components = null;
        private AdvancedGrid _gridElements;

        //-----------------------------------------------------------------------------
        private void InitializeComponent()
        {
            this._gridElements = new AdvancedGrid();
            this.SuspendLayout();
            // 
            // _gridElements
            // 
            this._gridElements.BackColor = System.Drawing.SystemColors.Control;
            this._gridElements.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._gridElements.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gridElements.Key = null;
            this._gridElements.Location = new System.Drawing.Point(0, 0);
            this._gridElements.Name = "_gridElements";
            this._gridElements.Size = new System.Drawing.Size(519, 357);
            this._gridElements.TabIndex = 0;
            this._gridElements.ToolStripButtonAddExistingEnabled = false;
            this._gridElements.ToolStripButtonEditGroupsEnabled = false;
            this._gridElements.ToolStripButtonEditPLEnabled = false;
            this._gridElements.ToolStripDataVisible = false;
            this._gridElements.ToolStripExportVisible = true;
            this._gridElements.RowDoubleClick += new AdvancedGrid.GridRowClickHandler(this._gridElements_GridRowDoubleClick);
            this._gridElements.GridToolStripButtonEditClick += new AdvancedGrid.ToolStripButtonClickHandler(this._gridElements_GridToolStripButtonEditClick);
            // 
            // FormElements
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(950, 357);
            this.Controls.Add(this._gridElements);
            this.Name = "FormElements";
            this.Text = "Zoznam elementov aplikácie";
            this.ResumeLayout(false);
        }
    }
}
