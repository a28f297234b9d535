/*
 * Builds three DevExpress reports in code and opens each in a print preview: a monthly
 * raw-material consumption grid, a warehouse stock list for a date, and a raw-material summary of
 * a production plan. Each method creates the report outside MDI.ShowProgressBar and fills it
 * inside the delegate: it adds bands, a title label, a gray header table and a one-row data table,
 * then calls CreateDocument. Preview is shown only after the delegate returns. The monthly report
 * pivots source rows into one row per name, with one column per day and a total. The two list
 * reports bind three fixed columns of a fetched table directly.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraCharts;
using DevExpress.XtraEditors;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Control;
using DevExpress.XtraReports.UI;
using nsAppObjects;
using nsCommon;
using nsCommon.MDI;
using nsComponents;
using nsDB;
using nsInterfaces;
using nsMetaAppServices;
using nsMetaComponents;
using nsMetaObjects;


namespace nsMetaApp
{
	public partial class FormMeta
    {
        ////////////////////////////////////////////////////////////
        private void Big_ExportMesacnySurovinovySumar(string fileReportLayout, string fileExportPrefix)
        {
            // Declared outside the progress-bar delegate so that ShowPreview at the end shows the
            // document that the delegate built.
            DevExpress.XtraReports.UI.XtraReport report = new DevExpress.XtraReports.UI.XtraReport();
            DataTable destTable = new DataTable();
            // The -1 values are placeholders that the GUI lambda below overwrites before the data
            // fetch uses them.
            int year = -1;
            int month = -1;
            int daysInMonth = -1;
            float rowHeight = 30;
            // Width given to both the name column and the total column, in the header table and in
            // the data table.
            float columnNazovWidth = 80;
            System.Drawing.Font headerFont = new Font("Arial", 9, FontStyle.Bold);
            System.Drawing.Font cellFont = new Font("Arial", 6, FontStyle.Regular);
            MDI.ShowProgressBar(delegate
            {
                try
                {
                    // The two controls are read through MainGuiThreadSafeExecution, and the
                    // captured locals year, month and daysInMonth carry their values out to the
                    // rest of the delegate.
                    MDI.MainGuiThreadSafeExecution(
                           () =>
                               {
                                   year = ConvertValue.ToInt(GetGuiElementByElementId<MetaNumberBoxWithLabel>(484).Value);
                                   month = ConvertValue.ToInt(GetGuiElementByElementId<MetaEnumeratorWithLabel>(485).SelectedValue);
                                   // For example, year 2024 and month 2 give 29. A month outside
                                   // 1..12 makes DaysInMonth throw, and the catch below rewraps
                                   // that exception.
                                   daysInMonth = DateTime.DaysInMonth(year, month);
                               });

                    // Each source row is expected to carry nazov, datum and sum columns, because
                    // the pivot loop below reads those three.
                    DataTable srcTable = Big_GetMesacnySurovinovySumar(year, month);
                    DevExpress.XtraReports.UI.DetailBand detail = new DevExpress.XtraReports.UI.DetailBand();
                    detail.HeightF = 0;
                    // A3 landscape, because the grid is as wide as the month is long plus two more
                    // columns.
                    report.PaperKind = System.Drawing.Printing.PaperKind.A3;
                    report.Margins = new System.Drawing.Printing.Margins(50, 50, 50, 50);
                    report.Landscape = true;
                    report.Bands.Add(detail);
                    DevExpress.XtraReports.UI.PageHeaderBand pageHeaderBand = new DevExpress.XtraReports.UI.PageHeaderBand();
                    pageHeaderBand.HeightF = rowHeight;
                    pageHeaderBand.Padding = new PaddingInfo(0, 0, 0, 0);
                    report.Bands.Add(pageHeaderBand);
                    // header table
                    XRTable headerTable = XRTable.CreateTable(new RectangleF(0, 50, report.PageWidth - 100, 30), 1, 0);
                    headerTable.WidthF = report.PageWidth - 100;
                    headerTable.Borders = BorderSide.All;
                    headerTable.BorderWidth = 2;
                    headerTable.HeightF = rowHeight;
                    headerTable.Rows[0].BackColor = Color.LightGray;
                    headerTable.Font = headerFont;
                    pageHeaderBand.Controls.Add(headerTable);
                    // Paired with EndInit near the end, after all cells and widths are set.
                    headerTable.BeginInit(); 

                    XRLabel htTitle = new XRLabel();
                    htTitle.LocationF = new PointF(0, 0);
                    htTitle.Text = "Spotreba surovín za mesiac: " + month + "." + year + ":";
                    htTitle.WidthF = 800;
                    htTitle.Font = new Font("Arial", 20, FontStyle.Bold);
                    pageHeaderBand.Controls.Add(htTitle);

                    // show data table
                    // add table itself
                    destTable.Columns.Add(
                        new DataColumn()
                        {
                            ColumnName = "nazov",
                            DataType = typeof(string)
                        });
                    // Starts at width 30 like the day cells and is widened to columnNazovWidth
                    // later.
                    headerTable.Rows[0].Cells.Add(new DevExpress.XtraReports.UI.XRTableCell() { Text = "Názov", Name = "nazov", WidthF = 30, TextAlignment = TextAlignment.MiddleCenter});
                    for (int i = 1; i <= daysInMonth; i++)
                    {
                        XRTableCell xrCell = new XRTableCell() { Text = i + ".", Name = i.ToString(), TextAlignment = TextAlignment.MiddleCenter, WidthF = 30 };
                        headerTable.Rows[0].Cells.Add(xrCell);
                        // Each day column is named by its number and typed double, so the rounding
                        // loop below picks it up.
                        DataColumn destColumn = new DataColumn(i.ToString(), typeof(double));
                        destTable.Columns.Add(destColumn);
                    }
                    XRTableCell cell = new XRTableCell() { Text = "Celkom", Name = "sum", WidthF = 30, TextAlignment = TextAlignment.MiddleCenter };
                    headerTable.Rows[0].Cells.Add(cell);
                    DataColumn destColumn1 = new DataColumn("sum", typeof(double));
                    destTable.Columns.Add(destColumn1);

                    // The key on nazov lets Rows.Find merge every source row with the same name
                    // into a single pivot row.
                    destTable.PrimaryKey = new DataColumn[] { destTable.Columns[0] };

                    // header table end

                    // fill data into new table
                    foreach (DataRow row in srcTable.Rows)
                    {
                        // The first source row seen for a name creates that name's row, and later
                        // rows for the same name reuse it.
                        DataRow insertRow = destTable.Rows.Find(row["nazov"]);
                        if (insertRow == null)
                        {
                            insertRow = destTable.NewRow();
                            insertRow["nazov"] = row["nazov"];
                            destTable.Rows.Add(insertRow);
                        }
                        // A row with an empty datum still gets its name row, so the name appears
                        // with blank day cells.
                        if (row["datum"] != DBNull.Value)
                        {
                            // Quantities are printed as absolute values. A zero is skipped, so its
                            // day cell stays DBNull and prints blank.
                            double quantity = Math.Abs(ConvertValue.ToDouble(row["sum"]));
                            if (quantity != 0)
                            {
                                // The int indexer selects by column position. Position equals the
                                // day because column 0 is nazov and the day columns follow in
                                // order. For example, datum 5.2. with sum -12.3456 puts 12.3456
                                // into column "5" and adds 12.3456 to sum.
                                insertRow[((DateTime)row["datum"]).Day] = quantity;
                                insertRow["sum"] = ConvertValue.ToDouble(insertRow["sum"]) + quantity;
                            }
                        }
                    }
                    // Rounds only the double columns (the days and sum) to two decimals, for
                    // example 12.3456 becomes 12.35. The string column nazov and empty cells are
                    // left untouched.
                    foreach (DataColumn column in destTable.Columns)
                    {
                        if (column.DataType == typeof(double))
                        {
                            foreach (DataRow row in destTable.Rows)
                            {
                                if (row[column] != DBNull.Value)
                                {
                                    row[column] = Math.Round(Convert.ToDouble(row[column]), 2);
                                }
                            }
                        }
                    }

                    // show report data table table
                    XRTable dataTable = XRTable.CreateTable(new RectangleF(0, 0, report.PageWidth - 100, 30), 1, 0);
                    dataTable.Borders = BorderSide.All;
                    dataTable.WidthF = report.PageWidth - 100;
                    dataTable.BorderWidth = 1;
                    dataTable.HeightF = rowHeight;
                    dataTable.Font = cellFont;
                    detail.Controls.Add(dataTable);
                    dataTable.BeginInit();

                    // Empties the row so that the cells added below are its only cells.
                    dataTable.Rows[0].Cells.Clear();
                    foreach (DataColumn column in destTable.Columns)
                    {
                        // One cell is added per destTable column, in the same order as the header
                        // cells, so both tables line up column by column.
                        XRTableCell tableCell = AddCellToRow(dataTable.Rows[0], column.ColumnName, rowHeight, null, TextAlignment.MiddleCenter, null, null, 30);
                        // The name cell gets plain text, and every numeric column gets the
                        // formatted binding.
                        if (column.ColumnName.ToLower().Contains("nazov"))
                        {
                            tableCell.DataBindings.Add(new XRBinding("Text", destTable, column.ColumnName));
                        }
                        else
                        {
                            // The spaces in the pattern group digits by thousands, and the
                            // fraction shows at most two decimals.
                            tableCell.DataBindings.Add(new XRBinding("Text", destTable, column.ColumnName, "{0:### ### ### ##0.##}"));
                        }
                    }
                    // Widens the first and last cells to 80 and uses the bold header font there.
                    // The same widths are set on the header table below to keep the columns
                    // aligned, for example cells 0 and 30 in a 31-column month.
                    dataTable.Rows[0].Cells[0].WidthF = columnNazovWidth;
                    dataTable.Rows[0].Cells[0].Font = headerFont;
                    dataTable.Rows[0].Cells[dataTable.Rows[0].Cells.Count - 1].WidthF = columnNazovWidth;
                    dataTable.Rows[0].Cells[dataTable.Rows[0].Cells.Count - 1].Font = headerFont;

                    headerTable.Rows[0].Cells[0].WidthF = columnNazovWidth;
                    headerTable.Rows[0].Cells[headerTable.Rows[0].Cells.Count - 1].WidthF = columnNazovWidth;

                    // Binding the report to destTable makes the detail band print one data row per
                    // pivot row.
                    report.DataSource = destTable;
                    report.DataMember = destTable.TableName;

                    headerTable.EndInit();
                    dataTable.EndInit();
                    // The document is generated here, inside the delegate, so the preview
                    // afterwards only displays it.
                    report.CreateDocument();
                }
                catch (Exception exc)
                {
                    // Any failure in the build is rethrown as a new exception whose message is
                    // this Slovak prefix followed by the original message.
                    throw new Exception("Chyba pri exporte plánu výroby.\n\n" + exc.Message);
                }
            });
            // Runs after ShowProgressBar returns, using the report that the delegate populated.
            report.ShowPreview();
        }

        private void Big_ExportStavNaSklade(string fileReportLayout, string fileExportPrefix)
        {
            try
            {
                // Created here so that ShowPreview after the delegate can use it. The surrounding
                // try also covers the preview.
                DevExpress.XtraReports.UI.XtraReport report = new DevExpress.XtraReports.UI.XtraReport();
                MDI.ShowProgressBar(delegate()
                {
                    float rowHeight = 30;

                    DevExpress.XtraReports.UI.DetailBand detail = new DevExpress.XtraReports.UI.DetailBand();
                    detail.HeightF = 0;
                    report.Margins = new System.Drawing.Printing.Margins(50, 50, 50, 50);
                    // Portrait layout, because this list has only three columns.
                    report.Landscape = false;
                    report.Bands.Add(detail);
                    DevExpress.XtraReports.UI.PageHeaderBand pageHeaderBand = new DevExpress.XtraReports.UI.PageHeaderBand();
                    pageHeaderBand.HeightF = rowHeight;
                    pageHeaderBand.Padding = new PaddingInfo(0, 0, 0, 0);
                    report.Bands.Add(pageHeaderBand);

                    // The date picker is taken from the first element present, checked in the
                    // order 475, 99, 361.
                    MetaDateTimePickerWithLabel datePicker = null;
                    if (HasGuiElement(475))
                    {
                        datePicker = GetGuiElementByElementId<MetaDateTimePickerWithLabel>(475);
                    }
                    else if(HasGuiElement(99))
                    {
                        datePicker = GetGuiElementByElementId<MetaDateTimePickerWithLabel>(99);
                    }
                    else if (HasGuiElement(361))
                    {
                        datePicker = GetGuiElementByElementId<MetaDateTimePickerWithLabel>(361);
                    }
                    // An unset date shows a message box and leaves the delegate before any data is
                    // fetched.
                    if (!datePicker.Value.HasValue)
                    {
                        MDI.ShowMessageBox("Nie je nastavený dátum!", "Chyba pri exporte", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                    }
                    
                    // The returned table must contain surovina, mnozstvo and mj columns, because
                    // the three data cells bind to them by name.
                    DataTable materials = Big_GetStavNaSklade(datePicker.Value.Value);
                    // header table
                    XRTable headerTable = XRTable.CreateTable(new RectangleF(0, 50, report.PageWidth - 100, 30), 1, 0);
                    headerTable.Borders = BorderSide.All;
                    headerTable.BorderWidth = 2;
                    headerTable.HeightF = rowHeight;
                    headerTable.Rows[0].BackColor = Color.LightGray;
                    pageHeaderBand.Controls.Add(headerTable);

                    headerTable.BeginInit();
                    XRLabel headerLabel = new XRLabel();
                    headerLabel.LocationF = new PointF(0, 0);
                    // The chosen date appears in the title as day.month.year.
                    headerLabel.Text = "Suroviny na sklade ku dňu: " + datePicker.Value.Value.ToString("dd.MM.yyyy");
                    headerLabel.WidthF = 700;
                    headerLabel.Font = new Font("Arial", 20, FontStyle.Bold);
                    pageHeaderBand.Controls.Add(headerLabel);

                    // show warehouse table
                    XRTable surovinyTable = XRTable.CreateTable(new RectangleF(0, 0, report.PageWidth - 100, 30), 1, 0);
                    surovinyTable.Borders = BorderSide.All;
                    surovinyTable.BorderWidth = 1;
                    surovinyTable.HeightF = rowHeight;
                    detail.Controls.Add(surovinyTable);
                    surovinyTable.BeginInit();

                    // header
                    AddCellToRow(headerTable.Rows.FirstRow, "Surovina", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft, false);
                    AddCellToRow(headerTable.Rows.FirstRow, "Množstvo", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft, false);
                    AddCellToRow(headerTable.Rows.FirstRow, "Merná jednotka", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft, false);

                    // data row
                    XRTableCell dataNazov = AddCellToRow(surovinyTable.Rows.FirstRow, "Surovina", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft, false);
                    XRBinding nazovBinding = new XRBinding("Text", materials, "surovina");
                    dataNazov.DataBindings.Add(nazovBinding);

                    // The quantity is right-aligned with a 5-point right padding, while its header
                    // cell stays left-aligned.
                    XRTableCell dataMnozstvo = AddCellToRow(surovinyTable.Rows.FirstRow, "Množstvo", rowHeight, new PaddingInfo(5, 5, 0, 0), TextAlignment.MiddleRight, false);
                    XRBinding mnozstloBinding = new XRBinding("Text", materials, "mnozstvo");
                    dataMnozstvo.DataBindings.Add(mnozstloBinding);

                    XRTableCell dataMerJed = AddCellToRow(surovinyTable.Rows.FirstRow, "Merná jednotka", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft, false);
                    XRBinding mjBinding = new XRBinding("Text", materials, "mj");
                    dataMerJed.DataBindings.Add(mjBinding);

                    // Setting the data source makes the detail band repeat the single data row
                    // once per material.
                    report.DataSource = materials;
                    report.DataMember = materials.TableName;

                    headerTable.EndInit();
                    surovinyTable.EndInit();
                    report.CreateDocument();
                });
                //////////////////////////////////////////////////////////////////////////////////////

                report.ShowPreview();
            }
            catch (Exception exc)
            {
                // Wraps failures from both the build and the preview with the stock-report message
                // prefix.
                throw new Exception("Chyba pri exporte stav na sklade.\n\n" + exc.Message);
            }
        }

        private void Big_ExportPlanVyrobySurovinovySumar(string fileReportLayout, string fileExportPrefix)
        {
            try
            {
                // Follows the same report layout as the stock report. Only the title and the data
                // source differ.
                DevExpress.XtraReports.UI.XtraReport report = new DevExpress.XtraReports.UI.XtraReport();
                MDI.ShowProgressBar(delegate()
                {
                    float rowHeight = 30;

                    DevExpress.XtraReports.UI.DetailBand detail = new DevExpress.XtraReports.UI.DetailBand();
                    detail.HeightF = 0;
                    report.Margins = new System.Drawing.Printing.Margins(50, 50, 50, 50);
                    report.Landscape = false;
                    report.Bands.Add(detail);
                    DevExpress.XtraReports.UI.PageHeaderBand pageHeaderBand = new DevExpress.XtraReports.UI.PageHeaderBand();
                    pageHeaderBand.HeightF = rowHeight;
                    pageHeaderBand.Padding = new PaddingInfo(0, 0, 0, 0);
                    report.Bands.Add(pageHeaderBand);

                    // Element 99 supplies only the date shown in the title. When that date is
                    // unset, the fallback 1.1.0001 prints as 01.01.0001.
                    DateTime date = GetGuiElementByElementId<MetaDateTimePickerWithLabel>(99).Value.HasValue ? GetGuiElementByElementId<MetaDateTimePickerWithLabel>(99).Value.Value : new DateTime(1, 1, 1);

                    // The rows are fetched by the form's RecordId, so the date in the title does
                    // not filter the data.
                    DataTable materials = Big_GetPlanVyrobySurovinovySumar(RecordId);
                    // header table
                    XRTable headerTable = XRTable.CreateTable(new RectangleF(0, 50, report.PageWidth - 100, 30), 1, 0);
                    headerTable.Borders = BorderSide.All;
                    headerTable.BorderWidth = 2;
                    headerTable.HeightF = rowHeight;
                    headerTable.Rows[0].BackColor = Color.LightGray;
                    pageHeaderBand.Controls.Add(headerTable);

                    headerTable.BeginInit();
                    XRLabel headerLabel = new XRLabel();
                    headerLabel.LocationF = new PointF(0, 0);
                    headerLabel.Text = "Surovinový sumár plánu výroby na deň: " + date.ToString("dd.MM.yyyy");
                    headerLabel.WidthF = 700;
                    headerLabel.Font = new Font("Arial", 20, FontStyle.Bold);
                    pageHeaderBand.Controls.Add(headerLabel);

                    // show warehouse table
                    XRTable surovinyTable = XRTable.CreateTable(new RectangleF(0, 0, report.PageWidth - 100, 30), 1, 0);
                    surovinyTable.Borders = BorderSide.All;
                    surovinyTable.BorderWidth = 1;
                    surovinyTable.HeightF = rowHeight;
                    detail.Controls.Add(surovinyTable);
                    surovinyTable.BeginInit();

                    // header
                    AddCellToRow(headerTable.Rows.FirstRow, "Surovina", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft, false);
                    AddCellToRow(headerTable.Rows.FirstRow, "Množstvo", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft, false);
                    AddCellToRow(headerTable.Rows.FirstRow, "Merná jednotka", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft, false);

                    // data row
                    XRTableCell dataNazov = AddCellToRow(surovinyTable.Rows.FirstRow, "Surovina", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft, false);
                    XRBinding nazovBinding = new XRBinding("Text", materials, "surovina");
                    dataNazov.DataBindings.Add(nazovBinding);

                    // As in the stock report, the quantity is right-aligned with a 5-point right
                    // padding.
                    XRTableCell dataMnozstvo = AddCellToRow(surovinyTable.Rows.FirstRow, "Množstvo", rowHeight, new PaddingInfo(5, 5, 0, 0), TextAlignment.MiddleRight, false);
                    XRBinding mnozstloBinding = new XRBinding("Text", materials, "mnozstvo");
                    dataMnozstvo.DataBindings.Add(mnozstloBinding);

                    XRTableCell dataMerJed = AddCellToRow(surovinyTable.Rows.FirstRow, "Merná jednotka", rowHeight, new PaddingInfo(5, 0, 0, 0), TextAlignment.MiddleLeft, false);
                    XRBinding mjBinding = new XRBinding("Text", materials, "mj");
                    dataMerJed.DataBindings.Add(mjBinding);

                    // The detail band repeats once per row of the fetched summary table.
                    report.DataSource = materials;
                    report.DataMember = materials.TableName;

                    headerTable.EndInit();
                    surovinyTable.EndInit();
                    report.CreateDocument();
                });
                //////////////////////////////////////////////////////////////////////////////////////

                report.ShowPreview();
            }
            catch (Exception exc)
            {
                // Rethrows failures from the build or the preview with the production-plan message
                // prefix.
                throw new Exception("Chyba pri exporte plánu výroby.\n\n" + exc.Message);
            }
        }
    }
}
