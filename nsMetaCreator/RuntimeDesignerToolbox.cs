/*
 * Provides a list-based toolbox for the runtime designer and also acts as that designer's
 * IToolboxService. On load it fills an owner-drawn ListBox with ToolboxItems for a fixed set of
 * component types. If a DesignerSurface has been assigned, it then registers itself there.
 * Pressing the mouse on a selected entry sets a cross cursor on the root form, repaints the old
 * and new highlighted rows, and starts a copy drag carrying the item in a DataObject, which
 * DeserializeToolboxItem reads back. _selectedIndex remembers the highlighted row so it can be
 * repainted, and SelectedToolboxItemUsed clears it. Many interface members return null or false or
 * do nothing.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using nsCommon.MDI;

namespace nsMetaCreator
{
	public class RuntimeDesignerToolbox : System.Windows.Forms.UserControl , IToolboxService
	{
		public RuntimeDesignerToolbox()
		{
			InitializeComponent();			
		}
		
		/// <summary>
		/// This must be set before OnLoad, or the toolbox never registers with a surface and
		/// DesignerHost stays null.
		/// </summary>
		private RuntimeDesignerSurface _designerSurface;
		public RuntimeDesignerSurface DesignerSurface
		{
			get { return _designerSurface; }
			set { _designerSurface = value; }
		}

		protected IDesignerHost DesignerHost
		{
			get
			{
				if (_designerSurface == null)
					return null;
				return (IDesignerHost)_designerSurface.Surface.GetService(typeof(IDesignerHost));
			}
		}

		/// <summary>
		/// Index of the row last highlighted by a mouse press or arrow key, or -1 when none is. It
		/// is used to invalidate that row so DrawItem repaints it.
		/// </summary>
		int _selectedIndex = -1;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Items are loaded before registration, so the surface never sees an empty toolbox
			// service.
			LoadToolboxItems();
			
			if (_designerSurface != null)
				_designerSurface.RegisterToolbox(this);
		}

		private void LoadToolboxItems()
		{
      // Entries appear in the order of these calls. The display names are shorter than the type
      // names.
      this.AddToolboxItem(typeof(nsMetaComponents.MetaButton), "Button");
      this.AddToolboxItem(typeof(nsMetaComponents.MetaCheckBox), "CheckBox");
      this.AddToolboxItem(typeof(nsMetaComponents.MetaComboBoxWithLabel), "ComboBox");
      this.AddToolboxItem(typeof(nsMetaComponents.MetaAdvancedComboBoxWithLabel), "ComboBox: Advanced");
      this.AddToolboxItem(typeof(nsMetaComponents.MetaDateTimePickerWithLabel), "DateTimePicker");
      this.AddToolboxItem(typeof(nsMetaComponents.MetaEnumeratorWithLabel), "Enumerator");
      this.AddToolboxItem(typeof(nsMetaComponents.MetaFileBox), "FileBox");
      this.AddToolboxItem(typeof(nsMetaComponents.MetaAdvancedGridWithLabel), "Grid");
      this.AddToolboxItem(typeof(nsMetaComponents.MetaGroupBox), "GroupBox");
      this.AddToolboxItem(typeof(nsMetaComponents.MetaAdvancedGroupBox), "GroupBox: Advanced");
      this.AddToolboxItem(typeof(nsMetaComponents.MetaLabel), "Label");
      this.AddToolboxItem(typeof(nsMetaComponents.MetaMultilineBox), "MultilineBox");
      this.AddToolboxItem(typeof(nsMetaComponents.MetaMultilineBoxRTF), "MultilineBoxRTF");
      this.AddToolboxItem(typeof(nsMetaComponents.MetaNumericUpDownWithLabel), "NumericUpDown");
      this.AddToolboxItem(typeof(nsMetaComponents.MetaPictureFileBox), "PictureBox");
      this.AddToolboxItem(typeof(nsMetaComponents.MetaSplitContainer), "SplitContainer");
      this.AddToolboxItem(typeof(nsMetaComponents.MetaTabControl), "TabControl");
      this.AddToolboxItem(typeof(nsMetaComponents.MetaTextBoxWithLabel), "TextBox");
      this.AddToolboxItem(typeof(nsMetaComponents.MetaCurrencyBoxWithLabel), "TextBox: Currency");
      this.AddToolboxItem(typeof(nsMetaComponents.MetaNumberBoxWithLabel), "TextBox: Number");
      this.AddToolboxItem(typeof(nsMetaComponents.MetaNumberBoxWithSymbolWithLabel), "TextBox: NumberWithSymbol");
      this.AddToolboxItem(typeof(nsMetaComponents.MetaPercentageBoxWithLabel), "TextBox: Percentage");
		} //LoadToolboxItems

    //Toto je funkcia, ktora prida ToolboxItem
    protected void AddToolboxItem(Type itemType, string displayName)
    {
      // Unlike the interface's AddToolboxItem(ToolboxItem, string), the string here becomes the
      // display name, not a category.
      ToolboxItem item = new ToolboxItem(itemType);
      item.DisplayName = displayName;
      // Mono finds no image for the type's ToolboxBitmap: a blank one stands in, as the list draws it
      if (item.Bitmap == null)
        item.Bitmap = new Bitmap(16, 16);
      listControls.Items.Add(item);
    }
		
		/// <summary>
		/// A row whose index equals SelectedIndex gets a slate fill. The bitmap sits 2 px in and is
		/// centred vertically, and the text starts 7 px past the bitmap. For example, with bounds
		/// at (0, 34), height 17 and a 16×16 bitmap, the image goes to y = 34 + 8 − 8 = 34 and the
		/// text to x = 0 + 16 + 7 = 23.
		/// </summary>
		private void listControls_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
      try
      {
        ListBox lb = sender as ListBox;
        if(lb == null)
          return;

        if(lb.SelectedIndex == e.Index)
          e.Graphics.FillRectangle(Brushes.LightSlateGray, e.Bounds);
        // An index outside Items throws here, and the catch below skips drawing that row.
        ToolboxItem item = (ToolboxItem)lb.Items[e.Index];

        Rectangle imageRectangle = new Rectangle(new Point(e.Bounds.Location.X + 2, e.Bounds.Location.Y + e.Bounds.Height / 2 - item.Bitmap.Height / 2), new Size(item.Bitmap.Width, item.Bitmap.Height));
        Rectangle textRectangle = new Rectangle(new Point(e.Bounds.Location.X + imageRectangle.Width + 7, e.Bounds.Location.Y), new Size(e.Bounds.Width - imageRectangle.Width, e.Bounds.Height));

        StringFormat textStringFormat = new StringFormat();
        textStringFormat.LineAlignment = StringAlignment.Center;
        textStringFormat.Alignment = StringAlignment.Near;

        e.Graphics.DrawImage(item.Bitmap, imageRectangle);
        e.Graphics.DrawString(item.DisplayName, new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.World), Brushes.Black, textRectangle, textStringFormat);
      }
      catch (Exception ex)
      {
        // Any drawing error is swallowed, so one bad row does not stop the list from painting.
        ex.ToString();
      }
		}
		
		/// <summary>
		/// This acts on the selection as it stands when the press arrives, so a press with nothing
		/// selected only passes through to base.OnMouseDown.
		/// </summary>
		private void listControls_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (listControls.SelectedIndex != -1)
			{
        (DesignerHost.RootComponent as Form).Cursor = Cursors.Cross;

				ToolboxItem item;

				//unselect previou
				if (_selectedIndex != -1)
				{
					// The row 0 rectangle is a fallback for when the old index no longer maps to a
					// row, because GetItemRectangle throws for indexes out of range.
					Rectangle oRec = this.listControls.GetItemRectangle(0);
					try
					{
						oRec = this.listControls.GetItemRectangle(_selectedIndex);
					}
					catch  {}
					
					listControls.Invalidate(oRec);
				}
				// The new index is stored before the invalidate, so DrawItem sees the new
				// selection when it repaints.
				_selectedIndex = listControls.SelectedIndex;
				listControls.Invalidate(listControls.GetItemRectangle(_selectedIndex));
				
				item = listControls.Items[listControls.SelectedIndex] as ToolboxItem;
				
				if (item != null)
				{
					// The DataObject stores the item under its type, which is the format
					// DeserializeToolboxItem asks for.
					DataObject dataObj = SerializeToolboxItem(item) as DataObject;
					try
					{
						// DoDragDrop returns only after the drop or cancel, so base.OnMouseDown
						// below runs after the drag has ended.
						DoDragDrop(dataObj, DragDropEffects.Copy);
					}
					catch (Exception ex)
					{
						throw new Exception("Chyba pri vykonavani DragDrop.\n\n" + ex.Message);
					} //catch
				} //if
			} //if
			base.OnMouseDown(e);
		}

		#region IToolboxService metody

		/// <summary>
		/// Creator callbacks and linked items are accepted here and discarded.
		/// </summary>
		public void AddCreator(ToolboxItemCreatorCallback creator, string format, System.ComponentModel.Design.IDesignerHost host)
		{
		} //AddCreator
		
		public void AddCreator(ToolboxItemCreatorCallback creator, string format)
		{
		} //AddCreator
		
		public void AddLinkedToolboxItem(ToolboxItem toolboxItem, string category, System.ComponentModel.Design.IDesignerHost host)
		{
		} //AddLinkedToolboxItem
		
		public void AddLinkedToolboxItem(ToolboxItem toolboxItem, System.ComponentModel.Design.IDesignerHost host)
		{
		} //AddLinkedToolboxItem
		
		/// <summary>
		/// The category is ignored, and every item goes into one flat list.
		/// </summary>
		public void AddToolboxItem(ToolboxItem toolboxItem, string category)
		{
			listControls.Items.Add(toolboxItem);
		} //AddToolboxItem
		
		public void AddToolboxItem(ToolboxItem toolboxItem)
		{
			listControls.Items.Add(toolboxItem);
		} //AddToolboxItem
		
		[Browsable(false)]
		public CategoryNameCollection CategoryNames
		{
			get { return null; }
		} //CategoryNames
		
		/// <summary>
		/// Expects a DataObject that holds a ToolboxItem, as SerializeToolboxItem produces. Any
		/// other object fails the cast. The host is not used.
		/// </summary>
		public ToolboxItem DeserializeToolboxItem(object serializedObject, System.ComponentModel.Design.IDesignerHost host)
		{
			return (ToolboxItem)((DataObject)serializedObject).GetData(typeof(ToolboxItem));
		} //DeserializeToolboxItem
		
		public ToolboxItem DeserializeToolboxItem(object serializedObject)
		{
			return DeserializeToolboxItem(serializedObject, null);
		} //DeserializeToolboxItem
		
		/// <summary>
		/// The host is ignored. The tool in use is whatever row the list has selected.
		/// </summary>
		public ToolboxItem GetSelectedToolboxItem(System.ComponentModel.Design.IDesignerHost host)
		{
			return listControls.SelectedItem as ToolboxItem;
		} //GetSelectedToolboxItem
		
		public ToolboxItem GetSelectedToolboxItem()
		{
			return GetSelectedToolboxItem(null);
		} //GetSelectedToolboxItem
		
		/// <summary>
		/// All four GetToolboxItems overloads return null, so item lookup by category or host is
		/// not available through the service.
		/// </summary>
		public ToolboxItemCollection GetToolboxItems(string category, IDesignerHost host)
		{
			return null;
		} //GetToolboxItems
		
		public ToolboxItemCollection GetToolboxItems(string category)
		{
			return null;
		} //GetToolboxItems
		
		public ToolboxItemCollection GetToolboxItems(IDesignerHost host)
		{
			return null;
		} //GetToolboxItems
		
		public ToolboxItemCollection GetToolboxItems()
		{
			return null;
		} //GetToolboxItems
		
		/// <summary>
		/// Both IsSupported overloads and both IsToolboxItem overloads answer false for every
		/// object.
		/// </summary>
		public bool IsSupported(object serializedObject, ICollection filterAttributes)
		{
			return false;
		} //IsSupported
		
		public bool IsSupported(object serializedObject, System.ComponentModel.Design.IDesignerHost host)
		{
			return false;
		} //IsSupported
		
		public bool IsToolboxItem(object serializedObject, System.ComponentModel.Design.IDesignerHost host)
		{
			return false;
		} //IsToolboxItem
		
		public bool IsToolboxItem(object serializedObject)
		{
			return false;
		} //IsToolboxItem
		
		public void RemoveCreator(string format, System.ComponentModel.Design.IDesignerHost host)
		{
		} //RemoveCreator
		
		public void RemoveCreator(string format)
		{
		} //RemoveCreator
		
		public void RemoveToolboxItem(ToolboxItem toolboxItem, string category)
		{
		} //RemoveToolboxItem
		
		public void RemoveToolboxItem(ToolboxItem toolboxItem)
		{
		} //RemoveToolboxItem
		
		[Browsable(false)]
		public string SelectedCategory
		{
			get { return null; }
			set {}
		} //SelectedCategory
		
		/// <summary>
		/// Clears the list selection and repaints the previously highlighted row, so that row is
		/// drawn without the slate fill. _selectedIndex then returns to -1.
		/// </summary>
		public void SelectedToolboxItemUsed()
		{
			listControls.SelectedIndex = -1;
			if(_selectedIndex != -1)
			{
				listControls.Invalidate(listControls.GetItemRectangle(_selectedIndex));
				_selectedIndex = -1;
			} //if			
		} //SelectedToolboxItemUsed
		
		public object SerializeToolboxItem(ToolboxItem toolboxItem)
		{
			return new DataObject(toolboxItem);
		} //SerializeToolboxItem
		
		/// <summary>
		/// Returning false reports that the toolbox did not set a cursor.
		/// </summary>
		public bool SetCursor()
		{
			return false;
		} //SetCursor
		
		public void SetSelectedToolboxItem(ToolboxItem toolboxItem)
		{
			// Items not already in the list are ignored.
			if (listControls.Items.Contains(toolboxItem))
				listControls.SelectedValue = toolboxItem;
		} //SetSelectedToolboxItem

		#endregion

		#region UI eventy

		/// <summary>
		/// KeyDown runs before the ListBox moves its selection, so SelectedIndex still holds the
		/// old row. For example, with 22 items and SelectedIndex 3, Down passes 22 &gt; 4, repaints
		/// the old highlighted row and moves _selectedIndex forward by one. Up at row 0 and Down at
		/// the last row do nothing.
		/// </summary>
		private void listControls_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case System.Windows.Forms.Keys.Up:
					if(listControls.SelectedIndex > 0)
					{
						if (_selectedIndex != -1)
							listControls.Invalidate(listControls.GetItemRectangle(_selectedIndex));
						_selectedIndex--;
					}
					break;
				
				case System.Windows.Forms.Keys.Down:
					if (listControls.Items.Count > listControls.SelectedIndex + 1)
					{
						if (_selectedIndex != -1)
							listControls.Invalidate(listControls.GetItemRectangle(_selectedIndex));
						_selectedIndex++;
					}
					break;
			} //switch			
		} //listControls_KeyDown

		#endregion

		#region Auotmaticky vygenerovane metody

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
      // As in the designer surface, disposal runs inside MDI.MainGuiThreadSafeExecution.
      MDI.MainGuiThreadSafeExecution(() =>
      {
        if (disposing && (components != null))
        {
          components.Dispose();
        }
        base.Dispose(disposing);
      });
		} //Dispose

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      this.label1 = new System.Windows.Forms.Label();
      this.listControls = new System.Windows.Forms.ListBox();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.BackColor = System.Drawing.SystemColors.ControlDark;
      this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.label1.Dock = System.Windows.Forms.DockStyle.Top;
      this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label1.Location = new System.Drawing.Point(0, 0);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(148, 22);
      this.label1.TabIndex = 0;
      this.label1.Text = "Toolbox";
      this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // listControls
      // 
      this.listControls.BackColor = System.Drawing.SystemColors.ControlLight;
      this.listControls.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.listControls.Dock = System.Windows.Forms.DockStyle.Fill;
      this.listControls.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
      this.listControls.FormattingEnabled = true;
      this.listControls.ItemHeight = 17;
      this.listControls.Location = new System.Drawing.Point(0, 22);
      this.listControls.Name = "listControls";
      this.listControls.Size = new System.Drawing.Size(148, 353);
      this.listControls.TabIndex = 1;
      this.listControls.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listControls_DrawItem);
      this.listControls.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listControls_KeyDown);
      this.listControls.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listControls_MouseDown);
      // 
      // RuntimeDesignerToolbox
      // 
      this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.Controls.Add(this.listControls);
      this.Controls.Add(this.label1);
      this.Name = "RuntimeDesignerToolbox";
      this.Size = new System.Drawing.Size(148, 375);
      this.ResumeLayout(false);
		} //InitializeComponent
		#endregion
		#endregion
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label label1;
    /// <summary>
    /// Holds ToolboxItem objects only, which DrawItem and the mouse handler cast back.
    /// </summary>
    private System.Windows.Forms.ListBox listControls;
  }
}
