using System;
using System.Collections.Generic;
using System.Data;

namespace nsMetaApp {
    public partial class FormMeta : FormBasicMeta, nsInterfaces.IMetaForm, nsInterfaces.IForm {
        private static System.Data.DataTable CaldeRex_GetTableSumarTrzieb(string granularity, System.Nullable<System.DateTime> startDate, System.Nullable<System.DateTime> endDate, bool bDph) {
            // Both dates must have values, or .Value throws. Dates enter the SQL text as
            // dd.MM.yyyy. bool.ToString() gives True or False for the ::boolean cast. Single
            // quotes in granularity are doubled so it stays one literal.
            return nsDB.DB.GetDataTableFromSql("SELECT * FROM " + nsDB.DB.Login + ".sumar_trzieb_v2_include_empty_orders('" + (granularity ?? string.Empty).Replace("'", "''") + "', '" + startDate.Value.ToString("dd.MM.yyyy") + "', '" + endDate.Value.ToString("dd.MM.yyyy") + "', " + bDph.ToString() + "::boolean)");
        }
        private void ExportCaldeRexTrzbyMAPFillReport(DevExpress.XtraReports.UI.XtraReport report) {
            int colorIndex = 0;
            float columnWidth = 160f;
            System.Drawing.Color nameColumnColor = System.Drawing.Color.LightCoral;
            // Four group colors, then White. Indexes past the end are clamped to White, so every
            // group from the fifth on prints white.
            System.Drawing.Color[] alternateColors = new System.Drawing.Color[] {
                    System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(217)))), ((int)(((byte)(217)))))
                    , System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(215)))), ((int)(((byte)(238))))), System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(230)))), ((int)(((byte)(153))))), System.Drawing.Color.FromArgb(((int)(((byte)(198)))), ((int)(((byte)(224)))), ((int)(((byte)(180))))), System.Drawing.Color.White};
            // Both pickers must hold a date, or dtFrom.Value and dtTo.Value below throw.
            DateTime? dtFrom = (GetGuiElementByElementId<nsMetaComponents.MetaDateTimePickerWithLabel>(911).Value as System.DateTime?);
            DateTime? dtTo = (GetGuiElementByElementId<nsMetaComponents.MetaDateTimePickerWithLabel>(912).Value as System.DateTime?);
            string strGranularity = this.GetGuiElementByElementId<nsMetaComponents.MetaTextBoxWithLabel>(910).Text;
            SetReportControlText(report, "labelGranularity", "");
            SetReportControlText(report, "labelDph", "");
            SetReportControlText(report, "label5", "");
            SetReportControlText(report, "labelStartDate", dtFrom.Value.ToString("dd.MM.yyyy"));
            SetReportControlText(report, "labelendDate", dtTo.Value.ToString("dd.MM.yyyy"));
            DevExpress.XtraReports.UI.XRLabel xrLabelFootNote = report.FindControl("label4", true) as DevExpress.XtraReports.UI.XRLabel;
            // With CanGrow false and a fixed width, granularity text that does not fit is cut
            // rather than enlarging the label.
            xrLabelFootNote.CanGrow = false;
            xrLabelFootNote.WidthF = 600f;
            System.Drawing.PointF location = xrLabelFootNote.LocationF;
            location.X = 425f;
            xrLabelFootNote.LocationF = location;
            xrLabelFootNote.Text = strGranularity;
            report.Font = new System.Drawing.Font(this.Font.Name, 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            System.Data.DataTable tblVybraneMAP = ((nsComponents.AdvancedGridWithLabel)this.GetGuiElementByElementId<nsMetaComponents.MetaAdvancedGridWithLabel>(913)).DataSourceTable;
            // The grid's table must have a primary key whose first column holds non-null ints, or
            // First and Field<int> throw.
            List<int> vybraneMAPy = System.Linq.Enumerable.ToList<int>(((IEnumerable<int>)System.Data.EnumerableRowCollectionExtensions.Select<System.Data.DataRow, int>(tblVybraneMAP.AsEnumerable(), delegate(System.Data.DataRow r) {
                            return System.Data.DataRowExtensions.Field<int>(r, System.Linq.Enumerable.First<System.Data.DataColumn>(tblVybraneMAP.PrimaryKey));
                        })));
            System.Data.DataTable tblCaldeRex = CalrenixAuto_GetTableTrzbyMAP(vybraneMAPy, dtFrom, dtTo);
            List<string> zoznamyZakazkovych = CalrenixAuto_GetTypyZakazkovychListov(tblCaldeRex);
            System.Data.DataTable tblTrzby = new System.Data.DataTable();
            tblTrzby.Columns.Add(new System.Data.DataColumn("nazov", typeof(System.String)));
            tblTrzby.PrimaryKey = new System.Data.DataColumn[] {
                                tblTrzby.Columns[0]};
            // Each list adds _pocet, _vyskyt, _suma and _pevna_cena in that order. _pevna_cena is
            // not printed, so nazov is at index 0 and each list fills three printed cells. The
            // subheader order and the Index % 3 tests in CaldeRex_TrzbyMAP_cell_BeforePrint depend
            // on this.
            foreach (string temp in zoznamyZakazkovych) {
                System.Data.DataColumn c1 = new System.Data.DataColumn((temp + "_pocet"), typeof(System.Double));
                c1.ExtendedProperties.Add("ZakazkovyList", temp);
                System.Data.DataColumn c2 = new System.Data.DataColumn((temp + "_suma"), typeof(System.Double));
                c2.ExtendedProperties.Add("ZakazkovyList", temp);
                System.Data.DataColumn c3 = new System.Data.DataColumn((temp + "_vyskyt"), typeof(System.Int32));
                c3.ExtendedProperties.Add("ZakazkovyList", temp);
                System.Data.DataColumn c4 = new System.Data.DataColumn((temp + "_pevna_cena"), typeof(System.Boolean));
                c4.ExtendedProperties.Add("ZakazkovyList", temp);
                tblTrzby.Columns.AddRange(new System.Data.DataColumn[] {
                                      c1, c3, c2, c4});
            }
            // The sum_ columns keep the pocet, vyskyt, suma order, so they fit the same Index % 3
            // pattern.
            tblTrzby.Columns.Add(new System.Data.DataColumn("sum_pocet", typeof(System.Double)));
            tblTrzby.Columns.Add(new System.Data.DataColumn("sum_vyskyt", typeof(System.Int32)));
            tblTrzby.Columns.Add(new System.Data.DataColumn("sum_suma", typeof(System.Double)));
            // totalRow is never added to tblTrzby. It only gathers the totals printed in tableSum.
            System.Data.DataRow totalRow = tblTrzby.NewRow();
            totalRow["nazov"] = "CELKOVO";
            Dictionary<string, string> merneJednotky = new Dictionary<string, string>();
            foreach (System.Data.DataRow r in tblCaldeRex.Rows) {
                System.Data.DataRow row = tblTrzby.Rows.Find(new object[] {
                                    r["nazov"]});
                if ((row == null)) {
                    row = tblTrzby.NewRow();
                    row["nazov"] = r["nazov"];
                    tblTrzby.Rows.Add(row);
                }
                // r[0] holds the list name. A row with an empty list name still creates the
                // product row and records its unit, but adds no values.
                if (!string.IsNullOrEmpty(System.Convert.ToString(r[0]))) {
                    // A second source row with the same nazov and list overwrites these cells,
                    // while the sum_ columns and totalRow still add it.
                    row[(r[0] + "_pocet")] = r["mnozstvo"];
                    row[(r[0] + "_suma")] = r["suma"];
                    row[(r[0] + "_vyskyt")] = r["pocet_vyskytov"];
                    row[(r[0] + "_pevna_cena")] = r["pevna_cena"];
                    row["sum_pocet"] = (nsCommon.ConvertValue.ToDouble(row["sum_pocet"]) + nsCommon.ConvertValue.ToDouble(r["mnozstvo"]));
                    row["sum_suma"] = (nsCommon.ConvertValue.ToDouble(row["sum_suma"]) + nsCommon.ConvertValue.ToDouble(r["suma"]));
                    row["sum_vyskyt"] = (nsCommon.ConvertValue.ToInt(row["sum_vyskyt"]) + nsCommon.ConvertValue.ToInt(r["pocet_vyskytov"]));
                    totalRow[(r[0] + "_pocet")] = (nsCommon.ConvertValue.ToDouble(totalRow[(r[0] + "_pocet")]) + nsCommon.ConvertValue.ToDouble(r["mnozstvo"]));
                    totalRow[(r[0] + "_suma")] = (nsCommon.ConvertValue.ToDouble(totalRow[(r[0] + "_suma")]) + nsCommon.ConvertValue.ToDouble(r["suma"]));
                    totalRow[(r[0] + "_vyskyt")] = (nsCommon.ConvertValue.ToInt(totalRow[(r[0] + "_vyskyt")]) + nsCommon.ConvertValue.ToInt(r["pocet_vyskytov"]));
                    totalRow["sum_pocet"] = (nsCommon.ConvertValue.ToDouble(totalRow["sum_pocet"]) + nsCommon.ConvertValue.ToDouble(r["mnozstvo"]));
                    totalRow["sum_suma"] = (nsCommon.ConvertValue.ToDouble(totalRow["sum_suma"]) + nsCommon.ConvertValue.ToDouble(r["suma"]));
                    totalRow["sum_vyskyt"] = (nsCommon.ConvertValue.ToInt(totalRow["sum_vyskyt"]) + nsCommon.ConvertValue.ToInt(r["pocet_vyskytov"]));
                }
                // The first unit seen for a product is kept.
                if (!merneJednotky.ContainsKey(r["nazov"].ToString())) {
                    merneJednotky.Add(r["nazov"].ToString(), r["mj"].ToString());
                }
            }
            totalRow[0] = "Spolu";
            DevExpress.XtraReports.UI.XRTable dataTable = (report.FindControl("tableData", true) as DevExpress.XtraReports.UI.XRTable);
            dataTable.BeginInit();
            dataTable.Borders = DevExpress.XtraPrinting.BorderSide.All;
            dataTable.Rows.FirstRow.Cells.Clear();
            colorIndex = 0;
            foreach (System.Data.DataColumn dataCol in tblTrzby.Columns) {
                if (!dataCol.ColumnName.Contains("_pevna_cena")) {
                    DevExpress.XtraReports.UI.XRTableCell newCell = new DevExpress.XtraReports.UI.XRTableCell();
                    newCell.BeforePrint += ((object sender
                                    , System.Drawing.Printing.PrintEventArgs e) => {
                                CaldeRex_TrzbyMAP_cell_BeforePrint(sender, e, merneJednotky);
                            });
                    newCell.Name = dataCol.ColumnName;
                    newCell.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
                    // nazov does not advance colorIndex; every other cell does. Dividing by 3
                    // gives three neighbouring cells one color: cells 1 to 3 get color 0, cells 4
                    // to 6 color 1, and cell 13 onward White.
                    newCell.BackColor = ((newCell.Name == "nazov") ? nameColumnColor : alternateColors[((colorIndex / 3) < (alternateColors.Length - 1)) ? colorIndex++ / 3 : (alternateColors.Length - 1)]);
                    // Contains("sum") also matches each list's _suma column, so those cells print
                    // bold too.
                    newCell.Font = ((newCell.Name.Contains("sum")) ? new System.Drawing.Font(report.Font, System.Drawing.FontStyle.Bold) : report.Font);
                    // nazov and the sum_ columns have no ZakazkovyList, so their Tag is null. The
                    // BeforePrint handler tells them apart by that.
                    newCell.Tag = dataCol.ExtendedProperties["ZakazkovyList"];
                    if ((newCell.Name == "nazov")) {
                        newCell.WidthF = columnWidth;
                        DevExpress.XtraPrinting.PaddingInfo paddingNazov = newCell.Padding;
                        paddingNazov.Right = 2;
                        paddingNazov.Left = 2;
                        newCell.Padding = paddingNazov;
                    }
                    string strFormat;
                    if (("nazov" == newCell.Name)) {
                        strFormat = "";
                    } else if (newCell.Name.Contains("_vyskyt")) {
                        // "#" prints a zero count as empty text, and the BeforePrint handler then
                        // adds no suffix.
                        strFormat = "{0:#}";
                    } else {
                        // Grouped thousands with up to two decimals: 1234.567 prints as 1,234.57
                        // with English separators.
                        strFormat = "{0:#,#0.##}";
                    }
                    DevExpress.XtraReports.UI.XRBinding bindingTo = new DevExpress.XtraReports.UI.XRBinding("Text", tblTrzby, newCell.Name, strFormat);
                    newCell.DataBindings.Add(bindingTo);
                    dataTable.Rows.FirstRow.Cells.Add(newCell);
                }
            }
            dataTable.EndInit();
            report.DataSource = tblTrzby;
            DevExpress.XtraReports.UI.XRTable xrTableAbsoluteHeader = (report.FindControl("tableAbsoluteHeader", true) as DevExpress.XtraReports.UI.XRTable);
            xrTableAbsoluteHeader.BeginInit();
            DevExpress.XtraReports.UI.XRTable subHeaderTable = (report.FindControl("tableSubHeader", true) as DevExpress.XtraReports.UI.XRTable);
            subHeaderTable.BeginInit();
            subHeaderTable.Borders = DevExpress.XtraPrinting.BorderSide.All;
            xrTableAbsoluteHeader.Borders = (DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right);
            xrTableAbsoluteHeader.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            subHeaderTable.Font = xrTableAbsoluteHeader.Font = new System.Drawing.Font(report.Font, System.Drawing.FontStyle.Bold);
            subHeaderTable.Rows.FirstRow.Cells.Clear();
            xrTableAbsoluteHeader.Rows.FirstRow.Cells.Clear();
            // One blank cell over the name column lines the list headings up with the data cells.
            AddCellToFirstRow(xrTableAbsoluteHeader, "", width: columnWidth);
            AddCellToFirstRow(subHeaderTable, "Názov", backColor: nameColumnColor, alignment: DevExpress.XtraPrinting.TextAlignment.MiddleCenter, width: columnWidth);
            colorIndex = 0;
            foreach (string listName in zoznamyZakazkovych) {
                // Same clamp as for the data cells but one step per list, so each heading matches
                // its list's three data cells.
                System.Drawing.Color zakColor = alternateColors[((colorIndex < (alternateColors.Length - 1)) ? colorIndex++ : (alternateColors.Length - 1))];
                // Three cells per list, bordered left+top, top, and top+right, with the name only
                // in the middle, read as one heading over Množstvo, #, Cena.
                AddCellToFirstRow(xrTableAbsoluteHeader, "", backColor: zakColor, borderSides: (DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top));
                AddCellToFirstRow(xrTableAbsoluteHeader, listName, backColor: zakColor, borderSides: DevExpress.XtraPrinting.BorderSide.Top);
                AddCellToFirstRow(xrTableAbsoluteHeader, "", backColor: zakColor, borderSides: (DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right));
                AddCellToFirstRow(subHeaderTable, "Množstvo", backColor: zakColor, alignment: DevExpress.XtraPrinting.TextAlignment.MiddleCenter);
                AddCellToFirstRow(subHeaderTable, "#", backColor: zakColor, alignment: DevExpress.XtraPrinting.TextAlignment.MiddleCenter);
                AddCellToFirstRow(subHeaderTable, "Cena", backColor: zakColor, alignment: DevExpress.XtraPrinting.TextAlignment.MiddleCenter);
            }
            // The totals heading takes the color of the last data cell, sum_suma, so the data
            // cells must be built first.
            System.Drawing.Color celkovoColor = dataTable.Rows.FirstRow.Cells[(dataTable.Rows.FirstRow.Cells.Count - 1)].BackColor;
            AddCellToFirstRow(xrTableAbsoluteHeader, "", backColor: celkovoColor, borderSides: (DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top));
            AddCellToFirstRow(xrTableAbsoluteHeader, "CELKOVO", backColor: celkovoColor, borderSides: DevExpress.XtraPrinting.BorderSide.Top);
            AddCellToFirstRow(xrTableAbsoluteHeader, "", backColor: celkovoColor, borderSides: (DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right));
            AddCellToFirstRow(subHeaderTable, "Množstvo", backColor: celkovoColor, alignment: DevExpress.XtraPrinting.TextAlignment.MiddleCenter);
            AddCellToFirstRow(subHeaderTable, "#", backColor: celkovoColor, alignment: DevExpress.XtraPrinting.TextAlignment.MiddleCenter);
            AddCellToFirstRow(subHeaderTable, "Cena", backColor: celkovoColor, alignment: DevExpress.XtraPrinting.TextAlignment.MiddleCenter);
            xrTableAbsoluteHeader.EndInit();
            subHeaderTable.EndInit();
            DevExpress.XtraReports.UI.XRTable sumTable = (report.FindControl("tableSum", true) as DevExpress.XtraReports.UI.XRTable);
            sumTable.BeginInit();
            sumTable.Borders = DevExpress.XtraPrinting.BorderSide.All;
            sumTable.BorderWidth = 2;
            sumTable.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
            sumTable.Font = new System.Drawing.Font(report.Font, System.Drawing.FontStyle.Bold);
            sumTable.Rows.FirstRow.Cells.Clear();
            // Lists with a fixed price in at least one row.
            Dictionary<string, bool> pevneCeny = new Dictionary<string, bool>();
            foreach (System.Data.DataRow temp in tblTrzby.Rows) {
                foreach (System.Data.DataColumn col in tblTrzby.Columns) {
                    if ((col.ColumnName.Contains("_pevna_cena") && nsCommon.ConvertValue.ToBool(temp[col]) && !pevneCeny.ContainsKey(col.ExtendedProperties["ZakazkovyList"].ToString()))) {
                        pevneCeny.Add(col.ExtendedProperties["ZakazkovyList"].ToString(), true);
                    }
                }
            }
            colorIndex = 0;
            foreach (System.Data.DataColumn col in tblTrzby.Columns) {
                if (!col.ColumnName.Contains("_pevna_cena")) {
                    DevExpress.XtraReports.UI.XRTableCell cell = null;
                    if (col.DataType.Equals(typeof(System.String))) {
                        cell = AddCellToFirstRow(sumTable, "Spolu", backColor: nameColumnColor, width: columnWidth);
                    } else {
                        cell = AddCellToFirstRow(sumTable, (col.DataType.Equals(typeof(System.Double)) ? nsCommon.ConvertValue.ToDouble(totalRow[col]).ToString("n2") : nsCommon.ConvertValue.ToInt(totalRow[col]).ToString("n0")), alignment: DevExpress.XtraPrinting.TextAlignment.MiddleCenter);
                        if (col.ColumnName.Contains("_vyskyt")) {
                            cell.Text = (cell.Text + "x");
                        } else if (col.ColumnName.Contains("_suma")) {
                            cell.Text = (cell.Text + " €");
                        }
                        // A list's _suma total is marked when that list has a fixed price
                        // anywhere. sum_suma, which has no extended properties, is marked when any
                        // list has one.
                        if ((((col.ExtendedProperties.ContainsKey("ZakazkovyList") && pevneCeny.ContainsKey(col.ExtendedProperties["ZakazkovyList"].ToString())) || ((col.ExtendedProperties.Count == 0) && col.ColumnName.Contains("sum") && (pevneCeny.Count > 0))) && col.ColumnName.Contains("_suma"))) {
                            cell.BackColor = System.Drawing.Color.Tomato;
                            // colorIndex still advances here so the following cells keep their
                            // group color.
                            colorIndex++;
                            cell.Text = (cell.Text + " *");
                        } else {
                            cell.BackColor = alternateColors[((colorIndex / 3) < (alternateColors.Length - 1)) ? colorIndex++ / 3 : (alternateColors.Length - 1)];
                        }
                    }
                }
            }
            sumTable.EndInit();
            // With no fixed price no cell gets the * mark, so the footnote is emptied.
            if ((pevneCeny.Count == 0)) {
                (report.FindControl("labelFootNote", true) as DevExpress.XtraReports.UI.XRLabel).Text = string.Empty;
            }
        }
        /// <summary>
        /// One cell object prints every row, so a color set for an earlier row must be set again
        /// here.
        /// </summary>
        private void CaldeRex_TrzbyMAP_cell_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e, System.Collections.Generic.Dictionary<string, string> merneJednotky) {
            System.Drawing.Color highLightColor = System.Drawing.Color.Tomato;
            DevExpress.XtraReports.UI.XRTableCell dataCell = (sender as DevExpress.XtraReports.UI.XRTableCell);
            // Item 0 of the row is nazov, the key of merneJednotky.
            string kategoria = (dataCell.Report.GetCurrentRow() as System.Data.DataRowView).Row.ItemArray[0].ToString();
            string mj = (merneJednotky.ContainsKey(kategoria) ? merneJednotky[kategoria] : string.Empty);
            if ((dataCell.Text != string.Empty)) {
                // With two lists A and B, the indexes are 1 A_pocet, 2 A_vyskyt, 3 A_suma, 4 to 6
                // for B, then 7 sum_pocet, 8 sum_vyskyt, 9 sum_suma. So index % 3 of 1 gets the
                // unit, 2 gets x, and 0 gets €, except index 0, the name.
                if (((dataCell.Index % 3) == 1)) {
                    dataCell.Text = dataCell.Text + " " + mj;
                } else if (((dataCell.Index % 3) == 2)) {
                    dataCell.Text = (dataCell.Text + "x");
                } else if (((dataCell.Index != 0) && ((dataCell.Index % 3) == 0))) {
                    dataCell.Text = (dataCell.Text + " €");
                }
            }
            if ((dataCell.Tag != null)) {
                // Tag holds the list name, so Tag + "_pevna_cena" reads this row's fixed-price
                // flag for the same list.
                if ((nsCommon.ConvertValue.ToBool(dataCell.Report.GetCurrentColumnValue((dataCell.Tag + "_pevna_cena"))) && dataCell.Name.Contains("_suma"))) {
                    dataCell.BackColor = highLightColor;
                    dataCell.Text = (dataCell.Text + " *");
                } else {
                    DevExpress.XtraReports.UI.XRTable subHeader = dataCell.Report.FindControl("tableSubHeader", true) as DevExpress.XtraReports.UI.XRTable;
                    // tableSubHeader has one cell per printed column, so the same Index gives the
                    // column's base color.
                    dataCell.BackColor = subHeader.Rows.FirstRow.Cells[dataCell.Index].BackColor;
                }
            } else {
                // sum_suma is highlighted when any list has a fixed price in this row. sum_pocet
                // and sum_vyskyt only get their base color back.
                if (dataCell.Name.StartsWith("sum")) {
                    System.Data.DataTable tempTable = dataCell.Report.DataSource as System.Data.DataTable;
                    bool bHighlited = false;
                    foreach (System.Data.DataColumn col in tempTable.Columns) {
                        if ((col.ColumnName.Contains("pevna_cena") && nsCommon.ConvertValue.ToBool(dataCell.Report.GetCurrentColumnValue(col.ColumnName)) && dataCell.Name.Contains("sum_suma"))) {
                            dataCell.BackColor = highLightColor;
                            bHighlited = true;
                            break;
                        }
                    }
                    if ((bHighlited == false)) {
                        DevExpress.XtraReports.UI.XRTable subHeaderTable = dataCell.Report.FindControl("tableSubHeader", true) as DevExpress.XtraReports.UI.XRTable;
                        dataCell.BackColor = subHeaderTable.Rows.FirstRow.Cells[dataCell.Index].BackColor;
                    }
                }
            }
        }
    }
}
