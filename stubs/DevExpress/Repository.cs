// Stand-in for DevExpress XtraEditors.Repository (RepositoryItem and the item kinds the code
// creates) and XtraEditors.Mask: settings holders that the stand-in editors and grid columns read.
// Written from the callers in this repository; not DevExpress code.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraEditors.Mask
{
    public class MaskProperties
    {
        public string EditMask { get; set; } = "";
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>Settings of an editor; the editor listens to Changed.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        bool _readOnly;
        internal event EventHandler Changed;
        internal void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

        public string Name { get; set; } = "";
        /// <summary>
        /// Setting Name or AutoHeight raises no Changed in this stub, unlike DevExpress, where
        /// changing a repository item's properties notifies the editors that use it.
        /// </summary>
        public bool AutoHeight { get; set; } = true;
        public bool ReadOnly { get => _readOnly; set { _readOnly = value; OnChanged(); } }
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public FormatInfo EditFormat { get; } = new FormatInfo();
        /// <summary>
        /// BeginInit and EndInit do nothing in this stub, so each setter that raises Changed does
        /// so at once; in DevExpress they hold back the item's change notifications until EndInit.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RepositoryItemCollection : CollectionBase
    {
        public void AddRange(RepositoryItem[] items) { foreach (var i in items) List.Add(i); }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        public MaskProperties Mask { get; } = new MaskProperties();
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit { }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        public RepositoryItemButtonEdit()
        {
            Buttons = new EditorButtonCollection(this);
            Buttons.Add(new EditorButton(ButtonPredefines.Ellipsis));
        }

        public EditorButtonCollection Buttons { get; }
    }

    public class RepositoryItemPopupBase : RepositoryItemButtonEdit
    {
        public RepositoryItemPopupBase() { Buttons[0].Kind = ButtonPredefines.Combo; }

        public BorderStyles ButtonsStyle { get; set; } = BorderStyles.Default;
        public bool NullValuePromptShowForEmptyValue { get; set; }
        public bool ShowFooter { get; set; }
        /// <summary>Size of the drop-down; an empty size lets the editor choose.</summary>
        public Size PopupFormSize { get; set; }
    }

    public class RepositoryItemDateEdit : RepositoryItemPopupBase
    {
        public DefaultBoolean VistaEditTime { get; set; } = DefaultBoolean.Default;
    }

    public class RepositoryItemCalcEdit : RepositoryItemPopupBase { }

    public class RepositoryItemFontEdit : RepositoryItemPopupBase { }

    public class RepositoryItemLookUpEditBase : RepositoryItemPopupBase
    {
        object _dataSource;
        string _displayMember = "", _valueMember = "";

        public object DataSource { get => _dataSource; set { _dataSource = value; OnDataSourceChanged(); OnChanged(); } }
        public string DisplayMember { get => _displayMember; set { _displayMember = value ?? ""; OnChanged(); } }
        public string ValueMember { get => _valueMember; set { _valueMember = value ?? ""; OnChanged(); } }
        public bool ShowAddNewButton { get; set; }
        public bool ShowClearButton { get; set; } = true;

        protected virtual void OnDataSourceChanged() { }
    }

    public class RepositoryItemGridLookUpEditBase : RepositoryItemLookUpEditBase
    {
        GridView _view;

        public RepositoryItemGridLookUpEditBase()
        {
            PopupGrid = new GridControl();
            View = new GridView(PopupGrid);
        }

        /// <summary>The grid shown in the drop-down.</summary>
        internal GridControl PopupGrid { get; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GridView View
        {
            get => _view;
            set
            {
                _view = value;
                if (value != null) PopupGrid.MainView = value;
            }
        }

        protected override void OnDataSourceChanged() => PopupGrid.DataSource = DataSource;
    }

    public class RepositoryItemSearchLookUpEdit : RepositoryItemGridLookUpEditBase { }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        public object ValueChecked { get; set; } = true;
        public object ValueUnchecked { get; set; } = false;

        internal bool IsChecked(object value)
        {
            if (value == null || value is DBNull) return false;
            if (value is bool b) return b;
            return Equals(value, ValueChecked) || string.Equals(Convert.ToString(value), Convert.ToString(ValueChecked), StringComparison.OrdinalIgnoreCase);
        }
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        PictureSizeMode _sizeMode = PictureSizeMode.Clip;
        ContentAlignment _alignment = ContentAlignment.MiddleCenter;

        public PictureSizeMode SizeMode { get => _sizeMode; set { _sizeMode = value; OnChanged(); } }
        public ContentAlignment PictureAlignment { get => _alignment; set { _alignment = value; OnChanged(); } }
        public bool ShowScrollBars { get; set; }
        public DefaultBoolean ShowZoomSubMenu { get; set; } = DefaultBoolean.Default;
    }

    public class RepositoryItemRichTextEdit : RepositoryItem
    {
        public Encoding Encoding { get; set; } = Encoding.UTF8;
        public int MaxHeight { get; set; } = -1;
    }
}
