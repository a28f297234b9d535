using nsComponents;

namespace nsMetaApp
{
	partial class FormSelectGroupKeys
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            nsCommon.MDI.MDI.MainGuiThreadSafeExecution(delegate
            {
                if (disposing)
                    _toolStripCloseWindow.MakeDisposeCorrection();

                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            });
        }

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this._toolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this._advancedCheckedListBoxGroups = new nsComponents.AdvancedCheckedListBox();
            this._toolStripCloseWindow = new System.Windows.Forms.ToolStrip();
            this._toolStripButtonSave = new System.Windows.Forms.ToolStripButton();
            this._toolStripButtonCancel = new System.Windows.Forms.ToolStripButton();
            this._toolStripContainer.ContentPanel.SuspendLayout();
            this._toolStripContainer.TopToolStripPanel.SuspendLayout();
            this._toolStripContainer.SuspendLayout();
            this._toolStripCloseWindow.SuspendLayout();
            this.SuspendLayout();
            // 
            // _toolStripContainer
            // 
            // 
            // _toolStripContainer.ContentPanel
            // 
            this._toolStripContainer.ContentPanel.Controls.Add(this._advancedCheckedListBoxGroups);
            this._toolStripContainer.ContentPanel.Size = new System.Drawing.Size(292, 143);
            this._toolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._toolStripContainer.Location = new System.Drawing.Point(0, 0);
            this._toolStripContainer.Name = "_toolStripContainer";
            this._toolStripContainer.Size = new System.Drawing.Size(292, 168);
            this._toolStripContainer.TabIndex = 0;
            this._toolStripContainer.Text = "toolStripContainer1";
            // 
            // _toolStripContainer.TopToolStripPanel
            // 
            this._toolStripContainer.TopToolStripPanel.Controls.Add(this._toolStripCloseWindow);
            // 
            // _advancedCheckedListBoxGroups
            // 
            this._advancedCheckedListBoxGroups.BackColor = System.Drawing.Color.White;
            this._advancedCheckedListBoxGroups.Dock = System.Windows.Forms.DockStyle.Fill;
            this._advancedCheckedListBoxGroups.Location = new System.Drawing.Point(0, 0);
            this._advancedCheckedListBoxGroups.Name = "_advancedCheckedListBoxGroups";
            this._advancedCheckedListBoxGroups.Size = new System.Drawing.Size(292, 143);
            this._advancedCheckedListBoxGroups.TabIndex = 0;
            this._advancedCheckedListBoxGroups.FirstItemChecking += new nsComponents.AdvancedCheckedListBox.AdvancedCheckedListBoxEventHandler(this.AdvancedCheckedListBoxGroups_FirstItemChecking);
            this._advancedCheckedListBoxGroups.LastItemUnchecking += new nsComponents.AdvancedCheckedListBox.AdvancedCheckedListBoxEventHandler(this.AdvancedCheckedListBoxGroups_LastItemUnchecking);
            // 
            // _toolStripCloseWindow
            // 
            this._toolStripCloseWindow.Dock = System.Windows.Forms.DockStyle.None;
            this._toolStripCloseWindow.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripButtonSave,
            this._toolStripButtonCancel});
            this._toolStripCloseWindow.Location = new System.Drawing.Point(3, 0);
            this._toolStripCloseWindow.Name = "_toolStripCloseWindow";
            this._toolStripCloseWindow.Size = new System.Drawing.Size(89, 25);
            this._toolStripCloseWindow.TabIndex = 2;
            // 
            // _toolStripButtonSave
            // 
            this._toolStripButtonSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this._toolStripButtonSave.Image = global::nsMetaApp.Properties.Resources.toolStripButtonSave;
            this._toolStripButtonSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._toolStripButtonSave.Name = "_toolStripButtonSave";
            this._toolStripButtonSave.Size = new System.Drawing.Size(23, 22);
            this._toolStripButtonSave.Text = "Potvrdiť";
            this._toolStripButtonSave.Click += new System.EventHandler(this._toolStripButtonSave_Click);
            this._toolStripButtonSave.ToolTipText = "Potvrdiť priradenie skupín pre záznam";
            // 
            // _toolStripButtonCancel
            // 
            this._toolStripButtonCancel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this._toolStripButtonCancel.Image = global::nsMetaApp.Properties.Resources.toolStripButtonCancel;
            this._toolStripButtonCancel.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._toolStripButtonCancel.Name = "_toolStripButtonCancel";
            this._toolStripButtonCancel.Size = new System.Drawing.Size(23, 22);
            this._toolStripButtonCancel.Text = "Storno";
            this._toolStripButtonCancel.Click += new System.EventHandler(this._toolStripButtonCancel_Click);
            this._toolStripButtonCancel.ToolTipText = "Storno";
            // 
            // FormSelectGroupKeys
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(292, 168);
            this.Controls.Add(this._toolStripContainer);
            this.Name = "FormSelectGroupKeys";
            this.Text = "Voľba skupín";
            this._toolStripContainer.ContentPanel.ResumeLayout(false);
            this._toolStripContainer.TopToolStripPanel.ResumeLayout(false);
            this._toolStripContainer.TopToolStripPanel.PerformLayout();
            this._toolStripContainer.ResumeLayout(false);
            this._toolStripContainer.PerformLayout();
            this._toolStripCloseWindow.ResumeLayout(false);
            this._toolStripCloseWindow.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion

        private System.Windows.Forms.ToolStripContainer _toolStripContainer;
        private System.Windows.Forms.ToolStrip _toolStripCloseWindow;
        private System.Windows.Forms.ToolStripButton _toolStripButtonSave;
        private System.Windows.Forms.ToolStripButton _toolStripButtonCancel;
        private nsComponents.AdvancedCheckedListBox _advancedCheckedListBoxGroups;
    }
}
