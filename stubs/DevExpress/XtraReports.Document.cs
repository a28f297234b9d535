// Stand-in for DevExpress XtraReports: how the stand-in report becomes a document and reads a
// layout. Not DevExpress code.
//
// Document: plain text lines (a PDF or XLSX export writes the same lines). Bands print in the
// order report header, page header, detail (once per row of the report's DataSource: a
// DataTable's DefaultView, a DataSet's table, a list), detail reports, report footer, page
// footer. Controls in a band print top to bottom; a table prints one line per row with its
// cells' texts joined by " | ". Data bindings fill the Text before BeforePrint is raised, so
// handlers see the bound text, GetCurrentRow and GetCurrentColumnValue. A chart prints its
// series' points; a subreport prints its ReportSource. There is one page; PrintOnPage is not
// raised.
//
// Layout: LoadLayout reads a simple XML file (the .repx files under Resources/), for example
//   <Report Landscape="true" PaperKind="A4">
//     <PageHeader><Label Name="labelObdobie" Text="Obdobie" LocationF="0, 0" /></PageHeader>
//     <Detail><Table Name="tableData"><Row><Cell Name="tableCellNazov" /></Row></Table></Detail>
//     <ReportFooter><Subreport Name="xrSubreport1" ReportSourceType="nsX.MyReport" ReportSourceLayout="sub.xml" />
//       <Chart Name="chart1"><Series Name="a" /><Series Name="b" /></Chart></ReportFooter>
//   </Report>
// An element names a control type with or without "XR"/"Band" (Label, XRLabel, Detail,
// DetailBand, DetailReport, Table, Row, Cell, Panel, RichText, PictureBox, CheckBox, PageInfo,
// PageBreak, Subreport, Chart); each attribute sets the public property of that name. A control's
// <Binding DataMember="column" FormatString="{0:0.00}" /> binds its Text (or PropertyName) to a
// column of its report's DataSource. A file that is not such XML (a DevExpress .repx) or is
// missing leaves the report empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using DevExpress.XtraCharts;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraReports.UI
{
    internal static class ReportDocument
    {
        public static string Render(XtraReport report)
        {
            var lines = new List<string>();
            var title = !string.IsNullOrEmpty(report.DisplayName) ? report.DisplayName
                : !string.IsNullOrEmpty(report.Name) ? report.Name : report.GetType().Name;
            // The report becomes one text string that starts with a "=== title ===" line, the
            // title being DisplayName, else Name, else the type name, whereas DevExpress lays the
            // report out as drawn pages and prints no such title line.
            lines.Add("=== " + title + " ===");
            var e = new PrintEventArgs();
            report.RaiseBeforePrint(e);
            if (!e.Cancel) RenderReport(report, lines);
            return string.Join(Environment.NewLine, lines) + Environment.NewLine;
        }

        /// <summary>Writes the report's pages (creating the document first if needed) as UTF-8 text.</summary>
        public static void Write(XtraReport report, string path)
        {
            var full = Path.GetFullPath(path);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            File.WriteAllText(full, string.Join(Environment.NewLine, Lines(report)) + Environment.NewLine, new UTF8Encoding(false));
        }

        /// <summary>The lines of the report's pages, an empty line between two pages.</summary>
        public static List<string> Lines(XtraReport report)
        {
            if (report.Pages.Count == 0) report.CreateDocument();
            var lines = new List<string>();
            for (int i = 0; i < report.Pages.Count; i++)
            {
                if (i > 0) lines.Add("");
                lines.AddRange(report.Pages[i].Text.TrimEnd('\r', '\n').Split(new[] { Environment.NewLine }, StringSplitOptions.None));
            }
            return lines;
        }

        /// <summary>The lines as a sheet: the first line as its header, the cells of a table row in columns.</summary>
        public static DevExpress.XtraGrid.GridExport.TableData Table(XtraReport report)
        {
            var lines = Lines(report);
            // DevExpress's XLSX export places each control in the sheet by its position. Here the
            // title line becomes the only header, and each later line is cut at " | " into cells.
            // A blank line therefore gives a row with one empty cell, and a cell text that itself
            // holds " | " spreads over two columns.
            var t = new DevExpress.XtraGrid.GridExport.TableData { Headers = { lines[0] } };
            foreach (var line in lines.Skip(1))
            {
                var cells = line.Split(new[] { " | " }, StringSplitOptions.None).ToList();
                t.Rows.Add(cells);
                t.Values.Add(cells.Cast<object>().ToList());
            }
            return t;
        }

        static int BandOrder(Band b)
        {
            if (b is ReportHeaderBand) return 0;
            if (b is PageHeaderBand) return 1;
            if (b is DetailBand) return 3;
            if (b is XtraReportBase) return 4;
            if (b is ReportFooterBand) return 5;
            if (b is PageFooterBand) return 6;
            return 2;
        }

        static void RenderReport(XtraReportBase report, List<string> lines)
        {
            var savedList = report.PrintList;
            var savedIndex = report.PrintRowIndex;
            var rows = report.GetRows();
            report.PrintList = rows;
            report.PrintRowIndex = 0;
            try
            {
                var bands = report.Bands.Cast<Band>().OrderBy(BandOrder).ToList();

                foreach (var band in bands.Where(b => BandOrder(b) < 3)) RenderBand(band, lines, true);

                var details = bands.Where(b => BandOrder(b) == 3).ToList();
                int count = details.Count == 0 ? 0 : rows?.Count ?? 1;
                for (int i = 0; i < count; i++)
                {
                    report.PrintRowIndex = i;
                    foreach (var d in details) RenderBand(d, lines, i == 0);
                }

                foreach (var band in bands.Where(b => BandOrder(b) > 3)) RenderBand(band, lines, true);
            }
            finally
            {
                report.PrintList = savedList;
                report.PrintRowIndex = savedIndex;
            }
        }

        static IEnumerable<XRControl> InReadingOrder(XRControlCollection controls) =>
            controls.Cast<XRControl>().OrderBy(c => c.LocationF.Y).ThenBy(c => c.LocationF.X).ToList();

        static void RenderBand(Band band, List<string> lines, bool withHeading)
        {
            if (!Prepare(band)) return;
            var part = new List<string>();
            if (band is XtraReportBase nested) RenderReport(nested, part);
            else foreach (var c in InReadingOrder(band.Controls)) RenderControl(c, part);
            if (part.Count == 0) return;
            // A bracketed line such as "[Detail detail1]" names each band that printed something,
            // using the type name without "Band" and then the band's Name. Detail bands get it
            // only before the first row. DevExpress prints no such lines.
            if (withHeading)
            {
                var kind = band.GetType().Name;
                if (kind.EndsWith("Band")) kind = kind.Substring(0, kind.Length - 4);
                lines.Add("[" + kind + (string.IsNullOrEmpty(band.Name) ? "" : " " + band.Name) + "]");
            }
            lines.AddRange(part);
        }

        static void RenderControl(XRControl c, List<string> lines)
        {
            if (!Prepare(c)) return;
            switch (c)
            {
                case XtraReportBase nested:
                    RenderReport(nested, lines);
                    return;
                case XRTable table:
                    foreach (XRTableRow row in table.Rows)
                        if (Prepare(row)) RenderRow(row, lines);
                    return;
                case XRTableRow row:
                    RenderRow(row, lines);
                    return;
                case XRSubreport sub:
                    if (sub.ReportSource != null)
                    {
                        var e = new PrintEventArgs();
                        sub.ReportSource.RaiseBeforePrint(e);
                        if (!e.Cancel) RenderReport(sub.ReportSource, lines);
                    }
                    return;
                case XRChart chart:
                    RenderChart(chart, lines);
                    return;
                case XRPageBreak _:
                    // DevExpress starts a new page at a page break. Here the document has one
                    // page, so a break only adds an empty line.
                    lines.Add("");
                    return;
            }
            var text = TextOf(c);
            if (text.Length > 0) lines.Add(text);
            foreach (var child in InReadingOrder(c.Controls)) RenderControl(child, lines);
        }

        static void RenderRow(XRTableRow row, List<string> lines)
        {
            var texts = new List<string>();
            foreach (XRControl cell in row.Cells)
            {
                if (!Prepare(cell)) continue;
                var parts = new List<string> { TextOf(cell) };
                foreach (var child in InReadingOrder(cell.Controls)) RenderControl(child, parts);
                texts.Add(OneLine(string.Join(" ", parts.Where(p => p.Length > 0))));
            }
            if (texts.Any(t => t.Length > 0)) lines.Add(string.Join(" | ", texts));
        }

        static string OneLine(string s) => (s ?? "").Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');

        /// <summary>Fills bound properties, raises BeforePrint; false when the control is not to print.</summary>
        static bool Prepare(XRControl c)
        {
            if (!c.Visible) return false;
            foreach (XRBinding b in c.DataBindings)
            {
                var value = BoundValue(b, c);
                if (b.PropertyName == "Text") c.Text = FormatValue(b.FormatString, value);
                else
                {
                    var p = c.GetType().GetProperty(b.PropertyName);
                    if (p != null && p.CanWrite)
                        try { p.SetValue(c, value is DBNull ? null : Convert.ChangeType(value, p.PropertyType)); }
                        catch (Exception ex) when (ex is InvalidCastException || ex is FormatException) { }
                }
            }
            var e = new PrintEventArgs();
            c.RaiseBeforePrint(e);
            return !e.Cancel && c.Visible;
        }

        static string TextOf(XRControl c)
        {
            switch (c)
            {
                case XRPageInfo info:
                    // The page number and count are always 1 and 1 here, unlike DevExpress, which
                    // fills in the real page number and page count. With no Format, NumberOfTotal
                    // prints "1 / 1". A Format that string.Format rejects is printed as it stands.
                    if (info.PageInfo == PageInfo.NumberOfTotal) return PageText(info.Format, "{0} / {1}");
                    if (info.PageInfo == PageInfo.Number) return PageText(info.Format, "{0}");
                    return info.Text ?? "";
                case XRCheckBox box:
                    // DevExpress draws a check mark. Here the box prints as "[x]" or "[ ]",
                    // followed by a space and its Text when that Text is not empty.
                    return (box.Checked ? "[x]" : "[ ]") + (string.IsNullOrEmpty(box.Text) ? "" : " " + box.Text);
                case XRPictureBox picture:
                    // DevExpress draws the image. Here only its size prints, for example "[image
                    // 120x40]", and a box with no image prints nothing.
                    return picture.Image != null ? "[image " + picture.Image.Width + "x" + picture.Image.Height + "]" : "";
                default:
                    return c.Text ?? "";
            }
        }

        static string PageText(string format, string fallback)
        {
            try { return string.Format(string.IsNullOrEmpty(format) ? fallback : format, 1, 1); }
            catch (FormatException) { return format; }
        }

        internal static string FormatValue(string format, object value)
        {
            if (value == null || value is DBNull) return "";
            if (string.IsNullOrEmpty(format)) return Convert.ToString(value, CultureInfo.CurrentCulture);
            try
            {
                if (format.Contains("{")) return string.Format(format, value);
                return value is IFormattable f ? f.ToString(format, null) : value.ToString();
            }
            catch (FormatException) { return Convert.ToString(value, CultureInfo.CurrentCulture); }
        }

        static object BoundValue(XRBinding b, XRControl c)
        {
            var report = c.Report;
            object row = null;
            if (report != null && (b.DataSource == null || SameSource(b.DataSource, report.DataSource)))
                row = report.GetCurrentRow();
            if (row == null && b.DataSource != null)
            {
                var own = XtraReportBase.RowsOf(b.DataSource, "");
                int index = report?.PrintRowIndex ?? 0;
                if (own != null && own.Count > 0) row = own[index >= 0 && index < own.Count ? index : 0];
            }
            return ColumnValue(row, b.DataMember);
        }

        static bool SameSource(object a, object b)
        {
            if (a == null || b == null) return false;
            if (ReferenceEquals(a, b)) return true;
            var ta = a as DataTable ?? (a as DataView)?.Table;
            var tb = b as DataTable ?? (b as DataView)?.Table;
            return ta != null && ta == tb;
        }

        /// <summary>The value of a column (or "Table.Column") in a DataRowView, DataRow or object.</summary>
        internal static object ColumnValue(object row, string member)
        {
            if (row == null || string.IsNullOrEmpty(member)) return null;
            var dot = member.LastIndexOf('.');
            var shortName = dot >= 0 ? member.Substring(dot + 1) : member;
            var dataRow = (row as DataRowView)?.Row ?? row as DataRow;
            if (dataRow != null)
            {
                var columns = dataRow.Table.Columns;
                if (columns.Contains(member)) return dataRow[member];
                return columns.Contains(shortName) ? dataRow[shortName] : null;
            }
            var props = TypeDescriptor.GetProperties(row);
            var p = props.Find(member, true) ?? props.Find(shortName, true);
            return p?.GetValue(row);
        }

        // ---- charts ----

        static void RenderChart(XRChart chart, List<string> lines)
        {
            var axis = (chart.Diagram as XYDiagram)?.AxisX;
            foreach (Series series in chart.Series)
            {
                var points = ChartPoints(series, axis);
                if (points.Count == 0) continue;
                lines.Add((string.IsNullOrEmpty(chart.Name) ? "Chart" : chart.Name) + " / " + series.Name + ":");
                foreach (var point in points)
                {
                    var label = new AxisLabelItem(axis, point.Argument, ArgumentText(point.Argument, axis));
                    // Custom drawing only changes looks here; a failing handler keeps the plain label.
                    try { chart.RaiseCustomDrawAxisLabel(new CustomDrawAxisLabelEventArgs(label)); }
                    catch (Exception) { label.Text = ArgumentText(point.Argument, axis); }
                    try { chart.RaiseCustomDrawSeriesPoint(new CustomDrawSeriesPointEventArgs(series, point, new BarDrawOptions())); }
                    catch (Exception) { }
                    // DevExpress draws the chart. Here each point prints as a line such as "
                    // 1.5.2024: 12.00; 3.50": the label text, possibly changed by a
                    // CustomDrawAxisLabel handler, then every value in the N2 format of the
                    // current culture.
                    lines.Add("  " + label.Text + ": " + string.Join("; ", point.Values.Select(v => v.ToString("N2", CultureInfo.CurrentCulture))));
                }
            }
        }

        static List<SeriesPoint> ChartPoints(Series series, AxisBase axis)
        {
            var points = new List<SeriesPoint>();
            var rows = XtraReportBase.RowsOf(series.DataSource, "");
            if (rows == null) return points;
            foreach (var row in rows)
            {
                var argument = ColumnValue(row, series.ArgumentDataMember);
                if (argument is DBNull) argument = null;
                if (argument is DateTime date && axis != null) argument = Truncate(date, axis.DateTimeMeasureUnit);
                var values = series.ValueDataMembers.Select(m => ToDouble(ColumnValue(row, m))).ToArray();
                points.Add(new SeriesPoint(argument, values));
            }
            if (points.All(p => p.Argument is DateTime)) points = points.OrderBy(p => (DateTime)p.Argument).ToList();
            var function = series.SummaryFunction ?? "";
            var open = function.IndexOf('(');
            if (open <= 0) return points;
            var name = function.Substring(0, open).Trim().ToUpperInvariant();
            return points.GroupBy(p => p.Argument).Select(g =>
            {
                int n = g.First().Values.Length;
                var values = new double[n];
                for (int i = 0; i < n; i++)
                {
                    var column = g.Select(p => i < p.Values.Length ? p.Values[i] : 0).ToList();
                    values[i] = name == "COUNT" ? column.Count
                        : name == "AVG" || name == "AVERAGE" ? column.Average()
                        : name == "MIN" ? column.Min()
                        : name == "MAX" ? column.Max()
                        : column.Sum();
                }
                return new SeriesPoint(g.Key, values);
            }).ToList();
        }

        static DateTime Truncate(DateTime d, DateTimeMeasurementUnit unit)
        {
            switch (unit)
            {
                case DateTimeMeasurementUnit.Year: return new DateTime(d.Year, 1, 1);
                case DateTimeMeasurementUnit.Quarter: return new DateTime(d.Year, (d.Month - 1) / 3 * 3 + 1, 1);
                case DateTimeMeasurementUnit.Month: return new DateTime(d.Year, d.Month, 1);
                case DateTimeMeasurementUnit.Week:
                    var first = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
                    return d.Date.AddDays(-((7 + (d.DayOfWeek - first)) % 7));
                case DateTimeMeasurementUnit.Day: return d.Date;
                default: return d;
            }
        }

        static string ArgumentText(object argument, AxisBase axis)
        {
            if (!(argument is DateTime d)) return Convert.ToString(argument, CultureInfo.CurrentCulture) ?? "";
            switch (axis?.DateTimeOptions.Format ?? DateTimeFormat.ShortDate)
            {
                case DateTimeFormat.LongDate: return d.ToString("D");
                case DateTimeFormat.MonthAndYear: return d.ToString("Y");
                case DateTimeFormat.MonthAndDay: return d.ToString("M");
                case DateTimeFormat.General: return d.ToString("G");
                default: return d.ToString("d");
            }
        }

        static double ToDouble(object value)
        {
            if (value == null || value is DBNull) return 0;
            try { return Convert.ToDouble(value, CultureInfo.CurrentCulture); }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException) { return 0; }
        }
    }

    internal static class ReportLayout
    {
        public static void Load(XtraReport report, string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) return;
            var path = File.Exists(fileName) ? fileName : fileName.Replace('\\', Path.DirectorySeparatorChar);
            if (!File.Exists(path)) return;
            var doc = new XmlDocument();
            try { doc.Load(path); }
            catch (XmlException) { return; }
            var dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Apply(report, doc.DocumentElement, dir);
            AddChildren(report, doc.DocumentElement, dir);
        }

        static void AddChildren(XRControl parent, XmlElement element, string dir)
        {
            foreach (XmlNode node in element.ChildNodes)
            {
                if (!(node is XmlElement child)) continue;
                if (parent is XRChart chart && child.LocalName == "Series")
                {
                    var series = new Series();
                    Apply(series, child, dir);
                    chart.Series.Add(series);
                    continue;
                }
                if (child.LocalName == "Binding")
                {
                    var property = child.GetAttribute("PropertyName");
                    parent.DataBindings.Add(new XRBinding(property.Length > 0 ? property : "Text", null, child.GetAttribute("DataMember"), child.GetAttribute("FormatString")));
                    continue;
                }
                var type = ControlType(child.LocalName);
                if (type == null) continue;
                var control = (XRControl)Activator.CreateInstance(type);
                if (parent is XtraReportBase && !(control is Band)) continue;
                Apply(control, child, dir);
                parent.Controls.Add(control);
                AddChildren(control, child, dir);
            }
        }

        static Type ControlType(string name)
        {
            foreach (var candidate in new[] { name, "XR" + name, name + "Band", "XRTable" + name })
            {
                var t = typeof(XRControl).Assembly.GetType("DevExpress.XtraReports.UI." + candidate, false, true);
                if (t != null && typeof(XRControl).IsAssignableFrom(t) && !t.IsAbstract) return t;
            }
            return null;
        }

        static void Apply(object target, XmlElement element, string dir)
        {
            if (target is XRSubreport sub)
            {
                var typeName = element.GetAttribute("ReportSourceType");
                if (typeName.Length > 0) sub.ReportSource = CreateReport(typeName);
                var layout = element.GetAttribute("ReportSourceLayout");
                if (layout.Length > 0) (sub.ReportSource ?? (sub.ReportSource = new XtraReport())).LoadLayout(Path.Combine(dir, layout));
            }
            foreach (XmlAttribute a in element.Attributes)
            {
                var p = target.GetType().GetProperty(a.LocalName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (p == null || !p.CanWrite || p.GetIndexParameters().Length > 0) continue;
                p.SetValue(target, ConvertText(a.Value, p.PropertyType));
            }
        }

        static object ConvertText(string text, Type type)
        {
            if (type == typeof(string) || type == typeof(object)) return text;
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (type == typeof(Color)) return ColorTranslator.FromHtml(text);
            var numbers = text.Split(',').Select(s => s.Trim()).ToArray();
            float F(int i) => float.Parse(numbers[i], CultureInfo.InvariantCulture);
            if (type == typeof(PointF)) return new PointF(F(0), F(1));
            if (type == typeof(SizeF)) return new SizeF(F(0), F(1));
            if (type == typeof(PaddingInfo)) return new PaddingInfo((int)F(0), (int)F(1), (int)F(2), (int)F(3));
            if (type == typeof(Margins)) return new Margins((int)F(0), (int)F(1), (int)F(2), (int)F(3));
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }

        static XtraReport CreateReport(string typeName)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                var t = types.FirstOrDefault(x => (x.FullName == typeName || x.Name == typeName) && typeof(XtraReport).IsAssignableFrom(x) && !x.IsAbstract);
                if (t != null) return (XtraReport)Activator.CreateInstance(t);
            }
            return new XtraReport();
        }
    }

    /// <summary>Plain text of RTF: text runs, \par and \line as new lines, \tab and \cell as tabs, \'hh in the document's code page, \uN.</summary>
    internal static class RtfText
    {
        static readonly HashSet<string> Hidden = new HashSet<string>
        {
            "fonttbl", "colortbl", "stylesheet", "info", "pict", "object", "header", "footer", "headerl", "headerr",
            "footerl", "footerr", "listtable", "listoverridetable", "rsidtbl", "generator", "themedata",
            "colorschememapping", "latentstyles", "datastore", "xmlnstbl", "fldinst", "filetbl", "revtbl"
        };

        static Encoding GetEncoding(int codePage)
        {
            try { return Encoding.GetEncoding(codePage); }
            catch (Exception ex) when (ex is ArgumentException || ex is NotSupportedException) { return Encoding.GetEncoding(28591); }
        }

        public static string ToPlainText(string rtf)
        {
            if (string.IsNullOrEmpty(rtf) || !rtf.TrimStart().StartsWith("{\\rtf", StringComparison.Ordinal)) return rtf ?? "";
            var text = new StringBuilder();
            var bytes = new List<byte>();
            var groups = new Stack<Tuple<bool, int>>();
            bool hidden = false;
            int uc = 1, toSkip = 0, i = 0, n = rtf.Length;
            var encoding = GetEncoding(1252);

            void Flush()
            {
                if (bytes.Count == 0) return;
                text.Append(encoding.GetString(bytes.ToArray()));
                bytes.Clear();
            }
            void Emit(string s)
            {
                if (toSkip > 0) { toSkip--; return; }
                if (hidden) return;
                Flush();
                text.Append(s);
            }

            while (i < n)
            {
                char ch = rtf[i];
                if (ch == '{') { Flush(); groups.Push(Tuple.Create(hidden, uc)); i++; continue; }
                if (ch == '}')
                {
                    Flush();
                    if (groups.Count > 0) { var g = groups.Pop(); hidden = g.Item1; uc = g.Item2; }
                    i++;
                    continue;
                }
                if (ch == '\r' || ch == '\n') { i++; continue; }
                if (ch != '\\') { Emit(ch.ToString()); i++; continue; }

                if (++i >= n) break;
                ch = rtf[i];
                if (ch == '\'')
                {
                    var hex = rtf.Substring(i + 1, Math.Min(2, n - i - 1));
                    i += 1 + hex.Length;
                    if (toSkip > 0) { toSkip--; continue; }
                    if (!hidden && byte.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var b)) bytes.Add(b);
                    continue;
                }
                if (!char.IsLetter(ch))
                {
                    i++;
                    if (ch == '*') hidden = true;
                    else if (ch == '\\' || ch == '{' || ch == '}') Emit(ch.ToString());
                    else if (ch == '~') Emit(" ");
                    else if (ch == '_') Emit("-");
                    else if (ch == '\r' || ch == '\n') Emit(Environment.NewLine);
                    continue;
                }
                int start = i;
                while (i < n && char.IsLetter(rtf[i])) i++;
                var word = rtf.Substring(start, i - start);
                int? param = null;
                if (i < n && (rtf[i] == '-' || char.IsDigit(rtf[i])))
                {
                    int p = i++;
                    while (i < n && char.IsDigit(rtf[i])) i++;
                    if (int.TryParse(rtf.Substring(p, i - p), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var v)) param = v;
                }
                if (i < n && rtf[i] == ' ') i++;
                switch (word)
                {
                    case "par": case "line": case "row": case "sect": case "page": Emit(Environment.NewLine); break;
                    case "tab": case "cell": Emit("\t"); break;
                    case "u":
                        if (param.HasValue) { Emit(((char)(param.Value < 0 ? param.Value + 65536 : param.Value)).ToString()); toSkip = uc; }
                        break;
                    case "uc": uc = param ?? 1; break;
                    case "ansicpg": if (param.HasValue) { Flush(); encoding = GetEncoding(param.Value); } break;
                    case "emdash": Emit("\u2014"); break;
                    case "endash": Emit("\u2013"); break;
                    case "bullet": Emit("\u2022"); break;
                    case "lquote": Emit("\u2018"); break;
                    case "rquote": Emit("\u2019"); break;
                    case "ldblquote": Emit("\u201C"); break;
                    case "rdblquote": Emit("\u201D"); break;
                    default: if (Hidden.Contains(word)) hidden = true; break;
                }
            }
            Flush();
            return text.ToString().TrimEnd('\r', '\n');
        }
    }
}
