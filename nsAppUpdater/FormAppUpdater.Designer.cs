namespace nsAppUpdater
{
    partial class FormAppUpdater
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            nsCommon.MDI.MDI.MainGuiThreadSafeExecution(new System.Windows.Forms.MethodInvoker(() =>
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }));
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAppUpdater));
            this.gbDBConn = new System.Windows.Forms.GroupBox();
            this.btnDBdc = new System.Windows.Forms.Button();
            this.gbToDB = new System.Windows.Forms.GroupBox();
            this._txtSourceSchName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.nudSourceDBPort = new System.Windows.Forms.NumericUpDown();
            this.lblToDBPort = new System.Windows.Forms.Label();
            this.txtSourceDBPassword = new System.Windows.Forms.TextBox();
            this.txtSourceDBUsername = new System.Windows.Forms.TextBox();
            this.txtSourceDBDatabaseName = new System.Windows.Forms.TextBox();
            this.txtSourceDBServerName = new System.Windows.Forms.TextBox();
            this.lblToDBPassword = new System.Windows.Forms.Label();
            this.lblToDBServerName = new System.Windows.Forms.Label();
            this.lblToDBUsername = new System.Windows.Forms.Label();
            this.lblToDBName = new System.Windows.Forms.Label();
            this.gbFromDB = new System.Windows.Forms.GroupBox();
            this._txtDestSchName = new System.Windows.Forms.TextBox();
            this.lblFromDBSchema = new System.Windows.Forms.Label();
            this.nudDestDBPort = new System.Windows.Forms.NumericUpDown();
            this.lblFromDBPort = new System.Windows.Forms.Label();
            this.txtDestDBPassword = new System.Windows.Forms.TextBox();
            this.txtDestDBUsername = new System.Windows.Forms.TextBox();
            this.txtDestDBDatabaseName = new System.Windows.Forms.TextBox();
            this.txtDestDBServerName = new System.Windows.Forms.TextBox();
            this.lblFromDBPassword = new System.Windows.Forms.Label();
            this.lblFromDBUsername = new System.Windows.Forms.Label();
            this.lblFromDBName = new System.Windows.Forms.Label();
            this.lblFromDBServerName = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._buttonUpdateSeqs = new System.Windows.Forms.Button();
            this._buttonCheck = new System.Windows.Forms.Button();
            this._listBox = new System.Windows.Forms.ListBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this._listBox_resolveUsers = new System.Windows.Forms.ListBox();
            this.gbDBConn.SuspendLayout();
            this.gbToDB.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudSourceDBPort)).BeginInit();
            this.gbFromDB.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudDestDBPort)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbDBConn
            // 
            this.gbDBConn.Controls.Add(this.btnDBdc);
            this.gbDBConn.Controls.Add(this.gbToDB);
            this.gbDBConn.Controls.Add(this.gbFromDB);
            this.gbDBConn.ImeMode = System.Windows.Forms.ImeMode.Hiragana;
            this.gbDBConn.Location = new System.Drawing.Point(2, 4);
            this.gbDBConn.Name = "gbDBConn";
            this.gbDBConn.Size = new System.Drawing.Size(724, 236);
            this.gbDBConn.TabIndex = 0;
            this.gbDBConn.TabStop = false;
            this.gbDBConn.Text = "DB Connections";
            // 
            // btnDBdc
            // 
            this.btnDBdc.Location = new System.Drawing.Point(577, 184);
            this.btnDBdc.Name = "btnDBdc";
            this.btnDBdc.Size = new System.Drawing.Size(137, 43);
            this.btnDBdc.TabIndex = 2;
            this.btnDBdc.Text = "Generate SQL script !";
            this.btnDBdc.UseVisualStyleBackColor = true;
            this.btnDBdc.Click += new System.EventHandler(this.btnDBdc_Click);
            // 
            // gbToDB
            // 
            this.gbToDB.BackColor = System.Drawing.SystemColors.Control;
            this.gbToDB.Controls.Add(this._txtSourceSchName);
            this.gbToDB.Controls.Add(this.label1);
            this.gbToDB.Controls.Add(this.nudSourceDBPort);
            this.gbToDB.Controls.Add(this.lblToDBPort);
            this.gbToDB.Controls.Add(this.txtSourceDBPassword);
            this.gbToDB.Controls.Add(this.txtSourceDBUsername);
            this.gbToDB.Controls.Add(this.txtSourceDBDatabaseName);
            this.gbToDB.Controls.Add(this.txtSourceDBServerName);
            this.gbToDB.Controls.Add(this.lblToDBPassword);
            this.gbToDB.Controls.Add(this.lblToDBServerName);
            this.gbToDB.Controls.Add(this.lblToDBUsername);
            this.gbToDB.Controls.Add(this.lblToDBName);
            this.gbToDB.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.875F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.gbToDB.Location = new System.Drawing.Point(6, 19);
            this.gbToDB.Name = "gbToDB";
            this.gbToDB.Size = new System.Drawing.Size(351, 159);
            this.gbToDB.TabIndex = 0;
            this.gbToDB.TabStop = false;
            this.gbToDB.Text = "source DB";
            // 
            // _txtSourceSchName
            // 
            this._txtSourceSchName.Location = new System.Drawing.Point(98, 85);
            this._txtSourceSchName.Name = "_txtSourceSchName";
            this._txtSourceSchName.Size = new System.Drawing.Size(249, 19);
            this._txtSourceSchName.TabIndex = 4;
            this._txtSourceSchName.Text = "eltaniaerp_eltania_eltaniask";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 88);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 13);
            this.label1.TabIndex = 11;
            this.label1.Text = "DB Schema";
            // 
            // nudSourceDBPort
            // 
            this.nudSourceDBPort.Location = new System.Drawing.Point(98, 41);
            this.nudSourceDBPort.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            this.nudSourceDBPort.Name = "nudSourceDBPort";
            this.nudSourceDBPort.Size = new System.Drawing.Size(120, 19);
            this.nudSourceDBPort.TabIndex = 2;
            this.nudSourceDBPort.Value = new decimal(new int[] { 5432, 0, 0, 0 });
            // 
            // lblToDBPort
            // 
            this.lblToDBPort.AutoSize = true;
            this.lblToDBPort.Location = new System.Drawing.Point(6, 42);
            this.lblToDBPort.Name = "lblToDBPort";
            this.lblToDBPort.Size = new System.Drawing.Size(26, 13);
            this.lblToDBPort.TabIndex = 10;
            this.lblToDBPort.Text = "Port";
            // 
            // txtSourceDBPassword
            // 
            this.txtSourceDBPassword.Location = new System.Drawing.Point(98, 129);
            this.txtSourceDBPassword.Name = "txtSourceDBPassword";
            this.txtSourceDBPassword.PasswordChar = '*';
            this.txtSourceDBPassword.Size = new System.Drawing.Size(249, 19);
            this.txtSourceDBPassword.TabIndex = 6;
            // 
            // txtSourceDBUsername
            // 
            this.txtSourceDBUsername.Location = new System.Drawing.Point(98, 107);
            this.txtSourceDBUsername.Name = "txtSourceDBUsername";
            this.txtSourceDBUsername.Size = new System.Drawing.Size(249, 19);
            this.txtSourceDBUsername.TabIndex = 5;
            this.txtSourceDBUsername.Text = "postgres";
            // 
            // txtSourceDBDatabaseName
            // 
            this.txtSourceDBDatabaseName.Location = new System.Drawing.Point(98, 63);
            this.txtSourceDBDatabaseName.Name = "txtSourceDBDatabaseName";
            this.txtSourceDBDatabaseName.Size = new System.Drawing.Size(249, 19);
            this.txtSourceDBDatabaseName.TabIndex = 3;
            this.txtSourceDBDatabaseName.Text = "eltania";
            // 
            // txtSourceDBServerName
            // 
            this.txtSourceDBServerName.Location = new System.Drawing.Point(98, 19);
            this.txtSourceDBServerName.Name = "txtSourceDBServerName";
            this.txtSourceDBServerName.Size = new System.Drawing.Size(249, 19);
            this.txtSourceDBServerName.TabIndex = 1;
            this.txtSourceDBServerName.Text = "db.eltania.example";
            // 
            // lblToDBPassword
            // 
            this.lblToDBPassword.AutoSize = true;
            this.lblToDBPassword.Location = new System.Drawing.Point(6, 132);
            this.lblToDBPassword.Name = "lblToDBPassword";
            this.lblToDBPassword.Size = new System.Drawing.Size(53, 13);
            this.lblToDBPassword.TabIndex = 7;
            this.lblToDBPassword.Text = "Password";
            // 
            // lblToDBServerName
            // 
            this.lblToDBServerName.AutoSize = true;
            this.lblToDBServerName.Location = new System.Drawing.Point(6, 20);
            this.lblToDBServerName.Name = "lblToDBServerName";
            this.lblToDBServerName.Size = new System.Drawing.Size(87, 13);
            this.lblToDBServerName.TabIndex = 4;
            this.lblToDBServerName.Text = "DB Server Name";
            // 
            // lblToDBUsername
            // 
            this.lblToDBUsername.AutoSize = true;
            this.lblToDBUsername.Location = new System.Drawing.Point(6, 110);
            this.lblToDBUsername.Name = "lblToDBUsername";
            this.lblToDBUsername.Size = new System.Drawing.Size(55, 13);
            this.lblToDBUsername.TabIndex = 6;
            this.lblToDBUsername.Text = "Username";
            // 
            // lblToDBName
            // 
            this.lblToDBName.AutoSize = true;
            this.lblToDBName.Location = new System.Drawing.Point(8, 66);
            this.lblToDBName.Name = "lblToDBName";
            this.lblToDBName.Size = new System.Drawing.Size(84, 13);
            this.lblToDBName.TabIndex = 5;
            this.lblToDBName.Text = "Database Name";
            // 
            // gbFromDB
            // 
            this.gbFromDB.Controls.Add(this._txtDestSchName);
            this.gbFromDB.Controls.Add(this.lblFromDBSchema);
            this.gbFromDB.Controls.Add(this.nudDestDBPort);
            this.gbFromDB.Controls.Add(this.lblFromDBPort);
            this.gbFromDB.Controls.Add(this.txtDestDBPassword);
            this.gbFromDB.Controls.Add(this.txtDestDBUsername);
            this.gbFromDB.Controls.Add(this.txtDestDBDatabaseName);
            this.gbFromDB.Controls.Add(this.txtDestDBServerName);
            this.gbFromDB.Controls.Add(this.lblFromDBPassword);
            this.gbFromDB.Controls.Add(this.lblFromDBUsername);
            this.gbFromDB.Controls.Add(this.lblFromDBName);
            this.gbFromDB.Controls.Add(this.lblFromDBServerName);
            this.gbFromDB.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.875F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.gbFromDB.Location = new System.Drawing.Point(367, 19);
            this.gbFromDB.Name = "gbFromDB";
            this.gbFromDB.Size = new System.Drawing.Size(351, 159);
            this.gbFromDB.TabIndex = 10;
            this.gbFromDB.TabStop = false;
            this.gbFromDB.Text = "destination DB";
            // 
            // _txtDestSchName
            // 
            this._txtDestSchName.Location = new System.Drawing.Point(98, 87);
            this._txtDestSchName.Name = "_txtDestSchName";
            this._txtDestSchName.Size = new System.Drawing.Size(249, 19);
            this._txtDestSchName.TabIndex = 14;
            this._txtDestSchName.Text = "eltaniaerp_lanverix_erp";
            // 
            // lblFromDBSchema
            // 
            this.lblFromDBSchema.AutoSize = true;
            this.lblFromDBSchema.Location = new System.Drawing.Point(6, 88);
            this.lblFromDBSchema.Name = "lblFromDBSchema";
            this.lblFromDBSchema.Size = new System.Drawing.Size(73, 13);
            this.lblFromDBSchema.TabIndex = 10;
            this.lblFromDBSchema.Text = "DB Schema";
            // 
            // nudDestDBPort
            // 
            this.nudDestDBPort.Location = new System.Drawing.Point(98, 41);
            this.nudDestDBPort.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            this.nudDestDBPort.Name = "nudDestDBPort";
            this.nudDestDBPort.Size = new System.Drawing.Size(120, 19);
            this.nudDestDBPort.TabIndex = 12;
            this.nudDestDBPort.Value = new decimal(new int[] { 5432, 0, 0, 0 });
            // 
            // lblFromDBPort
            // 
            this.lblFromDBPort.AutoSize = true;
            this.lblFromDBPort.Location = new System.Drawing.Point(6, 42);
            this.lblFromDBPort.Name = "lblFromDBPort";
            this.lblFromDBPort.Size = new System.Drawing.Size(30, 13);
            this.lblFromDBPort.TabIndex = 8;
            this.lblFromDBPort.Text = "Port";
            // 
            // txtDestDBPassword
            // 
            this.txtDestDBPassword.Location = new System.Drawing.Point(98, 132);
            this.txtDestDBPassword.Name = "txtDestDBPassword";
            this.txtDestDBPassword.PasswordChar = '*';
            this.txtDestDBPassword.Size = new System.Drawing.Size(249, 19);
            this.txtDestDBPassword.TabIndex = 16;
            // 
            // txtDestDBUsername
            // 
            this.txtDestDBUsername.Location = new System.Drawing.Point(98, 109);
            this.txtDestDBUsername.Name = "txtDestDBUsername";
            this.txtDestDBUsername.Size = new System.Drawing.Size(249, 19);
            this.txtDestDBUsername.TabIndex = 15;
            this.txtDestDBUsername.Text = "postgres";
            // 
            // txtDestDBDatabaseName
            // 
            this.txtDestDBDatabaseName.Location = new System.Drawing.Point(98, 64);
            this.txtDestDBDatabaseName.Name = "txtDestDBDatabaseName";
            this.txtDestDBDatabaseName.Size = new System.Drawing.Size(249, 19);
            this.txtDestDBDatabaseName.TabIndex = 13;
            this.txtDestDBDatabaseName.Text = "eltania";
            // 
            // txtDestDBServerName
            // 
            this.txtDestDBServerName.Location = new System.Drawing.Point(98, 19);
            this.txtDestDBServerName.Name = "txtDestDBServerName";
            this.txtDestDBServerName.Size = new System.Drawing.Size(249, 19);
            this.txtDestDBServerName.TabIndex = 11;
            this.txtDestDBServerName.Text = "192.168.1.80";
            // 
            // lblFromDBPassword
            // 
            this.lblFromDBPassword.AutoSize = true;
            this.lblFromDBPassword.Location = new System.Drawing.Point(6, 133);
            this.lblFromDBPassword.Name = "lblFromDBPassword";
            this.lblFromDBPassword.Size = new System.Drawing.Size(61, 13);
            this.lblFromDBPassword.TabIndex = 3;
            this.lblFromDBPassword.Text = "Password";
            // 
            // lblFromDBUsername
            // 
            this.lblFromDBUsername.AutoSize = true;
            this.lblFromDBUsername.Location = new System.Drawing.Point(6, 111);
            this.lblFromDBUsername.Name = "lblFromDBUsername";
            this.lblFromDBUsername.Size = new System.Drawing.Size(63, 13);
            this.lblFromDBUsername.TabIndex = 2;
            this.lblFromDBUsername.Text = "Username";
            // 
            // lblFromDBName
            // 
            this.lblFromDBName.AutoSize = true;
            this.lblFromDBName.Location = new System.Drawing.Point(6, 66);
            this.lblFromDBName.Name = "lblFromDBName";
            this.lblFromDBName.Size = new System.Drawing.Size(97, 13);
            this.lblFromDBName.TabIndex = 1;
            this.lblFromDBName.Text = "Database Name";
            // 
            // lblFromDBServerName
            // 
            this.lblFromDBServerName.AutoSize = true;
            this.lblFromDBServerName.Location = new System.Drawing.Point(6, 20);
            this.lblFromDBServerName.Name = "lblFromDBServerName";
            this.lblFromDBServerName.Size = new System.Drawing.Size(101, 13);
            this.lblFromDBServerName.TabIndex = 0;
            this.lblFromDBServerName.Text = "DB Server Name";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._buttonUpdateSeqs);
            this.groupBox1.Controls.Add(this._buttonCheck);
            this.groupBox1.Controls.Add(this._listBox);
            this.groupBox1.Location = new System.Drawing.Point(2, 245);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox1.Size = new System.Drawing.Size(724, 184);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Sequence Checker";
            // 
            // _buttonUpdateSeqs
            // 
            this._buttonUpdateSeqs.Location = new System.Drawing.Point(577, 71);
            this._buttonUpdateSeqs.Margin = new System.Windows.Forms.Padding(2);
            this._buttonUpdateSeqs.Name = "_buttonUpdateSeqs";
            this._buttonUpdateSeqs.Size = new System.Drawing.Size(137, 44);
            this._buttonUpdateSeqs.TabIndex = 2;
            this._buttonUpdateSeqs.Text = "Update ";
            this._buttonUpdateSeqs.UseVisualStyleBackColor = true;
            this._buttonUpdateSeqs.Click += new System.EventHandler(this._buttonUpdateSeqs_Click);
            // 
            // _buttonCheck
            // 
            this._buttonCheck.Location = new System.Drawing.Point(577, 22);
            this._buttonCheck.Margin = new System.Windows.Forms.Padding(2);
            this._buttonCheck.Name = "_buttonCheck";
            this._buttonCheck.Size = new System.Drawing.Size(137, 46);
            this._buttonCheck.TabIndex = 1;
            this._buttonCheck.Text = "Check ";
            this._buttonCheck.UseVisualStyleBackColor = true;
            this._buttonCheck.Click += new System.EventHandler(this._buttonCheck_Click);
            // 
            // _listBox
            // 
            this._listBox.FormattingEnabled = true;
            this._listBox.Location = new System.Drawing.Point(6, 22);
            this._listBox.Margin = new System.Windows.Forms.Padding(2);
            this._listBox.Name = "_listBox";
            this._listBox.Size = new System.Drawing.Size(562, 147);
            this._listBox.TabIndex = 0;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this._listBox_resolveUsers);
            this.groupBox2.Location = new System.Drawing.Point(2, 433);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox2.Size = new System.Drawing.Size(724, 184);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Resolve Users";
            // 
            // _listBox_resolveUsers
            // 
            this._listBox_resolveUsers.FormattingEnabled = true;
            this._listBox_resolveUsers.Location = new System.Drawing.Point(6, 22);
            this._listBox_resolveUsers.Margin = new System.Windows.Forms.Padding(2);
            this._listBox_resolveUsers.Name = "_listBox_resolveUsers";
            this._listBox_resolveUsers.Size = new System.Drawing.Size(562, 147);
            this._listBox_resolveUsers.TabIndex = 0;
            // 
            // FormAppUpdater
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(735, 639);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.gbDBConn);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormAppUpdater";
            this.Text = "App Updater";
            this.gbDBConn.ResumeLayout(false);
            this.gbToDB.ResumeLayout(false);
            this.gbToDB.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudSourceDBPort)).EndInit();
            this.gbFromDB.ResumeLayout(false);
            this.gbFromDB.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudDestDBPort)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox gbDBConn;
        private System.Windows.Forms.GroupBox gbToDB;
        private System.Windows.Forms.GroupBox gbFromDB;
        private System.Windows.Forms.Label lblFromDBName;
        private System.Windows.Forms.Label lblFromDBServerName;
        private System.Windows.Forms.TextBox txtSourceDBPassword;
        private System.Windows.Forms.TextBox txtSourceDBUsername;
        private System.Windows.Forms.TextBox txtSourceDBDatabaseName;
        private System.Windows.Forms.TextBox txtSourceDBServerName;
        private System.Windows.Forms.Label lblToDBPassword;
        private System.Windows.Forms.Label lblToDBServerName;
        private System.Windows.Forms.Label lblToDBUsername;
        private System.Windows.Forms.Label lblToDBName;
        private System.Windows.Forms.TextBox txtDestDBPassword;
        private System.Windows.Forms.TextBox txtDestDBUsername;
        private System.Windows.Forms.TextBox txtDestDBDatabaseName;
        private System.Windows.Forms.TextBox txtDestDBServerName;
        private System.Windows.Forms.Label lblFromDBPassword;
        private System.Windows.Forms.Label lblFromDBUsername;
        private System.Windows.Forms.Button btnDBdc;
        private System.Windows.Forms.NumericUpDown nudSourceDBPort;
        private System.Windows.Forms.Label lblToDBPort;
        private System.Windows.Forms.NumericUpDown nudDestDBPort;
        private System.Windows.Forms.Label lblFromDBPort;
        private System.Windows.Forms.TextBox _txtSourceSchName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox _txtDestSchName;
        private System.Windows.Forms.Label lblFromDBSchema;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button _buttonUpdateSeqs;
        private System.Windows.Forms.Button _buttonCheck;
        private System.Windows.Forms.ListBox _listBox;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ListBox _listBox_resolveUsers;
    }
}
