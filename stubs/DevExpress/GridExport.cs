// Stand-in for the DevExpress XtraGrid export and print (GridControl.ExportToXlsx/Pdf/Text/Html/Rtf,
// ShowPrintPreview): writes the grid's visible columns and rows as a simple file of the asked
// kind (a one-sheet workbook, a text-only PDF, ';'-separated text, an HTML table, an RTF table) or,
// for the print preview, as aligned text in the reports' preview folder. Written for this stand-in; not DevExpress code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace DevExpress.XtraGrid
{
    internal static class GridExport
    {
        internal class TableData
        {
            public List<string> Headers = new List<string>();
            public List<List<string>> Rows = new List<List<string>>();
            public List<List<object>> Values = new List<List<object>>();
            public List<string> Footer;
        }

        public static void ToText(TableData t, string path)
        {
            string Cell(string s) => s.IndexOfAny(new[] { ';', '"', '\n', '\r' }) >= 0 ? "\"" + s.Replace("\"", "\"\"") + "\"" : s;
            var sb = new StringBuilder();
            sb.AppendLine(string.Join(";", t.Headers.Select(Cell)));
            foreach (var r in t.Rows) sb.AppendLine(string.Join(";", r.Select(Cell)));
            if (t.Footer != null) sb.AppendLine(string.Join(";", t.Footer.Select(Cell)));
            File.WriteAllText(path, sb.ToString(), new UTF8Encoding(true));
        }

        public static void ToHtml(TableData t, string path)
        {
            string E(string s) => WebUtility.HtmlEncode(s).Replace("\n", "<br>");
            var sb = new StringBuilder("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"></head><body>\n<table border=\"1\" cellspacing=\"0\" cellpadding=\"3\">\n");
            sb.Append("<tr>").Append(string.Concat(t.Headers.Select(h => "<th>" + E(h) + "</th>"))).Append("</tr>\n");
            foreach (var r in t.Rows) sb.Append("<tr>").Append(string.Concat(r.Select(c => "<td>" + E(c) + "</td>"))).Append("</tr>\n");
            if (t.Footer != null) sb.Append("<tr>").Append(string.Concat(t.Footer.Select(c => "<td><b>" + E(c) + "</b></td>"))).Append("</tr>\n");
            sb.Append("</table>\n</body></html>\n");
            File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
        }

        public static void ToRtf(TableData t, string path)
        {
            string E(string s)
            {
                var sb = new StringBuilder();
                foreach (char c in s)
                {
                    if (c == '\\' || c == '{' || c == '}') sb.Append('\\').Append(c);
                    else if (c == '\n') sb.Append("\\line ");
                    else if (c == '\r') continue;
                    else if (c > 127) sb.Append("\\u").Append((int)(short)c).Append('?');
                    else sb.Append(c);
                }
                return sb.ToString();
            }
            int n = Math.Max(1, t.Headers.Count);
            int width = 9600 / n;
            string Row(IEnumerable<string> cells, bool bold)
            {
                var sb = new StringBuilder("\\trowd\\trgaph60");
                for (int i = 1; i <= n; i++) sb.Append("\\clbrdrt\\brdrs\\clbrdrl\\brdrs\\clbrdrb\\brdrs\\clbrdrr\\brdrs\\cellx").Append(i * width);
                sb.Append(' ');
                foreach (var c in cells) sb.Append("\\pard\\intbl").Append(bold ? "\\b " : " ").Append(E(c)).Append(bold ? "\\b0" : "").Append("\\cell ");
                return sb.Append("\\row\n").ToString();
            }
            var doc = new StringBuilder("{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0 Arial;}}\\fs18\n");
            doc.Append(Row(t.Headers, true));
            foreach (var r in t.Rows) doc.Append(Row(r, false));
            if (t.Footer != null) doc.Append(Row(t.Footer, true));
            doc.Append("}\n");
            File.WriteAllText(path, doc.ToString(), Encoding.ASCII);
        }

        /// <summary>A one-sheet Office Open XML workbook; numbers and dates are written as numbers.</summary>
        public static void ToXlsx(TableData t, string path)
        {
            string X(string s) => WebUtility.HtmlEncode(new string((s ?? "").Where(c => c == '\t' || c == '\n' || c == '\r' || c >= ' ').ToArray()));
            string Col(int i) { string s = ""; for (i++; i > 0; i = (i - 1) / 26) s = (char)('A' + (i - 1) % 26) + s; return s; }
            var strings = new List<string>();
            string Cell(int r, int c, object value, string text)
            {
                string rf = Col(c) + (r + 1);
                switch (value)
                {
                    case byte _: case short _: case int _: case long _: case float _: case double _: case decimal _:
                        // Numbers get no cell style here, so a column's display format (currency,
                        // decimals, percent) does not reach the sheet as it does in the DevExpress
                        // XLSX export; every date gets the built-in format 22 (date and time),
                        // whatever its display format.
                        return "<c r=\"" + rf + "\"><v>" + Convert.ToString(value, CultureInfo.InvariantCulture) + "</v></c>";
                    case DateTime d:
                        return "<c r=\"" + rf + "\" s=\"1\"><v>" + d.ToOADate().ToString(CultureInfo.InvariantCulture) + "</v></c>";
                    default:
                        // texts go to the shared strings part, as the program's reader (ExcelFiles) reads them
                        strings.Add(text);
                        return "<c r=\"" + rf + "\" t=\"s\"><v>" + (strings.Count - 1) + "</v></c>";
                }
            }
            var sheet = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\n<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>");
            sheet.Append("<row r=\"1\">").Append(string.Concat(t.Headers.Select((h, c) => Cell(0, c, null, h)))).Append("</row>");
            for (int r = 0; r < t.Rows.Count; r++)
            {
                sheet.Append("<row r=\"").Append(r + 2).Append("\">");
                for (int c = 0; c < t.Rows[r].Count; c++) sheet.Append(Cell(r + 1, c, t.Values[r][c], t.Rows[r][c]));
                sheet.Append("</row>");
            }
            if (t.Footer != null)
                sheet.Append("<row r=\"").Append(t.Rows.Count + 2).Append("\">").Append(string.Concat(t.Footer.Select((f, c) => Cell(t.Rows.Count + 1, c, null, f)))).Append("</row>");
            sheet.Append("</sheetData></worksheet>");

            var parts = new Dictionary<string, string>
            {
                ["[Content_Types].xml"] = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\n<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/><Override PartName=\"/xl/styles.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml\"/><Override PartName=\"/xl/sharedStrings.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml\"/></Types>",
                ["_rels/.rels"] = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\n<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>",
                ["xl/workbook.xml"] = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\n<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Sheet1\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>",
                ["xl/_rels/workbook.xml.rels"] = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\n<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/><Relationship Id=\"rId2\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles\" Target=\"styles.xml\"/><Relationship Id=\"rId3\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings\" Target=\"sharedStrings.xml\"/></Relationships>",
                ["xl/styles.xml"] = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\n<styleSheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><fonts count=\"1\"><font><sz val=\"11\"/><name val=\"Calibri\"/></font></fonts><fills count=\"2\"><fill><patternFill patternType=\"none\"/></fill><fill><patternFill patternType=\"gray125\"/></fill></fills><borders count=\"1\"><border/></borders><cellStyleXfs count=\"1\"><xf/></cellStyleXfs><cellXfs count=\"2\"><xf/><xf numFmtId=\"22\" applyNumberFormat=\"1\"/></cellXfs></styleSheet>",
                ["xl/worksheets/sheet1.xml"] = sheet.ToString(),
                ["xl/sharedStrings.xml"] = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\n<sst xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\">" + string.Concat(strings.Select(s => "<si><t xml:space=\"preserve\">" + X(s) + "</t></si>")) + "</sst>",
            };
            if (File.Exists(path)) File.Delete(path);
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
                foreach (var p in parts)
                    using (var w = new StreamWriter(zip.CreateEntry(p.Key).Open(), new UTF8Encoding(false)))
                        w.Write(p.Value);
        }

        /// <summary>A text-only PDF (Helvetica, landscape A4), one line per row.</summary>
        public static void ToPdf(TableData t, string path)
        {
            ToPdf(Lines(t), path);
        }

        /// <summary>A text-only PDF (Courier, landscape A4) of the lines, the font as small as the longest line needs.</summary>
        public static void ToPdf(IList<string> lines, string path)
        {
            int total = Math.Max(1, lines.Select(l => l.Length).DefaultIfEmpty(0).Max());
            double fontSize = Math.Max(4, Math.Min(9, 800.0 / (total * 0.5)));
            int perPage = (int)(540 / (fontSize * 1.2));
            var pages = new List<List<string>>();
            for (int i = 0; i < lines.Count; i += perPage) pages.Add(lines.Skip(i).Take(perPage).ToList());
            if (pages.Count == 0) pages.Add(new List<string>());

            var objects = new List<string>();
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            objects.Add(null); // pages, filled below
            // letters outside Latin-1 (č, ľ, €) get the codes 128-159 under their glyph names
            var extra = lines.SelectMany(l => l).Where(c => c > 255 && GlyphName(c) != null).Distinct().Take(32).ToList();
            objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Courier /Encoding << /BaseEncoding /WinAnsiEncoding /Differences [128 "
                        + string.Join(" ", extra.Select(c => "/" + GlyphName(c))) + "] >> >>");
            var kids = new List<int>();
            foreach (var page in pages)
            {
                var content = new StringBuilder("BT /F1 " + fontSize.ToString("0.##", CultureInfo.InvariantCulture) + " Tf " + (fontSize * 1.2).ToString("0.##", CultureInfo.InvariantCulture) + " TL 30 565 Td\n");
                foreach (var l in page) content.Append('(').Append(PdfText(l, extra)).Append(") Tj T*\n");
                content.Append("ET");
                objects.Add("<< /Length " + Latin1.GetByteCount(content.ToString()) + " >>\nstream\n" + content + "\nendstream");
                int contentId = objects.Count;
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 842 595] /Resources << /Font << /F1 3 0 R >> >> /Contents " + contentId + " 0 R >>");
                kids.Add(objects.Count);
            }
            objects[1] = "<< /Type /Pages /Kids [" + string.Join(" ", kids.Select(k => k + " 0 R")) + "] /Count " + kids.Count + " >>";

            using (var fs = new FileStream(path, FileMode.Create))
            {
                var offsets = new List<long>();
                void W(string s) { var b = Latin1.GetBytes(s); fs.Write(b, 0, b.Length); }
                W("%PDF-1.4\n");
                for (int i = 0; i < objects.Count; i++) { offsets.Add(fs.Position); W((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n"); }
                long xref = fs.Position;
                W("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
                foreach (var o in offsets) W(o.ToString("0000000000") + " 00000 n \n");
                W("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            }
        }

        static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        static string Fit(string s, int width) => s.Length > width ? s.Substring(0, Math.Max(0, width - 1)) + "~" : s.PadRight(width);

        // A letter outside Latin-1 is written with its code among the extra ones; beyond those it loses its accent.
        static string PdfText(string s, List<char> extra)
        {
            var sb = new StringBuilder();
            foreach (char ch in s)
            {
                char c = ch;
                int code = extra.IndexOf(c);
                if (code >= 0) c = (char)(128 + code);
                else if (c > 255)
                {
                    string d = c.ToString().Normalize(NormalizationForm.FormD);
                    c = d.Length > 0 && d[0] < 256 ? d[0] : '?';
                }
                if (c == '(' || c == ')' || c == '\\') sb.Append('\\');
                sb.Append(c);
            }
            return sb.ToString();
        }

        static readonly Dictionary<char, string> Accents = new Dictionary<char, string>
        {
            { '\u0301', "acute" }, { '\u030C', "caron" }, { '\u030A', "ring" }, { '\u030B', "hungarumlaut" }, { '\u0302', "circumflex" },
            { '\u0308', "dieresis" }, { '\u0328', "ogonek" }, { '\u0307', "dotaccent" }, { '\u0306', "breve" }, { '\u0304', "macron" },
        };

        // The Adobe glyph name of a letter with an accent (č: ccaron), of the euro sign, the dash and the Slovak quotes; null for others.
        static string GlyphName(char c)
        {
            switch (c) { case '\u20AC': return "Euro"; case '\u2013': return "endash"; case '\u201E': return "quotedblbase"; case '\u201C': return "quotedblleft"; }
            string d = c.ToString().Normalize(NormalizationForm.FormD);
            return d.Length == 2 && d[0] < 128 && char.IsLetter(d[0]) && Accents.ContainsKey(d[1]) ? d[0] + Accents[d[1]] : null;
        }

        /// <summary>The rows as aligned text lines: headers, a rule, the rows, the footer.</summary>
        static List<string> Lines(TableData t)
        {
            var lines = new List<string>();
            int n = t.Headers.Count;
            var widths = Enumerable.Range(0, n).Select(c => Math.Min(40, Math.Max(t.Headers[c].Length, t.Rows.Select(r => r[c].Length).DefaultIfEmpty(0).Max()))).ToList();
            string Line(IList<string> cells) => string.Join(" | ", cells.Select((s, i) => Fit(s.Replace('\n', ' ').Replace('\r', ' '), widths[i])));
            lines.Add(Line(t.Headers));
            lines.Add(new string('-', Math.Max(1, widths.Sum() + 3 * Math.Max(0, n - 1))));
            lines.AddRange(t.Rows.Select(Line));
            if (t.Footer != null) lines.Add(Line(t.Footer));
            return lines;
        }

        /// <summary>
        /// The print preview: no printer is here, so the rows are written as a text file in the reports'
        /// preview folder (XtraReport.PreviewDirectory), as a report's preview is.
        /// </summary>
        public static void ShowPrintPreview(TableData t, string name)
        {
            var file = Path.Combine(DevExpress.XtraReports.UI.XtraReport.PreviewDirectory,
                (string.IsNullOrEmpty(name) ? "Grid" : name) + "-" + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + ".txt");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllLines(file, Lines(t), new UTF8Encoding(false));
            Console.WriteLine("Grid print preview (DevExpress stand-in): " + file);
        }
    }
}
