/*
 * Wraps a ComboBox in a button strip and blocks the edit buttons unless the selected value is
 * found in the bound DataTable. The constructor attaches a MessageInterceptor to the inner combo
 * box and sends its messages to ComponentServices together with this wrapper. It also subscribes
 * to selection, data-source and drop-down events, which all funnel into one recompute of
 * ButtonEditBlocked. A private flag set by DropDown and cleared by DropDownClosed keeps the
 * buttons blocked while the list is open. The remaining properties re-expose the inner combo box's
 * members with designer attributes; most read and write it directly, while the DataSource and
 * SelectedValue setters go through helper methods.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using nsCommon;
using nsCommon.WinMsg;
using nsCommon.MDI.Threads;
using nsEnums;
using nsInterfaces;

namespace nsComponents
{
    //=====================================================================
    /// <summary>GUI Combobox with buttons</summary>
    public class ComboBoxWithButtons : ControlWithButtons<ComboBox>, ICustomComponent, IAccessRights, IData, IMultipleComponent, ICustomDpiHandling, INewRecordInsertable, IPopupControl
    {
        /// <summary>
        /// Held in a field so the interceptor stays reachable for as long as the wrapper is.
        /// </summary>
        private MessageInterceptor _msgInterceptor;

        /// <summary>
        /// Handlers are wired after the designer container exists, then AutoPopupOnNewRecord is set
        /// explicitly to false.
        /// </summary>
        public ComboBoxWithButtons()
        {
            InitializeComponent();
            InitializeHandlers();

            AutoPopupOnNewRecord = false;
        }

        /// <summary>
        /// Virtual wiring point; the interceptor is created on the inner ComboBox rather than on
        /// the wrapper, so it sees the combo box's own messages.
        /// </summary>
        protected virtual void InitializeHandlers()
        {
            MDIx.MainGuiThreadSafeExecution(delegate()
            {
                _msgInterceptor = new MessageInterceptor(this.ComboBox);

                _msgInterceptor.MessageReceived += new MessageInterceptor.MessageReceivedHandler(GuiElementMessageInterceptor_MessageReceived);

                ComboBox.SelectedValueChanged += new EventHandler(ComboBox_SelectedValueChanged);

                ComboBox.DataSourceChanged += new EventHandler(ComboBox_DataSourceChanged);

                ComboBox.DropDown += new EventHandler(ComboBox_DropDown);

                ComboBox.DropDownClosed += new EventHandler(ComboBox_DropDownClosed);
            });
        }

        public ComboBox ComboBox { get { return this.Control; } }

        protected void GuiElementMessageInterceptor_MessageReceived(MessageInterceptor sender, Control spiedControl, ref Message message)
        {
            // Passes this wrapper along with the interceptor, the spied control and the
            // by-reference message to the shared ComponentServices handler.
            ComponentServices.GuiElementMessageInterceptor_MessageReceived(this, sender, spiedControl, ref message);
        }

        /// <summary>
        /// Same rule as the DevExpress wrapper: buttons stay blocked while the list is open or the
        /// value is not found. Here the lookup also requires the data source to be a DataTable, or
        /// a BindingSource over a DataTable, with more rows than SelectedIndex; a list or any other
        /// source leaves valuePresent false.
        /// </summary>
        protected virtual void ComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            try
            {
                bool valuePresent = false;

                if ((!_isComboBoxDroppedDown) && (this.ComboBox.DataSource != null))
                {
                    // && binds tighter than ||, so this reads: a DataTable with Rows.Count >
                    // SelectedIndex, or a BindingSource whose DataSource is a DataTable with
                    // Rows.Count > SelectedIndex. Example with 3 rows: SelectedIndex -1 (nothing
                    // selected) passes, since 3 > -1; SelectedIndex 3 fails, which skips the
                    // lookup and leaves the buttons blocked.
                    if(((this.ComboBox.DataSource is DataTable) && (((DataTable)this.ComboBox.DataSource).Rows.Count > this.ComboBox.SelectedIndex)) ||
                       (this.ComboBox.DataSource is BindingSource) && 
                       (((BindingSource)this.ComboBox.DataSource).DataSource != null) &&
                       (((BindingSource)this.ComboBox.DataSource).DataSource is DataTable) && 
                       (((DataTable)((BindingSource)this.ComboBox.DataSource).DataSource).Rows.Count > this.ComboBox.SelectedIndex))
                    {
                        // GetDataSourceTable supplies the table to search by Key; the row-count
                        // guard above has already run.
                        valuePresent = ComponentServices.IsValuePresent(this.ComboBox.SelectedValue, this.ComboBox.GetDataSourceTable(), this.Key);
                    }                    
                }

                // Open list or missing value blocks the edit buttons; both must be false to
                // unblock them.
                this.ButtonEditBlocked = (!valuePresent) || _isComboBoxDroppedDown;

                this.UpdateButtonsEnabledAndVisibleStatus();
            }
            catch (Exception ex)
            {
                // Failures are rethrown with a fixed message, two newlines and the original
                // message.
                throw new Exception("Chyba pri spracovávaní zmeny zvolenej hodnoty comboboxu" + "\n\n" + ex.Message);
            }
        }

        protected virtual void ComboBox_DataSourceChanged(object sender, EventArgs e)
        {
            // A rebinding can leave the selection pointing at a different row, so the same check
            // runs.
            ComboBox_SelectedValueChanged(sender, e);
        }

        /// <summary>
        /// Shared by the drop-down handlers and read by the selection handler.
        /// </summary>
        private Boolean _isComboBoxDroppedDown = false;

        protected virtual void ComboBox_DropDown(object sender, EventArgs e)
        {
            // Set before the recompute so the buttons block as soon as the list opens.
            _isComboBoxDroppedDown = true;

            ComboBox_SelectedValueChanged(sender, e);
        }

        protected virtual void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            // Unlike the DevExpress wrapper, no event is re-raised here; the flag is cleared and
            // the buttons are recomputed straight away.
            _isComboBoxDroppedDown = false;

            ComboBox_SelectedValueChanged(sender, e);
        }

        public override void Reload()
        {
            this.ComboBox.Reload();
        }

        /// <summary>
        /// Same restore logic as the other wrapper: remember the old value, reload, and put it back
        /// if ComponentServices.IsNeededToReturnLastValueAfterReload says so, with the table taken
        /// from GetDataSourceTable().
        /// </summary>
        public override void Reload(object recordKeyValueToSelect)
        {
            object previousValue = this.ComboBox.SelectedValue;

            this.ComboBox.Reload(recordKeyValueToSelect);

            if (ComponentServices.IsNeededToReturnLastValueAfterReload(recordKeyValueToSelect, this.ComboBox.SelectedValue,
                                                                       previousValue, this.ComboBox.GetDataSourceTable(), this.Key))
            {
                this.ComboBox.SelectedValue = previousValue;
            }
        }

        public void ShowPopup()
        {
            // Opening is done by setting DroppedDown on the inner combo box.
            this.ComboBox.DroppedDown = true;
        }

        #region INewRecordInsertable Members

        /// <summary>
        /// Príznak, či sa má automaticky zobraziť vyskakovacie okno pri zobrazení nového záznamu v okne
        /// </summary>
        [DefaultValue(false), Browsable(true),
         Description("Príznak, či sa má automaticky zobraziť vyskakovacie okno pri zobrazení nového záznamu v okne")]
        public bool AutoPopupOnNewRecord { get; set; }
        #endregion

        #region IData Members

        /// <summary>
        /// Setter and getter for components data defined property.
        /// </summary>
        [Browsable(false), DefaultValue(false)]
        public override bool? DataDefined
        {
            get
            {
                // Always null: this wrapper gives callers neither true nor false for whether its
                // data is defined.
                return null;
            }
        }

        /// <summary>
        /// Identifikácia GUI-elementu alebo správa, zobrazovaná pri nevalidných dátach položky
        /// </summary>
        [Browsable(true),
         DefaultValue(""),
         Description("Identifikácia GUI-elementu alebo správa, zobrazovaná pri nevalidných dátach položky")]
        public override string DataErrorMessage { get; set; }

        /// <summary>
        /// Dosiahnutelná hodnota, špecifikujúca prítomnosť dát
        /// </summary>
        [DefaultValue(false), Browsable(false)]
        public override bool HasDataValue
        {
            get
            {
                // Presence is derived from the wrapper's SelectedValue alone through
                // ComponentServices.HasComboBoxDataDefined, not from the bound table.
                return ComponentServices.HasComboBoxDataDefined(this.SelectedValue);
            }
        }
        #endregion

        #region Copied from ComboBox

        /// <summary>
        /// AutoCompleteCustomSource.
        /// </summary>
        [Browsable(true),
        EditorBrowsable(EditorBrowsableState.Always),
        Editor("System.Windows.Forms.Design.ListControlStringCollectionEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor)),
        Localizable(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public AutoCompleteStringCollection AutoCompleteCustomSource
        {
            get
            {
                // With Content serialization, the designer writes entries into the inner combo
                // box's existing collection; the setter replaces that collection outright.
                return this.ComboBox.AutoCompleteCustomSource;
            }
            set
            {
                this.ComboBox.AutoCompleteCustomSource = value;
            }
        }

        /// <summary>
        /// AutoCompleteMode.
        /// </summary>
        [Browsable(true),
        EditorBrowsable(EditorBrowsableState.Always)]
        public AutoCompleteMode AutoCompleteMode
        {
            get
            {
                return this.ComboBox.AutoCompleteMode;
            }
            set
            {
                this.ComboBox.AutoCompleteMode = value;
            }
        }

        /// <summary>
        /// AutoCompleteSource.
        /// </summary>
        [Browsable(true),
        EditorBrowsable(EditorBrowsableState.Always)]
        public AutoCompleteSource AutoCompleteSource
        {
            get
            {
                return this.ComboBox.AutoCompleteSource;
            }
            set
            {
                this.ComboBox.AutoCompleteSource = value;
            }
        }

        /// <summary>
        /// DataSource.
        /// </summary>
        [DefaultValue(""),
        AttributeProvider(typeof(System.ComponentModel.IListSource)), 
        RefreshProperties(RefreshProperties.Repaint)]
        public object DataSource
        {
            get
            {
                // Reads return the inner combo box's DataSource as is.
                return this.ComboBox.DataSource;
            }
            set
            {
                // Writes go through SetDataSourceObject rather than plain assignment, so every
                // caller of this property gets that helper's binding behaviour.
                this.ComboBox.SetDataSourceObject(value);
            }
        }

        /// <summary>
        /// DisplayMember.
        /// </summary>
        [DefaultValue(""),
        TypeConverter("System.Windows.Forms.Design.DataMemberFieldConverter, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"),
        Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        public string DisplayMember
        {
            get
            {
                return this.ComboBox.DisplayMember;
            }
            set
            {
                this.ComboBox.DisplayMember = value;
            }
        }

        /// <summary>
        /// DrawMode.
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint)]
        public DrawMode DrawMode
        {
            get
            {
                // RefreshProperties.Repaint makes the property grid redraw after a change, as on
                // the stock combo box.
                return this.ComboBox.DrawMode;
            }
            set
            {
                this.ComboBox.DrawMode = value;
            }
        }

        /// <summary>
        /// DropDownHeight.
        /// </summary>
        [Browsable(true),
         EditorBrowsable(EditorBrowsableState.Always),
         DefaultValue(106)]
        public int DropDownHeight
        {
            get
            {
                // DefaultValue(106) only guides designer serialization and reset; the starting
                // height is whatever the inner combo box starts with.
                return this.ComboBox.DropDownHeight;
            }
            set
            {
                this.ComboBox.DropDownHeight = value;
            }
        }

        /// <summary>
        /// DropDownStyle.
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint)]
        public ComboBoxStyle DropDownStyle
        {
            get
            {
                return this.ComboBox.DropDownStyle;
            }
            set
            {
                this.ComboBox.DropDownStyle = value;
            }
        }

        /// <summary>
        /// DropDownWidth.
        /// </summary>
        public int DropDownWidth
        {
            get
            {
                return this.ComboBox.DropDownWidth;
            }
            set
            {
                this.ComboBox.DropDownWidth = value;
            }
        }

        /// <summary>
        /// DroppedDown.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false)]
        public bool DroppedDown
        {
            get
            {
                // Hidden from the designer and not serialized, so no form stores an open list;
                // setting it true does the same as ShowPopup.
                return this.ComboBox.DroppedDown;
            }
            set
            {
                this.ComboBox.DroppedDown = value;
            }
        }

        /// <summary>
        /// FlatStyle.
        /// </summary>
        [Localizable(true)]
        public FlatStyle FlatStyle
        {
            get
            {
                return this.ComboBox.FlatStyle;
            }
            set
            {
                this.ComboBox.FlatStyle = value;
            }
        }

        /// <summary>
        /// FormatInfo.
        /// </summary>
        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Advanced),
        DefaultValue("")]
        public IFormatProvider FormatInfo
        {
            get
            {
                // Used together with FormatString when the inner combo box formats item text, and
                // only while FormattingEnabled is true.
                return this.ComboBox.FormatInfo;
            }
            set
            {
                this.ComboBox.FormatInfo = value;
            }
        }

        /// <summary>
        /// FormatString.
        /// </summary>
        [DefaultValue(""),
        Editor("System.Windows.Forms.Design.FormatStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor)),
        MergableProperty(false)]
        public string FormatString
        {
            get
            {
                return this.ComboBox.FormatString;
            }
            set
            {
                this.ComboBox.FormatString = value;
            }
        }

        /// <summary>
        /// FormattingEnabled.
        /// </summary>
        [DefaultValue(false)]
        public bool FormattingEnabled
        {
            get
            {
                // Turns formatting by FormatString and FormatInfo on the inner combo box on or
                // off.
                return this.ComboBox.FormattingEnabled;
            }
            set
            {
                this.ComboBox.FormattingEnabled = value;
            }
        }

        /// <summary>
        /// IntegralHeight.
        /// </summary>
        [DefaultValue(true),
        Localizable(true)]
        public bool IntegralHeight
        {
            get
            {
                // Marked Localizable, so a localized form can store a different value per culture
                // in its resources.
                return this.ComboBox.IntegralHeight;
            }
            set
            {
                this.ComboBox.IntegralHeight = value;
            }
        }

        /// <summary>
        /// ItemHeight.
        /// </summary>
        [Localizable(true)]
        public int ItemHeight
        {
            get
            {
                return this.ComboBox.ItemHeight;
            }
            set
            {
                this.ComboBox.ItemHeight = value;
            }
        }

        /// <summary>
        /// Items.
        /// </summary>
        [Editor("System.Windows.Forms.Design.ListControlStringCollectionEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor)), 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content), 
        Localizable(true),
        MergableProperty(false)]
        public ComboBox.ObjectCollection Items
        {
            get
            {
                // Getter only: items are edited through the returned collection of the inner combo
                // box, which the designer fills via Content serialization.
                return this.ComboBox.Items;
            }
        }

        /// <summary>
        /// MaxDropDownItems.
        /// </summary>
        [Localizable(true),
        DefaultValue(8)]
        public int MaxDropDownItems
        {
            get
            {
                // DefaultValue(8) again only affects designer serialization, not the inner combo
                // box's initial value.
                return this.ComboBox.MaxDropDownItems;
            }
            set
            {
                this.ComboBox.MaxDropDownItems = value;
            }
        }

        /// <summary>
        /// MaxLength.
        /// </summary>
        [DefaultValue(0),
        Localizable(true)]
        public int MaxLength
        {
            get
            {
                return this.ComboBox.MaxLength;
            }
            set
            {
                this.ComboBox.MaxLength = value;
            }
        }

        /// <summary>
        /// PreferredHeight.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PreferredHeight
        {
            get
            {
                // Read-only measurement from the inner combo box; hidden and not serialized.
                return this.ComboBox.PreferredHeight;
            }
        }

        /// <summary>
        /// SelectedIndex.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false)]
        public int SelectedIndex
        {
            get
            {
                // Reads and writes the index directly on the inner combo box, bypassing the
                // ComponentServices.SetSelectedValue route that SelectedValue uses.
                return this.ComboBox.SelectedIndex;
            }
            set
            {
                this.ComboBox.SelectedIndex = value;
            }
        }

        /// <summary>
        /// SelectedItem.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false), 
        Bindable(true)]
        public object SelectedItem
        {
            get
            {
                return this.ComboBox.SelectedItem;
            }
            set
            {
                this.ComboBox.SelectedItem = value;
            }
        }

        /// <summary>
        /// SelectedText.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false)]
        public string SelectedText
        {
            get
            {
                // Reads and writes the highlighted text portion of the inner combo box's edit
                // area, together with SelectionStart and SelectionLength below.
                return this.ComboBox.SelectedText;
            }
            set
            {
                this.ComboBox.SelectedText = value;
            }
        }

        /// <summary>
        /// SelectedValue.
        /// </summary>
        [DefaultValue(""),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Bindable(true), 
        Browsable(false)]
        public object SelectedValue
        {
            get
            {
                // The getter reads the inner value directly.
                return this.ComboBox.SelectedValue;
            }
            set
            {
                // Unlike the other pass-throughs, the setter hands the inner combo box and the
                // value to ComponentServices.SetSelectedValue instead of assigning it.
                ComponentServices.SetSelectedValue(this.ComboBox, value);
            }
        }

        /// <summary>
        /// SelectionLength.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false)]
        public int SelectionLength
        {
            get
            {
                return this.ComboBox.SelectionLength;
            }
            set
            {
                this.ComboBox.SelectionLength = value;
            }
        }

        /// <summary>
        /// SelectionStart.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        Browsable(false)]
        public int SelectionStart
        {
            get
            {
                return this.ComboBox.SelectionStart;
            }
            set
            {
                this.ComboBox.SelectionStart = value;
            }
        }

        /// <summary>
        /// Sorted.
        /// </summary>
        [DefaultValue(false)]
        public bool Sorted
        {
            get
            {
                return this.ComboBox.Sorted;
            }
            set
            {
                this.ComboBox.Sorted = value;
            }
        }

        /// <summary>
        /// Text.
        /// </summary>
        [Bindable(true),
        Localizable(true)]
        public override string Text
        {
            get
            {
                // Overrides the wrapper's own Text, so designers and bindings see the inner combo
                // box's text rather than the container's.
                return this.ComboBox.Text;
            }
            set
            {
                this.ComboBox.Text = value;
            }
        }

        /// <summary>
        /// ValueMember.
        /// </summary>
        [DefaultValue(""),
        Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        public string ValueMember
        {
            get
            {
                // Names the column whose values SelectedValue returns, and with it what the button
                // check looks up by Key.
                return this.ComboBox.ValueMember;
            }
            set
            {
                this.ComboBox.ValueMember = value;
            }
        }
        #endregion

        protected override void Dispose( bool disposing )
        {
            // Same disposal pattern as the other wrapper: run through
            // MDIx.MainGuiThreadSafeExecution, release the container only when disposing, then
            // call the base.
            MDIx.MainGuiThreadSafeExecution(delegate()
            {
                if (disposing)
                {
                    if ( components != null )
                    {
                        components.Dispose();
                    }
                }

                base.Dispose(disposing);
            });
        }
        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Only creates the container released in Dispose.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
