namespace nsMetaApp
{
    partial class FormEmailDialog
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
            this.emailMetaTextBoxWithLabel = new nsMetaComponents.MetaTextBoxWithLabel();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonAccept = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // metaLabel1
            // 
            this.metaLabel1.Alias = "";
            this.metaLabel1.DataDefault = null;
            this.metaLabel1.DataProperty = null;
            this.metaLabel1.DisplayData = null;
            this.metaLabel1.ElementData = null;
            this.metaLabel1.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.metaLabel1.ForeColor = System.Drawing.SystemColors.Highlight;
            this.metaLabel1.Location = new System.Drawing.Point(13, 13);
            this.metaLabel1.Name = "metaLabel1";
            this.metaLabel1.ParentWnd = null;
            this.metaLabel1.RefTabDale = null;
            this.metaLabel1.Size = new System.Drawing.Size(256, 25);
            this.metaLabel1.State = nsEnums.MetaComponentState.Normal;
            this.metaLabel1.TabIndex = 0;
            this.metaLabel1.Text = "Zadajte e-mail príjemcu";
            // 
            // emailMetaTextBoxWithLabel
            // 
            this.emailMetaTextBoxWithLabel.Alias = "";
            this.emailMetaTextBoxWithLabel.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.emailMetaTextBoxWithLabel.Caption = "E-mail";
            this.emailMetaTextBoxWithLabel.ColumnCount = 2;
            this.emailMetaTextBoxWithLabel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.emailMetaTextBoxWithLabel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 234F));
            this.emailMetaTextBoxWithLabel.ControlTag = null;
            this.emailMetaTextBoxWithLabel.DataDefault = null;
            this.emailMetaTextBoxWithLabel.DataErrorMessage = "E-mail";
            this.emailMetaTextBoxWithLabel.DisplayData = null;
            this.emailMetaTextBoxWithLabel.ElementData = null;
            this.emailMetaTextBoxWithLabel.FontControl = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.emailMetaTextBoxWithLabel.FontLabel = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.emailMetaTextBoxWithLabel.ForeColorControl = System.Drawing.SystemColors.WindowText;
            this.emailMetaTextBoxWithLabel.ForeColorLabel = System.Drawing.SystemColors.ControlText;
            this.emailMetaTextBoxWithLabel.LabelCellSize = 75F;
            this.emailMetaTextBoxWithLabel.LabelWidth = 75F;
            this.emailMetaTextBoxWithLabel.Location = new System.Drawing.Point(10, 58);
            this.emailMetaTextBoxWithLabel.Margin = new System.Windows.Forms.Padding(1);
            this.emailMetaTextBoxWithLabel.Name = "emailMetaTextBoxWithLabel";
            this.emailMetaTextBoxWithLabel.ParentWnd = null;
            this.emailMetaTextBoxWithLabel.RefTabDale = null;
            this.emailMetaTextBoxWithLabel.RowCount = 1;
            this.emailMetaTextBoxWithLabel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.emailMetaTextBoxWithLabel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.emailMetaTextBoxWithLabel.Size = new System.Drawing.Size(311, 22);
            this.emailMetaTextBoxWithLabel.State = nsEnums.MetaComponentState.Normal;
            this.emailMetaTextBoxWithLabel.TabIndex = 1;
            this.emailMetaTextBoxWithLabel.TextBoxBackColor = System.Drawing.SystemColors.Window;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.Location = new System.Drawing.Point(244, 116);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonAccept
            // 
            this.buttonAccept.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonAccept.Location = new System.Drawing.Point(163, 116);
            this.buttonAccept.Name = "buttonAccept";
            this.buttonAccept.Size = new System.Drawing.Size(75, 23);
            this.buttonAccept.TabIndex = 2;
            this.buttonAccept.Text = "Ok";
            this.buttonAccept.UseVisualStyleBackColor = true;
            // 
            // FormEmailDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(331, 151);
            this.Controls.Add(this.buttonAccept);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.emailMetaTextBoxWithLabel);
            this.Controls.Add(this.metaLabel1);
            this.Name = "FormEmailDialog";
            this.Text = "Vyplnenie e-mailu";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private nsMetaComponents.MetaLabel metaLabel1;
        private nsMetaComponents.MetaTextBoxWithLabel emailMetaTextBoxWithLabel;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonAccept;
    }
}
