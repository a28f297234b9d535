/*
 * Builds DevExpress XtraReport print previews for several reports. Each Export method loads a
 * .repx layout inside MDI.ShowProgressBar, calls a matching Fill method, renders the document and
 * then opens the preview. Any failure is rethrown with a Slovak message in front of it. The
 * profit-by-period report renders three reports from the same layout and merges their pages. Its
 * granular fill reads the form's date and granularity controls on the GUI thread, pivots the rows
 * from StockReportServices into one column group per investor plus a total group, and rebuilds
 * four report tables so they match that pivot.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using nsMetaObjects;
using nsCommon;
using System.Data.SqlClient;
using System.Data;
using nsInterfaces;
using nsMetaAppServices;
using DevExpress.XtraGrid.Views.Grid;
using System.Text.RegularExpressions;
using System.Drawing;
using nsComponents;
using nsCommon.MDI;
using nsMetaComponents;
using System.Linq;
using System.Net.Mime;
using System.Data.SqlTypes;
using System.Globalization;
using DevExpress.XtraCharts;
using DevExpress.XtraCharts.Designer;
using DevExpress.XtraCharts.Native;
using DevExpress.XtraCharts.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.UI;
using nsStockReportServices;
using System.Xml.Serialization;

namespace nsMetaApp
{
    public partial class FormMeta
    {
        /// <summary>
        /// Loads the layout, fills it and creates the document, all inside the progress bar
        /// delegate. The preview opens only after ShowProgressBar returns, so it shows a report
        /// that is already rendered.
        /// </summary>
        private void ExportCaldeRexHodnotaSkladovychZasob(string fileReportLayout, string fileExportPrefix)
        {
            try
            {
                // The report is created outside the delegate so that it is still in scope for
                // ShowPreview after the progress bar closes.
                var report = new XtraReport();
                MDI.ShowProgressBar(delegate
                {
                    report.LoadLayout(fileReportLayout);

                    ExportCaldeRexHodnotaSkladovychZasobFillReport(report);

                    report.CreateDocument();
                });
                report.ShowPreview();
            }
            catch (Exception e)
            {
                // Only the inner exception's Message is carried into the new exception; its type
                // and stack trace are not attached.
                throw new Exception("Chyba pri vytváraní tlačovej zostavy sumáru ziskov na zakázku." + Environment.NewLine + Environment.NewLine + e.Message);
            }
        }



        /// <summary>
        /// Same load, fill, render and preview sequence, using the profit-per-order fill method.
        /// </summary>
        private void ExportCaldeRexSumarZiskovNaZakazku(string fileReportLayout, string fileExportPrefix)
        {
            try
            {
                var report = new XtraReport();
                MDI.ShowProgressBar(delegate
                {
                    report.LoadLayout(fileReportLayout);

                    ExportCaldeRexSumarZiskovNaZakazkuFillReport(report);

                    report.CreateDocument();
                });
                report.ShowPreview();
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri vytváraní tlačovej zostavy sumáru ziskov na zakázku." + Environment.NewLine + Environment.NewLine + e.Message);
            }
        }
        
        /// <summary>
        /// Produces up to three sections from one layout: the pivot table, a graph, and an optional
        /// detailed item list. Their pages are appended into a single preview.
        /// </summary>
        private void ExportCaldeRexSumarZiskovZaObdobie(string fileReportLayout, string fileExportPrefix)
        {
            var detailedListChecked = false;
            // The detail checkbox is read before the try block. If no control has that element id,
            // Find returns null and the resulting exception is not wrapped with the report
            // message.
            detailedListChecked = ((MetaCheckBox)
                AllControls.Find(a => ((MetaElement)a.Tag).ElementId == ELEMENTID_PROFIT_BY_PERIOD_DETAIL_CHECKBOX))
                .Checked;

            try
            {
                var report = new XtraReport();
                // reportList and reportGraph load the same layout file as report. Their rendered
                // pages are appended to report instead of being previewed on their own.
                var reportList = new XtraReport();
                var reportGraph = new XtraReport();
                List<string> resultList = new List<string>();

                MDI.ShowProgressBar(delegate
                {
                    report.LoadLayout(fileReportLayout);
                    reportList.LoadLayout(fileReportLayout);
                    reportGraph.LoadLayout(fileReportLayout);

                    // resultList is filled by reference through
                    // CaldeRex_GetTableSumarZiskovZaObdobie, and the graph and list steps below
                    // use it.
                    ExportCaldeRexSumarZiskovZaObdobieFillReportGranular( report, ref resultList);
                   
                    report.CreateDocument();
                    // With zero or one entry in resultList, the preview contains only the pivot
                    // table pages and no graph or list.
                    if (resultList.Count > 1)
                    {
                        ExportCalrenixAutoSumarZiskovZaObdobieFillGraph(reportGraph, resultList);
                        reportGraph.CreateDocument();
                        // CreateDocument has to run on reportGraph before this line, because Pages
                        // is what gets copied and it is empty until the report is rendered. The
                        // graph pages follow the table pages.
                        report.Pages.AddRange(reportGraph.Pages);
                        
                        // The detailed list needs both more than one result entry and the checkbox
                        // ticked. Its pages come after the graph pages.
                        if (detailedListChecked)
                        {
                            ExportCaldeRexSumarZiskovZaObdobieFillReportListItems(reportList, resultList);
                            reportList.CreateDocument();
                            report.Pages.AddRange(reportList.Pages);
                        }
                    }
                    
                });
                report.ShowPreview();
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri vytváraní tlačovej zostavy sumáru ziskov za obdobie." + Environment.NewLine + Environment.NewLine + e.Message);
            }
        }
        
        /// <summary>
        /// Chooses the layout and fill method from the service type picked on the form. After the
        /// preview it ticks the print checkbox, if the form has one.
        /// </summary>
        private void ExportCaldeRexZakazkovyList(string fileReportLayout, string fileExportPrefix)
        {
            try
            {
                var report = new XtraReport();
			
                // -1 means no service type was read. With -1 the switch below falls to the default
                // layout and the service fill.
                var typServisu = -1;
                MetaCheckBox checkBoxTlac = null;
                MDI.ShowProgressBar(delegate ()
                {
                    // Control values are read through MainGuiThreadSafeExecution. The loop stops
                    // as soon as both the element 272 combo and the element 661 checkbox have been
                    // found.
                    MDI.MainGuiThreadSafeExecution(() =>
                    {
                        foreach (var c in AllControls)
                        {
                            switch (((MetaElement)c.Tag).ElementId)
                            {
                                case 272:
                                    if (((ControlWithLabel)c).Control is ComboBoxWithButtons)
                                    {
                                        var comboTypServisu = (ComboBoxWithButtons)((ControlWithLabel)c).Control;
                                        // The combo's SelectedValue has to be text that int.Parse
                                        // accepts. A null or non-numeric value throws, and the
                                        // catch below wraps that exception.
                                        typServisu = int.Parse(comboTypServisu.SelectedValue.ToString());
                                    }

                                    break;
                                case 661:
                                    if (c is MetaCheckBox)
                                    {
                                        checkBoxTlac = (MetaCheckBox)c;
                                    }

                                    break;
                            }

                            if (typServisu != -1 && checkBoxTlac != null)
                                break;
                        }
                    });

                    // Type 3 replaces the caller's layout path with the LPG installation layout,
                    // and type 5 with the goods-sale layout. Any other value, including -1, keeps
                    // the passed layout and uses the service fill.
                    switch (typServisu)
                    {
                        case 3:
                            fileReportLayout = ThisApplication.ApplicationPath + "\\Resources\\Calderex_ZakazkovyList_LpgMontaz.repx";
                            report.LoadLayout(fileReportLayout);
                            ExportCalrenixAutoZakazkovyListLpgMontazFillReport(report);
                            break;
                        case 5:
                            fileReportLayout = ThisApplication.ApplicationPath + "\\Resources\\Calderex_ZakazkovyList_PredajTovaru.repx";
                            report.LoadLayout(fileReportLayout);
                            ExportCalrenixAutoZakazkovyListPredajTovaruFillReport(report);
                            break;
                        default:
                            report.LoadLayout(fileReportLayout);
                            ExportCalrenixAutoZakazkovyListServisFillReport(report);
                            break;
                    }
                    
                    report.CreateDocument();

                });

                report.ShowPreview();

                // This runs after ShowPreview has been called, and only if an element 661 checkbox
                // was found.
                if (checkBoxTlac != null)
                {
                    checkBoxTlac.Checked = true;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri vytváraní tlačovej zostavy dodacieho listu.\n\n" + e.Message);
            }
        }

        /// <summary>
        /// Same load, fill, render and preview sequence, using the sales summary fill.
        /// </summary>
        private void ExportCaldeRexSumarTrzieb(string fileReportLayout, string fileExportPrefix)
        {
            try
            {
                var report = new XtraReport();
                MDI.ShowProgressBar(delegate
                {
                    report.LoadLayout(fileReportLayout);

                    ExportCalrenixAutoSumarTrziebFillReport(report);

                    report.CreateDocument();
                });
                report.ShowPreview();
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri vytváraní tlačovej zostavy sumáru tržieb." + Environment.NewLine + Environment.NewLine + e.Message);
            }
        }

        /// <summary>
        /// Same sequence, using the per-customer sales summary fill.
        /// </summary>
        private void ExportCaldeRexSumarTrzieZakaznikov(string fileReportLayout, string fileExportPrefix)
        {
            try
            {
                var report = new XtraReport();
                MDI.ShowProgressBar(delegate
                {
                    report.LoadLayout(fileReportLayout);

                    ExportCalrenixAutoSumarTrziebZakaznikovFillReport(report);

                    report.CreateDocument();
                });
                report.ShowPreview();
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri vytváraní tlačovej zostavy sumáru tržieb." + Environment.NewLine + Environment.NewLine + e.Message);
            }
        }

        /// <summary>
        /// Same sequence, using the fill for sales of selected materials and work.
        /// </summary>
        private void ExportCaldeRexTrzbyMAP(string fileReportLayout, string fileExportPrefix)
        {
            try
            {
                var report = new XtraReport();
                MDI.ShowProgressBar(delegate
                {
                    report.LoadLayout(fileReportLayout);

                    ExportCaldeRexTrzbyMAPFillReport(report);

                    report.CreateDocument();
                });
                report.ShowPreview();
            }
            catch (Exception e)
            {
                throw new Exception("Chyba pri vytváraní tlačovej zostavy sumáu tržieb vybraných materiálov a práce." + Environment.NewLine + Environment.NewLine + e.Message);
            }
        }

        /// <summary>
        /// Gets the profit table for the period from StockReportServices, which also fills resList
        /// by reference. As a side effect it refreshes AllInvoiceTypeStrings from the values of
        /// getInvoiceTypes on every call.
        /// </summary>
        private DataTable CaldeRex_GetTableSumarZiskovZaObdobie(StockReportServices.GranularityEnum granularity, DateTime startDate, DateTime endDate, ref List<string> resList)
        {
            List<string> typZakazokList = new List<string>();
            var srs = new StockReportServices();
            var outputTable = srs.getProfitOfPeriodByGranularity(ref resList, ref typZakazokList, startDate, endDate, granularity);
            AllInvoiceTypeStrings = getInvoiceTypes().Values.ToList();
            return outputTable;
        }


        /// <summary>
        /// Turns the service's long rows (investor, period, material, work, total) into a wide
        /// table with one row per period and one Material/Work/Total column group per investor,
        /// followed by an overall group. It binds that table to tableData, writes the headers to
        /// tableSubHeader and tableAbsoluteHeader, and writes the column totals to tableSum.
        /// </summary>
        private void ExportCaldeRexSumarZiskovZaObdobieFillReportGranular(XtraReport report, ref List<string> resultList)
        {
            // Removes the material and graph bands from this report, so this copy of the shared
            // layout shows only the pivot table.
            report.Bands.Remove(report.Bands["DetailReportMaterial"]);
            report.Bands.Remove(report.Bands["DetailReportGraph"]);

            DateTime? startDate = null;
            DateTime? endDate = null;
            var granularity = string.Empty;
            // If the granularity value is not D, W, M or Y, the service is asked for daily data
            // and the granularity label stays empty.
            var granularityIndex = StockReportServices.GranularityEnum.day;
            var granularityDisplay = string.Empty;

            HashSet<string> investorSet = null;
            HashSet<string> timePeriodsSet = null;
            Color headerColor = Color.LightCoral;


            MDI.MainGuiThreadSafeExecution(delegate
            {
                foreach (Control control in AllControls)
                {
                    switch (((MetaElement)control.Tag).ElementId)
                    {
                        case ELEMENTID_PROFIT_BY_PERIOD_START_DATE:
                            startDate = ((MetaDateTimePickerWithLabel)control).Value;
                            // The start is cut back to midnight so the whole first day is
                            // included.
                            startDate = startDate.Value.Date;
                            break;

                        case ELEMENTID_PROFIT_BY_PERIOD_END_DATE:
                            endDate = ((MetaDateTimePickerWithLabel)control).Value;
                            // The end is pushed to the last millisecond of the chosen day, so a
                            // value picked at 10:20 becomes 23:59:59.999 of that same day and
                            // every record from that day is included.
                            endDate = endDate.Value.Date.AddHours(23).AddMinutes(59).AddSeconds(59).AddMilliseconds(999);
                            break;

                        case ELEMENTID_PROFIT_BY_PERIOD_GRANULARITY:
                            granularity = (string)((MetaEnumeratorWithLabel)control).SelectedValue;
                            switch (granularity)
                            {
                                case "D":
                                    granularityIndex = StockReportServices.GranularityEnum.day;
                                    granularity = "day";
                                    granularityDisplay = "Deň";
                                    break;
                                case "W":
                                    granularityIndex = StockReportServices.GranularityEnum.week;
                                    granularity = "week";
                                    granularityDisplay = "Týždeň";
                                    break;
                                case "M":
                                    granularityIndex = StockReportServices.GranularityEnum.month;
                                    granularity = "month";
                                    granularityDisplay = "Mesiac";
                                    break;
                                case "Y":
                                    granularityIndex = StockReportServices.GranularityEnum.year;
                                    granularity = "year";
                                    granularityDisplay = "Rok";
                                    break;
                            }


                            break;
                    }
                }
            });

            // If no start or end date control was found, .Value throws InvalidOperationException
            // here.
            SetReportControlText(report, "labelStartDate", startDate.Value.ToString("dd.MM.yyyy"));
            SetReportControlText(report, "labelendDate", endDate.Value.ToString("dd.MM.yyyy"));
            SetReportControlText(report, "labelGranularity", granularityDisplay);

            // A 9-pixel font in the form's font family. The bold header, sum and total-column
            // fonts below are derived from it.
            report.Font = new Font(Font.Name, 9, FontStyle.Regular, GraphicsUnit.Pixel);

            var table = CaldeRex_GetTableSumarZiskovZaObdobie(granularityIndex, startDate.Value, endDate.Value, ref resultList);

            // The key is (investor, period), taken from columns 0 and 1. When the same key appears
            // more than once, the rows are kept in the list, but only the first one is read below.
            var groupedByTable = new Dictionary<Tuple<string, string>, List<DataRow>>();
            investorSet = new HashSet<string>();
            timePeriodsSet = new HashSet<string>();
            foreach (DataRow row in table.Rows)
            {
                if (!groupedByTable.ContainsKey(new Tuple<string, string>(row[0].ToString(), row[1].ToString())))
                {
                    groupedByTable.Add(new Tuple<string, string>(row[0].ToString(), row[1].ToString()), new List<DataRow>() { row });
                }
                else
                {
                    groupedByTable[new Tuple<string, string>(row[0].ToString(), row[1].ToString())].Add(row);
                }
                if (!investorSet.Contains(row[0].ToString()))
                {
                    investorSet.Add(row[0].ToString());
                }
                if (!timePeriodsSet.Contains(row[1].ToString()))
                {
                    timePeriodsSet.Add(row[1].ToString());
                }
            }
            // Periods are ordered by the first run of non-space characters in their text, parsed
            // with DateTime.Parse in the current culture. A period whose leading token is not a
            // date throws FormatException. The sorted sequence is copied into a new set that the
            // row loop enumerates.
            timePeriodsSet = new HashSet<string>(timePeriodsSet.OrderBy(x => DateTime.Parse(Regex.Match(x, @"[^\s]+").ToString())));
            var outputTable = new DataTable();
            var idColumn = new DataColumn();
            idColumn.DataType = typeof(string);
            idColumn.ColumnName = "tableCellPeriod";
            idColumn.Caption = "Obdobie";
            outputTable.Columns.Add(idColumn);
            // Count + 1 groups: one per investor and a final overall group. With 2 investors that
            // makes 1 + 3×3 = 10 columns, and columns 7–9 hold each period's overall material,
            // work and total.
            for (var i = 0; i < investorSet.Count + 1; ++i)
            {
                outputTable.Columns.Add(new DataColumn { DataType = typeof(double), ColumnName = "tableCellMaterial" + i, Caption = "Material" });
                outputTable.Columns.Add(new DataColumn { DataType = typeof(double), ColumnName = "tableCellPraca" + i, Caption = "Práca" });
                outputTable.Columns.Add(new DataColumn { DataType = typeof(double), ColumnName = "tableCellSum" + i, Caption = "Spolu" });
            }

            // rowTotals is never added to outputTable. It collects the column sums that tableSum
            // shows in the footer.
            var rowTotals = outputTable.NewRow();

            foreach (var timePeriod in timePeriodsSet)
            {
                var rowAddToOutput = outputTable.NewRow();
                rowAddToOutput[0] = timePeriod;
                int columnIndex = 1;
                foreach (var investor in investorSet)
                {
                    // Columns 2, 3 and 4 of the source row go into this investor's Material, Work
                    // and Total cells. The same values are added to the footer totals and to the
                    // row's overall group.
                    if (groupedByTable.ContainsKey(new Tuple<string, string>(investor, rowAddToOutput[0].ToString())))
                    {
                        var compositeKey = new Tuple<string, string>(investor, rowAddToOutput[0].ToString());
                        rowAddToOutput[columnIndex] = groupedByTable[compositeKey][0][2].ToString();
                        rowTotals[columnIndex] = ConvertValue.ToDouble(rowTotals[columnIndex]) + ConvertValue.ToDouble(groupedByTable[compositeKey][0][2]);
                        columnIndex++;
                        rowAddToOutput[columnIndex] = groupedByTable[compositeKey][0][3].ToString();
                        rowTotals[columnIndex] = ConvertValue.ToDouble(rowTotals[columnIndex]) + ConvertValue.ToDouble(groupedByTable[compositeKey][0][3]);
                        columnIndex++;
                        rowAddToOutput[columnIndex] = groupedByTable[compositeKey][0][4].ToString();
                        rowTotals[columnIndex] = ConvertValue.ToDouble(rowTotals[columnIndex]) + ConvertValue.ToDouble(groupedByTable[compositeKey][0][4]);
                        columnIndex++;

                        // The last three columns are running sums across the investors of this
                        // period. For example, investor A with totals of 100 and investor B with
                        // totals of 50 give 150 in Count-1.
                        rowAddToOutput[outputTable.Columns.Count - 3] = ConvertValue.ToDouble(rowAddToOutput[outputTable.Columns.Count - 3]) + ConvertValue.ToDouble(groupedByTable[compositeKey][0][2]);

                        rowAddToOutput[outputTable.Columns.Count - 2] = ConvertValue.ToDouble(rowAddToOutput[outputTable.Columns.Count - 2]) + ConvertValue.ToDouble(groupedByTable[compositeKey][0][3]);

                        rowAddToOutput[outputTable.Columns.Count - 1] = ConvertValue.ToDouble(rowAddToOutput[outputTable.Columns.Count - 1]) + ConvertValue.ToDouble(groupedByTable[compositeKey][0][4]);
                    }
                    else
                    {
                        // An investor with no data for this period gets zeros. columnIndex still
                        // moves on by three, so the next investor's values land in its own group.
                        rowAddToOutput[columnIndex++] = 0;
                        rowAddToOutput[columnIndex++] = 0;
                        rowAddToOutput[columnIndex++] = 0;
                    }
                }

                // Per-investor footer sums were updated inside the loop, so only the overall
                // group's totals are added to rowTotals here, once per period.
                rowTotals[outputTable.Columns.Count - 3] = ConvertValue.ToDouble(rowTotals[outputTable.Columns.Count - 3]) + ConvertValue.ToDouble(rowAddToOutput[outputTable.Columns.Count - 3]);
                rowTotals[outputTable.Columns.Count - 2] = ConvertValue.ToDouble(rowTotals[outputTable.Columns.Count - 2]) + ConvertValue.ToDouble(rowAddToOutput[outputTable.Columns.Count - 2]);
                rowTotals[outputTable.Columns.Count - 1] = ConvertValue.ToDouble(rowTotals[outputTable.Columns.Count - 1]) + ConvertValue.ToDouble(rowAddToOutput[outputTable.Columns.Count - 1]);

                outputTable.Rows.Add(rowAddToOutput);
            }

            // The cells of tableData's single row are rebuilt to match outputTable exactly. Each
            // cell is named after its column and bound to it by that name. Every cell except the
            // period cell uses the euro number format.
            var tableData = (XRTable)report.FindControl("tableData", true);
            tableData.BeginInit();
            tableData.Rows.FirstRow.Cells.Clear();
            var indexReportMaterialDetailTable = 0;
            foreach (DataColumn column in outputTable.Columns)
            {
                XRTableCell cell = new XRTableCell();
                cell.Name = column.ColumnName;
                cell.TextAlignment = TextAlignment.MiddleCenter;
                // The period column uses the header colour. Each other column takes a colour from
                // its position and the investor list, through
                // getReportDetailTableColorByColumnIndex.
                cell.BackColor = "tableCellPeriod".Equals(cell.Name) ? headerColor : getReportDetailTableColorByColumnIndex(indexReportMaterialDetailTable++, investorSet.ToList());
                // Every Total column, per investor and overall, is shown in bold.
                cell.Font = cell.Name.Contains("tableCellSum") ? new Font(report.Font, FontStyle.Bold) : report.Font;
                XRBinding binding = new XRBinding("Text", outputTable, cell.Name, "tableCellPeriod".Equals(cell.Name) ? "" : "{0:#,#0.00 €}");
                cell.DataBindings.Add(binding);
                tableData.Rows.FirstRow.Cells.Add(cell);
            }
            // With outputTable as the DataSource, the detail band repeats once per period row, and
            // the cell bindings above resolve against its columns.
            report.DataSource = outputTable;
            tableData.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Top | BorderSide.Bottom;
            tableData.EndInit();

            // Second header row: a period caption, then Material/Work/Total captions for each
            // group. Colours come from the investor name, and the final overall group passes an
            // empty name.
            var tableSubHeader = (XRTable)report.FindControl("tableSubHeader", true);
            tableSubHeader.BeginInit();
            tableSubHeader.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Top | BorderSide.Bottom;
            tableSubHeader.Font = new Font(report.Font, FontStyle.Bold);
            tableSubHeader.Rows.FirstRow.Cells.Clear();            
            tableSubHeader.Rows.FirstRow.Cells.Add(new XRTableCell() { Text = "Obdobie", TextAlignment = TextAlignment.MiddleCenter, BackColor = headerColor });
            for (int i = 0; i < investorSet.Count + 1; ++i)
            {
                string currentInvestor = i < investorSet.Count ? investorSet.ToList()[i] : "";
                tableSubHeader.Rows.FirstRow.Cells.Add(new XRTableCell() { Text = "Materiál", TextAlignment = TextAlignment.MiddleCenter, BackColor = getReportColorBasedOnInvoiceType(currentInvestor)});
                tableSubHeader.Rows.FirstRow.Cells.Add(new XRTableCell() { Text = "Práca", TextAlignment = TextAlignment.MiddleCenter, BackColor = getReportColorBasedOnInvoiceType(currentInvestor) });
                tableSubHeader.Rows.FirstRow.Cells.Add(new XRTableCell() { Text = "Spolu", TextAlignment = TextAlignment.MiddleCenter, BackColor = getReportColorBasedOnInvoiceType(currentInvestor) });
            }
            tableSubHeader.EndInit();

            // Top header row: each investor gets three cells with the name in the middle one. The
            // inner borders are left off so the three cells look like one block above that
            // investor's three columns. CELKOVO marks the overall group in the same way.
            var tableAbsoluteHeader = (XRTable)report.FindControl("tableAbsoluteHeader", true);
            tableAbsoluteHeader.BeginInit();
            tableAbsoluteHeader.Borders = BorderSide.Left | BorderSide.Top | BorderSide.Right;
            tableAbsoluteHeader.TextAlignment = TextAlignment.MiddleCenter;
            tableAbsoluteHeader.Font = new Font(report.Font, FontStyle.Bold);
            tableAbsoluteHeader.Rows.FirstRow.Cells.Clear();
            tableAbsoluteHeader.Rows.FirstRow.Cells.Add(new XRTableCell() { Text = string.Empty });
            foreach (var investor in investorSet)
            {
                var cell = new XRTableCell() { Text = string.Empty, Borders = BorderSide.Left | BorderSide.Top, BackColor = getReportColorBasedOnInvoiceType(investor) };
                tableAbsoluteHeader.Rows.FirstRow.Cells.Add(cell);
                tableAbsoluteHeader.Rows.FirstRow.Cells.Add(new XRTableCell() { Text = investor, Borders = BorderSide.Top, BackColor = getReportColorBasedOnInvoiceType(investor) });
                tableAbsoluteHeader.Rows.FirstRow.Cells.Add(new XRTableCell() { Text = string.Empty, Borders = BorderSide.Top | BorderSide.Right, BackColor = getReportColorBasedOnInvoiceType(investor) });
            }
            tableAbsoluteHeader.Rows.FirstRow.Cells.Add(new XRTableCell() { Text = string.Empty, Borders = BorderSide.Left | BorderSide.Top });
            tableAbsoluteHeader.Rows.FirstRow.Cells.Add(new XRTableCell() { Text = "CELKOVO", Borders = BorderSide.Top });
            tableAbsoluteHeader.Rows.FirstRow.Cells.Add(new XRTableCell() { Text = string.Empty, Borders = BorderSide.Top | BorderSide.Right });
            tableAbsoluteHeader.EndInit();

            // Footer row: the string period column shows the Spolu label. Each numeric column
            // shows its sum from rowTotals, formatted as C2 in the fr-FR culture, so 1234.5 is
            // shown as a euro amount with space grouping and a comma decimal, 1 234,50 €.
            var tableSum = (XRTable)report.FindControl("tableSum", true);
            tableSum.BeginInit();
            tableSum.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Top | BorderSide.Bottom;
            tableSum.BorderWidth = 2;
            tableSum.TextAlignment = TextAlignment.MiddleCenter;
            tableSum.Rows.FirstRow.Cells.Clear();
            foreach (DataColumn column in outputTable.Columns)
            {
                if (column.DataType.Equals(typeof(string)))
                {
                    tableSum.Rows.FirstRow.Cells.Add(new XRTableCell() { Text = "Spolu", BackColor = headerColor });
                } else
                {
                    tableSum.Rows.FirstRow.Cells.Add(new XRTableCell() { Text = ConvertValue.ToDouble(rowTotals[column]).ToString("C2", CultureInfo.CreateSpecificCulture("fr-FR")), BackColor = getReportDetailTableColorByColumnIndex(indexReportMaterialDetailTable++, investorSet.ToList()), Font = column.ColumnName.Contains("tableCellSum") ? new Font(report.Font, FontStyle.Bold) : report.Font });
                }
            }
            tableSum.EndInit(); 

            
            // Landscape gives room for the table, whose width grows by three columns for every
            // investor.
            report.Landscape = true;
        }
    }
}
