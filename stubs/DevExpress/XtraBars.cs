// Stand-in for DevExpress XtraBars (BarManager, Bar, bar items, dock controls): only the members
// that AdvancedRichEdit.Designer.cs sets. No toolbar is shown; the bar manager just holds what
// the designer code gives it, and a dock control is an empty Windows Forms control. Written from
// the callers in this repository; not DevExpress code.
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }

    [Flags]
    public enum BarCanDockStyle { None = 0, Floating = 1, Left = 2, Top = 4, Right = 8, Bottom = 16, Standalone = 32, All = 63 }

    public class BarItem : Component
    {
        public int Id { get; set; }
        public string Name { get; set; } = "";
    }

    public class BarButtonItem : BarItem { }

    public class BarEditItem : BarItem
    {
        public RepositoryItem Edit { get; set; }
    }

    public class BarItems : CollectionBase
    {
        public BarItem this[int index] => (BarItem)List[index];
        public int Add(BarItem item) => List.Add(item);
        public void AddRange(BarItem[] items) { if (items != null) foreach (var i in items) Add(i); }
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) { Item = item; }
        public BarItem Item { get; }
    }

    public class LinksInfo : CollectionBase
    {
        public void AddRange(LinkPersistInfo[] links) { if (links != null) foreach (var l in links) List.Add(l); }
    }

    public class OptionsBar
    {
        public bool DrawDragBorder { get; set; } = true;
        public bool UseWholeRow { get; set; }
    }

    public class Bar : Component
    {
        public BarCanDockStyle CanDockStyle { get; set; } = BarCanDockStyle.All;
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public BarDockStyle DockStyle { get; set; } = BarDockStyle.Top;
        public LinksInfo LinksPersistInfo { get; } = new LinksInfo();
        public OptionsBar OptionsBar { get; } = new OptionsBar();
    }

    public class Bars : CollectionBase
    {
        public void AddRange(Bar[] bars) { if (bars != null) foreach (var b in bars) List.Add(b); }
    }

    public class BarManagerCategory
    {
        public BarManagerCategory(string name, Guid guid) { Name = name; Guid = guid; }
        public string Name { get; }
        public Guid Guid { get; }
    }

    public class BarManagerCategoryCollection : CollectionBase
    {
        public void AddRange(BarManagerCategory[] categories) { if (categories != null) foreach (var c in categories) List.Add(c); }
    }

    /// <summary>An empty docking area for bars.</summary>
    public class BarDockControl : Control { }

    public class BarDockControlCollection : CollectionBase
    {
        public int Add(BarDockControl control) => List.Add(control);
    }

    public class BarManager : Component, ISupportInitialize
    {
        public BarManager(IContainer container) { container?.Add(this); }

        public bool AllowCustomization { get; set; } = true;
        public bool AllowQuickCustomization { get; set; } = true;
        public bool AllowShowToolbarsPopup { get; set; } = true;
        public Bars Bars { get; } = new Bars();
        public BarManagerCategoryCollection Categories { get; } = new BarManagerCategoryCollection();
        public BarDockControlCollection DockControls { get; } = new BarDockControlCollection();
        public Control Form { get; set; }
        public BarItems Items { get; } = new BarItems();
        public int MaxItemId { get; set; }
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();

        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.XtraBars.Docking
{
    // The code only imports this namespace; a type keeps it in the stand-in's metadata.
    internal static class NamespaceMarker { }
}
