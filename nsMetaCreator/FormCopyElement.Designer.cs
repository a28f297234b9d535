namespace nsMetaCreator
{
    partial class FormCopyElement
    {
        /// <summary>
        /// Designer variable used to keep track of non-visual components.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private nsComponents.AdvancedTextBox coreElementTextBox;
        private nsComponents.AdvancedTextBox destinationElementTextBox;
        private System.Windows.Forms.Button copyButton;
        private System.Windows.Forms.Button editButton;
        private System.Windows.Forms.Label coreElementLabel;
        private System.Windows.Forms.Label destinationElementLabel;
        private System.Windows.Forms.Label copyElementLabel;
        private System.Windows.Forms.Label reportLabel;
        private System.Windows.Forms.Label label1;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.coreElementTextBox = new nsComponents.AdvancedTextBox();
            this.destinationElementTextBox = new nsComponents.AdvancedTextBox();
            this.copyButton = new System.Windows.Forms.Button();
            this.editButton = new System.Windows.Forms.Button();
            this.coreElementLabel = new System.Windows.Forms.Label();
            this.destinationElementLabel = new System.Windows.Forms.Label();
            this.copyElementLabel = new System.Windows.Forms.Label();
            this.reportLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // coreElementTextBox
            // 
            // Advanced options 
            this.coreElementTextBox.AllowOnlyNumbers = true;
            // 
            this.coreElementTextBox.Location = new System.Drawing.Point(114, 43);
            this.coreElementTextBox.Name = "coreElementTextBox";
            this.coreElementTextBox.Size = new System.Drawing.Size(335, 20);
            this.coreElementTextBox.TabIndex = 100;
            // 
            // destinationElementTextBox
            // 
            // Advanced options 
            this.destinationElementTextBox.AllowOnlyNumbers = true;
            // 
            this.destinationElementTextBox.Location = new System.Drawing.Point(114, 67);
            this.destinationElementTextBox.Name = "destinationElementTextBox";
            this.destinationElementTextBox.ReadOnly = true;
            this.destinationElementTextBox.Size = new System.Drawing.Size(335, 20);
            this.destinationElementTextBox.TabIndex = 500;
            // 
            // copyButton
            // 
            this.copyButton.Location = new System.Drawing.Point(455, 41);
            this.copyButton.Name = "copyButton";
            this.copyButton.Size = new System.Drawing.Size(162, 22);
            this.copyButton.TabIndex = 200;
            this.copyButton.Text = "Kopírovať";
            this.copyButton.UseVisualStyleBackColor = true;
            this.copyButton.Click += new System.EventHandler(this.copyElementButton_Click);
            // 
            // editButton
            // 
            this.editButton.Enabled = false;
            this.editButton.Location = new System.Drawing.Point(455, 65);
            this.editButton.Name = "editButton";
            this.editButton.Size = new System.Drawing.Size(162, 22);
            this.editButton.TabIndex = 300;
            this.editButton.Text = "Editovať";
            this.editButton.UseVisualStyleBackColor = true;
            this.editButton.Click += new System.EventHandler(this.editElementAfterCopyingButton_Click);
            // 
            // coreElementLabel
            // 
            this.coreElementLabel.AutoSize = true;
            this.coreElementLabel.Location = new System.Drawing.Point(12, 46);
            this.coreElementLabel.Name = "coreElementLabel";
            this.coreElementLabel.Size = new System.Drawing.Size(94, 13);
            this.coreElementLabel.TabIndex = 400;
            this.coreElementLabel.Text = "Zdrojový element :";
            // 
            // destinationElementLabel
            // 
            this.destinationElementLabel.AutoSize = true;
            this.destinationElementLabel.Location = new System.Drawing.Point(17, 70);
            this.destinationElementLabel.Name = "destinationElementLabel";
            this.destinationElementLabel.Size = new System.Drawing.Size(89, 13);
            this.destinationElementLabel.TabIndex = 600;
            this.destinationElementLabel.Text = "Cieľový element :";
            // 
            // copyElementLabel
            // 
            this.copyElementLabel.AutoSize = true;
            this.copyElementLabel.Font = new System.Drawing.Font("Tahoma", 16.125F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.copyElementLabel.Location = new System.Drawing.Point(10, 9);
            this.copyElementLabel.Name = "copyElementLabel";
            this.copyElementLabel.Size = new System.Drawing.Size(256, 27);
            this.copyElementLabel.TabIndex = 700;
            this.copyElementLabel.Text = "Kopírovanie elementu";
            // 
            // reportLabel
            // 
            this.reportLabel.AutoSize = true;
            this.reportLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.reportLabel.Location = new System.Drawing.Point(52, 109);
            this.reportLabel.Name = "reportLabel";
            this.reportLabel.Size = new System.Drawing.Size(45, 13);
            this.reportLabel.TabIndex = 800;
            this.reportLabel.Text = "Report";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(14, 109);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(32, 13);
            this.label1.TabIndex = 900;
            this.label1.Text = "Stav:";
            // 
            // FormCopyElement
            // 
            this.ClientSize = new System.Drawing.Size(629, 153);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.reportLabel);
            this.Controls.Add(this.copyElementLabel);
            this.Controls.Add(this.destinationElementLabel);
            this.Controls.Add(this.coreElementLabel);
            this.Controls.Add(this.editButton);
            this.Controls.Add(this.copyButton);
            this.Controls.Add(this.destinationElementTextBox);
            this.Controls.Add(this.coreElementTextBox);
            this.Name = "FormCopyElement";
            this.Text = "Kopírovanie elementu";
            this.AcceptButton = this.copyButton;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
