namespace nsMetaApp
{
    partial class FormPeriodChooser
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
            this.metaLabel1 = new nsMetaComponents.MetaLabel();
            this.fromDateTimePicker = new nsMetaComponents.MetaDateTimePickerWithLabel();
            this.toDateTimePicker = new nsMetaComponents.MetaDateTimePickerWithLabel();
            this.acceptButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // metaLabel1
            // 
            this.metaLabel1.Alias = "";
            this.metaLabel1.DataDefault = null;
            this.metaLabel1.DataProperty = null;
            this.metaLabel1.DisplayData = null;
            this.metaLabel1.ElementData = null;
            this.metaLabel1.Font = new System.Drawing.Font("Segoe UI Light", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.metaLabel1.ForeColor = System.Drawing.SystemColors.Highlight;
            this.metaLabel1.Location = new System.Drawing.Point(13, 13);
            this.metaLabel1.Name = "metaLabel1";
            this.metaLabel1.ParentWnd = null;
            this.metaLabel1.RefTabDale = null;
            this.metaLabel1.Size = new System.Drawing.Size(232, 30);
            this.metaLabel1.State = nsEnums.MetaComponentState.Normal;
            this.metaLabel1.TabIndex = 0;
            this.metaLabel1.Text = "Prosím, vyberte obdobie";
            // 
            // fromDateTimePicker
            // 
            this.fromDateTimePicker.Alias = "";
            this.fromDateTimePicker.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fromDateTimePicker.Caption = "Od";
            this.fromDateTimePicker.ColumnCount = 2;
            this.fromDateTimePicker.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.fromDateTimePicker.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.fromDateTimePicker.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.fromDateTimePicker.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.fromDateTimePicker.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.fromDateTimePicker.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 125F));
            this.fromDateTimePicker.ControlTag = null;
            this.fromDateTimePicker.DataDefault = null;
            this.fromDateTimePicker.DataErrorMessage = "Od";
            this.fromDateTimePicker.DisplayData = null;
            this.fromDateTimePicker.ElementData = null;
            this.fromDateTimePicker.FontControl = new System.Drawing.Font("Tahoma", 8.25F);
            this.fromDateTimePicker.FontLabel = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.fromDateTimePicker.ForeColorControl = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(31)))), ((int)(((byte)(53)))));
            this.fromDateTimePicker.ForeColorLabel = System.Drawing.SystemColors.ControlText;
            this.fromDateTimePicker.LabelCellSize = 75F;
            this.fromDateTimePicker.LabelWidth = 75F;
            this.fromDateTimePicker.Location = new System.Drawing.Point(18, 59);
            this.fromDateTimePicker.Margin = new System.Windows.Forms.Padding(1);
            this.fromDateTimePicker.Name = "fromDateTimePicker";
            this.fromDateTimePicker.ParentWnd = null;
            this.fromDateTimePicker.RefTabDale = null;
            this.fromDateTimePicker.RowCount = 1;
            this.fromDateTimePicker.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.fromDateTimePicker.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.fromDateTimePicker.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.fromDateTimePicker.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.fromDateTimePicker.Size = new System.Drawing.Size(227, 22);
            this.fromDateTimePicker.State = nsEnums.MetaComponentState.Normal;
            this.fromDateTimePicker.TabIndex = 1;
            this.fromDateTimePicker.Text = "8. 9. 2015";
            this.fromDateTimePicker.Value = new System.DateTime(2015, 9, 8, 0, 0, 0, 0);
            // 
            // toDateTimePicker
            // 
            this.toDateTimePicker.Alias = "";
            this.toDateTimePicker.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.toDateTimePicker.Caption = "Do";
            this.toDateTimePicker.ColumnCount = 2;
            this.toDateTimePicker.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.toDateTimePicker.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.toDateTimePicker.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.toDateTimePicker.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.toDateTimePicker.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.toDateTimePicker.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 125F));
            this.toDateTimePicker.ControlTag = null;
            this.toDateTimePicker.DataDefault = null;
            this.toDateTimePicker.DataErrorMessage = "Do";
            this.toDateTimePicker.DisplayData = null;
            this.toDateTimePicker.ElementData = null;
            this.toDateTimePicker.FontControl = new System.Drawing.Font("Tahoma", 8.25F);
            this.toDateTimePicker.FontLabel = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.toDateTimePicker.ForeColorControl = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(31)))), ((int)(((byte)(53)))));
            this.toDateTimePicker.ForeColorLabel = System.Drawing.SystemColors.ControlText;
            this.toDateTimePicker.LabelCellSize = 75F;
            this.toDateTimePicker.LabelWidth = 75F;
            this.toDateTimePicker.Location = new System.Drawing.Point(18, 86);
            this.toDateTimePicker.Margin = new System.Windows.Forms.Padding(1);
            this.toDateTimePicker.Name = "toDateTimePicker";
            this.toDateTimePicker.ParentWnd = null;
            this.toDateTimePicker.RefTabDale = null;
            this.toDateTimePicker.RowCount = 1;
            this.toDateTimePicker.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.toDateTimePicker.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.toDateTimePicker.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.toDateTimePicker.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.toDateTimePicker.Size = new System.Drawing.Size(227, 22);
            this.toDateTimePicker.State = nsEnums.MetaComponentState.Normal;
            this.toDateTimePicker.TabIndex = 2;
            this.toDateTimePicker.Text = "8. 9. 2015";
            this.toDateTimePicker.Value = new System.DateTime(2015, 9, 8, 0, 0, 0, 0);
            // 
            // acceptButton
            // 
            this.acceptButton.Location = new System.Drawing.Point(18, 127);
            this.acceptButton.Name = "acceptButton";
            this.acceptButton.Size = new System.Drawing.Size(125, 23);
            this.acceptButton.TabIndex = 3;
            this.acceptButton.Text = "Potvrdiť";
            this.acceptButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(149, 127);
            this.cancelButton.Name = "buttonCancel";
            this.cancelButton.Size = new System.Drawing.Size(125, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "Zrušiť";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // FormPeriodChooser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(289, 162);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.acceptButton);
            this.Controls.Add(this.toDateTimePicker);
            this.Controls.Add(this.fromDateTimePicker);
            this.Controls.Add(this.metaLabel1);
            this.Name = "FormPeriodChooser";
            this.Text = "Výber obdobia";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private nsMetaComponents.MetaLabel metaLabel1;
        private nsMetaComponents.MetaDateTimePickerWithLabel fromDateTimePicker;
        private nsMetaComponents.MetaDateTimePickerWithLabel toDateTimePicker;
        private System.Windows.Forms.Button acceptButton;
        private System.Windows.Forms.Button cancelButton;
    }
}
