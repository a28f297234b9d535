/*
 * Builds a printable summary of one customer's orders for a date range. It loads flat rows from
 * FenteLin_GetSumarZakaznikaTable, each with a store, a product, a count and a price. It pivots
 * them into a DataTable with one row per product and a count/price column pair per store. When
 * there is more than one store, a combined pair is inserted after the product name column. It then
 * rebuilds the report's three tables from that column layout: a two-row header naming the stores,
 * a detail row bound to the pivot table, and a totals row filled from a separate accumulator row.
 * If the query returns nothing, the tables are hidden and only a message is printed.
 */
namespace nsMetaApp
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Linq;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Drawing.Printing;

    using nsCommon;
    using nsInterfaces;
    using Npgsql;

    using DevExpress.XtraPrinting;
    using DevExpress.XtraReports.UI;
    using DevExpress.XtraGrid;

    public partial class FormMeta : FormBasicMeta, IMetaForm, IForm
    {
        /// <summary>
        /// Expects the report to contain the controls labelObdobie, tableHeader, tableTovar and
        /// tableSumar. startDate and endDate are passed to the query and printed exactly as given.
        /// Only the detail cells are data-bound; the header and totals cells get fixed text.
        /// </summary>
        private void HomeBakery_ExportSumarZakaznikaFillReport(XtraReport report, int zakaznikId, string startDate, string endDate)
        {
            int i = 0;
            int j = 0; // slúži na striedanie farby riadkov tabuľky
            int width = 75; // v užívateľskom rozhraní sa nahádzu šírka na danom zariadení, ale my potrebujeme vždy pevnú šírku
            int tableWidth = -1;
            bool muchKiosks = false; // či ide o sumár za viacero prevádzok
            DataRow dataRow = null;
            DataRow row = null;
            Tuple<int, int> key = null;
            DataTable dataSumarzakaznika = null;
            string prevadzkaNazov = string.Empty;
            HashSet<int> tovarIDs = new HashSet<int>();
            DataTable dataSumar = null;
            HashSet<int> prevadzkaIDs = new HashSet<int>();
            PaddingInfo padding = new PaddingInfo(4, 0, 0, 0);
            XRLabel labelObdobie = report.FindControl("labelObdobie", true) as XRLabel;
            string zakaznikNazov = string.Empty;
            // Columns are coloured in pairs: index (j / 2) % 9 gives j=0,1 white, j=2,3 grey, and
            // so on, wrapping after the ninth colour, so a count and its price share a colour.
            Color[] rowColors = { Color.White, Color.FromArgb(217, 217, 217), Color.FromArgb(189, 215, 238), Color.FromArgb(255, 230, 153), Color.FromArgb(198, 224, 180), Color.FromArgb(250, 160, 160), Color.FromArgb(235, 187, 237), Color.FromArgb(242, 242, 242), Color.FromArgb(192, 240, 235) };
            var dataSumarZakaznikov = new Dictionary<Tuple<int, int>, DataRow>();

            // Each row must carry prevadzka_id, tovar_id, pocet, cena, nazov_tovaru, nazov and
            // zakaznik, since all of them are read below.
            dataSumarzakaznika = FenteLin_GetSumarZakaznikaTable(zakaznikId, startDate, endDate);

            if (dataSumarzakaznika.Rows.Count == 0)
            {
                // Prispôsobenie Report-u pre tento výpis
                XRTable table = report.FindControl("tableHeader", true) as XRTable;
                if (table != null) { table.Visible = false; }

                table = report.FindControl("tableTovar", true) as XRTable;
                if (table != null) { table.Visible = false; }

                table = report.FindControl("tableSumar", true) as XRTable;
                if (table != null) { table.Visible = false; }

                // In both branches labelObdobie is used without a null check.
                labelObdobie.Font = new Font(report.Font.Name, 13, FontStyle.Regular, GraphicsUnit.Pixel);
                labelObdobie.Text = "Pre obdobie od " + startDate + " do " + endDate + " sa pre vybraného zákazníka nenašli žiadne objednávky.";
                
                return;
            }

            // The customer name comes from the first row only.
            zakaznikNazov = ConvertValue.ToStringDealWithDbNull(dataSumarzakaznika.Rows[0]["zakaznik"]);

            // naplním dictionary dátami z DB
            foreach(DataRow dataRowT in dataSumarzakaznika.Rows)
            {
                // Each row is keyed by (store, product). If a later row has the same pair, it
                // replaces the earlier one instead of being added to it.
                key = new Tuple<int, int>(int.Parse(dataRowT["prevadzka_id"].ToString()), int.Parse(dataRowT["tovar_id"].ToString()));
                if (dataSumarZakaznikov.ContainsKey(key)) { dataSumarZakaznikov[key] = dataRowT; }
                else { dataSumarZakaznikov.Add(key, dataRowT); }

                if (!tovarIDs.Contains(int.Parse(dataRowT["tovar_id"].ToString()))) { tovarIDs.Add(int.Parse(dataRowT["tovar_id"].ToString())); }
                if (!prevadzkaIDs.Contains(int.Parse(dataRowT["prevadzka_id"].ToString()))) { prevadzkaIDs.Add(int.Parse(dataRowT["prevadzka_id"].ToString())); }
            }
            // Rebuilds the store set from the stores sorted by summed cena, highest first. The
            // column, header and lookup loops below all enumerate this same set, so the store
            // order stays aligned across them.
            prevadzkaIDs = new HashSet<int>(prevadzkaIDs.OrderByDescending(x => dataSumarZakaznikov.Where(y => y.Key.Item1 == x).Sum(z => ConvertValue.ToDouble(z.Value["cena"]))));

            muchKiosks = prevadzkaIDs.Count > 1; // ak je prosto viac prevádzok do tabuľky pridám ešte celkový sumár prevádzok

            // Layout: column 0 is the product name, 1–2 are the combined count and price when
            // muchKiosks is set, then one pair per store suffixed 0, 1, 2… in set order. For
            // example, 2 stores give 7 columns.
            dataSumar = new DataTable();
            dataSumar.Columns.Add(new DataColumn() { DataType = typeof(string), ColumnName = "tableCellNazovSum", Caption = "Názov" });
            if (muchKiosks)
            {
                dataSumar.Columns.Add(new DataColumn() { DataType = typeof(double), ColumnName = "tableCellPocetSum", Caption = "Počet" });
                dataSumar.Columns.Add(new DataColumn() { DataType = typeof(double), ColumnName = "tableCellCenaSum", Caption = "Cena" });
            }
            
            foreach (int prevadzkaId in prevadzkaIDs)
            {
                 dataSumar.Columns.Add(new DataColumn() { DataType = typeof(double), ColumnName = "tableCellPocet" + i, Caption = "Počet" });
                 dataSumar.Columns.Add(new DataColumn() { DataType = typeof(double), ColumnName = "tableCellCena" + i, Caption = "Cena" });
                 i++;
            }

            dataRow = dataSumar.NewRow();
            foreach (int tovarId in tovarIDs)
            {
                row = dataSumar.NewRow();
                bool someData = false; // či existuje niekde hodnota, je kompletné NULL tak tento riadok preskoč
                
                // Points i at the first store's count column: index 3 after the name and combined
                // pair, or 1 without them.
                i = muchKiosks ? 3 : 1;
                foreach (int prevadzkaId in prevadzkaIDs)
                {
                    key = new Tuple<int, int>(prevadzkaId, tovarId);
                    if (dataSumarZakaznikov.ContainsKey(key))
                    {
                        someData = true;
                        row[i] = ConvertValue.ToDouble(dataSumarZakaznikov[key]["pocet"]);
                        // Adds this store's count to its column total. The same is then done for
                        // price, with i moving on by one after each.
                        dataRow[i] = ConvertValue.ToDouble(dataRow[i]) + (double)row[i]; i++;
                        row[i] = ConvertValue.ToDouble(dataSumarZakaznikov[key]["cena"]);
                        dataRow[i] = ConvertValue.ToDouble(dataRow[i]) + (double)row[i]; i++;
                        // The name is taken from whichever store has the product; a product with
                        // no matching entry gets no name and is dropped below.
                        row[0] = dataSumarZakaznikov[key]["nazov_tovaru"];
                        if (muchKiosks)
                        {
                            // Combined count and price of this product over all stores, e.g.
                            // counts 4 and 6 give 10.
                            row[1] = ConvertValue.ToDouble(row[1]) + ConvertValue.ToDouble(dataSumarZakaznikov[key]["pocet"]);
                            row[2] = ConvertValue.ToDouble(row[2]) + ConvertValue.ToDouble(dataSumarZakaznikov[key]["cena"]);
                        }
                    }
                    else
                    {
                        // If a store lacks the product, both of its cells stay empty and i still
                        // moves on by two, keeping the later stores in their columns.
                        row[i++] = DBNull.Value;
                        row[i++] = DBNull.Value;
                    }
                }

                if (muchKiosks)
                {
                    // The combined totals are added once per product after its row is complete.
                    // This happens even for a row that is then skipped.
                    dataRow[1] = ConvertValue.ToDouble(dataRow[1]) + ConvertValue.ToDouble(row[1]);
                    dataRow[2] = ConvertValue.ToDouble(dataRow[2]) + ConvertValue.ToDouble(row[2]);
                }

                if (someData) { dataSumar.Rows.Add(row); } // ak je v riadku niečo pridaj ho
            }
            
            report.Font = new Font(this.Font.Name, 9, FontStyle.Regular, GraphicsUnit.Pixel);
            // Every column gets a fixed 75 units: 7 columns give 525, and the page adds 100 for
            // the two 50-unit margins.
            tableWidth = dataSumar.Columns.Count * width;
            report.PaperKind = PaperKind.Custom;
            report.PageWidth = tableWidth + 100;
            report.Margins.Left = 50;
            report.Margins.Right = 50;

            XRTable tableTovar = report.FindControl("tableTovar", true) as XRTable;
            tableTovar.BeginInit();
            // Removes the template cells and creates one cell per DataColumn. Each cell is named
            // after its column, and that name is also the binding member.
            tableTovar.Rows.FirstRow.Cells.Clear();
            foreach (DataColumn datacolumn in dataSumar.Columns)
            {
                var cell = new XRTableCell();
                cell.Name = datacolumn.ColumnName;
                cell.TextAlignment = datacolumn.DataType.Equals(typeof(string)) ? TextAlignment.MiddleLeft : TextAlignment.MiddleCenter;
                // The name column is always grey and does not advance j, so with muchKiosks the
                // combined pair takes the first colour and the stores follow.
                cell.BackColor = cell.Name.Contains("NazovSum") ? Color.FromArgb(242, 242, 242) : rowColors[(j++ / 2) % rowColors.Length];
                cell.Font = cell.Name.Contains("NazovSum") ? new Font(report.Font, FontStyle.Bold) : report.Font;
                cell.Padding = padding;
                // "tableCellCena" matches both the per-store price columns and tableCellCenaSum,
                // so every price gets the euro format; counts get no format.
                var binding = new XRBinding("Text", dataSumar, cell.Name, cell.Name.Contains("tableCellCena") ? "{0:#,#0.00 €}" : "");
                cell.DataBindings.Add(binding);
                tableTovar.Rows.FirstRow.Cells.Add(cell);
            }
            // Binding the report to the pivot table makes the detail row repeat once per product
            // row.
            report.DataSource = dataSumar;
            tableTovar.Borders = BorderSide.All;

            XRTable table2 = report.FindControl("tableHeader", true) as XRTable;
            table2.BeginInit();
            table2.Font = new Font(report.Font, FontStyle.Bold);
            table2.Rows.FirstRow.Cells.Clear();
            // j restarts at 0 with the same pairing, so each header pair matches the colour of its
            // data columns.
            j = 0;
            // Top header row: an empty cell over the name column, then per pair a labelled cell
            // and an empty cell whose right border closes the pair, so the two look like one
            // heading.
            table2.Rows.FirstRow.Cells.Add(new XRTableCell() { Text = string.Empty, Borders = BorderSide.All, BackColor = Color.FromArgb(242, 242, 242) });
            if (muchKiosks)
            {
                table2.Rows.FirstRow.Cells.Add(new XRTableCell() { Text = "Spolu", TextAlignment = TextAlignment.MiddleCenter, Borders = BorderSide.Top | BorderSide.Bottom, BackColor = rowColors[(j++ / 2) % rowColors.Length] });
                table2.Rows.FirstRow.Cells.Add(new XRTableCell() { Text = string.Empty, Borders = BorderSide.Top | BorderSide.Right | BorderSide.Bottom, BackColor = rowColors[(j++ / 2) % rowColors.Length] });
            }
            foreach (int prevadzakId in prevadzkaIDs)
            {
                // The store name is read from the "nazov" column of the first entry for that
                // store.
                prevadzkaNazov = dataSumarZakaznikov.Where(x => x.Key.Item1 == prevadzakId).Select(y => y.Value["nazov"]).First().ToString();
                table2.Rows.FirstRow.Cells.Add(new XRTableCell() { Text = prevadzkaNazov, TextAlignment = TextAlignment.MiddleCenter, Borders = BorderSide.Top | BorderSide.Bottom, BackColor = rowColors[(j++ / 2) % rowColors.Length] });
                table2.Rows.FirstRow.Cells.Add(new XRTableCell() { Text = string.Empty, Borders = BorderSide.Top | BorderSide.Right | BorderSide.Bottom, BackColor = rowColors[(j++ / 2) % rowColors.Length] });
            }

            // The second header row labels every column, in the same order and colours as the
            // pivot columns.
            XRTableRow row2 = new XRTableRow();
            j = 0;

            row2.Cells.Add(new XRTableCell() { Text = "Tovar", TextAlignment = TextAlignment.MiddleCenter, BackColor = Color.FromArgb(242, 242, 242) });
            if (muchKiosks)
            {
                row2.Cells.Add(new XRTableCell() { Text = "Počet", TextAlignment = TextAlignment.MiddleCenter, BackColor = rowColors[(j++ / 2) % rowColors.Length] });
                row2.Cells.Add(new XRTableCell() { Text = "Cena", TextAlignment = TextAlignment.MiddleCenter, BackColor = rowColors[(j++ / 2) % rowColors.Length] });
            }
            foreach (int prevadzakId in prevadzkaIDs)
            {
                row2.Cells.Add(new XRTableCell() { Text = "Počet", TextAlignment = TextAlignment.MiddleCenter, BackColor = rowColors[(j++ / 2) % rowColors.Length] });
                row2.Cells.Add(new XRTableCell() { Text = "Cena", TextAlignment = TextAlignment.MiddleCenter, BackColor = rowColors[(j++ / 2) % rowColors.Length] });
            }

            row2.Borders = BorderSide.All;
            table2.Rows.Add(row2);

            // Vytvorenie riadku zo sumármi na konci tabuľky...
            XRTable tableSumar = report.FindControl("tableSumar", true) as XRTable;
            tableSumar.BeginInit();
            tableSumar.Borders = BorderSide.All;
            tableSumar.BorderWidth = 2;
            tableSumar.TextAlignment = TextAlignment.MiddleCenter;
            tableSumar.Rows.FirstRow.Cells.Clear();
            j = 0;
            // The totals row mirrors the pivot columns: the text column shows "Spolu" and each
            // number column shows its sum from dataRow.
            foreach (DataColumn datacolumn in dataSumar.Columns)
            {
                if (datacolumn.DataType.Equals(typeof(string))) { tableSumar.Rows.FirstRow.Cells.Add(new XRTableCell() { Text = "Spolu", Font = new Font(report.Font, FontStyle.Bold), TextAlignment = TextAlignment.MiddleLeft, BackColor = Color.FromArgb(242, 242, 242), Padding = padding }); }
                else
                {
                    var cell = new XRTableCell();
                    // Price totals use the fr-FR currency format (euro, two decimals), and count
                    // totals use plain ToString. The culture here is fixed, so it does not depend
                    // on the machine's settings.
                    cell.Text = datacolumn.ColumnName.Contains("tableCellCena") ? ConvertValue.ToDouble(dataRow[datacolumn]).ToString("C2", System.Globalization.CultureInfo.CreateSpecificCulture("fr-FR")) : dataRow[datacolumn].ToString();
                    cell.Font = datacolumn.ColumnName.Contains("tableCellCena") ? new Font(report.Font, FontStyle.Bold) : report.Font;
                    cell.BackColor = rowColors[(j++ / 2) % rowColors.Length];
                    cell.Padding = padding;
                    tableSumar.Rows.FirstRow.Cells.Add(cell);
                }
            }

            labelObdobie.Font = new Font(report.Font.Name, 13, FontStyle.Regular, GraphicsUnit.Pixel);
            labelObdobie.Text = "Sumár pre " + zakaznikNazov + " za obdobie od " + startDate + " do " + endDate;

            // All three tables get the same width before EndInit, so their equal column counts
            // line up on the page.
            table2.WidthF = tableWidth;
            table2.EndInit();

            tableTovar.WidthF = tableWidth;
            tableTovar.EndInit();

            tableSumar.WidthF = tableWidth;
            tableSumar.EndInit();
        }
    }
}
