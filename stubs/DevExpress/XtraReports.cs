// Stand-in for DevExpress XtraReports (DevExpress.XtraReports.UI: XtraReport, its bands, XRTable,
// XRTableRow, XRTableCell, XRLabel, XRPanel, XRPictureBox, XRRichText, XRCheckBox, XRPageInfo,
// XRPageBreak, XRSubreport, XRChart, XRBinding and their collections). Nothing is drawn: the
// controls hold what the code puts in them, and a created document is plain text (see
// XtraReports.Document.cs). Written from the callers in this repository; not DevExpress code.
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using DevExpress.XtraCharts;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraReports
{
    // The code only imports this namespace; a type keeps it in the stand-in's metadata.
    internal static class NamespaceMarker { }
}

namespace DevExpress.XtraReports.Parameters
{
    internal static class NamespaceMarker { }
}

namespace DevExpress.XtraReports.UI
{
    public delegate void PrintOnPageEventHandler(object sender, PrintOnPageEventArgs e);

    public class PrintOnPageEventArgs : EventArgs
    {
        public PrintOnPageEventArgs(int pageIndex, int pageCount) { PageIndex = pageIndex; PageCount = pageCount; }
        public int PageIndex { get; }
        public int PageCount { get; }
    }

    public enum ImageSizeMode { Normal, StretchImage, AutoSize, ZoomImage, CenterImage, Tile, Squeeze }

    /// <summary>
    /// Base of every report element: its texts, looks, place, data bindings and child controls.
    /// Enumerating a control enumerates its children.
    /// </summary>
    public class XRControl : Component, IEnumerable
    {
        static Font _defaultFont;
        XRControlCollection _controls;
        Font _font;
        PointF _location;
        SizeF _size = new SizeF(100, 25);

        internal static Font DefaultFont => _defaultFont ?? (_defaultFont = new Font("Times New Roman", 9.75f));

        protected virtual XRControlCollection CreateControls() => new XRControlCollection(this);

        public XRControlCollection Controls => _controls ?? (_controls = CreateControls());
        public XRBindingCollection DataBindings { get; } = new XRBindingCollection();

        [Browsable(false)] public XRControl Parent { get; internal set; }

        /// <summary>The nearest report (or detail report band) that holds this control.</summary>
        public virtual XtraReportBase Report
        {
            get
            {
                for (var c = Parent; c != null; c = c.Parent)
                    if (c is XtraReportBase r) return r;
                return this as XtraReportBase;
            }
        }

        public string Name { get; set; } = "";
        public virtual string Text { get; set; } = "";
        public object Tag { get; set; }
        public bool Visible { get; set; } = true;

        public Color BackColor { get; set; } = Color.Empty;

        /// <summary>An unset font is the parent's.</summary>
        public Font Font
        {
            get => _font ?? Parent?.Font ?? DefaultFont;
            set => _font = value;
        }

        public BorderSide Borders { get; set; }
        public float BorderWidth { get; set; } = 1;
        public PaddingInfo Padding { get; set; }
        public TextAlignment TextAlignment { get; set; } = TextAlignment.TopLeft;
        public bool CanGrow { get; set; } = true;
        public bool CanShrink { get; set; }
        public bool WordWrap { get; set; } = true;

        public PointF LocationF { get => _location; set => _location = value; }
        public Point Location
        {
            get => new Point((int)_location.X, (int)_location.Y);
            set => _location = value;
        }
        public SizeF SizeF { get => _size; set => _size = value; }
        public Size Size
        {
            get => new Size((int)_size.Width, (int)_size.Height);
            set => _size = value;
        }
        public float WidthF { get => _size.Width; set => _size.Width = value; }
        public float HeightF { get => _size.Height; set => _size.Height = value; }
        public int Width { get => (int)_size.Width; set => _size.Width = value; }
        public int Height { get => (int)_size.Height; set => _size.Height = value; }

        /// <summary>Position among the parent's controls (a cell's column, a row's number), or -1.</summary>
        [Browsable(false)] public int Index => Parent == null ? -1 : Parent.Controls.IndexOf(this);

        public event PrintEventHandler BeforePrint;
        public event PrintOnPageEventHandler PrintOnPage;

        internal void RaiseBeforePrint(PrintEventArgs e) => BeforePrint?.Invoke(this, e);
        internal void RaisePrintOnPage(PrintOnPageEventArgs e) => PrintOnPage?.Invoke(this, e);

        /// <summary>Finds a control by name among all the controls below this one.</summary>
        public virtual XRControl FindControl(string name, bool ignoreCase)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var cmp = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            foreach (XRControl c in Controls)
            {
                if (string.Equals(c.Name, name, cmp)) return c;
                var found = c.FindControl(name, ignoreCase);
                if (found != null) return found;
            }
            return null;
        }

        public IEnumerator GetEnumerator() => Controls.GetEnumerator();

        public override string ToString() => GetType().Name + " " + Name;
    }

    /// <summary>The child controls of a control; adding a control moves it from its old parent.</summary>
    public class XRControlCollection : CollectionBase
    {
        public XRControlCollection(XRControl owner) { Owner = owner; }

        protected XRControl Owner { get; }

        protected virtual Type ItemType => typeof(XRControl);

        public XRControl this[int index] => (XRControl)List[index];

        /// <summary>The direct child with this name, or null.</summary>
        public XRControl this[string name]
        {
            get
            {
                foreach (XRControl c in List)
                    if (c.Name == name) return c;
                return null;
            }
        }

        public int Add(XRControl control) => List.Add(control);

        public void AddRange(XRControl[] controls)
        {
            if (controls == null) return;
            foreach (var c in controls) Add(c);
        }

        public void Remove(XRControl control)
        {
            if (control != null && List.Contains(control)) List.Remove(control);
        }

        public bool Contains(XRControl control) => List.Contains(control);
        public int IndexOf(XRControl control) => List.IndexOf(control);

        protected override void OnValidate(object value)
        {
            base.OnValidate(value);
            if (!ItemType.IsInstanceOfType(value))
                throw new ArgumentException(value.GetType().Name + " cannot be added here; expected " + ItemType.Name + ".");
        }

        protected override void OnInsert(int index, object value)
        {
            var c = (XRControl)value;
            if (c.Parent != null && c.Parent != Owner) c.Parent.Controls.Remove(c);
        }

        protected override void OnInsertComplete(int index, object value) => ((XRControl)value).Parent = Owner;
        protected override void OnRemoveComplete(int index, object value) => ((XRControl)value).Parent = null;
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            ((XRControl)oldValue).Parent = null;
            ((XRControl)newValue).Parent = Owner;
        }
        protected override void OnClear()
        {
            foreach (XRControl c in List) c.Parent = null;
        }
    }

    public class XRTableRowCollection : XRControlCollection
    {
        public XRTableRowCollection(XRTable owner) : base(owner) { }
        protected override Type ItemType => typeof(XRTableRow);

        public new XRTableRow this[int index] => (XRTableRow)List[index];
        public XRTableRow FirstRow => Count > 0 ? this[0] : null;

        public int Add(XRTableRow row) => List.Add(row);
        public void AddRange(XRTableRow[] rows) { if (rows != null) foreach (var r in rows) Add(r); }
    }

    public class XRTableCellCollection : XRControlCollection
    {
        public XRTableCellCollection(XRTableRow owner) : base(owner) { }
        protected override Type ItemType => typeof(XRTableCell);

        public new XRTableCell this[int index] => (XRTableCell)List[index];

        public int Add(XRTableCell cell) => List.Add(cell);
        public void AddRange(XRTableCell[] cells) { if (cells != null) foreach (var c in cells) Add(c); }
    }

    public class BandCollection : XRControlCollection
    {
        public BandCollection(XtraReportBase owner) : base(owner) { }
        protected override Type ItemType => typeof(Band);

        public new Band this[int index] => (Band)List[index];

        /// <summary>The band with this name, or null.</summary>
        public new Band this[string name] => (Band)base[name];

        public int Add(Band band) => List.Add(band);
        public void AddRange(Band[] bands) { if (bands != null) foreach (var b in bands) Add(b); }

        /// <summary>Does nothing for null or a band that is not in the report.</summary>
        public void Remove(Band band) => base.Remove(band);
    }

    public class XRBinding
    {
        public XRBinding(string propertyName, object dataSource, string dataMember)
            : this(propertyName, dataSource, dataMember, "") { }

        public XRBinding(string propertyName, object dataSource, string dataMember, string formatString)
        {
            PropertyName = propertyName;
            DataSource = dataSource;
            DataMember = dataMember ?? "";
            FormatString = formatString ?? "";
        }

        public string PropertyName { get; }
        public object DataSource { get; set; }
        public string DataMember { get; set; }
        public string FormatString { get; set; }
    }

    public class XRBindingCollection : CollectionBase
    {
        public XRBinding this[int index] => (XRBinding)List[index];

        /// <summary>The binding of this property, or null.</summary>
        public XRBinding this[string propertyName]
        {
            get
            {
                foreach (XRBinding b in List)
                    if (b.PropertyName == propertyName) return b;
                return null;
            }
        }

        public int Add(XRBinding binding) => List.Add(binding);
    }

    // ---- bands ----

    public class Band : XRControl
    {
        public Band() { SizeF = new SizeF(650, 100); }
        public bool PrintAtBottom { get; set; }
    }

    public class PageBand : Band { }
    public class PageHeaderBand : PageBand { }
    public class PageFooterBand : PageBand { }
    public class DetailBand : Band { }
    public class ReportHeaderBand : Band { }
    public class ReportFooterBand : Band { }

    /// <summary>A report or a nested detail report: bands over a data source, with the current row while it prints.</summary>
    public class XtraReportBase : Band
    {
        internal IList PrintList;
        internal int PrintRowIndex;

        protected override XRControlCollection CreateControls() => new BandCollection(this);

        public BandCollection Bands => (BandCollection)Controls;

        public object DataSource { get; set; }
        public string DataMember { get; set; } = "";

        /// <summary>The rows the report prints: a DataTable's default view, a DataSet's table, a list.</summary>
        internal IList GetRows() => RowsOf(DataSource, DataMember);

        internal static IList RowsOf(object source, string member)
        {
            object src = source;
            if (src == null) return null;
            if (src is DataSet set)
            {
                if (set.Tables.Count == 0) return new ArrayList();
                src = !string.IsNullOrEmpty(member) && set.Tables.Contains(member) ? set.Tables[member] : set.Tables[0];
            }
            if (src is DataTable table) return table.DefaultView;
            if (src is IListSource listSource) return listSource.GetList();
            if (src is IList list) return list;
            if (src is IEnumerable items)
            {
                var copy = new ArrayList();
                foreach (var o in items) copy.Add(o);
                return copy;
            }
            return new ArrayList { src };
        }

        IList Rows => PrintList ?? GetRows();

        public int CurrentRowIndex => PrintRowIndex;

        /// <summary>The row being printed (a DataRowView for tables), or null.</summary>
        public object GetCurrentRow() => RowAt(PrintRowIndex);

        public object GetCurrentColumnValue(string columnName) => ReportDocument.ColumnValue(GetCurrentRow(), columnName);

        public object GetPreviousColumnValue(string columnName) => ReportDocument.ColumnValue(RowAt(PrintRowIndex - 1), columnName);

        object RowAt(int index)
        {
            var rows = Rows;
            return rows != null && index >= 0 && index < rows.Count ? rows[index] : null;
        }
    }

    /// <summary>A band that prints its own bands over its own data source.</summary>
    public class DetailReportBand : XtraReportBase { }

    /// <summary>
    /// A report. CreateDocument turns it into plain text pages; ShowPreview writes them to a text
    /// file in <see cref="PreviewDirectory"/>, ExportToPdf/ExportToXlsx write a PDF / a one-sheet
    /// workbook of those lines. LoadLayout reads the XML layout described in XtraReports.Document.cs;
    /// FindControl finds only the controls the report holds.
    /// </summary>
    public class XtraReport : XtraReportBase
    {
        int? _pageWidth;

        /// <summary>Where ShowPreview writes: $DX_STUB_PREVIEW_DIR, else a folder in the temp folder.</summary>
        public static string PreviewDirectory { get; set; } =
            Environment.GetEnvironmentVariable("DX_STUB_PREVIEW_DIR") is string d && d.Length > 0
                ? d
                : System.IO.Path.Combine(System.IO.Path.GetTempPath(), "dx-stub-previews");

        public bool Landscape { get; set; }
        public PaperKind PaperKind { get; set; } = PaperKind.Letter;
        public Margins Margins { get; set; } = new Margins(100, 100, 100, 100);
        public string DisplayName { get; set; } = "";
        public ExportOptions ExportOptions { get; } = new ExportOptions();
        public PageList Pages { get; } = new PageList();

        /// <summary>Page size in hundredths of an inch, turned when Landscape is set.</summary>
        public int PageWidth
        {
            get => _pageWidth ?? (Landscape ? PaperSize().Height : PaperSize().Width);
            set => _pageWidth = value;
        }

        Size PaperSize()
        {
            switch (PaperKind)
            {
                case PaperKind.A4: return new Size(827, 1169);
                case PaperKind.A3: return new Size(1169, 1654);
                case PaperKind.A5: return new Size(583, 827);
                case PaperKind.Legal: return new Size(850, 1400);
                default: return new Size(850, 1100);
            }
        }

        /// <summary>Replaces the report's bands with the layout in the file; a missing or unreadable file leaves the report empty.</summary>
        public void LoadLayout(string fileName)
        {
            Bands.Clear();
            Pages.Clear();
            ReportLayout.Load(this, fileName);
        }

        public void CreateDocument()
        {
            Pages.Clear();
            Pages.Add(new Page(ReportDocument.Render(this)));
        }

        public void ShowPreview() => WritePreview();

        public void ExportToPdf(string path) => DevExpress.XtraGrid.GridExport.ToPdf(ReportDocument.Lines(this), path);
        public void ExportToXlsx(string path) => DevExpress.XtraGrid.GridExport.ToXlsx(ReportDocument.Table(this), path);

        void WritePreview()
        {
            var name = ExportOptions.PrintPreview.DefaultFileName;
            if (string.IsNullOrEmpty(name)) name = DisplayName;
            if (string.IsNullOrEmpty(name)) name = Name;
            if (string.IsNullOrEmpty(name)) name = GetType().Name;
            foreach (var bad in System.IO.Path.GetInvalidFileNameChars()) name = name.Replace(bad, '_');
            var file = System.IO.Path.Combine(PreviewDirectory,
                name + "-" + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".txt");
            ReportDocument.Write(this, file);
            Console.WriteLine("Report preview (DevExpress stand-in): " + file);
        }
    }

    // ---- controls ----

    public class XRLabel : XRControl
    {
        public bool Multiline { get; set; }
    }

    public class XRTableCell : XRLabel { }

    public class XRTableRow : XRControl
    {
        protected override XRControlCollection CreateControls() => new XRTableCellCollection(this);
        public XRTableCellCollection Cells => (XRTableCellCollection)Controls;
    }

    public class XRTable : XRControl, ISupportInitialize
    {
        protected override XRControlCollection CreateControls() => new XRTableRowCollection(this);
        public XRTableRowCollection Rows => (XRTableRowCollection)Controls;

        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>A table at the given place with rowCount rows of columnCount cells.</summary>
        public static XRTable CreateTable(RectangleF bounds, int rowCount, int columnCount)
        {
            var table = new XRTable { LocationF = bounds.Location, SizeF = bounds.Size };
            for (int r = 0; r < rowCount; r++)
            {
                var row = new XRTableRow();
                for (int c = 0; c < columnCount; c++) row.Cells.Add(new XRTableCell());
                table.Rows.Add(row);
            }
            return table;
        }
    }

    public class XRPageInfo : XRLabel
    {
        public string Format { get; set; } = "";
        public PageInfo PageInfo { get; set; } = PageInfo.NumberOfTotal;
    }

    public class XRPanel : XRControl { }
    public class XRPageBreak : XRControl { }

    public class XRCheckBox : XRControl
    {
        public bool Checked { get; set; }
    }

    public class XRPictureBox : XRControl
    {
        public Image Image { get; set; }
        public ImageSizeMode Sizing { get; set; }
    }

    public class XRRichText : XRControl
    {
        string _rtf = "";

        /// <summary>The RTF text; plain text is taken as it is.</summary>
        public string Rtf
        {
            get => _rtf;
            set => _rtf = value ?? "";
        }

        /// <summary>The plain text of the RTF; setting it replaces the RTF.</summary>
        public override string Text
        {
            get => RtfText.ToPlainText(_rtf);
            set => _rtf = value ?? "";
        }
    }

    public class XRSubreport : XRControl
    {
        public XtraReport ReportSource { get; set; }
    }

    public class XRChart : XRControl
    {
        public SeriesCollection Series { get; } = new SeriesCollection();
        public Diagram Diagram { get; set; } = new XYDiagram();

        public event CustomDrawAxisLabelEventHandler CustomDrawAxisLabel;
        public event CustomDrawSeriesPointEventHandler CustomDrawSeriesPoint;

        internal void RaiseCustomDrawAxisLabel(CustomDrawAxisLabelEventArgs e) => CustomDrawAxisLabel?.Invoke(this, e);
        internal void RaiseCustomDrawSeriesPoint(CustomDrawSeriesPointEventArgs e) => CustomDrawSeriesPoint?.Invoke(this, e);
    }
}
