/*
 * Wraps a borderless, sorted, check-on-click CheckedListBox inside a UserControl and forwards its
 * item and checked-item collections. Its ItemCheck handler compares the checked count before the
 * pending change with the total item count. From that it raises events when the first item is
 * checked, when the last unchecked item gets checked, and when the only checked item is cleared.
 * With UniqueSelection on, the same handler clears the other checks so at most one item stays
 * checked. Disposal is passed through MDIx.MainGuiThreadSafeExecution.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using nsConstants;
using nsInterfaces;
using nsCommon.MDI.Threads;

namespace nsComponents
{
    public class AdvancedCheckedListBox : UserControl, ICustomComponent
    {
        private IContainer components;
        private CheckedListBox _checkedListBox;

        #region Events

        /// <summary>
        /// All three events pass the control itself, not the item, so handlers read Items or
        /// CheckedItems to learn the state.
        /// </summary>
        public delegate void AdvancedCheckedListBoxEventHandler(AdvancedCheckedListBox advancedCheckedListBox);

        public event AdvancedCheckedListBoxEventHandler FirstItemChecking;

        public event AdvancedCheckedListBoxEventHandler LastItemChecking;

        public event AdvancedCheckedListBoxEventHandler LastItemUnchecking;

        #endregion

        #region Methods

        /// <summary>
        /// InitializeComponent sets Name to "AdvancedCheckedListBox", so that string becomes the
        /// initial DataErrorMessage unless the designer changes it later.
        /// </summary>
        public AdvancedCheckedListBox()
        {
            InitializeComponent();

            DataErrorMessage = this.Name;
            UniqueSelection = false;
        }
        
        public CheckedListBox.ObjectCollection Items
        {
            get { return _checkedListBox.Items; }
        }

        public CheckedListBox.CheckedItemCollection CheckedItems
        {
            get { return _checkedListBox.CheckedItems; }
        }

        public CheckedListBox.CheckedIndexCollection CheckedIndexes
        {
            get { return _checkedListBox.CheckedIndices; }
        }

        public bool GetItemChecked(int index)
        {
            return _checkedListBox.GetItemChecked(index);
        }

        public void SetItemChecked(int index, bool value)
        {
            _checkedListBox.SetItemChecked(index, value);
        }

        /// <summary>
        /// ItemCheck fires before the item's state changes, so CheckedItems.Count still counts the
        /// old state and e.NewValue is the state the item will get once the handler returns.
        /// </summary>
        private void _checkedListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            //e.NewValue je hodnota po akcii.
            int itemCount = Items.Count;
            int checkedItemCount = CheckedItems.Count;
            if (itemCount == 0) return;
            // The count is zero, so this item is the first to become checked; the condition does
            // not test e.NewValue.
            if (checkedItemCount == 0) //neexistuje žiadna zaškrtnutá položka
            {
                if (FirstItemChecking != null) FirstItemChecking(this);
            }
            // Example: with 3 items of which 2 are checked, checking the remaining one gives 2 ==
            // 3 - 1 and raises LastItemChecking.
            if (checkedItemCount == itemCount - 1 && e.NewValue == CheckState.Checked) //existujú všetky označené
            {
                if (LastItemChecking != null) LastItemChecking(this);
            }
            // Example: with exactly 1 item checked, unchecking it leaves none, so
            // LastItemUnchecking is raised.
            if (checkedItemCount == 1 && e.NewValue == CheckState.Unchecked) //nebude existovať žiadna zaškrtnutá položka
            {
                if (LastItemUnchecking != null) LastItemUnchecking(this);
            }
            // Runs when an item is being checked while another is already checked; the earlier
            // checks in this handler may have raised LastItemChecking first, for example with 2
            // items and 1 checked.
            if (UniqueSelection && checkedItemCount >= 1 && e.NewValue == CheckState.Checked)
            {
                //odškrtne všetky položky okrem aktuálne zaškrtnutej
                for (int i = 0; i < itemCount; i++)
                {
                    // Clearing every item, including the one being checked, is harmless, because
                    // WinForms applies e.NewValue to that item after this handler returns, so it
                    // ends up the only checked one; each SetItemChecked call raises ItemCheck
                    // again for its item.
                    SetItemChecked(i, false);
                }

                //v prípade zaškrtávania (nie vyškrtávania) spustí AdvancedCheckedListBoxEventHandler FirstItemChecking
                if (FirstItemChecking != null) FirstItemChecking(this);
            }
        }

        #endregion

        #region Property

        #region IData Members

        [Browsable(false)]
        [DefaultValue(false)]
        public virtual bool DataInitialized { get; set; }

        #region DataRequired

        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Príznak, či má používateľ povinnosť zadať dáta v danej komponente")]
        public virtual bool DataRequired { get; set; }

        #endregion

        #region DataDefined

        /// <summary>
        /// Always null; HasDataValue reports whether anything is checked.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public virtual bool? DataDefined
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region DataErrorMessage

        [Browsable(true)]
        [DefaultValue("")]
        [Description("Identifikácia GUI-elementu alebo správa, zobrazovaná pri nevalidných dátach položky")]
        public virtual string DataErrorMessage { get; set; }

        #endregion

        #endregion

        #region HasDataValue

        [DefaultValue(false)]
        [Browsable(false)]
        public bool HasDataValue
        {
            get
            {
                // True when at least one item of the list is checked.
                return _checkedListBox.CheckedItems != null && _checkedListBox.CheckedItems.Count > 0;
            }
        }

        #endregion

        #region Sorted

        [Browsable(true)]
        [DefaultValue(true)]
        [Description("Príznak, či sa položky zoznamu zobrazujú v abecednom poradí")]
        public bool IsSortedAlphabetically
        {
            get { return _checkedListBox.Sorted; }
            set { _checkedListBox.Sorted = value; }
        }

        #endregion

        #region UniqueSelection

        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Príznak, či v zozname môže byť v jednom čase označená najviac jedna položka")]
        public bool UniqueSelection { get; set; }

        #endregion

        #endregion

        #region Dispose

        /// <summary>
        /// Both disposing the designer container and the base disposal run inside the delegate
        /// handed to MDIx.MainGuiThreadSafeExecution.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            MDIx.MainGuiThreadSafeExecution(() =>
            {
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            });
        }

        #endregion

        #region Inicializácia

        /// <summary>
        /// The ItemCheck subscription made here is what drives every event and the UniqueSelection
        /// rule; Sorted is also set to true here, matching the IsSortedAlphabetically default.
        /// </summary>
        private void InitializeComponent()
        {
            _checkedListBox = new CheckedListBox();
            this.SuspendLayout();
            // 
            // _checkedListBox
            // 
            _checkedListBox.BorderStyle = BorderStyle.None;
            _checkedListBox.CheckOnClick = true;
            _checkedListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            _checkedListBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.1F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            _checkedListBox.FormattingEnabled = true;
            _checkedListBox.Location = new System.Drawing.Point(0, 0);
            _checkedListBox.Name = "_checkedListBox";
            _checkedListBox.Size = new System.Drawing.Size(152, 108);
            _checkedListBox.Sorted = true;
            _checkedListBox.TabIndex = 0;
            _checkedListBox.ItemCheck += _checkedListBox_ItemCheck;
            // 
            // AdvancedCheckedListBox
            // 
            this.BackColor = Color.White;

            this.Controls.Add(this._checkedListBox);
            this.Name = "AdvancedCheckedListBox";
            this.Size = new System.Drawing.Size(152, 123);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
