using System;
using System.Windows.Forms;
using System.Drawing;
using nsComponents;
using nsDBCreator.Properties;
using nsEnums;
using nsMetaComponents;

namespace nsDBCreator
{
	public partial class FormDBCreator
	{
		private System.Windows.Forms.ToolStripContainer _toolStripContainer;
		private System.Windows.Forms.ToolStrip _toolStripMain;
		private System.Windows.Forms.ToolStripButton _toolStripButtonCreate;
		private System.Windows.Forms.ToolStripButton _toolStripButtonCancel;
		private System.Windows.Forms.GroupBox _groupBoxMain;
		private nsComponents.TextBoxWithLabel _textBoxWithLabelServer;
		private nsComponents.TextBoxWithLabel _textBoxWithLabelPort;
		private nsComponents.TextBoxWithLabel _textBoxWithLabelCentralDb;
		private nsComponents.TextBoxWithLabel _textBoxWithLabelCreatorLogin;
		private nsComponents.TextBoxWithLabel _textBoxWithLabelCreatorPassword;
		private nsComponents.TextBoxWithLabel _textBoxWithLabelNewDbPassword;
		private nsComponents.TextBoxWithLabel _textBoxWithLabelNewDbKey;
		private nsComponents.TextBoxWithLabel _textBoxWithLabelAppAdminPassword;
		private nsComponents.TextBoxWithLabel _textBoxWithLabelAppUserLogin;
		private nsComponents.TextBoxWithLabel _textBoxWithLabelAppUserPassword;
		private nsComponents.TextBoxWithLabel _textBoxWithLabelAppUserFirstName;
		private nsComponents.TextBoxWithLabel _textBoxWithLabelAppUserLastName;
		private nsComponents.TextBoxWithLabel _textBoxWithLabelApplicationName;
		private nsMetaComponents.MetaAdvancedComboBoxWithLabel _metaAdvancedComboBoxWithLabelApplicationTemplate;
		private TextBoxWithLabel _textBoxWithLabelCustomScript;
		private Button _buttonCustomScript;



		// Required designer variable.
		private System.ComponentModel.IContainer components = null;


		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDBCreator));
			this._toolStripContainer = new System.Windows.Forms.ToolStripContainer();
			this._groupBoxMain = new System.Windows.Forms.GroupBox();
			this._textBoxWithLabelAppUserLastName = new TextBoxWithLabel();
			this._textBoxWithLabelAppUserFirstName = new TextBoxWithLabel();
			this._textBoxWithLabelAppUserPassword = new TextBoxWithLabel();
			this._textBoxWithLabelAppUserLogin = new TextBoxWithLabel();
			this._textBoxWithLabelAppAdminPassword = new TextBoxWithLabel();
			this._textBoxWithLabelNewDbKey = new TextBoxWithLabel();
			this._textBoxWithLabelNewDbPassword = new TextBoxWithLabel();
			this._textBoxWithLabelCreatorPassword = new TextBoxWithLabel();
			this._textBoxWithLabelCreatorLogin = new TextBoxWithLabel();
			this._textBoxWithLabelCentralDb = new TextBoxWithLabel();
			this._textBoxWithLabelPort = new TextBoxWithLabel();
			this._textBoxWithLabelServer = new TextBoxWithLabel();
			this._toolStripMain = new System.Windows.Forms.ToolStrip();
			this._toolStripButtonCreate = new System.Windows.Forms.ToolStripButton();
			this._toolStripButtonCancel = new System.Windows.Forms.ToolStripButton();
			this._textBoxWithLabelApplicationName = new TextBoxWithLabel();
			this._metaAdvancedComboBoxWithLabelApplicationTemplate = new MetaAdvancedComboBoxWithLabel();
			this._textBoxWithLabelCustomScript = new TextBoxWithLabel();
			this._buttonCustomScript = new Button();
			this._toolStripContainer.ContentPanel.SuspendLayout();
			this._toolStripContainer.TopToolStripPanel.SuspendLayout();
			this._toolStripContainer.SuspendLayout();
			this._groupBoxMain.SuspendLayout();
			this._toolStripMain.SuspendLayout();
			this.SuspendLayout();

			// _toolStripContainer
			this._toolStripContainer.ContentPanel.Controls.Add(this._groupBoxMain);
			this._toolStripContainer.ContentPanel.Size = new System.Drawing.Size(750, 260);
			this._toolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this._toolStripContainer.Location = new System.Drawing.Point(0, 0);
			this._toolStripContainer.Name = "_toolStripContainer";
			this._toolStripContainer.Size = new System.Drawing.Size(750, 285);
			this._toolStripContainer.TabIndex = 0;
			this._toolStripContainer.Text = "_toolStripContainer";

			// _toolStripContainer.TopToolStripPanel
			this._toolStripContainer.TopToolStripPanel.Controls.Add(this._toolStripMain);

			// _groupBoxMain
			this._groupBoxMain.Controls.Add(this._metaAdvancedComboBoxWithLabelApplicationTemplate);
			this._groupBoxMain.Controls.Add(this._textBoxWithLabelApplicationName);
			this._groupBoxMain.Controls.Add(this._textBoxWithLabelAppUserLastName);
			this._groupBoxMain.Controls.Add(this._textBoxWithLabelAppUserFirstName);
			this._groupBoxMain.Controls.Add(this._textBoxWithLabelAppUserPassword);
			this._groupBoxMain.Controls.Add(this._textBoxWithLabelAppUserLogin);
			this._groupBoxMain.Controls.Add(this._textBoxWithLabelAppAdminPassword);
			this._groupBoxMain.Controls.Add(this._textBoxWithLabelNewDbKey);
			this._groupBoxMain.Controls.Add(this._textBoxWithLabelNewDbPassword);
			this._groupBoxMain.Controls.Add(this._textBoxWithLabelCreatorPassword);
			this._groupBoxMain.Controls.Add(this._textBoxWithLabelCreatorLogin);
			this._groupBoxMain.Controls.Add(this._textBoxWithLabelCentralDb);
			this._groupBoxMain.Controls.Add(this._textBoxWithLabelPort);
			this._groupBoxMain.Controls.Add(this._textBoxWithLabelServer);
			this._groupBoxMain.Controls.Add(this._textBoxWithLabelCustomScript);
			this._groupBoxMain.Controls.Add(this._buttonCustomScript);
			this._groupBoxMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this._groupBoxMain.Location = new System.Drawing.Point(0, 0);
			this._groupBoxMain.Name = "_groupBoxMain";
			this._groupBoxMain.Size = new System.Drawing.Size(750, 260);
			this._groupBoxMain.TabIndex = 0;
			this._groupBoxMain.TabStop = false;

			// _textBoxWithLabelAppUserLastName
			this._textBoxWithLabelAppUserLastName.BackColor = System.Drawing.Color.FromArgb(192, 192, 255);
			this._textBoxWithLabelAppUserLastName.Caption = "App User Last Name";
			this._textBoxWithLabelAppUserLastName.LabelCellSize = 110F;
			this._textBoxWithLabelAppUserLastName.Location = new System.Drawing.Point(10, 209);
			this._textBoxWithLabelAppUserLastName.Margin = new System.Windows.Forms.Padding(1);
			this._textBoxWithLabelAppUserLastName.Name = "_textBoxWithLabelAppUserLastName";
			this._textBoxWithLabelAppUserLastName.Size = new System.Drawing.Size(424, 22);
			this._textBoxWithLabelAppUserLastName.TabIndex = 7;

			// _textBoxWithLabelAppUserFirstName
			this._textBoxWithLabelAppUserFirstName.BackColor = System.Drawing.Color.FromArgb(192, 192, 255);
			this._textBoxWithLabelAppUserFirstName.Caption = "App User First Name";
			this._textBoxWithLabelAppUserFirstName.LabelCellSize = 110F;
			this._textBoxWithLabelAppUserFirstName.Location = new System.Drawing.Point(10, 185);
			this._textBoxWithLabelAppUserFirstName.Margin = new System.Windows.Forms.Padding(1);
			this._textBoxWithLabelAppUserFirstName.Name = "_textBoxWithLabelAppUserFirstName";
			this._textBoxWithLabelAppUserFirstName.Size = new System.Drawing.Size(424, 22);
			this._textBoxWithLabelAppUserFirstName.TabIndex = 6;

			// _textBoxWithLabelAppUserPassword
			this._textBoxWithLabelAppUserPassword.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this._textBoxWithLabelAppUserPassword.BackColor = System.Drawing.Color.FromArgb(192, 192, 255);
			this._textBoxWithLabelAppUserPassword.Caption = "App User Password";
			this._textBoxWithLabelAppUserPassword.LabelCellSize = 130F;
			this._textBoxWithLabelAppUserPassword.Location = new System.Drawing.Point(448, 161);
			this._textBoxWithLabelAppUserPassword.Margin = new System.Windows.Forms.Padding(1);
			this._textBoxWithLabelAppUserPassword.Name = "_textBoxWithLabelAppUserPassword";
			this._textBoxWithLabelAppUserPassword.Size = new System.Drawing.Size(292, 22);
			this._textBoxWithLabelAppUserPassword.TabIndex = 3;
			this._textBoxWithLabelAppUserPassword.UseSystemPasswordChar = true;

			// _textBoxWithLabelAppUserLogin
			this._textBoxWithLabelAppUserLogin.BackColor = System.Drawing.Color.FromArgb(192, 192, 255);
			this._textBoxWithLabelAppUserLogin.Caption = "App User Login";
			this._textBoxWithLabelAppUserLogin.LabelCellSize = 110F;
			this._textBoxWithLabelAppUserLogin.Location = new System.Drawing.Point(10, 161);
			this._textBoxWithLabelAppUserLogin.Margin = new System.Windows.Forms.Padding(1);
			this._textBoxWithLabelAppUserLogin.Name = "_textBoxWithLabelAppUserLogin";
			this._textBoxWithLabelAppUserLogin.Size = new System.Drawing.Size(424, 22);
			this._textBoxWithLabelAppUserLogin.TabIndex = 5;

			// _textBoxWithLabelAppAdminPassword
			this._textBoxWithLabelAppAdminPassword.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this._textBoxWithLabelAppAdminPassword.BackColor = System.Drawing.Color.Yellow;
			this._textBoxWithLabelAppAdminPassword.Caption = "App Admin Password";
			this._textBoxWithLabelAppAdminPassword.LabelCellSize = 130F;
			this._textBoxWithLabelAppAdminPassword.Location = new System.Drawing.Point(448, 137);
			this._textBoxWithLabelAppAdminPassword.Margin = new System.Windows.Forms.Padding(1);
			this._textBoxWithLabelAppAdminPassword.Name = "_textBoxWithLabelAppAdminPassword";
			this._textBoxWithLabelAppAdminPassword.Size = new System.Drawing.Size(292, 22);
			this._textBoxWithLabelAppAdminPassword.TabIndex = 2;
			this._textBoxWithLabelAppAdminPassword.UseSystemPasswordChar = true;

			// _textBoxWithLabelNewDbKey
			this._textBoxWithLabelNewDbKey.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
			this._textBoxWithLabelNewDbKey.Caption = "New DB Key";
			this._textBoxWithLabelNewDbKey.LabelCellSize = 110F;
			this._textBoxWithLabelNewDbKey.Location = new System.Drawing.Point(10, 113);
			this._textBoxWithLabelNewDbKey.Margin = new System.Windows.Forms.Padding(1);
			this._textBoxWithLabelNewDbKey.Name = "_textBoxWithLabelNewDbKey";
			this._textBoxWithLabelNewDbKey.Size = new System.Drawing.Size(424, 22);
			this._textBoxWithLabelNewDbKey.TabIndex = 13;

			// _textBoxWithLabelNewDbPassword
			this._textBoxWithLabelNewDbPassword.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this._textBoxWithLabelNewDbPassword.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
			this._textBoxWithLabelNewDbPassword.Caption = "New DB Password";
			this._textBoxWithLabelNewDbPassword.LabelCellSize = 130F;
			this._textBoxWithLabelNewDbPassword.Location = new System.Drawing.Point(448, 113);
			this._textBoxWithLabelNewDbPassword.Margin = new System.Windows.Forms.Padding(1);
			this._textBoxWithLabelNewDbPassword.Name = "_textBoxWithLabelNewDbPassword";
			this._textBoxWithLabelNewDbPassword.Size = new System.Drawing.Size(292, 22);
			this._textBoxWithLabelNewDbPassword.TabIndex = 1;
			this._textBoxWithLabelNewDbPassword.UseSystemPasswordChar = true;

			// _textBoxWithLabelCreatorPassword
			this._textBoxWithLabelCreatorPassword.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this._textBoxWithLabelCreatorPassword.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
			this._textBoxWithLabelCreatorPassword.Caption = "Creator Password";
			this._textBoxWithLabelCreatorPassword.LabelCellSize = 130F;
			this._textBoxWithLabelCreatorPassword.Location = new System.Drawing.Point(448, 89);
			this._textBoxWithLabelCreatorPassword.Margin = new System.Windows.Forms.Padding(1);
			this._textBoxWithLabelCreatorPassword.Name = "_textBoxWithLabelCreatorPassword";
			this._textBoxWithLabelCreatorPassword.Size = new System.Drawing.Size(292, 22);
			this._textBoxWithLabelCreatorPassword.TabIndex = 0;
			this._textBoxWithLabelCreatorPassword.UseSystemPasswordChar = true;

			// _textBoxWithLabelCreatorLogin
			this._textBoxWithLabelCreatorLogin.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
			this._textBoxWithLabelCreatorLogin.Caption = "Creator Login";
			this._textBoxWithLabelCreatorLogin.LabelCellSize = 110F;
			this._textBoxWithLabelCreatorLogin.Location = new System.Drawing.Point(10, 89);
			this._textBoxWithLabelCreatorLogin.Margin = new System.Windows.Forms.Padding(1);
			this._textBoxWithLabelCreatorLogin.Name = "_textBoxWithLabelCreatorLogin";
			this._textBoxWithLabelCreatorLogin.Size = new System.Drawing.Size(424, 22);
			this._textBoxWithLabelCreatorLogin.TabIndex = 12;

			// _textBoxWithLabelCentralDb
			this._textBoxWithLabelCentralDb.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this._textBoxWithLabelCentralDb.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
			this._textBoxWithLabelCentralDb.Caption = "Central Database";
			this._textBoxWithLabelCentralDb.LabelCellSize = 110F;
			this._textBoxWithLabelCentralDb.Location = new System.Drawing.Point(10, 65);
			this._textBoxWithLabelCentralDb.Margin = new System.Windows.Forms.Padding(1);
			this._textBoxWithLabelCentralDb.Name = "_textBoxWithLabelCentralDb";
			this._textBoxWithLabelCentralDb.Size = new System.Drawing.Size(730, 22);
			this._textBoxWithLabelCentralDb.TabIndex = 11;

			// _textBoxWithLabelPort
			this._textBoxWithLabelPort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this._textBoxWithLabelPort.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
			this._textBoxWithLabelPort.Caption = "Port";
			this._textBoxWithLabelPort.LabelCellSize = 110F;
			this._textBoxWithLabelPort.Location = new System.Drawing.Point(10, 41);
			this._textBoxWithLabelPort.Margin = new System.Windows.Forms.Padding(1);
			this._textBoxWithLabelPort.Name = "_textBoxWithLabelPort";
			this._textBoxWithLabelPort.Size = new System.Drawing.Size(730, 22);
			this._textBoxWithLabelPort.TabIndex = 10;

			// _textBoxWithLabelServer
			this._textBoxWithLabelServer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this._textBoxWithLabelServer.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
			this._textBoxWithLabelServer.Caption = "Server";
			this._textBoxWithLabelServer.LabelCellSize = 110F;
			this._textBoxWithLabelServer.Location = new System.Drawing.Point(10, 17);
			this._textBoxWithLabelServer.Margin = new System.Windows.Forms.Padding(1);
			this._textBoxWithLabelServer.Name = "_textBoxWithLabelServer";
			this._textBoxWithLabelServer.Size = new System.Drawing.Size(730, 22);
			this._textBoxWithLabelServer.TabIndex = 9;


			// _toolStripMain
			this._toolStripMain.Dock = System.Windows.Forms.DockStyle.None;
			this._toolStripMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._toolStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripButtonCreate, this._toolStripButtonCancel});
			this._toolStripMain.Location = new System.Drawing.Point(3, 0);
			this._toolStripMain.Name = "_toolStripMain";
			this._toolStripMain.Size = new System.Drawing.Size(128, 25);
			this._toolStripMain.TabIndex = 0;


			// _toolStripButtonCreate
			this._toolStripButtonCreate.Image = ((System.Drawing.Image)(Resources.toolStripButtonSave));
			this._toolStripButtonCreate.ImageTransparentColor = System.Drawing.Color.Magenta;
			this._toolStripButtonCreate.Name = "_toolStripButtonCreate";
			this._toolStripButtonCreate.Size = new System.Drawing.Size(66, 22);
			this._toolStripButtonCreate.Text = "Vytvoriť";
			this._toolStripButtonCreate.ToolTipText = "Vytvoriť [Enter]";
			this._toolStripButtonCreate.Click += new System.EventHandler(this._toolStripButtonCreate_Click);

			// _toolStripButtonCancel
			this._toolStripButtonCancel.Image = ((System.Drawing.Image)(Resources.toolStripButtonCancel));
			this._toolStripButtonCancel.ImageTransparentColor = System.Drawing.Color.Magenta;
			this._toolStripButtonCancel.Name = "_toolStripButtonCancel";
			this._toolStripButtonCancel.Size = new System.Drawing.Size(59, 22);
			this._toolStripButtonCancel.Text = "Storno";
			this._toolStripButtonCancel.ToolTipText = "Storno [Esc]";
			this._toolStripButtonCancel.Click += new System.EventHandler(this._toolStripButtonCancel_Click);


			// _textBoxWithLabelApplicationName
			this._textBoxWithLabelApplicationName.Alias = "";
			this._textBoxWithLabelApplicationName.BackColor = System.Drawing.Color.Yellow;
			this._textBoxWithLabelApplicationName.Caption = "Application Name";
			this._textBoxWithLabelApplicationName.LabelCellSize = 110F;
			this._textBoxWithLabelApplicationName.Location = new System.Drawing.Point(10, 137);
			this._textBoxWithLabelApplicationName.Margin = new System.Windows.Forms.Padding(1);
			this._textBoxWithLabelApplicationName.Name = "_textBoxWithLabelApplicationName";
			this._textBoxWithLabelApplicationName.Size = new System.Drawing.Size(424, 22);
			this._textBoxWithLabelApplicationName.TabIndex = 4;


			// _metaAdvancedComboBoxWithLabelApplicationTemplate
			this._metaAdvancedComboBoxWithLabelApplicationTemplate.BackColor = System.Drawing.Color.Yellow;
			this._metaAdvancedComboBoxWithLabelApplicationTemplate.ButtonEditVisible = false;
			this._metaAdvancedComboBoxWithLabelApplicationTemplate.ButtonNewVisible = false;
			this._metaAdvancedComboBoxWithLabelApplicationTemplate.Caption = "Application Template";
			this._metaAdvancedComboBoxWithLabelApplicationTemplate.LabelCellSize = 110F;
			this._metaAdvancedComboBoxWithLabelApplicationTemplate.Location = new System.Drawing.Point(10, 233);
			this._metaAdvancedComboBoxWithLabelApplicationTemplate.Margin = new System.Windows.Forms.Padding(1);
			this._metaAdvancedComboBoxWithLabelApplicationTemplate.Name = "_metaAdvancedComboBoxWithLabelApplicationTemplate";
			this._metaAdvancedComboBoxWithLabelApplicationTemplate.Size = new System.Drawing.Size(424, 22);
			this._metaAdvancedComboBoxWithLabelApplicationTemplate.State = nsEnums.MetaComponentState.Edit;
			this._metaAdvancedComboBoxWithLabelApplicationTemplate.TabIndex = 8;

			// _textBoxWithLabelCustomScript
			this._textBoxWithLabelCustomScript.BackColor = System.Drawing.Color.Yellow;
			this._textBoxWithLabelCustomScript.Anchor = (System.Windows.Forms.AnchorStyles.Top) | (System.Windows.Forms.AnchorStyles.Left) | (System.Windows.Forms.AnchorStyles.Right);
			this._textBoxWithLabelCustomScript.LabelCellSize = 130F;
			this._textBoxWithLabelCustomScript.Location = new System.Drawing.Point(448, 233);
			this._textBoxWithLabelCustomScript.Name = "_textBoxWithLabelCustomScript";
			this._textBoxWithLabelCustomScript.Caption = "Custom Script";
			this._textBoxWithLabelCustomScript.Padding = new System.Windows.Forms.Padding(1);
			this._textBoxWithLabelCustomScript.Size = new System.Drawing.Size(190, 22);


			// _buttonCustomScript
			this._buttonCustomScript.Text = "Browse";
			this._buttonCustomScript.Name = "_buttonCustomScript";
			this._buttonCustomScript.Padding = new System.Windows.Forms.Padding(1);
			this._buttonCustomScript.Location = new System.Drawing.Point(640, 233);
			this._buttonCustomScript.Size = new System.Drawing.Size(100, 22);
			this._buttonCustomScript.Click += new System.EventHandler(this.ButtonCustomScript_Click);


			// FormDBCreator
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(750, 285);
			this.Controls.Add(this._toolStripContainer);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FormDBCreator";
			this.Text = "DBCreator";
			this._toolStripContainer.ContentPanel.ResumeLayout(false);
			this._toolStripContainer.TopToolStripPanel.ResumeLayout(false);
			this._toolStripContainer.TopToolStripPanel.PerformLayout();
			this._toolStripContainer.ResumeLayout(false);
			this._toolStripContainer.PerformLayout();
			this._groupBoxMain.ResumeLayout(false);
			this._toolStripMain.ResumeLayout(false);
			this._toolStripMain.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
