using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using nsComponents;

namespace nsMetaCreator
{
    partial class FormMainCreator
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        private SplitContainer _splitContainer1;
        private SplitContainer _splitContainer2;
        private RuntimeDesignerToolbox _runtimeDesignerToolbox;
        private RuntimeDesignerPropertyGrid _runtimeDesignerPropertyGrid;
        private ToolStripContainer _toolStripContainer;
        private ToolStrip _toolStrip1;
        private ToolStripButton _toolStripButtonDeleteWindow;
        private ToolStripButton _toolStripButtonCopyWindow;
        private ToolStripButton _toolStripButtonSaveWindow;
        private RuntimeDesignerSurface _runtimeDesignerSurface;
        private nsMetaComponents.MetaAdvancedComboBoxWithLabel _comboBoxAllComponents;

		#region InitializeComponent
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            this._splitContainer1 = new System.Windows.Forms.SplitContainer();
            this._splitContainer2 = new System.Windows.Forms.SplitContainer();
            this._runtimeDesignerSurface = new RuntimeDesignerSurface();
            _comboBoxAllComponents = new nsMetaComponents.MetaAdvancedComboBoxWithLabel();
            this._runtimeDesignerPropertyGrid = new RuntimeDesignerPropertyGrid();
            this._runtimeDesignerToolbox = new RuntimeDesignerToolbox();
            this._toolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this._toolStrip1 = new System.Windows.Forms.ToolStrip();
            this._toolStripButtonDeleteWindow = new System.Windows.Forms.ToolStripButton();
            this._toolStripButtonCopyWindow = new System.Windows.Forms.ToolStripButton();
            this._toolStripButtonSaveWindow = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer1)).BeginInit();
            this._splitContainer1.Panel1.SuspendLayout();
            this._splitContainer1.Panel2.SuspendLayout();
            this._splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer2)).BeginInit();
            this._splitContainer2.Panel1.SuspendLayout();
            this._splitContainer2.Panel2.SuspendLayout();
            this._splitContainer2.SuspendLayout();
            this._toolStripContainer.ContentPanel.SuspendLayout();
            this._toolStripContainer.TopToolStripPanel.SuspendLayout();
            this._toolStripContainer.SuspendLayout();
            this._toolStrip1.SuspendLayout();
            this._comboBoxAllComponents.SuspendLayout();
            this.SuspendLayout();
            // 
            // _splitContainer1
            // 
            this._splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this._splitContainer1.Location = new System.Drawing.Point(0, 0);
            this._splitContainer1.Name = "_splitContainer1";
            // 
            // _splitContainer1.Panel1
            // 
            this._splitContainer1.Panel1.Controls.Add(this._splitContainer2);
            // 
            // _splitContainer1.Panel2
            // 
            this._splitContainer1.Panel2.Controls.Add(this._runtimeDesignerPropertyGrid);
            this._splitContainer1.Panel2.Controls.Add(this._comboBoxAllComponents);
            this._splitContainer1.Size = new System.Drawing.Size(1013, 448);
            this._splitContainer1.SplitterDistance = 797;
            this._splitContainer1.TabIndex = 1;
            // 
            // _splitContainer2
            // 
            this._splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this._splitContainer2.Location = new System.Drawing.Point(0, 0);
            this._splitContainer2.Name = "_splitContainer2";
            // 
            // _splitContainer2.Panel1
            // 
            this._splitContainer2.Panel1.Controls.Add(this._runtimeDesignerToolbox);
            // 
            // _splitContainer2.Panel2
            // 
            this._splitContainer2.Panel2.Controls.Add(this._runtimeDesignerSurface);
            this._splitContainer2.Size = new System.Drawing.Size(797, 448);
            this._splitContainer2.SplitterDistance = 210;
            this._splitContainer2.TabIndex = 0;
            // 
            // _runtimeDesignerSurface
            // 
            this._runtimeDesignerSurface.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._runtimeDesignerSurface.DesignerType = DesignerType.FormMetaCreator;
            this._runtimeDesignerSurface.Dock = System.Windows.Forms.DockStyle.Fill;            
            _comboBoxAllComponents.Location = new System.Drawing.Point(0, 0);
            _comboBoxAllComponents.Dock = System.Windows.Forms.DockStyle.Top;
            _comboBoxAllComponents.Name = "_comboBoxAllComponents";
            _comboBoxAllComponents.TabIndex = 0;
            _comboBoxAllComponents.Caption = "Component";
            // 
            // _runtimeDesignerPropertyGrid
            // 
            this._runtimeDesignerPropertyGrid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._runtimeDesignerPropertyGrid.DesignerSurface = this._runtimeDesignerSurface;
            this._runtimeDesignerPropertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._runtimeDesignerPropertyGrid.Location = new System.Drawing.Point(0, 0);
            this._runtimeDesignerPropertyGrid.Name = "_runtimeDesignerPropertyGrid";
            this._runtimeDesignerPropertyGrid.Size = new System.Drawing.Size(212, 448);
            this._runtimeDesignerPropertyGrid.TabIndex = 0;
            // 
            // _runtimeDesignerToolbox
            // 
            this._runtimeDesignerToolbox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._runtimeDesignerToolbox.DesignerSurface = this._runtimeDesignerSurface;
            this._runtimeDesignerToolbox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._runtimeDesignerToolbox.Location = new System.Drawing.Point(0, 0);
            this._runtimeDesignerToolbox.Name = "_runtimeDesignerToolbox";
            this._runtimeDesignerToolbox.SelectedCategory = null;
            this._runtimeDesignerToolbox.Size = new System.Drawing.Size(188, 448);
            this._runtimeDesignerToolbox.TabIndex = 1;
            // 
            // _toolStripContainer
            // 
            // 
            // _toolStripContainer.ContentPanel
            // 
            this._toolStripContainer.ContentPanel.Controls.Add(this._splitContainer1);
            this._toolStripContainer.ContentPanel.Size = new System.Drawing.Size(1013, 448);
            this._toolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._toolStripContainer.Location = new System.Drawing.Point(0, 0);
            this._toolStripContainer.Name = "_toolStripContainer";
            this._toolStripContainer.Size = new System.Drawing.Size(1013, 473);
            this._toolStripContainer.TabIndex = 2;
            this._toolStripContainer.Text = "_toolStripContainer";
            // 
            // _toolStripContainer.TopToolStripPanel
            // 
            this._toolStripContainer.TopToolStripPanel.Controls.Add(this._toolStrip1);
            // 
            // _toolStrip1
            // 
            this._toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this._toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripButtonSaveWindow,
            this._toolStripButtonDeleteWindow,
            this._toolStripButtonCopyWindow});
            this._toolStrip1.Location = new System.Drawing.Point(3, 0);
            this._toolStrip1.Name = "_toolStrip1";
            this._toolStrip1.Size = new System.Drawing.Size(35, 25);
            this._toolStrip1.TabIndex = 0;
            // 
            // _toolStripButtonDeleteWindow 
            //
            this._toolStripButtonDeleteWindow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this._toolStripButtonDeleteWindow.Image = (System.Drawing.Image)global::nsMetaCreator.Properties.Resources.toolStripButtonDelete;
            this._toolStripButtonDeleteWindow.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._toolStripButtonDeleteWindow.Name = "_toolStripButtonDeleteWindow";
            this._toolStripButtonDeleteWindow.Size = new System.Drawing.Size(23, 22);
            this._toolStripButtonDeleteWindow.Text = "Vymazať okno";
            this._toolStripButtonDeleteWindow.ToolTipText = "Vymazanie aktuálne editovaného okna";
            this._toolStripButtonDeleteWindow.Click += new System.EventHandler(this._toolStripButtonDeleteWindow_Click);
            // 
            // _toolStripButtonCopyWindow 
            //
            this._toolStripButtonCopyWindow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this._toolStripButtonCopyWindow.Image = (System.Drawing.Image)global::nsMetaCreator.Properties.Resources.toolStripButtonCopy;
            this._toolStripButtonCopyWindow.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._toolStripButtonCopyWindow.Name = "_toolStripButtonCopyWindow";
            this._toolStripButtonCopyWindow.Size = new System.Drawing.Size(23, 22);
            this._toolStripButtonCopyWindow.Text = "Skopírovať okno";
            this._toolStripButtonCopyWindow.ToolTipText = "Vytvorenie kópie aktuálne editovaného okna";
            this._toolStripButtonCopyWindow.Click += new System.EventHandler(this._toolStripButtonCopyWindow_Click);
            this._toolStripButtonCopyWindow.Visible = false;
            // 
            // _toolStripButtonSaveWindow 
            //
            this._toolStripButtonSaveWindow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            this._toolStripButtonSaveWindow.Image = (System.Drawing.Image)global::nsMetaCreator.Properties.Resources.toolStripButtonSaveWindow;
            this._toolStripButtonSaveWindow.ImageTransparentColor = System.Drawing.Color.Magenta;
            this._toolStripButtonSaveWindow.Name = "_toolStripButtonSaveWindow";
            this._toolStripButtonSaveWindow.Size = new System.Drawing.Size(23, 22);
            this._toolStripButtonSaveWindow.Text = "Uložiť okno a zatvoriť";
            this._toolStripButtonSaveWindow.ToolTipText = "Uloženie a zatvorenie aktuálne editovaného okna";
            this._toolStripButtonSaveWindow.Click += new System.EventHandler(this._toolStripButtonSaveWindow_Click);
            // 
            // FormMainCreator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1013, 473);
            this.Controls.Add(this._toolStripContainer);
            this.Name = "FormMainCreator";
            this.Text = "MetaCreator";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMainCreator_FormClosing);
            this.Shown += new System.EventHandler(this.FormMainCreator_Shown);
            this._splitContainer1.Panel1.ResumeLayout(false);
            this._splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer1)).EndInit();
            this._splitContainer1.ResumeLayout(false);
            this._splitContainer2.Panel1.ResumeLayout(false);
            this._splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer2)).EndInit();
            this._splitContainer2.ResumeLayout(false);
            this._toolStripContainer.ContentPanel.ResumeLayout(false);
            this._toolStripContainer.TopToolStripPanel.ResumeLayout(false);
            this._toolStripContainer.TopToolStripPanel.PerformLayout();
            this._toolStripContainer.ResumeLayout(false);
            this._toolStripContainer.PerformLayout();
            this._toolStrip1.ResumeLayout(false);
            this._toolStrip1.PerformLayout();
            this._comboBoxAllComponents.ResumeLayout(false);
            this._comboBoxAllComponents.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion
    
    }
}
